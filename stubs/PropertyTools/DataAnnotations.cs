// Stand-in for PropertyTools.DataAnnotations, which no package registry here serves: the attributes
// and the column description that BIT.Sec.UI puts on the classes a property grid shows.
using System;

namespace PropertyTools.DataAnnotations
{
    [AttributeUsage(AttributeTargets.All)]
    public class BrowsableAttribute : Attribute
    {
        public BrowsableAttribute(bool browsable) => Browsable = browsable;
        public bool Browsable { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class CategoryAttribute : Attribute
    {
        public CategoryAttribute(string category) => Category = category;
        public string Category { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string displayName) => DisplayName = displayName;
        public string DisplayName { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description) => Description = description;
        public string Description { get; }
    }

    /// <summary>The property holding the columns of a list shown as a table.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnsPropertyAttribute : Attribute
    {
        public ColumnsPropertyAttribute(string propertyName) => PropertyName = propertyName;
        public string PropertyName { get; }
    }

    public enum HeaderPlacement
    {
        Collapsed
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class HeaderPlacementAttribute : Attribute
    {
        public HeaderPlacementAttribute(HeaderPlacement headerPlacement) => HeaderPlacement = headerPlacement;
        public HeaderPlacement HeaderPlacement { get; }
    }

    /// <summary>The property holding the items to choose the value from.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ItemsSourcePropertyAttribute : Attribute
    {
        public ItemsSourcePropertyAttribute(string propertyName) => PropertyName = propertyName;
        public string PropertyName { get; }
    }

    /// <summary>The path of the chosen item that gives the value.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SelectedValuePathAttribute : Attribute
    {
        public SelectedValuePathAttribute(string path) => Path = path;
        public string Path { get; }
    }

    /// <summary>The value is written on each key stroke, not when the field is left.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AutoUpdateTextAttribute : Attribute
    {
    }

    /// <summary>A column of a table: the property shown, its header, format, width and alignment.</summary>
    public class Column
    {
        public Column(string propertyName, string header, string formatString, string width, char alignment, bool isReadOnly)
        {
            PropertyName = propertyName;
            Header = header;
            FormatString = formatString;
            Width = width;
            Alignment = alignment;
            IsReadOnly = isReadOnly;
        }

        public string PropertyName { get; }
        public string Header { get; }
        public string FormatString { get; }
        public string Width { get; }
        public char Alignment { get; }
        public bool IsReadOnly { get; }
    }
}
