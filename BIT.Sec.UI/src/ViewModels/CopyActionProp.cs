/*
 * Holds the parameters of a copy action for a PropertyTools property grid: a direction angle
 * chosen from the Params list and a typed list of distances, both kept through the base class's
 * action-property helpers.
 */
using System.Configuration;
using BIT.Core.UI;
using PropertyTools.DataAnnotations;

namespace BIT.Sec.UI.ViewModels;

public class CopyActionProp : BaseActionProp
{


    /// <summary>
    /// Stores the Id of the chosen Params entry, not the angle value.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Угол, град" )]
    [Description( "Угол направления копирования, град" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    
    [AutoUpdateText]
    [RegexStringValidator( @"(?:\d+\.?\d*|@\d+\.?\d*)(?:;\s*(?:\d+\.?\d*|@\d+\.?\d*))*" )]
    [Category( "Параметры действия" )]
    [DisplayName( "Массив расстояний" )]
    [Description( "Массив расстояний, например: '4.0; 3@5.3'" )]
    public string Param
    {
        get { return GetActionProperty<string>(); }
        set { SetActionProperty( value ); }
    }

}
