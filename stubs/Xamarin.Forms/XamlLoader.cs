// Stand-in of Xamarin.Forms' XAML step at run time: builds a page from its XAML text.
// Elements whose type the stand-in has, attribute values converted to the property's type, event
// attributes bound to the page's handlers, {Binding}, x:Array, property elements and item templates.
// What only lays out or styles (Grid.Row, OnIdiom, OnPlatform, margins, fonts) is skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Parses the XAML text, then Fill walks each element: x:Name values go into the returned name
    /// table, plain attributes set properties or hook events to the page's methods, and child
    /// elements become property values or container children through Build, which finds each type
    /// from the element's namespace.
    /// </summary>
    public static class XamlLoader
    {
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Fills <paramref name="root"/> from the XAML and returns its named elements.</summary>
        public static IDictionary<string, object> Load(object root, string xaml)
        {
            var names = new Dictionary<string, object>();
            Fill(root, XDocument.Parse(xaml).Root, root, names);
            return names;
        }

        static Type ResolveType(XName name)
        {
            string ns = name.NamespaceName, typeName;
            if (ns == FormsNs)
                typeName = "Xamarin.Forms." + name.LocalName;
            else if (ns.StartsWith("clr-namespace:"))
                typeName = ns.Substring(14).Split(';')[0] + "." + name.LocalName;
            else
                return null;
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
        }

        static object Build(XElement element, object page, IDictionary<string, object> names)
        {
            if (element.Name == XName.Get("String", XNs)) return element.Value;
            if (element.Name == XName.Get("Array", XNs))
                return element.Elements().Select(e => Build(e, page, names)).Where(o => o != null).ToArray();
            var type = ResolveType(element.Name);
            // A type that cannot be found is dropped here together with its subtree, where
            // Xamarin.Forms raises a XAML parse error.
            if (type == null || type.IsAbstract) return null;
            if (type == typeof(DataTemplate))
            {
                var content = element.Elements().First();
                return new DataTemplate(() => Build(content, page, new Dictionary<string, object>()));
            }
            var obj = Activator.CreateInstance(type);
            Fill(obj, element, page, names);
            return obj;
        }

        static void Fill(object obj, XElement element, object page, IDictionary<string, object> names)
        {
            var type = obj.GetType();
            var attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
            foreach (var a in attributes.Where(a => a.Name == XName.Get("Name", XNs)))
            {
                names[a.Value] = obj;
                if (obj is Element e) e.StyleId = a.Value;
            }
            foreach (var a in attributes.Where(a => a.Name.Namespace == XNamespace.None && !a.Name.LocalName.Contains('.')))
            {
                var property = type.GetProperty(a.Name.LocalName);
                if (property != null) SetAttribute(obj, property, a.Value);
            }
            foreach (var a in attributes.Where(a => a.Name.Namespace == XNamespace.None))
            {
                var evt = type.GetEvent(a.Name.LocalName);
                var handler = evt == null ? null : page.GetType().GetMethod(a.Value, Members);
                if (handler != null) evt.AddEventHandler(obj, Delegate.CreateDelegate(evt.EventHandlerType, page, handler));
            }
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    var property = type.GetProperty(child.Name.LocalName.Split('.')[1]);
                    if (property == null) continue;
                    var values = child.Elements().Select(e => Build(e, page, names)).Where(v => v != null).ToList();
                    if (!property.CanWrite && property.GetValue(obj) is IList list)
                        values.ForEach(v => list.Add(v));
                    else if (values.Count > 0 && property.PropertyType.IsInstanceOfType(values[0]))
                        property.SetValue(obj, values[0]);
                }
                else if (obj is IXamlContainer container)
                {
                    var built = Build(child, page, names);
                    if (built != null) container.Add(built);
                }
            }
        }

        static void SetAttribute(object obj, PropertyInfo property, string value)
        {
            var binding = Regex.Match(value, @"^\{Binding\s+([\w.]+)(?:\s*,\s*StringFormat='([^']*)')?\s*\}$");
            if (binding.Success)
            {
                var b = new Binding(binding.Groups[1].Value) { StringFormat = binding.Groups[2].Success ? binding.Groups[2].Value : null };
                if (typeof(BindingBase).IsAssignableFrom(property.PropertyType)) property.SetValue(obj, b);
                else if (obj is Element element) element.Bindings.Add((property, b));
                return;
            }
            if (value.StartsWith("{") || !property.CanWrite) return;
            var t = property.PropertyType;
            // A value that fails to convert is ignored in this stub, while Xamarin.Forms reports
            // it as a XAML parse error.
            try
            {
                object converted =
                    t == typeof(string) ? value :
                    t == typeof(Color) ? Color.Parse(value) :
                    t == typeof(ImageSource) ? ImageSource.FromFile(value) :
                    t.IsEnum ? Enum.Parse(t, value) :
                    Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                property.SetValue(obj, converted);
            }
            catch (FormatException) { }
            catch (ArgumentException) { }
        }
    }
}
