// Stand-in for Silverlight for Windows Phone: the element tree and its values, routed events,
// Loaded, frame navigation with its back stack, DispatcherTimer on the phone's virtual clock and
// MessageBox through the phone. There is no renderer: ActualWidth/ActualHeight are Width/Height.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Navigation;
using WindowsPhone;

namespace System.Windows
{
    public class DependencyObject
    {
    }

    public enum Visibility { Visible, Collapsed }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public event MouseButtonEventHandler MouseLeftButtonDown;
        internal UIElement VisualParent;
        internal bool IsLoaded;

        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        /// <summary>Raises MouseLeftButtonDown here, then on each parent until one handles it.</summary>
        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            for (UIElement element = this; element != null && !e.Handled; element = element.VisualParent)
            {
                if (element.MouseLeftButtonDown != null) element.MouseLeftButtonDown(element, e);
            }
        }

        internal static void Adopt(UIElement parent, object child)
        {
            UIElement element = child as UIElement;
            if (element == null) return;
            element.VisualParent = parent;
            if (parent.IsLoaded) element.RaiseLoaded();
        }

        internal void RaiseLoaded()
        {
            if (IsLoaded) return;
            IsLoaded = true;
            if (this is FrameworkElement) ((FrameworkElement)this).RaiseLoadedEvent();
            foreach (UIElement child in VisualChildren.ToList()) child.RaiseLoaded();
        }

        /// <summary>
        /// Only clears IsLoaded down the tree. This stub has no Unloaded event, unlike Silverlight,
        /// which raises Unloaded when an element leaves the loaded tree.
        /// </summary>
        internal void Unload()
        {
            IsLoaded = false;
            foreach (UIElement child in VisualChildren) child.Unload();
        }
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public double ActualWidth { get { return double.IsNaN(Width) ? 0 : Width; } }
        public double ActualHeight { get { return double.IsNaN(Height) ? 0 : Height; } }
        public string Name { get; set; }
        public object Tag { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public event RoutedEventHandler Loaded;
        /// <summary>The x:Name scope of a XAML root, in the order of the XAML.</summary>
        internal Dictionary<string, object> NameScope;

        internal void RaiseLoadedEvent()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs());
        }

        /// <summary>Looks the name up in the scope of the nearest XAML root at or above this element.</summary>
        public object FindName(string name)
        {
            for (UIElement element = this; element != null; element = element.VisualParent)
            {
                FrameworkElement root = element as FrameworkElement;
                if (root != null && root.NameScope != null)
                {
                    object found;
                    return root.NameScope.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public struct GridLength
    {
        public GridLength(double pixels) : this()
        {
            Value = pixels;
        }

        public double Value { get; private set; }

        internal static GridLength Parse(string text)
        {
            // Reads a plain pixel number only. Silverlight's GridLength also accepts "Auto" and
            // star sizes such as "*" or "2*", but here those throw FormatException from
            // double.Parse.
            return new GridLength(double.Parse(text, Globalization.CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return Value.ToString(Globalization.CultureInfo.InvariantCulture);
        }
    }

    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);
        void StopService();
    }

    public class ApplicationServiceContext
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    public partial class Application
    {
        public static Application Current { get; internal set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
        }

        /// <summary>The resource of a "/Assembly;component/path" address, or null.</summary>
        internal static Stream OpenResource(Uri uri)
        {
            string address = uri.OriginalString.TrimStart('/');
            int split = address.IndexOf(";component/", StringComparison.Ordinal);
            if (split < 0) return null;
            Reflection.Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == address.Substring(0, split));
            return assembly == null ? null : assembly.GetManifestResourceStream(address.Substring(split + ";component/".Length));
        }
    }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // Nothing waits for a user here. An OK-only box returns OK at once. An OKCancel box
            // takes its answer from Device.Answer. On the phone, Show blocks until the user
            // dismisses the box.
            Device.Show("MessageBox " + (caption == string.Empty ? "" : "[" + caption + "] ") + messageBoxText);
            if (button == MessageBoxButton.OK) return MessageBoxResult.OK;
            return Device.Answer(caption, messageBoxText) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            UIElement.Adopt(owner, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].VisualParent = null;
            base.RemoveItem(index);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return Children; }
        }
    }

    public class StackPanel : Panel
    {
    }

    public class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; }
    }

    public class Grid : Panel
    {
        public Collection<RowDefinition> RowDefinitions { get; } = new Collection<RowDefinition>();

        /// <summary>A row only places an element on screen, and nothing is drawn here.</summary>
        public static void SetRow(UIElement element, int value)
        {
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = string.Empty;
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        object content;

        public object Content
        {
            get { return content; }
            set
            {
                if (content is UIElement) ((UIElement)content).VisualParent = null;
                content = value;
                Adopt(this, value);
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return content is UIElement ? new[] { (UIElement)content } : Enumerable.Empty<UIElement>(); }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public class UserControl : ContentControl
    {
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
    }

    /// <summary>
    /// Navigation as on the phone: Navigate returns at once and the page is shown from the
    /// dispatcher; the page comes from the application's XAML resource of that path.
    /// </summary>
    public class Frame : ContentControl
    {
        internal readonly List<JournalEntry> BackStack = new List<JournalEntry>();
        internal int Pending;
        Uri source;
        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack
        {
            get { return BackStack.Count > 0; }
        }

        public bool Navigate(Uri source)
        {
            Pending++;
            Device.Post(() => { Pending--; Go(source); });
            return true;
        }

        /// <summary>
        /// Shows the previous page at once, on the caller's thread. On the phone, GoBack, like
        /// Navigate, completes asynchronously. The kept Page object is shown again, with its
        /// NavigationContext from the first visit.
        /// </summary>
        public void GoBack()
        {
            JournalEntry entry = RemoveBackEntry();
            Show(entry.Page, entry.Source);
        }

        internal JournalEntry RemoveBackEntry()
        {
            JournalEntry entry = BackStack[BackStack.Count - 1];
            BackStack.RemoveAt(BackStack.Count - 1);
            return entry;
        }

        void Go(Uri uri)
        {
            string[] parts = uri.OriginalString.Split(new[] { '?' }, 2);
            Reflection.Assembly assembly = Application.Current.GetType().Assembly;
            Stream xaml = assembly.GetManifestResourceStream(parts[0].TrimStart('/'));
            if (xaml == null)
            {
                Device.Show("NavigationFailed " + uri.OriginalString);
                if (NavigationFailed != null)
                    NavigationFailed(this, new NavigationFailedEventArgs(uri, new InvalidOperationException("No XAML was found at the location '" + parts[0] + "'.")));
                return;
            }
            string type = (string)XDocument.Load(xaml).Root.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
            Page page = (Page)Activator.CreateInstance(assembly.GetType(type));
            page.NavigationContext = new NavigationContext(parts.Length > 1 ? parts[1] : string.Empty);
            page.NavigationService = new NavigationService(this);
            if (Content is Page) BackStack.Add(new JournalEntry(source, (Page)Content));
            Show(page, uri);
        }

        void Show(Page page, Uri uri)
        {
            if (Content is Page) ((Page)Content).Unload();
            source = uri;
            Content = page;
            if (Navigated != null) Navigated(this, new NavigationEventArgs(page, uri));
            page.RaiseLoaded();
        }
    }
}

namespace System.Windows.Navigation
{
    public class JournalEntry
    {
        internal JournalEntry(Uri source, Page page)
        {
            Source = source;
            Page = page;
        }

        public Uri Source { get; private set; }
        internal Page Page;
    }

    public sealed class NavigationService
    {
        readonly Frame frame;

        internal NavigationService(Frame frame)
        {
            this.frame = frame;
        }

        public bool CanGoBack
        {
            get { return frame.CanGoBack; }
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public JournalEntry RemoveBackEntry()
        {
            if (!frame.CanGoBack) throw new InvalidOperationException("The back stack is empty.");
            return frame.RemoveBackEntry();
        }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(string query)
        {
            QueryString = new Dictionary<string, string>();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                QueryString[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
            }
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Media
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public abstract class ImageSource : DependencyObject
    {
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            UIElement element = reference as UIElement;
            return element == null ? null : element.VisualParent;
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            return ((UIElement)reference).VisualChildren.Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).VisualChildren.ElementAt(childIndex);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>Nothing is drawn here, so a storyboard has nothing to animate.</summary>
    public class Storyboard : DependencyObject
    {
        public void Begin()
        {
        }
    }
}

namespace System.Windows.Threading
{
    /// <summary>Ticks on the phone's virtual clock (WindowsPhone.Device.Advance).</summary>
    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;
        internal TimeSpan Due;
        internal long Order;

        public void Start()
        {
            Device.Start(this);
        }

        public void Stop()
        {
            Device.Timers.Remove(this);
        }

        internal void RaiseTick()
        {
            if (Tick != null) Tick(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        /// <summary>
        /// Only stored here; nothing is drawn. On the phone, setting this to true shows the
        /// frame-rate counters on screen.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }
    }
}

// Namespaces that the game's using lines name and take nothing from.
namespace System.Windows.Ink { internal class Namespace { } }
namespace System.Windows.Media.Effects { internal class Namespace { } }
namespace System.Windows.Resources { internal class Namespace { } }
