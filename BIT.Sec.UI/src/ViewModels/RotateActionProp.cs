/*
 * Holds the inputs of a rotate action: a pivot point from the Points list, an angle from the
 * Params list and a flag to delete the source contour.
 */
using BIT.Core.UI;
using PropertyTools.DataAnnotations;

namespace BIT.Sec.UI.ViewModels;

public class RotateActionProp : BaseActionProp
{

    /// <summary>
    /// Point1 and UserParam1 each keep the Id of the selected entry, not coordinates or degrees.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Точка" )]
    [Description( "Точка поворота" )]
    [ItemsSourceProperty( nameof( Points ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint Point1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    [Category( "Параметры действия" )]
    [DisplayName( "Угол, град" )]
    [Description( "Угол поворота, град" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    /// <summary>
    /// Carries the same caption and meaning as the flag on the mirror actions.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Удалить исходный" )]
    [Description( "Удалить исходный контур" )]
    public bool IsAnyParam
    {
        get { return GetActionProperty<bool>(); }
        set { SetActionProperty( value ); }
    }

}
