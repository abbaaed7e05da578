/*
 * Main menu: each button navigates by relative URI to the game, score, about or help page, and
 * loading the menu clears the navigation back stack.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using System.Windows.Resources;
using Microsoft.Phone.Shell;
using System.Windows.Interop;

namespace ComboBUG
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Construtor
        public MainPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            //10/06/2012 - Remove back entries so that when the user clicks back in the main menu, he receives an confirmation asking if he really wants to quit
            try
            {
                // Runs on every load, including returns from GameOver and ScorePage, whose back
                // handlers navigate forward to this page; afterwards this page is the only entry
                // left. Any exception from RemoveBackEntry is swallowed.
                while (this.NavigationService.CanGoBack)
                {
                    this.NavigationService.RemoveBackEntry();
                }
            }
            catch
            { }
            //----------------
        }

        private void Start_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/GamePage.xaml", UriKind.Relative));
        }

        private void Score_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri(String.Format("/ScorePage.xaml"), UriKind.Relative));
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri(String.Format("/AboutPage.xaml"), UriKind.Relative));
        }
        
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri(String.Format("/HelpPage.xaml"), UriKind.Relative));

        }

        /// <summary>
        /// The empty override leaves e.Cancel unset, so the default back action runs, with no
        /// earlier page left to return to.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
        }
    }
}
