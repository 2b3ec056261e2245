/*
 * Holds the inputs of a circular array action: a center point from the Points list, start and end
 * angles and an element count from the Params list, and a flag for rotating each copy, all kept
 * through the base class's action-property helpers.
 */
using BIT.Core.UI;
using PropertyTools.DataAnnotations;

namespace BIT.Sec.UI.ViewModels;

public class RoundArrayActionProp : BaseActionProp
{

    /// <summary>
    /// Point1 stores the Id of the chosen center point.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Центральная точка" )]
    [Description( "Центральная точка кругового массива" )]
    [ItemsSourceProperty( nameof( Points ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint Point1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    /// <summary>
    /// UserParam1 and UserParam2 bound the angular span of the array; both store Params Ids, not
    /// degrees.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Начальный угол, град" )]
    [Description( "Начальный угол кругового массива, град" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    [Category( "Параметры действия" )]
    [DisplayName( "Конечный угол, град" )]
    [Description( "Конечный угол кругового массива, град" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam2
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    /// <summary>
    /// The count is picked from the Params list like the angles, so it is also a parameter Id.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "N" )]
    [Description( "Число элементов кругового массива" )]
    [ItemsSourceProperty( nameof( Params ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint UserParam3
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    /// <summary>
    /// Unlike the mirror and rotate actions, IsAnyParam here means turning each element about its
    /// own center, not deleting the source.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Поворотный" )]
    [Description( "Поворот каждого элемента массива вокруг собственного центра" )]
    public bool IsAnyParam
    {
        get { return GetActionProperty<bool>(); }
        set { SetActionProperty( value ); }
    }
}
