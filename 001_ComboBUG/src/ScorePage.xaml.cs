/*
 * Shows the best score and level saved in IsolatedStorageSettings under "maxScore" and "maxLevel",
 * and lets the player post them to Facebook or start a new game. Loading reads both strings into
 * lblScore and lblLevel and hides the score view when either one is missing. The share button
 * hides the view and builds a FacebookShare from the label texts and the Helper templates. A 250
 * ms DispatcherTimer then polls its completed and timeout flags to update the button and bring the
 * view back.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using Helpers;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using System.ComponentModel;

namespace ComboBUG
{
    public partial class ScorePage : PhoneApplicationPage
    {
        private FacebookShare facebookShare;
        DispatcherTimer time_button_share = new DispatcherTimer();
        // Constructor
        public ScorePage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ScorePage_Loaded);
            NewGame.Click += new RoutedEventHandler(NewGame_Click);
            btShare.Click += new RoutedEventHandler(btShare_Click);
        }

        private void ScorePage_Loaded(object sender, RoutedEventArgs e)
        {
            // Reset on every load so the button's "share" test passes again after an earlier
            // share.
            btShare.Content = "Share your score on Facebook";
            btShare.IsEnabled = true;
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            string strScore = "0";
            string strLevel = "0";

            bool erroExecucao = false;
            try
            {
                // A missing key sets strScore to null, which later hides the score view.
                settings.TryGetValue<string>("maxScore", out strScore);
                lblScore.Text = strScore; 
            }
            catch
            {
                erroExecucao = true;
            }

            try
            {
                // Thrown on purpose: once reading the score has failed, the level read is skipped
                // and the flag stays set.
                if (erroExecucao) throw new Exception("Error above, prevent this to be executed!");
                settings.TryGetValue<string>("maxLevel", out strLevel);
                lblLevel.Text = strLevel;
            }
            catch
            {
                erroExecucao = true;
            }
           


            // Any read failure, or a missing value for either key, collapses both values, the
            // level caption and the share button, so no partial record is shown or shared.
            if (erroExecucao || string.IsNullOrEmpty(strScore) || string.IsNullOrEmpty(strLevel))
            {
                lblLevel.Visibility = Visibility.Collapsed;
                lblScore.Visibility = Visibility.Collapsed;
                labelLevel.Visibility = Visibility.Collapsed;
                btShare.Visibility = Visibility.Collapsed;
            }
            else
            {
                lblLevel.Visibility = Visibility.Visible;
                lblScore.Visibility = Visibility.Visible;
                labelLevel.Visibility = Visibility.Visible;
                btShare.Visibility = Visibility.Visible;
            }
        }

        private void btShare_Click(object sender, RoutedEventArgs e)
        {
            // The score view is hidden on every click, even when the label no longer contains
            // "share" and no share starts.
            lblLevel.Visibility = Visibility.Collapsed;
            lblScore.Visibility = Visibility.Collapsed;
            labelLevel.Visibility = Visibility.Collapsed;
            NewGame.Visibility = Visibility.Collapsed;
            if (btShare.Content.ToString().ToLower().IndexOf("share") != -1)
            {
                btShare.Content = "Processing...";
                time_button_share.Interval = TimeSpan.FromMilliseconds(250);
                // Unsubscribing first keeps a single Tick handler across retries after a timeout.
                time_button_share.Tick -= new EventHandler(time_button_share_Tick);
                time_button_share.Tick += new EventHandler(time_button_share_Tick);
                time_button_share.Start();
                // The displayed label texts become {0} and {1} of the description, so what is
                // posted matches what the page shows.
                facebookShare = new Helpers.FacebookShare(
                    browserAuth,
                    Helper.linkToShare, //content to share
                    Helper.shareTitle, //Title Name
                    string.Format(Helper.shareDescription, lblScore.Text, lblLevel.Text, string.Empty, Helper.urlCentrodeTreinamento), //Description
                    Helper.shareImage); //Thumbnail to share
            }
            
        }

        void time_button_share_Tick(object sender, EventArgs e)
        {
            // Tick runs on the UI thread only after the click handler returns, so facebookShare is
            // already set when this is read.
            if (facebookShare.isCompleted)
            {
                btShare.Content = "Completed with success!";
                time_button_share.Stop();
            }

            if (facebookShare.timeout)
            {
                btShare.Content = "Share your score on Facebook";
                time_button_share.Stop();
                MessageBox.Show("Sorry! Facebook's server is not available, check your internet connection and try again!");
            }

            // After either outcome the score view returns, New game included.
            if (facebookShare.isCompleted || facebookShare.timeout)
            {
                lblLevel.Visibility = Visibility.Visible;
                lblScore.Visibility = Visibility.Visible;
                labelLevel.Visibility = Visibility.Visible;
                btShare.Visibility = Visibility.Visible;
                NewGame.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Starts a new game; this button is hidden while a share is in progress.
        /// </summary>
        private void NewGame_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/GamePage.xaml", UriKind.Relative));
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Goes forward to MainPage, whose Loaded handler empties the back stack. Cancelling
            // stops the default back action, so this is the only navigation.
            this.NavigationService.Navigate(new Uri(string.Format("/MainPage.xaml"), UriKind.Relative));
            e.Cancel = true;
        }
    }
}
