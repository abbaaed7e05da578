/*
 * Keeps XNA's FrameworkDispatcher pumped inside the Silverlight phone app, which XNA audio such as
 * GamePage's SoundEffect playback depends on. Update runs once at construction and then on every
 * timer tick between StartService and StopService.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Xna.Framework;

namespace ComboBUG
{
    public class XnaFrameworkDispatcherService : IApplicationService
    {
        private DispatcherTimer timer;

        public XnaFrameworkDispatcherService()
        {
            timer = new DispatcherTimer();
            // 333333 ticks of 100 ns is about 33 ms, roughly 30 updates a second.
            timer.Interval = TimeSpan.FromTicks(333333);
            timer.Tick += OnTimerTick;
            FrameworkDispatcher.Update();
        }

        private void OnTimerTick(object sender, EventArgs args)
        {
            FrameworkDispatcher.Update();
        }

        void IApplicationService.StartService(ApplicationServiceContext context)
        {
            timer.Start();
        }

        void IApplicationService.StopService()
        {
            timer.Stop();
        }
    }
}
