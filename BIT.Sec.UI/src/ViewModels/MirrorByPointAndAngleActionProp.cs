/*
 * Holds the inputs of a mirror action whose ray is given by a start point from the Points list and
 * an angle from the Params list, plus a flag to delete the source contour, each kept through the
 * base class's action-property helpers.
 */
using BIT.Core.UI;
using PropertyTools.DataAnnotations;

namespace BIT.Sec.UI.ViewModels;

public class MirrorByPointAndAngleActionProp : BaseActionProp
{

    /// <summary>
    /// Both pickers store the selected item's Id, so Point1 and UserParam1 are references rather
    /// than coordinates or degrees.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Точка" )]
    [Description( "Начальная точка луча зеркального отражения" )]
    [ItemsSourceProperty( nameof( Points ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint Point1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    [Category( "Параметры действия" )]
    [DisplayName( "Угол, град" )]
    [Description( "Угол луча зеркального отражения, град" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    [Category( "Параметры действия" )]
    [DisplayName( "Удалить исходный" )]
    [Description( "Удалить исходный контур" )]
    public bool IsAnyParam
    {
        get { return GetActionProperty<bool>(); }
        set { SetActionProperty( value ); }
    }

}
