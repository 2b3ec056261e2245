/*
 * Holds the inputs of a rectangular array action defined by the total length along X and Y and an
 * element count along each axis, all chosen from the Params list.
 */
using BIT.Core.UI;
using PropertyTools.DataAnnotations;

namespace BIT.Sec.UI.ViewModels;

public class RectangleArrayByLengthActionProp : BaseActionProp
{

    /// <summary>
    /// Uses the same four slots as the step-based array, but UserParam1 and UserParam2 here mean
    /// total lengths rather than steps, so the meaning of a slot depends on the action class.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Lx" )]
    [Description( "Длина массива вдоль оси X" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    [Category( "Параметры действия" )]
    [DisplayName( "Ly" )]
    [Description( "Длина массива вдоль оси Y" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam2
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    /// <summary>
    /// Each count slot stores the Id of a Params entry.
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
