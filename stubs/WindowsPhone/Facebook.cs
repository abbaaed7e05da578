// Stand-in for the Facebook C# SDK and Facebook's servers, with no network: the sign-in server
// registered for the WebBrowser signs the phone's user in at once, and the feed keeps each post
// (the phone shows it) and completes it through the dispatcher.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using WindowsPhone;

namespace Facebook
{
    public static class FacebookOAuthClient
    {
        const string Host = "www.facebook.com";
        internal const string LoginSuccess = "https://" + Host + "/connect/login_success.html";

        static FacebookOAuthClient()
        {
            WebBrowser.Servers[Host] = SignIn;
        }

        /// <summary>The OAuth dialog address for the application, its permissions and parameters.</summary>
        public static Uri GetLoginUrl(string appId, Uri redirectUri, string[] extendedPermissions, IDictionary<string, object> parameters)
        {
            Dictionary<string, object> query = new Dictionary<string, object>(parameters);
            query["client_id"] = appId;
            query["redirect_uri"] = redirectUri == null ? LoginSuccess : redirectUri.ToString();
            if (extendedPermissions != null && extendedPermissions.Length > 0) query["scope"] = string.Join(",", extendedPermissions);
            return new Uri("https://" + Host + "/dialog/oauth?" + string.Join("&", query.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value.ToString()))));
        }

        /// <summary>The values of "a=b&amp;c=d" after a '?' or '#'.</summary>
        internal static IDictionary<string, string> Read(string text)
        {
            return new NavigationContext(text.TrimStart('?', '#')).QueryString;
        }

        /// <summary>The sign-in server: the phone's user accepts, and the browser goes to the redirect address with a token.</summary>
        static Uri SignIn(Uri request)
        {
            IDictionary<string, string> query = Read(request.Query);
            string redirect;
            if (request.AbsolutePath != "/dialog/oauth" || !query.TryGetValue("redirect_uri", out redirect))
                return new Uri("https://" + Host + request.AbsolutePath);
            if (string.IsNullOrEmpty(query.ContainsKey("client_id") ? query["client_id"] : null))
                return new Uri(redirect + "?error=invalid_request");
            return new Uri(redirect + "#access_token=" + Guid.NewGuid().ToString("N") + "&expires_in=3600");
        }
    }

    public class FacebookOAuthResult
    {
        public bool IsSuccess { get; private set; }
        public string AccessToken { get; private set; }

        /// <summary>True only for the login-success address: with a token it is a success, with an error it is not.</summary>
        public static bool TryParse(Uri uri, out FacebookOAuthResult result)
        {
            result = null;
            if (uri == null || !uri.GetLeftPart(UriPartial.Path).Equals(FacebookOAuthClient.LoginSuccess, StringComparison.OrdinalIgnoreCase))
                return false;
            IDictionary<string, string> values = FacebookOAuthClient.Read(uri.Fragment);
            foreach (KeyValuePair<string, string> pair in FacebookOAuthClient.Read(uri.Query)) values[pair.Key] = pair.Value;
            string token, error;
            values.TryGetValue("access_token", out token);
            values.TryGetValue("error", out error);
            if (token == null && error == null) return false;
            result = new FacebookOAuthResult { AccessToken = token, IsSuccess = token != null };
            return true;
        }
    }

    public class FacebookApiEventArgs : EventArgs
    {
        /// <summary>Why the call failed; the feed stand-in keeps every post, so it is null there.</summary>
        public Exception Error { get; internal set; }
    }

    public class FacebookClient
    {
        /// <summary>The feed stand-in: every post it was given (path, parameters), in order.</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Feed = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public event EventHandler<FacebookApiEventArgs> PostCompleted;

        public FacebookClient(string accessToken)
        {
        }

        public void PostAsync(string path, object parameters)
        {
            IDictionary<string, object> values = (IDictionary<string, object>)parameters;
            Feed.Add(new KeyValuePair<string, IDictionary<string, object>>(path, values));
            Device.Show("Post " + path + ": " + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)));
            Device.Post(() => { if (PostCompleted != null) PostCompleted(this, new FacebookApiEventArgs()); });
        }
    }
}
