using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ComboBUG
{
    public partial class App : Application
    {
        //Essas variáveis foram alteradas 11/06/2012
        public string AppDataObject;
        public string AppScore;
        public string AppNivel;
        public string MaxScore;
        //----------

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Show the frame rate counter while debugging.
            if (Debugger.IsAttached)
            {
                // Frame rate counter only appears with a debugger attached.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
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
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // The first navigation swaps in RootFrame as RootVisual, which keeps the splash screen
            // up until then.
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
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        #endregion

        /// <summary>
        /// Records score under "maxScore" only when it beats the stored value. The stored value is
        /// the raw score string, not the parsed number.
        /// </summary>
        public void SaveMaxScore_IsolatedStorage(string score)
        {
            int newMaxScore = 0;
            try 
            {
                // A null score returns with storage untouched.
                if (score == null) return;

                try 
                {
                    newMaxScore = int.Parse(score);
                } 
                catch(Exception) 
                {
                    // An unparsable score is compared as 0. It then replaces a stored value only
                    // if that value is empty or below 0.
                    newMaxScore = 0;
                }

                IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

                if (settings.Contains("maxScore")) 
                {
                    try
                    {
                        string sStoredMaxScore;
                        settings.TryGetValue<string>("maxScore", out sStoredMaxScore);
                        // An empty stored string counts as no record, so any score overwrites it.
                        if (sStoredMaxScore != "")
                        {
                            int storedMaxScore = int.Parse(sStoredMaxScore);
                            // Ties keep the stored value.
                            if (storedMaxScore >= newMaxScore)
                            {
                                return;
                            }
                        }
                    }
                    catch (IsolatedStorageException ex) 
                    {
                        // Rethrown as a plain Exception carrying only the text, so callers cannot
                        // catch IsolatedStorageException here.
                        throw new Exception(ex.ToString());
                    }

                    // Add throws on an existing key, so the old entry must go first.
                    settings.Remove("maxScore");
                }

                settings.Add("maxScore", score);
                // Writes to storage now instead of waiting for the application to exit.
                settings.Save(); 
            }
            catch (IsolatedStorageException ex) 
            {
                throw new Exception(ex.ToString());
            }
        }
    }
}
