// Stand-in for Silverlight's XAML parser behind Application.LoadComponent: builds the elements that
// the XAML names, sets their properties, hooks their events and keeps their bindings.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;

namespace System.Windows
{
    internal class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly Dictionary<string, string[]> Namespaces = new Dictionary<string, string[]>
        {
            { "http://schemas.microsoft.com/winfx/2006/xaml/presentation", new[] { "System.Windows", "System.Windows.Controls" } },
            { "http://schemas.telerik.com/2008/xaml/presentation", new[] { "Telerik.Windows.Controls" } }
        };

        /// <summary>
        /// The component whose handlers the events hook and whose FindName the x:Name values fill.
        /// </summary>
        private readonly object root;

        private readonly List<IDictionary> resources = new List<IDictionary>();

        public XamlLoader(object root)
        {
            this.root = root;
        }

        private static Type TypeOf(XNamespace ns, string name)
        {
            return Namespaces[ns.NamespaceName].Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + name)).First(t => t != null);
        }

        /// <summary>
        /// Fills the instance (a new one when null) from the element; a DataTemplate keeps its
        /// content unbuilt until LoadContent.
        /// </summary>
        public object Build(XElement element, object instance)
        {
            Type type = instance?.GetType() ?? TypeOf(element.Name.Namespace, element.Name.LocalName);
            instance = instance ?? Activator.CreateInstance(type);
            if (element.Attribute(X + "Name") is XAttribute xName)
            {
                ((FrameworkElement)this.root).names[xName.Value] = instance;
            }
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X))
            {
                string name = attribute.Name.LocalName;
                object value = this.ValueOf(attribute.Value);
                if (name.Contains('.'))
                {
                    string[] parts = name.Split('.');
                    TypeOf(attribute.Name.Namespace, parts[0]).GetMethod("Set" + parts[1]).Invoke(null, new[] { instance, value });
                }
                else if (type.GetEvent(name) is EventInfo ev)
                {
                    ev.AddEventHandler(instance, Delegate.CreateDelegate(ev.EventHandlerType, this.root, attribute.Value));
                }
                else
                {
                    PropertyInfo property = type.GetProperty(name);
                    if (value is Binding binding && property.PropertyType != typeof(Binding))
                    {
                        ((FrameworkElement)instance).bindings[property] = binding;
                    }
                    else
                    {
                        // Silverlight's parser converts attribute text to any property type
                        // through type converters; this stub parses only bool and assigns every
                        // other value as the raw string.
                        property.SetValue(instance, property.PropertyType == typeof(bool) ? bool.Parse((string)value) : value);
                    }
                }
            }
            if (instance is DataTemplate template)
            {
                XElement content = element.Elements().Single();
                template.content = () => this.Build(content, null);
                return instance;
            }
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    object target = type.GetProperty(child.Name.LocalName.Split('.')[1]).GetValue(instance);
                    if (target is IDictionary dictionary)
                    {
                        this.resources.Add(dictionary);
                    }
                    foreach (XElement item in child.Elements())
                    {
                        this.Add(target, item);
                    }
                }
                else
                {
                    this.Add(instance, child);
                }
            }
            return instance;
        }

        /// <summary>
        /// Content goes to UserControl.Content, StackPanel.Children, a collection's Add, or under
        /// its x:Key to the enclosing resources.
        /// </summary>
        private void Add(object parent, XElement element)
        {
            object child = this.Build(element, null);
            string key = (string)element.Attribute(X + "Key");
            if (key != null)
            {
                ((IDictionary)parent)[key] = child;
            }
            else if (parent is UserControl userControl)
            {
                userControl.Content = (UIElement)child;
            }
            else if (parent is StackPanel panel)
            {
                panel.Children.Add((UIElement)child);
            }
            else
            {
                ((IList)parent).Add(child);
            }
        }

        private object ValueOf(string text)
        {
            if (text.StartsWith("{StaticResource "))
            {
                // Only dictionaries already met while building this same XAML are searched, in the
                // order found; Silverlight also looks up the element tree and
                // Application.Resources.
                string key = text.Substring(16).TrimEnd('}');
                return this.resources.Select(d => d[key]).First(v => v != null);
            }
            if (text.StartsWith("{Binding"))
            {
                Binding binding = new Binding();
                // Only Mode= is recognised. Every other part, such as Path=Name or Converter=...,
                // is stored as the path text itself, whereas Silverlight's parser reads each named
                // property.
                foreach (string part in text.Substring(8).TrimEnd('}').Split(',').Select(p => p.Trim()).Where(p => p.Length > 0))
                {
                    if (part.StartsWith("Mode="))
                    {
                        binding.Mode = Enum.Parse<BindingMode>(part.Substring(5));
                    }
                    else
                    {
                        binding.Path = part;
                    }
                }
                return binding;
            }
            return text;
        }
    }
}
