using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;



namespace WindowsPhoneGameCores
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(MainPage_Loaded);
            
        }

        //Ao ser criada a página, é necessário remover do BackStack, pq se voltar pra ela é criado um histórico completo dos passos anteriores pela ela mesmo
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
           
            // The do loop calls RemoveBackEntry once before checking CanGoBack. On an empty back
            // stack, as on first launch, that call throws and the empty catch absorbs it.
            try
            {
                do
                {
                    NavigationService.RemoveBackEntry();//Caso haja algum backEntry armazenado esse código elimina do stack
                } while (NavigationService.CanGoBack);//Continua removendo enquanto houver páginas no histórico
            }
            catch { }
          }

        ////Botão Start
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/GamePage.xaml", UriKind.Relative));
        }

        //Botão Score
        private void Score_Click(object sender, RoutedEventArgs e)
        {            
            NavigationService.Navigate(new Uri(String.Format("/ScorePage.xaml"), UriKind.Relative));
        }
       
        ////Botão About
        private void About_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri(String.Format("/AboutPage.xaml"), UriKind.Relative));
        }

        //Código não utilizado - Botão Help
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri(String.Format("/HelpPage.xaml"), UriKind.Relative));
        }

        /// <summary>
        /// Base is not called and Cancel stays false, so Back goes ahead. With the back stack
        /// cleared on load, Back from here leaves the app.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
        }

    }
}
