/*
 * Holds the inputs of a mirror action whose mirror line passes through two points picked from the
 * Points list, plus a flag to delete the source contour.
 */
using BIT.Core.UI;
using PropertyTools.DataAnnotations;

namespace BIT.Sec.UI.ViewModels;

public class MirrorByTwoPointsActionProp : BaseActionProp
{

    /// <summary>
    /// Point1 and Point2 hold Ids from the Points list, not coordinates; together the two points
    /// fix the mirror line.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Первая точка" )]
    [Description( "Первая точка линии зеркального отражения" )]
    [ItemsSourceProperty( nameof( Points ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint Point1
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    [Category( "Параметры действия" )]
    [DisplayName( "Вторая точка" )]
    [Description( "Вторая точка линии зеркального отражения" )]
    [ItemsSourceProperty( nameof( Points ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint Point2
    {
        get { return GetActionProperty<uint>(); }
        set { SetActionProperty( value ); }
    }

    /// <summary>
    /// With no items source, the grid shows this bool as a checkbox.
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
