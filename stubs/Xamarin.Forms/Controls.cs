// Stand-in of Xamarin.Forms: the views, cells and layouts the pages use, as plain state holders with their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    /// <summary>What the XAML loader adds child elements to.</summary>
    public interface IXamlContainer { void Add(object child); }

    public class Element
    {
        object bindingContext;
        internal readonly List<(PropertyInfo Property, Binding Binding)> Bindings = new List<(PropertyInfo, Binding)>();
        /// <summary>The element's x:Name.</summary>
        public string StyleId { get; set; }
        public virtual IEnumerable<object> LogicalChildren => Enumerable.Empty<object>();

        public object BindingContext
        {
            get => bindingContext;
            set
            {
                bindingContext = value;
                foreach (var (property, binding) in Bindings)
                    property.SetValue(this, binding.Apply(value, property.PropertyType));
                // Children are always overwritten with the parent's context here, whereas in
                // Xamarin.Forms a child whose BindingContext was set directly keeps its own.
                foreach (var child in LogicalChildren.OfType<Element>())
                    child.BindingContext = value;
            }
        }
    }

    public class VisualElement : Element
    {
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public double HeightRequest { get; set; } = -1;
        public double WidthRequest { get; set; } = -1;
        public Color BackgroundColor { get; set; }
    }

    public class View : VisualElement
    {
        public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    public class Layout : View, IXamlContainer
    {
        public IList<View> Children { get; } = new List<View>();
        void IXamlContainer.Add(object child) => Children.Add((View)child);
        public override IEnumerable<object> LogicalChildren => Children;
    }

    public class StackLayout : Layout { }
    public class Grid : Layout { }
    public class BoxView : View { }

    public class ScrollView : View, IXamlContainer
    {
        public View Content { get; set; }
        void IXamlContainer.Add(object child) => Content = (View)child;
        public override IEnumerable<object> LogicalChildren => Content == null ? Enumerable.Empty<object>() : new object[] { Content };
    }

    public class TapGestureRecognizer : Element
    {
        public event EventHandler Tapped;
        public void SendTapped(View view) => Tapped?.Invoke(view, EventArgs.Empty);
    }

    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public class InputView : View
    {
        string text;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public string Placeholder { get; set; }
        public Color TextColor { get; set; }
        public string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value;
                if (old != value) TextChanged?.Invoke(this, new TextChangedEventArgs(old, value));
            }
        }
    }

    public class Entry : InputView { public bool IsPassword { get; set; } }
    public class Editor : InputView { }
    public class SearchBar : InputView { }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public event EventHandler Clicked;
        public void SendClicked() { if (IsEnabled) Clicked?.Invoke(this, EventArgs.Empty); }
    }

    public class Image : View { public ImageSource Source { get; set; } }
    public class ActivityIndicator : View { public bool IsRunning { get; set; } }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value) { Value = value; }
        public bool Value { get; }
    }

    /// <summary>
    /// This stub has no Toggled event, unlike Xamarin.Forms, which raises Toggled when IsToggled
    /// changes.
    /// </summary>
    public class Switch : View { public bool IsToggled { get; set; } }

    /// <summary>
    /// This stub has no DateSelected event, unlike Xamarin.Forms, so setting Date notifies no
    /// handler.
    /// </summary>
    public class DatePicker : View
    {
        public DateTime Date { get; set; } = DateTime.Today;
        public string Format { get; set; }
    }

    public class TimePicker : View { public TimeSpan Time { get; set; } }

    public class Picker : View
    {
        IList itemsSource;
        int selectedIndex = -1;
        public string Title { get; set; }
        public IList<string> Items { get; } = new List<string>();
        public BindingBase ItemDisplayBinding { get; set; }
        public event EventHandler SelectedIndexChanged;

        public IList ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                Items.Clear();
                foreach (var item in value ?? new object[0])
                    Items.Add(ItemDisplayBinding is Binding b ? b.Apply(item, typeof(string)) as string : item?.ToString());
                SelectedIndex = -1;
            }
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                value = Math.Max(-1, Math.Min(value, Items.Count - 1));
                if (value == selectedIndex) return;
                selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object SelectedItem => selectedIndex < 0 ? null : itemsSource != null ? itemsSource[selectedIndex] : Items[selectedIndex];
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item) { Group = group; Item = item; }
        public object Group { get; }
        public object Item { get; }
    }

    public class ListView : View
    {
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public bool HasUnevenRows { get; set; }
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public void SendItemTapped(object item) => ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item));
    }

    public class DataTemplate
    {
        readonly Func<object> create;
        public DataTemplate(Func<object> loadTemplate) { create = loadTemplate; }
        public object CreateContent() => create();
    }

    public class Cell : Element { }

    public class ViewCell : Cell, IXamlContainer
    {
        public View View { get; set; }
        void IXamlContainer.Add(object child) => View = (View)child;
        public override IEnumerable<object> LogicalChildren => View == null ? Enumerable.Empty<object>() : new object[] { View };
    }

    public class SwitchCell : Cell
    {
        bool on;
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler<ToggledEventArgs> OnChanged;
        public bool On
        {
            get => on;
            set { if (on != value) { on = value; OnChanged?.Invoke(this, new ToggledEventArgs(value)); } }
        }
    }

    public class TableView : View, IXamlContainer
    {
        public TableRoot Root { get; set; } = new TableRoot();
        void IXamlContainer.Add(object child) => Root = (TableRoot)child;
        public override IEnumerable<object> LogicalChildren => new object[] { Root };
    }

    public class TableRoot : Element, IXamlContainer
    {
        public IList<TableSection> Sections { get; } = new List<TableSection>();
        void IXamlContainer.Add(object child) => Sections.Add((TableSection)child);
        public override IEnumerable<object> LogicalChildren => Sections;
    }

    public class TableSection : Element, IXamlContainer
    {
        public IList<Cell> Cells { get; } = new List<Cell>();
        void IXamlContainer.Add(object child) => Cells.Add((Cell)child);
        public override IEnumerable<object> LogicalChildren => Cells;
    }

    public abstract class BindingBase
    {
        public string StringFormat { get; set; }
    }

    public class Binding : BindingBase
    {
        public Binding(string path) { Path = path; }
        public string Path { get; set; }

        /// <summary>
        /// Bindings are applied only when BindingContext is set, with no change tracking, converter
        /// or mode. Only a single property name is read, so a dotted or indexed path gives null,
        /// whereas Xamarin.Forms follows the whole path.
        /// </summary>
        public object Apply(object source, Type target)
        {
            var value = source?.GetType().GetProperty(Path)?.GetValue(source);
            if (StringFormat != null) return string.Format(StringFormat, value);
            if (target == typeof(string)) return value?.ToString();
            return value;
        }
    }

    public struct Color
    {
        public Color(double r, double g, double b, double a) { R = r; G = g; B = b; A = a; }
        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public static readonly Color Default = new Color(-1, -1, -1, -1);
        public static readonly Color White = new Color(1, 1, 1, 1);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        /// <summary>
        /// Only 6- or 8-digit hex is handled here; Xamarin.Forms also accepts the 3- and 4-digit
        /// short forms.
        /// </summary>
        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            if (hex.Length == 6) hex = "FF" + hex;
            var v = Convert.ToUInt32(hex, 16);
            return FromRgba((int)(v >> 16 & 255), (int)(v >> 8 & 255), (int)(v & 255), (int)(v >> 24));
        }
        public static Color Parse(string value)
        {
            if (value.StartsWith("#")) return FromHex(value);
            var field = typeof(Color).GetField(value, BindingFlags.Public | BindingFlags.Static);
            return field != null ? (Color)field.GetValue(null) : Default;
        }
    }

    public class ImageSource
    {
        public string File { get; private set; }
        public static ImageSource FromFile(string file) => new ImageSource { File = file };
        /// <summary>
        /// The stream is ignored and the source only records "(photo)", whereas Xamarin.Forms
        /// builds a StreamImageSource that reads it.
        /// </summary>
        public static ImageSource FromStream(Func<Stream> stream) => new ImageSource { File = "(photo)" };
        public static implicit operator ImageSource(string file) => FromFile(file);
        public override string ToString() => File;
    }
}
