// Stand-in for the Silverlight runtime's XAML reader, behind Application.LoadComponent: reads the
// page that the markup step embedded and builds its elements by their type names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// The uri has the form "/Assembly;component/Name.xaml"; the page is embedded as Name.xaml.
        /// </summary>
        public static void Load(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            Dictionary<string, object> names = new Dictionary<string, object>();
            Fill(component, XElement.Load(Assembly.Load(parts[0]).GetManifestResourceStream(parts[1])), component, names);
            if (component is FrameworkElement element)
            {
                element._names = names;
            }
        }

        private static void Fill(object target, XElement xml, object component, Dictionary<string, object> names)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in xml.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != X + "Class"))
            {
                string name = attribute.Name.LocalName;
                int dot = name.IndexOf('.');
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                    if (target is FrameworkElement element)
                    {
                        element.Name = attribute.Value;
                    }
                }
                else if (dot > 0)
                {
                    // An attached property, through its owner's static SetX.
                    MethodInfo setter = TypeOf(name.Substring(0, dot)).GetMethod("Set" + name.Substring(dot + 1));
                    setter.Invoke(null, new[] { target, Convert(attribute.Value, setter.GetParameters()[1].ParameterType) });
                }
                else if (type.GetEvent(name) is EventInfo handled)
                {
                    MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, component, handler));
                }
                else
                {
                    PropertyInfo property = type.GetProperty(name) ?? throw new ArgumentException("Unknown attribute " + name + " on " + type.Name);
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                }
            }

            foreach (XElement child in xml.Elements())
            {
                // A property element such as <Grid.RenderTransform>, else content: Children or Content.
                string[] name = child.Name.LocalName.Split('.');
                if (name.Length == 2)
                {
                    type.GetProperty(name[1]).SetValue(target, Create(child.Elements().First(), component, names));
                }
                else if (type.GetProperty("Children") is PropertyInfo children)
                {
                    ((IList)children.GetValue(target)).Add(Create(child, component, names));
                }
                else
                {
                    type.GetProperty("Content").SetValue(target, Create(child, component, names));
                }
            }
        }

        private static object Create(XElement xml, object component, Dictionary<string, object> names)
        {
            // Elements are found by type name in this assembly alone, ignoring the XML namespace,
            // unlike Silverlight, which maps each xmlns to assemblies and namespaces.
            object created = Activator.CreateInstance(TypeOf(xml.Name.LocalName));
            Fill(created, xml, component, names);
            return created;
        }

        private static Type TypeOf(string name)
        {
            return typeof(XamlLoader).Assembly.GetTypes().FirstOrDefault(t => t.IsPublic && t.Name == name)
                ?? throw new ArgumentException("Unknown element " + name);
        }

        private static object Convert(string text, Type type)
        {
            // Only enums, Point, Thickness and what System.Convert.ChangeType reads are converted,
            // unlike Silverlight, which also applies type converters and markup extensions.
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            else if (type != typeof(Point) && type != typeof(Thickness))
            {
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }

            // "x,y" for a point; one, two or four lengths for a thickness.
            double[] n = text.Split(',').Select(part => double.Parse(part, CultureInfo.InvariantCulture)).ToArray();
            // Two lengths "4,8" give Left 4, Top 8, Right 4, Bottom 8, as in Silverlight, and one
            // length fills all four sides.
            return type == typeof(Point) ? new Point(n[0], n[1]) : new Thickness(n[0], n[1 % n.Length], n[2 % n.Length], n[3 % n.Length]);
        }
    }
}
