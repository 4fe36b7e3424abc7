// Does ArcGIS Pro's part for the add-in and no more: an empty map as the active map view, the
// module created and loaded as Config.daml declares it, and a click on the button class named on
// the command line, such as QuickTime_Enable. As WPF, it runs only on Windows.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using ArcGIS.Desktop.Framework;
using Button = ArcGIS.Desktop.Framework.Contracts.Button;
using Module = ArcGIS.Desktop.Framework.Contracts.Module;
using ArcGIS.Desktop.Mapping;

internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        XElement daml = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Config.daml"));
        XNamespace ns = daml.Name.Namespace;
        Assembly addIn = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, daml.Attribute("defaultAssembly").Value));
        object Create(string className) =>
            Activator.CreateInstance(addIn.GetType(daml.Attribute("defaultNamespace").Value + "." + className), true);

        var app = new Application();
        var main = new Window { Title = "ArcGIS Pro (host)", Width = 800, Height = 600 };
        MapView.Active = new MapView(new Map());
        main.Loaded += (sender, e) =>
        {
            XElement module = daml.Descendants(ns + "insertModule").Single();
            FrameworkApplication.LoadModule(module.Attribute("id").Value, (Module)Create(module.Attribute("className").Value));
            XElement button = daml.Descendants(ns + "button").Single(b => (string)b.Attribute("className") == args[0]);
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Create(button.Attribute("className").Value), null);
        };
        app.Run(main);
    }
}
