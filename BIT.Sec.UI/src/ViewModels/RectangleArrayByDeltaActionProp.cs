/*
 * Holds the inputs of a rectangular array action defined by a step along X and Y and an element
 * count along each axis, all four chosen from the Params list and kept through the base class's
 * action-property helpers.
 */
using BIT.Core.UI;
using PropertyTools.DataAnnotations;

namespace BIT.Sec.UI.ViewModels;

[Description( "Прямоугольный массив по шагу" )]
public class RectangleArrayByDeltaActionProp : BaseActionProp
{

    /// <summary>
    /// UserParam1 and UserParam2 are the steps; like all four slots, they store the Id of a Params
    /// entry, not the number itself.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "∆x" )]
    [Description( "Шаг массива вдоль оси X" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    [Category( "Параметры действия" )]
    [DisplayName( "∆y" )]
    [Description( "Шаг массива вдоль оси Y" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam2
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    /// <summary>
    /// UserParam3 and UserParam4 are counts, yet they come from the same Params list as the steps,
    /// so each count is also a reference to a parameter.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Nx" )]
    [Description( "Число элементов массива вдоль оси X" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam3
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    [Category( "Параметры действия" )]
    [DisplayName( "Ny" )]
    [Description( "Число элементов массива вдоль оси Y" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam4
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }


}
