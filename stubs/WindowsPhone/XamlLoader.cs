// Stand-in for Silverlight's XAML loader (Application.LoadComponent): builds the tree of an
// embedded XAML resource on the given root. Elements by xmlns, attributes to properties, event
// attributes to the root's method of that name, content to Children/Content/property elements,
// x:Name into the root's name scope.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    public partial class Application
    {
        /// <summary>
        /// Builds objects from the XML by reflection, with fewer rules than Silverlight's parser.
        /// Errors come as InvalidOperationException, where Silverlight raises XamlParseException.
        /// Type lookup covers only the five listed namespaces and clr-namespace prefixes.
        /// </summary>
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] SilverlightNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging" };

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XElement root = XDocument.Load(OpenResource(resourceLocator)).Root;
            Dictionary<string, object> scope = new Dictionary<string, object>();
            if (component is FrameworkElement) ((FrameworkElement)component).NameScope = scope;
            Fill(component, root, component, scope);
        }

        static Type TypeOf(XName name)
        {
            string ns = name.NamespaceName;
            IEnumerable<string> candidates = ns == Presentation
                ? SilverlightNamespaces.Select(n => n + "." + name.LocalName)
                : new[] { ns.Substring("clr-namespace:".Length).Split(';')[0] + "." + name.LocalName };
            Type type = candidates.SelectMany(n => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n))).FirstOrDefault(t => t != null);
            if (type == null) throw new InvalidOperationException("XAML: unknown element " + name);
            return type;
        }

        static object Create(XElement element, object root, Dictionary<string, object> scope)
        {
            object created = Activator.CreateInstance(TypeOf(element.Name));
            Fill(created, element, root, scope);
            return created;
        }

        static void Fill(object target, XElement element, object root, Dictionary<string, object> scope)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name.Namespace == X)
                {
                    if (name == "Name")
                    {
                        scope[attribute.Value] = target;
                        if (target is FrameworkElement) ((FrameworkElement)target).Name = attribute.Value;
                    }
                    continue;
                }
                if (name.Contains('.'))
                {
                    string[] parts = name.Split('.');
                    MethodInfo setter = TypeOf(XName.Get(parts[0], attribute.Name.NamespaceName == "" ? element.GetDefaultNamespace().NamespaceName : attribute.Name.NamespaceName)).GetMethod("Set" + parts[1]);
                    setter.Invoke(null, new[] { target, Convert(attribute.Value, setter.GetParameters()[1].ParameterType) });
                    continue;
                }
                EventInfo handler = type.GetEvent(name);
                if (handler != null)
                {
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                    continue;
                }
                PropertyInfo property = type.GetProperty(name);
                if (property == null) throw new InvalidOperationException("XAML: " + type.Name + " has no " + name);
                property.SetValue(target, Convert(attribute.Value, property.PropertyType));
            }
            foreach (XElement child in element.Elements())
            {
                if (!child.Name.LocalName.Contains('.'))
                {
                    AddContent(target, Create(child, root, scope));
                    continue;
                }
                PropertyInfo property = type.GetProperty(child.Name.LocalName.Split('.')[1]);
                object value = property.GetValue(target);
                foreach (XElement item in child.Elements())
                {
                    object created = Create(item, root, scope);
                    if (value is IDictionary)
                        ((IDictionary)value).Add((string)item.Attribute(X + "Key") ?? (string)item.Attribute(X + "Name"), created);
                    else if (value is IList)
                        ((IList)value).Add(created);
                    else
                        property.SetValue(target, created);
                }
            }
        }

        /// <summary>
        /// Content goes only to Panel.Children or ContentControl.Content. Silverlight instead
        /// follows each type's ContentProperty attribute, so any other kind of target fails the
        /// cast here.
        /// </summary>
        static void AddContent(object target, object content)
        {
            if (target is Panel)
                ((Panel)target).Children.Add((UIElement)content);
            else
                ((ContentControl)target).Content = content;
        }

        /// <summary>
        /// Text converts only to enums, GridLength, ImageSource and IConvertible types. Silverlight
        /// also applies type converters, such as those for brushes and thicknesses, and markup
        /// extensions like {Binding}. Here those values reach string properties as plain text or
        /// fail in ChangeType.
        /// </summary>
        static object Convert(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(GridLength)) return GridLength.Parse(text);
            if (type == typeof(ImageSource)) return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
