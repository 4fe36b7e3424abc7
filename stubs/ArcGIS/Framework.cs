// Plain stand-in for the ArcGIS Pro SDK: ArcGIS Pro is the host and no registry serves it. Only
// the types and members that the add-in calls, with plain behaviour that lets its code run.
using System.Collections.Generic;
using System.Windows;

namespace ArcGIS.Desktop.Framework
{
    public static class FrameworkApplication
    {
        private static readonly Dictionary<string, Contracts.Module> modules = new Dictionary<string, Contracts.Module>();

        public static Application Current => Application.Current;

        /// <summary>
        /// The host's part: registers a module under its DAML id and initializes it, as ArcGIS
        /// Pro does when it loads the add-in.
        /// </summary>
        public static void LoadModule(string id, Contracts.Module module)
        {
            modules[id] = module;
            module.Initialize();
        }

        public static Contracts.Module FindModule(string id) => modules.TryGetValue(id, out var module) ? module : null;
    }
}

namespace ArcGIS.Desktop.Framework.Contracts
{
    public abstract class Module
    {
        protected internal virtual bool Initialize() => true;

        protected virtual bool CanUnload() => true;
    }

    public abstract class Button
    {
        protected virtual void OnClick() { }
    }
}

namespace ArcGIS.Desktop.Framework.Controls
{
    public class ProWindow : Window { }
}

namespace ArcGIS.Desktop.Framework.Dialogs
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string text, string caption = "", MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage image = MessageBoxImage.None) => System.Windows.MessageBox.Show(text, caption, button, image);
    }
}

namespace ArcGIS.Desktop.Internal.Framework
{
    public static class DialogManager
    {
        public static MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxButton button, MessageBoxImage image)
            => System.Windows.MessageBox.Show(text, caption, button, image);
    }
}
