/*
 * Holds the inputs of a mirror action whose mirror line is an existing segment chosen from the
 * Segments list, plus a flag to delete the source contour.
 */
using BIT.Core.UI;
using PropertyTools.DataAnnotations;

namespace BIT.Sec.UI.ViewModels;

public class MirrorBySegmentActionProp : BaseActionProp
{

    /// <summary>
    /// Entity1 keeps the selected segment's Id.
    /// </summary>
    [Category( "Параметры действия" )]
    [DisplayName( "Отрезок" )]
    [Description( "Отрезок линии зеркального отражения" )]
    [ItemsSourceProperty( nameof( Segments ) )]
    [SelectedValuePath( nameof( ValueViewModel.Id ) )]
    public uint Entity1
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
