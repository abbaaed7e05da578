// Stand-in for the Windows Phone SDK's Microsoft.Phone.Controls and Microsoft.Phone.Shell: the
// page with its Back key and orientation, the root frame, the application's lifetime service,
// and a WebBrowser that reaches only the stand-in servers registered for a host.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using WindowsPhone;

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }
    public enum PageOrientation { None = 0, Portrait = 1, Landscape = 2, PortraitUp = 5, PortraitDown = 9, LandscapeLeft = 18, LandscapeRight = 34 }

    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation)
        {
            Orientation = orientation;
        }

        public PageOrientation Orientation { get; private set; }
    }

    public class PhoneApplicationPage : Page
    {
        public SupportedPageOrientation SupportedOrientations { get; set; } = SupportedPageOrientation.Portrait;
        public PageOrientation Orientation { get; set; } = PageOrientation.PortraitUp;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }

        internal void PressBack(CancelEventArgs e)
        {
            OnBackKeyPress(e);
        }

        /// <summary>Turns the page where it supports the new orientation.</summary>
        internal void Turn(PageOrientation orientation)
        {
            if (((int)SupportedOrientations & (int)orientation & 3) == 0) return;
            Orientation = orientation;
            if (OrientationChanged != null) OrientationChanged(this, new OrientationChangedEventArgs(orientation));
        }
    }

    public class PhoneApplicationFrame : Frame
    {
        /// <summary>The first frame the application creates is the one the phone navigates.</summary>
        internal static PhoneApplicationFrame Root;

        public PhoneApplicationFrame()
        {
            if (Root == null) Root = this;
        }
    }

    public class WebBrowser : Control
    {
        /// <summary>The stand-in servers by host: each gives the address the browser lands on.</summary>
        internal static readonly Dictionary<string, Func<Uri, Uri>> Servers = new Dictionary<string, Func<Uri, Uri>>();

        public bool IsScriptEnabled { get; set; }
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public void Navigate(Uri uri)
        {
            Device.Post(() =>
            {
                Func<Uri, Uri> server;
                if (!Device.Network || !Servers.TryGetValue(uri.Host, out server))
                {
                    Device.Show("WebBrowser cannot reach " + uri.Host);
                    if (NavigationFailed != null) NavigationFailed(this, new NavigationFailedEventArgs(uri, new System.Net.WebException("No network")));
                    return;
                }
                Uri landed = server(uri);
                if (Navigated != null) Navigated(this, new NavigationEventArgs(null, landed));
            });
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    public class PhoneApplicationService : IApplicationService
    {
        public static PhoneApplicationService Current { get; internal set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        /// <summary>
        /// Activated and Deactivated are never raised in this stub, since no method here invokes
        /// them; the phone's service raises them when the application is deactivated and resumed.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public PhoneApplicationService()
        {
            Current = this;
        }

        /// <summary>
        /// Empty here, so starting the service wires up nothing: Launching and Closing fire only
        /// when RaiseLaunching or RaiseClosing is called. The phone's own service raises its
        /// lifetime events itself once it is started.
        /// </summary>
        void IApplicationService.StartService(ApplicationServiceContext context)
        {
        }

        void IApplicationService.StopService()
        {
        }

        internal void RaiseLaunching()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
        }
    }
}
