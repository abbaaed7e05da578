/*
 * Shows the end-of-game screen. On load it reads the score and level from the page's query string.
 * Its button posts them to Facebook through a FacebookShare built on the browserAuth control and
 * the Helper templates. A 250 ms DispatcherTimer then polls the share and turns its completed or
 * timeout flag into button text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Resources;
using Helpers;

namespace ComboBUG
{
    public partial class GameOver : PhoneApplicationPage
    {
        DispatcherTimer time_button_share = new DispatcherTimer();
        private int level, score;
        private FacebookShare facebookShare;
        public GameOver()
        {
            InitializeComponent();
            btshare.Click += new RoutedEventHandler(btshare_Click);
            
            this.Loaded += new RoutedEventHandler(GameOver_Loaded);
        }
                
        private void GameOver_Loaded(object sender, RoutedEventArgs e)
        {
            btshare.Content = "Share your score on Facebook";
            btshare.IsEnabled = true;
            
            // Both the "score" and "level" keys must be in the navigation URI; an empty value
            // leaves that field at 0.
            if (!String.IsNullOrEmpty(NavigationContext.QueryString["score"]))
                score = int.Parse(NavigationContext.QueryString["score"]);
 
            if (!String.IsNullOrEmpty(NavigationContext.QueryString["level"]))
                level = int.Parse(NavigationContext.QueryString["level"]);

        }

        private void btshare_Click(object sender, RoutedEventArgs e)
        {
            // Only the "Share your score on Facebook" label contains "share", so clicks during
            // "Processing..." or after "Completed with success!" do nothing; a timeout restores
            // the label and lets the button share again.
            if (btshare.Content.ToString().ToLower().IndexOf("share") != -1)
            {
                btshare.Content = "Processing...";
                time_button_share.Interval = TimeSpan.FromMilliseconds(250);
                // Removing the handler before adding it keeps a single Tick subscription across
                // retries.
                time_button_share.Tick -= new EventHandler(time_button_share_Tick);
                time_button_share.Tick += new EventHandler(time_button_share_Tick);
                // Tick runs on this UI thread, so it cannot fire before facebookShare is assigned
                // below.
                time_button_share.Start();
                facebookShare = new Helpers.FacebookShare(
                    browserAuth,
                    Helper.linkToShare, //content to share
                    Helper.shareTitle, //Title Name
                    string.Format(Helper.shareDescription, score.ToString(), level.ToString(), string.Empty, Helper.urlCentrodeTreinamento), //Description
                    Helper.shareImage); //Thumbnail to share
                
            }
        }

        void time_button_share_Tick(object sender, EventArgs e)
        {
            if (facebookShare.isCompleted)
            {
                btshare.Content = "Completed with success!";
                time_button_share.Stop();
            }

            if (facebookShare.timeout)
            {
                btshare.Content = "Share your score on Facebook";
                time_button_share.Stop();
                MessageBox.Show("Sorry! Facebook's server is not available, check your internet connection and try again!");
            }
            
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Goes forward to MainPage instead of back, and cancelling stops the default back
            // action.
            this.NavigationService.Navigate(new Uri(string.Format("/MainPage.xaml"), UriKind.Relative));
            e.Cancel = true;
        }

        private void btRestart_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri(string.Format("/GamePage.xaml"), UriKind.Relative));
        }
    }
}
