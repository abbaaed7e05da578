using System;
using System.ComponentModel;
using Microsoft.Phone.Controls;

namespace ComboBUG
{
    public partial class EndOfGame : PhoneApplicationPage
    {
        public EndOfGame()
        {
            InitializeComponent();
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The game page behind has an empty board, so Back goes to MainPage instead.
            this.NavigationService.Navigate(new Uri(string.Format("/MainPage.xaml"), UriKind.Relative));
            e.Cancel = true;
        }
    }
}
