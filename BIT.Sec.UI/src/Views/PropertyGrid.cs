/*
 * Builds an editor grid from an object's runtime type each time SelectedObject changes: labels go
 * in an auto-width first column and editors in the second. Each editor binds by property name, so
 * every binding resolves against the grid's DataContext, which is the object. CreateEditor picks
 * the control by a fixed order of checks, and both System.ComponentModel and PropertyTools
 * attributes steer which rows appear, their labels and their tooltips.
 */
using PropertyTools.DataAnnotations;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace BIT.Sec.UI.Views
{
    /// <summary>
    /// Edits the public properties of an object, one row each: a check box for bool, a list to choose
    /// from for an enum or an [ItemsSourceProperty], a list for a collection, else a text box. A
    /// property marked [Browsable(false)] is left out; one without a setter or marked [ReadOnly(true)]
    /// is only shown.
    /// </summary>
    public class PropertyGrid : ContentControl
    {
        /// <summary>
        /// WPF calls the callback only when the value actually changes, so setting the same object
        /// again does not rebuild the rows.
        /// </summary>
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register(nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
                new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Build()));

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        private void Build()
        {
            var grid = new Grid { DataContext = SelectedObject };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // Set before the null check, so a null object replaces the old rows with an empty
            // grid.
            Content = new ScrollViewer { Content = grid, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            if (SelectedObject == null) return;

            // Row order follows GetProperties, which .NET does not promise to keep stable.
            foreach (var property in SelectedObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are skipped because a binding by name alone cannot reach them.
                if (property.GetIndexParameters().Length > 0 || !IsBrowsable(property)) continue;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var row = grid.RowDefinitions.Count - 1;

                var label = new TextBlock { Text = GetDisplayName(property), Margin = new Thickness(2), ToolTip = GetDescription(property) };
                Grid.SetRow(label, row);
                grid.Children.Add(label);

                var editor = CreateEditor(property);
                editor.Margin = new Thickness(2);
                Grid.SetRow(editor, row);
                Grid.SetColumn(editor, 1);
                grid.Children.Add(editor);
            }
        }

        private static FrameworkElement CreateEditor(PropertyInfo property)
        {
            // A property with no setter or a non-public one counts as read-only, just as
            // ReadOnly(true) does; its binding never writes back.
            var readOnly = property.SetMethod == null || !property.SetMethod.IsPublic
                || property.GetCustomAttribute<System.ComponentModel.ReadOnlyAttribute>()?.IsReadOnly == true;
            var binding = new Binding(property.Name) { Mode = readOnly ? BindingMode.OneWay : BindingMode.TwoWay };
            var type = property.PropertyType;
            var itemsSource = property.GetCustomAttribute<ItemsSourcePropertyAttribute>();

            // Only exact bool gets a check box; bool? fails every test below and ends up as a text
            // box, as does a nullable enum.
            if (type == typeof(bool))
            {
                var check = new CheckBox { IsEnabled = !readOnly };
                check.SetBinding(CheckBox.IsCheckedProperty, binding);
                return check;
            }
            // An ItemsSourceProperty attribute wins over the enum branch, so an enum property with
            // it lists the named property's items.
            if (itemsSource != null || type.IsEnum)
            {
                var combo = new ComboBox { IsEnabled = !readOnly };
                if (itemsSource != null)
                {
                    combo.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsSource.PropertyName));
                    // With no SelectedValuePath attribute the path is null and SelectedValue is
                    // the chosen item itself.
                    combo.SelectedValuePath = property.GetCustomAttribute<SelectedValuePathAttribute>()?.Path;
                    combo.SetBinding(Selector.SelectedValueProperty, binding);
                }
                else
                {
                    combo.ItemsSource = System.Enum.GetValues(type);
                    combo.SetBinding(Selector.SelectedItemProperty, binding);
                }
                return combo;
            }
            // String is excluded because it is IEnumerable of char; any other collection is only
            // listed, one way, up to 150 px high.
            if (type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type))
            {
                var list = new ListBox { MaxHeight = 150 };
                list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(property.Name) { Mode = BindingMode.OneWay });
                return list;
            }
            // Writes back on every keystroke instead of when the text box loses focus.
            if (property.GetCustomAttribute<AutoUpdateTextAttribute>() != null)
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            var text = new TextBox { IsReadOnly = readOnly };
            text.SetBinding(TextBox.TextProperty, binding);
            return text;
        }

        private static bool IsBrowsable(PropertyInfo property)
        {
            // A property is hidden if either attribute says false; with no attribute each test
            // gives null, which counts as browsable.
            return property.GetCustomAttribute<System.ComponentModel.BrowsableAttribute>()?.Browsable != false
                && property.GetCustomAttribute<BrowsableAttribute>()?.Browsable != false;
        }

        private static string GetDisplayName(PropertyInfo property)
        {
            // The System.ComponentModel name wins, then the PropertyTools one, then the bare
            // property name.
            return property.GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>()?.DisplayName
                ?? property.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName
                ?? property.Name;
        }

        private static string GetDescription(PropertyInfo property)
        {
            return property.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>()?.Description
                ?? property.GetCustomAttribute<DescriptionAttribute>()?.Description;
        }
    }
}
