// Stand-in for Xamarin.Forms.Xaml: builds a page at run time from the .xaml embedded in its assembly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option is ignored: every page is built from its XAML at run time, whatever is asked.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions compilationOptions) { }
    }

    public static class Loader
    {
        static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly XNamespace forms = "http://xamarin.com/schemas/2014/forms";

        // Called by the InitializeComponent that the build generates; returns the views by x:Name
        public static Dictionary<string, object> Load(object page)
        {
            var assembly = page.GetType().Assembly;
            var root = assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml"))
                .Select(n => XDocument.Load(assembly.GetManifestResourceStream(n)).Root)
                .FirstOrDefault(r => (string)r.Attribute(x + "Class") == page.GetType().FullName)
                ?? throw new InvalidOperationException("No embedded .xaml for " + page.GetType().FullName);
            var names = new Dictionary<string, object>();
            Fill(page, root, page, names);
            return names;
        }

        static object Build(XElement e, object page, Dictionary<string, object> names)
        {
            if (e.Name == x + "String") return e.Value;
            if (e.Name == x + "Array") return e.Elements().Select(c => Build(c, page, names)).ToList();
            var ns = e.Name.NamespaceName;
            string clr = ns == forms.NamespaceName ? "Xamarin.Forms"
                : ns == "http://xamarin.com/schemas/2020/toolkit" ? "Xamarin.CommunityToolkit.UI.Views"
                : ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0]
                : throw new InvalidOperationException("Unknown xmlns " + ns);
            var type = page.GetType().Assembly.GetType(clr + "." + e.Name.LocalName) ?? typeof(Loader).Assembly.GetType(clr + "." + e.Name.LocalName)
                ?? throw new InvalidOperationException("Unknown element " + e.Name);
            var obj = Activator.CreateInstance(type);
            Fill(obj, e, page, names);
            return obj;
        }

        static void Fill(object obj, XElement e, object page, Dictionary<string, object> names)
        {
            var type = obj.GetType();
            foreach (var a in e.Attributes())
            {
                if (a.IsNamespaceDeclaration) continue;
                if (a.Name == x + "Name") { names.Add(a.Value, obj); ((Element)obj).StyleId = a.Value; continue; }
                // Markup extensions such as bindings and StaticResource, attached properties and
                // other namespaced attributes are skipped, so none of them is applied, unlike real
                // XAML.
                if (a.Name.Namespace != XNamespace.None || a.Name.LocalName.Contains('.') || a.Value.StartsWith("{")) continue;
                var ev = type.GetEvent(a.Name.LocalName);
                if (ev != null)
                {
                    var method = page.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?? throw new InvalidOperationException("No method " + a.Value + " for " + a.Name);
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, page, method));
                    continue;
                }
                var prop = type.GetProperty(a.Name.LocalName);
                var value = prop != null && prop.CanWrite ? Convert(a.Value, prop.PropertyType) : null;
                if (value != null) prop.SetValue(obj, value);   // looks (colours, fonts, layout) are not kept
            }
            foreach (var c in e.Elements())
            {
                if (c.Name.LocalName.Contains('.'))
                {
                    var prop = type.GetProperty(c.Name.LocalName.Split('.')[1]) ?? throw new InvalidOperationException("Unknown property " + c.Name);
                    var values = c.Elements().Select(v => Build(v, page, names)).ToList();
                    if (prop.GetValue(obj) is IList list && !prop.CanWrite) foreach (var v in values) list.Add(v);
                    else prop.SetValue(obj, values[0]);
                    continue;
                }
                var child = Build(c, page, names);
                ((Element)child).Parent = (Element)obj;
                var children = type.GetProperty("Children");
                // The content property is chosen by name, Children first and Content otherwise,
                // not from the ContentProperty attribute that real XAML reads.
                if (children != null) ((IList)children.GetValue(obj)).Add(child);
                else type.GetProperty("Content").SetValue(obj, child);
            }
        }

        static object Convert(string value, Type type)
        {
            if (type == typeof(string)) return value;
            if (type == typeof(double)) return double.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value);
            // Other types with no implicit conversion from string, int among them, give null and
            // the attribute is dropped.
            return type.GetMethod("op_Implicit", new[] { typeof(string) })?.Invoke(null, new object[] { value });
        }
    }
}
