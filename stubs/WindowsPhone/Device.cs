// Stand-in for the phone itself, as the platform stand-ins below reach it: the virtual clock that
// drives DispatcherTimer, the dispatcher's queue, the network switch, the isolated storage folder,
// what the phone shows (message boxes, sounds, failed navigations, posts) and the user's answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;

namespace WindowsPhone
{
    public static class Device
    {
        public static TimeSpan Now { get; private set; }
        public static bool Network = true;
        public static string StorageFolder = Path.Combine(AppContext.BaseDirectory, "IsolatedStore");
        /// <summary>What the phone showed since it last read this list.</summary>
        public static readonly List<string> Shown = new List<string>();
        /// <summary>The user's answer to an OK/Cancel message box (caption, text): true for OK.</summary>
        public static Func<string, string, bool> Answer = (caption, text) => true;

        internal static readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();
        static readonly Queue<Action> queue = new Queue<Action>();
        static long started;

        internal static void Show(string line)
        {
            Shown.Add(line);
        }

        internal static void Post(Action action)
        {
            queue.Enqueue(action);
        }

        internal static void Start(DispatcherTimer timer)
        {
            timer.Due = Now + timer.Interval;
            timer.Order = started++;
            if (!Timers.Contains(timer)) Timers.Add(timer);
        }

        /// <summary>Runs what the dispatcher was handed, in order, until nothing is left.</summary>
        public static void Pump()
        {
            while (queue.Count > 0) queue.Dequeue()();
        }

        /// <summary>Moves the clock on; each timer ticks when due, in time order.</summary>
        public static void Advance(TimeSpan span)
        {
            TimeSpan end = Now + span;
            while (true)
            {
                DispatcherTimer next = Timers.Where(t => t.Due <= end).OrderBy(t => t.Due).ThenBy(t => t.Order).FirstOrDefault();
                if (next == null) break;
                Now = next.Due;
                next.Due += next.Interval;
                next.RaiseTick();
                Pump();
            }
            Now = end;
        }

        /// <summary>A fresh phone: no app, no timers, nothing queued or shown, the network on.</summary>
        public static void Reset()
        {
            Timers.Clear();
            queue.Clear();
            Shown.Clear();
            Now = TimeSpan.Zero;
            Network = true;
            Answer = (caption, text) => true;
            System.Windows.Application.Current = null;
            Microsoft.Phone.Controls.PhoneApplicationFrame.Root = null;
            Microsoft.Phone.Shell.PhoneApplicationService.Current = null;
            System.IO.IsolatedStorage.IsolatedStorageSettings.loaded = null;
            Microsoft.Xna.Framework.FrameworkDispatcher.Updated = false;
            Microsoft.Devices.Radio.FMRadio.Instance.PowerMode = Microsoft.Devices.Radio.RadioPowerMode.Off;
            Facebook.FacebookClient.Feed.Clear();
        }
    }
}
