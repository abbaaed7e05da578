// The phone: the host's part of Windows Phone and no more. It starts the application, shows the
// page on screen after each command, and plays the user's commands (README.md lists them).
using System;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public class Phone
    {
        Application app;

        /// <summary>A fresh phone whose isolated storage lies in the given folder (else the default one).</summary>
        public Phone(string storageFolder = null)
        {
            Device.Reset();
            if (storageFolder != null) Device.StorageFolder = storageFolder;
        }

        public bool Closed { get; private set; }

        public PhoneApplicationPage Page
        {
            get { return app.RootVisual == null ? null : ((ContentControl)app.RootVisual).Content as PhoneApplicationPage; }
        }

        /// <summary>Creates the application, starts its services, launches it and opens its start page.</summary>
        public string Start(string assemblyName = "ComboBUG")
        {
            Assembly assembly = Assembly.Load(assemblyName);
            app = (Application)Activator.CreateInstance(assembly.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
            foreach (IApplicationService service in app.ApplicationLifetimeObjects.OfType<IApplicationService>())
                service.StartService(new ApplicationServiceContext());
            PhoneApplicationService.Current.RaiseLaunching();
            XDocument manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
            string page = manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            PhoneApplicationFrame.Root.Navigate(new Uri("/" + page, UriKind.Relative));
            return Settle();
        }

        /// <summary>Plays one command and returns the screen, then what the phone showed meanwhile.</summary>
        public string Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words.Length == 0 ? "" : words[0])
            {
                case "tap": Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : -1); break;
                case "back": Back(); break;
                case "rotate": Page.Turn(words[1] == "landscape" ? PageOrientation.LandscapeLeft : PageOrientation.PortraitUp); break;
                case "wait": Device.Advance(TimeSpan.FromMilliseconds(int.Parse(words[1]))); break;
                case "network": Device.Network = words[1] == "on"; break;
                case "quit": Close(); break;
                default: return "Commands: tap NAME [N], back, rotate landscape|portrait, wait MS, network on|off, quit\n";
            }
            return Settle();
        }

        void Tap(string name, int child)
        {
            UIElement element = Page.FindName(name) as UIElement;
            if (element != null && child >= 0) element = ((Panel)element).Children.ElementAtOrDefault(child);
            for (UIElement shown = element; shown != null; shown = shown.VisualParent)
            {
                if (shown.Visibility == Visibility.Collapsed) element = null;
            }
            if (element == null)
            {
                Device.Show("Nothing to tap at " + name + (child >= 0 ? " " + child : ""));
                return;
            }
            Button button = element as Button;
            if (button != null)
            {
                if (button.IsEnabled) button.RaiseClick();
                return;
            }
            while (VisualTreeHelper.GetChildrenCount(element) > 0) element = (UIElement)VisualTreeHelper.GetChild(element, 0);
            // Only MouseLeftButtonDown is raised here, on the element reached by following first
            // children down from the tapped one. On a phone, a touch is hit-tested to the element
            // under the finger, and MouseLeftButtonUp and Tap follow.
            element.RaiseMouseLeftButtonDown(new MouseButtonEventArgs());
        }

        /// <summary>The hardware Back key: a navigation the page asked for goes ahead, else back, else the app closes.</summary>
        void Back()
        {
            PhoneApplicationFrame frame = PhoneApplicationFrame.Root;
            int pending = frame.Pending;
            CancelEventArgs e = new CancelEventArgs();
            Page.PressBack(e);
            if (e.Cancel || frame.Pending != pending) return;
            if (frame.CanGoBack) frame.GoBack();
            else Close();
        }

        void Close()
        {
            PhoneApplicationService.Current.RaiseClosing();
            foreach (IApplicationService service in app.ApplicationLifetimeObjects.OfType<IApplicationService>())
                service.StopService();
            IsolatedStorageSettings.ApplicationSettings.Save();
            Closed = true;
        }

        string Settle()
        {
            Device.Pump();
            StringBuilder text = new StringBuilder(Closed ? "(the application has closed)\n" : Screen());
            foreach (string shown in Device.Shown) text.AppendLine(shown);
            Device.Shown.Clear();
            return text.ToString();
        }

        /// <summary>The page's class, then each named element with its text, content, state and unnamed children.</summary>
        public string Screen()
        {
            PhoneApplicationPage page = Page;
            if (page == null) return "(no page)\n";
            StringBuilder text = new StringBuilder("[" + page.GetType().Name + "]\n");
            foreach (var pair in page.NameScope)
            {
                object element = pair.Value;
                text.Append(pair.Key);
                if (element is TextBlock) text.Append(" \"" + ((TextBlock)element).Text + "\"");
                if (element is ContentControl && ((ContentControl)element).Content is string) text.Append(" \"" + ((ContentControl)element).Content + "\"");
                if (element is RowDefinition) text.Append(" " + ((RowDefinition)element).Height);
                if (element is Control) text.Append(((Control)element).IsEnabled ? " enabled" : " disabled");
                if (element is UIElement) text.Append(((UIElement)element).Visibility == Visibility.Visible ? " visible" : " collapsed");
                text.AppendLine();
                Panel panel = element as Panel;
                if (panel == null) continue;
                UIElement[] unnamed = panel.Children.Where(c => !page.NameScope.ContainsValue(c)).ToArray();
                if (unnamed.Length == 0) continue;
                double perRow = Math.Floor(panel.Width / ((FrameworkElement)unnamed[0]).Width);
                int row = double.IsNaN(perRow) || perRow < 1 ? unnamed.Length : (int)perRow;
                for (int i = 0; i < unnamed.Length; i += row)
                    text.AppendLine("  " + string.Join(" ", unnamed.Skip(i).Take(row).Select(Word)));
            }
            return text.ToString();
        }

        /// <summary>The file name of the child's first image (marked '?' where the app has no such resource).</summary>
        static string Word(UIElement child)
        {
            Image image = FirstImage(child);
            if (image == null || !(image.Source is BitmapImage)) return child.GetType().Name;
            Uri source = ((BitmapImage)image.Source).UriSource;
            return (Application.OpenResource(source) == null ? "?" : "") + Path.GetFileNameWithoutExtension(source.OriginalString);
        }

        static Image FirstImage(UIElement element)
        {
            if (element is Image) return (Image)element;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Image image = FirstImage((UIElement)VisualTreeHelper.GetChild(element, i));
                if (image != null) return image;
            }
            return null;
        }

        static void Main()
        {
            Phone phone = new Phone();
            Device.Answer = (caption, text) =>
            {
                foreach (string shown in Device.Shown) Console.WriteLine(shown);
                Device.Shown.Clear();
                Console.WriteLine("(ok or cancel?)");
                string answer = Console.ReadLine();
                return answer == null || answer.Trim() != "cancel";
            };
            Console.Write(phone.Start());
            string line;
            while (!phone.Closed && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                try
                {
                    Console.Write(phone.Run(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("Unhandled exception: " + e);
                }
            }
            if (!phone.Closed) phone.Run("quit");
        }
    }
}
