using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Shell;
using System.Diagnostics;//Para poder usar o debugger
using System.Windows.Resources;
using System.IO.IsolatedStorage;//Para poder usar o IsolatedStorage
 

namespace WindowsPhoneGameCores
{
    public partial class App : Application
    {
        public string AppDataObject, AppScore, AppNivel, MaxScore;//Variáveis Locais pra poder passar dados enter uma página para outra
        //Coloquei as propriedades aqui porque a Classe App pelo jeito que o wp for enxerga independente da navegação, 
        //Logo, ele fica fixo e não é destruido independente da página que queira.
        

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }
         
        private bool phoneApplicationInitialized = false;//Essa propriedade é usada no InicializePhoneApplication(); 

        
        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;//Para poder ver informações na tela, como quantos quadros por segundo.
            }
            
            // Standard Silverlight initialization
            InitializeComponent();
            
            // Phone-specific initialization
            InitializePhoneApplication();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            // Only with a debugger attached does a failed navigation break into it; otherwise
            // nothing is done with the failure.
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Without a debugger nothing here sets e.Handled, so the exception stays unhandled and
            // the runtime ends the app.
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // This guard ensures the frame is created and its handlers attached only once.
            if (phoneApplicationInitialized) return;

          
            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // RootVisual is assigned on the first navigation, so the splash screen stays up until
            // the first page is ready. The handler then detaches itself.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame) RootVisual = RootFrame;
            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        
        //Essa função cria o arquivo isolatedstorage, salvando a melhor pontuação atingida do usuário
        //Ela deve ser uma função pública como essa, pois é chamada em várias páginas do Projeto. Ela é chamada no Final do Jogo.
        public void SaveMaxScore_IsolatedStorage(string score)
        {
            int m_score;//Essa variável salva a pontuação recebida e tranformada em int, para poder comparar com a pontuação salva
            
            try {
                // A null score returns before storage is touched, so nothing is saved.
                if (score == null) return;
                try
                {
                    m_score = int.Parse(score);//Converter para int para poder comparar abaixo a melhor pontuação e salvar
                    
                }
                catch (Exception)
                {
                    // A score that isn't a number compares as 0, but the string as received is
                    // still what gets stored below.
                    m_score = 0;
                    
                }
                    IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;//Aqui buscamos as configurações do aplicativo     
              
                if (appSettings.Contains("maxScore")) {
                    // Only IsolatedStorageException is rewrapped here. A FormatException from a
                    // stored value that isn't a number goes up to the caller.
                    try
	                {	        
                         //Retornar a maxScore certa, caso ele acesse isolated storage
                    string Int_maxScore;
                    appSettings.TryGetValue<string>("maxScore", out Int_maxScore);                   
                          // An empty stored value skips the comparison, so any new score replaces
                          // it.
                          if (Int_maxScore != "")
                          {
                              //O MaxScore recupera o valor anterior pela string "maxScore"
                              int max = int.Parse(Int_maxScore);
                              // Ties keep the stored entry: with "120" stored, "120" changes
                              // nothing and "121" replaces it.
                              if (max >= m_score){
                                return;//Retorna não fazendo nada pois o score não é maior que a pontuação atual
                              }
                          }
	                }
	                catch (IsolatedStorageException ex)
	                {                     
                       throw new Exception(ex.ToString());//Gerar Exception do erro
	                }
                    //Só apaga se o score for maior que o atual
                appSettings.Remove("maxScore");              
                }                
                // The old key is removed first because Add throws when the key already exists.
                // This line is also reached when no entry exists yet.
                appSettings.Add("maxScore", score);//Salva o score atual na string "maxScore"
                // Save writes the settings to isolated storage now.
                appSettings.Save();//Salva o aplicativo
            }
            catch(IsolatedStorageException ex){
            throw new Exception(ex.ToString());
            }

        }

        #endregion
    }
}
