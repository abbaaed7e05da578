/*
 * Posts a link to the signed-in user's Facebook feed through an in-app WebBrowser and the Facebook
 * C# SDK. The constructor starts an OAuth login in the given browser. The Navigated handler
 * watches every page that loads, and once a redirect carries an access token it builds a
 * FacebookClient and posts the link, title, description and image to me/feed. Callers read the
 * outcome from the public isCompleted and timeout flags, and each step after login returns early
 * once timeout is set.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.Windows.Navigation;

using Facebook;

namespace Helpers
{
    public class FacebookShare
    {
        /// <summary>
        /// Passed to FacebookOAuthClient.GetLoginUrl as the application id.
        /// </summary>
        public static String AppId = "YOUR_FACEBOOK_APP_ID";
        private FacebookClient fbClient;
        private WebBrowser browserAuth;
        private readonly String[] extendedPermissions = new[] { "publish_stream" };

        private string shareLink;     
        private string descriptionLink;
        private string shareTitle;
        private string shareImage;
        public Delegate handler;
        private bool loggedIn = false;

        public bool isCompleted;
        public bool timeout = false;

        /// <summary>
        /// Four-second guard started just before the login page is requested.
        /// </summary>
        private DispatcherTimer timeoutTimer;

        /// <summary>
        /// Login starts as soon as the object is built. isCompleted turns true after a posted
        /// share, and timeout turns true after 4 seconds without a page load, when the login is
        /// refused or when the post fails.
        /// </summary>
        public FacebookShare(WebBrowser browser, string link, string title, string description, string image)
        {
            browserAuth = browser;
            shareLink = link;
            descriptionLink = description;
            shareTitle = title;
            shareImage = image;
            isCompleted = false;

            

            timeoutTimer = new DispatcherTimer();
            timeoutTimer.Interval = TimeSpan.FromMilliseconds(4000);
            timeoutTimer.Tick += timeoutTimer_Tick;

            LoginToFacebook();
        }

        /// <summary>
        /// Marks the share as timed out and unhooks Navigated, so later page loads in the browser
        /// no longer advance the login.
        /// </summary>
        void timeoutTimer_Tick(object sender, EventArgs e)
        {
            timeout = true;
            timeoutTimer.Stop();
            browserAuth.Navigated -= FacebookLoginBrowser_Navigated;
        }

        private void LoginToFacebook()
        {
            browserAuth.IsScriptEnabled = true;
            browserAuth.Navigated += FacebookLoginBrowser_Navigated;

            var parameters = new Dictionary<string, object>();
            parameters["response_type"] = "token";
            parameters["display"] = "wap";
            // response_type token makes the redirect URI carry the access token itself, which
            // FacebookOAuthResult.TryParse reads from e.Uri; display wap asks for the mobile form
            // of the login page.
            var loginUrl = FacebookOAuthClient.GetLoginUrl(AppId, null, extendedPermissions, parameters);

            timeoutTimer.Start();
            browserAuth.Navigate(loginUrl);
        }

        private void FacebookLoginBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            FacebookOAuthResult oauthResult;
            if (timeout) return;
            // Any loaded page stops the guard, so the 4 seconds cover only the first load and the
            // user then has unlimited time to log in.
            timeoutTimer.Stop();

            // Pages that are not an OAuth redirect are shown so the user can log in. A refused
            // login hides the browser and ends the share as a timeout does.
            if (FacebookOAuthResult.TryParse(e.Uri, out oauthResult))
            {
                if (oauthResult.IsSuccess)
                {
                    
                    fbClient = new FacebookClient(oauthResult.AccessToken);

                    loggedIn = true;
                    ShareToFacebook();
                    
                }
                else
                {
                    browserAuth.Visibility = Visibility.Collapsed;
                    timeout = true;
                    browserAuth.Navigated -= FacebookLoginBrowser_Navigated;
                }
            }
            else
            {
                browserAuth.Visibility = Visibility.Visible;
            }
        }

        private void ShareToFacebook()
        {
            if (timeout) return;
            browserAuth.Visibility = Visibility.Collapsed;

            var parameters = new Dictionary<string, object>();
            parameters["description"] = descriptionLink;
            parameters["link"] = shareLink;
            parameters["name"] = shareTitle;
            parameters["picture"] = shareImage;

            fbClient.PostCompleted += new EventHandler<FacebookApiEventArgs>(fbApp_PostCompleted);
            // Posts asynchronously; the result arrives in fbApp_PostCompleted.
            fbClient.PostAsync("me/feed", parameters);
        }

        void fbApp_PostCompleted(object sender, FacebookApiEventArgs e)
        {
            if (timeout) return;
            browserAuth.Navigated -= FacebookLoginBrowser_Navigated;
            // The two flags are set as opposites: no error sets isCompleted, any error sets
            // timeout.
            isCompleted = e.Error == null;
            timeout = e.Error != null;
        }
    }
}
