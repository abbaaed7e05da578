/*
 * Checks sharing the score on Facebook from the GameOver page and from the ScorePage.
 * FacebookClient.Feed collects each post the app makes, keyed by its path. OnlyPost requires
 * exactly one post, to me/feed, with Helper's title, link and image, and returns its fields for
 * the description check.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Facebook;
using WindowsPhone;
using Xunit;

namespace ComboBUG.Tests
{
    public class ShareTests
    {
        static IDictionary<string, object> OnlyPost()
        {
            KeyValuePair<string, IDictionary<string, object>> post = Assert.Single(FacebookClient.Feed);
            Assert.Equal("me/feed", post.Key);
            Assert.Equal(new object[] { Helper.shareTitle, Helper.linkToShare, Helper.shareImage }, new[] { post.Value["name"], post.Value["link"], post.Value["picture"] });
            return post.Value;
        }

        [Fact]
        public void GameOver_shares_its_score_and_level_once()
        {
            Phone phone = Play.Phone();
            phone.ToGameOver();

            // The button text shows progress: "Processing..." right after the tap and the success
            // text 250 ms later. The second tap must not post again, since OnlyPost allows a
            // single post.
            phone.Run("tap btshare");
            Assert.Equal("Processing...", phone.Find<Button>("btshare").Content);
            phone.Run("wait 250");
            Assert.Equal("Completed with success!", phone.Find<Button>("btshare").Content);
            phone.Run("tap btshare");
            phone.Run("wait 500");

            Assert.StartsWith("Fiz 16 pontos no level 1,", (string)OnlyPost()["description"]);
        }

        [Fact]
        public void ScorePage_shares_the_kept_score_and_its_view_comes_back()
        {
            Phone phone = Play.Phone();
            IsolatedStorageSettings.ApplicationSettings["maxScore"] = "35";
            IsolatedStorageSettings.ApplicationSettings["maxLevel"] = "2";
            phone.Run("tap Score");

            phone.Run("tap btShare");
            // NewGame is hidden while the post runs; once it is done, every element shows again.
            Assert.Equal(Visibility.Collapsed, phone.Find<Button>("NewGame").Visibility);
            phone.Run("wait 250");

            Assert.Equal("Completed with success!", phone.Find<Button>("btShare").Content);
            Assert.StartsWith("Fiz 35 pontos no level 2,", (string)OnlyPost()["description"]);
            foreach (string name in new[] { "lblScore", "labelLevel", "lblLevel", "NewGame", "btShare" })
                Assert.Equal(Visibility.Visible, phone.Find<UIElement>(name).Visibility);
        }

        [Fact]
        public void Sharing_with_no_network_or_a_refused_sign_in_ends_with_the_sorry_message()
        {
            Phone phone = Play.Phone();
            phone.ToGameOver();
            // With the network off, the share fails within the 4.5 s wait, and the button gets its
            // first text back.
            phone.Run("network off");

            string shown = phone.Run("tap btshare") + phone.Run("wait 4500");

            Assert.Contains("Sorry! Facebook's server is not available", shown);
            Assert.Equal("Share your score on Facebook", phone.Find<Button>("btshare").Content);

            // Facebook's sign-in refuses an app with no id.
            phone.Run("network on");
            // AppId is saved first and restored in finally, so the empty id does not carry into
            // other tests. Feed stays empty because neither attempt posts.
            string appId = Helpers.FacebookShare.AppId;
            Helpers.FacebookShare.AppId = "";
            try
            {
                shown = phone.Run("tap btshare") + phone.Run("wait 250");
            }
            finally
            {
                Helpers.FacebookShare.AppId = appId;
            }
            Assert.Contains("Sorry! Facebook's server is not available", shown);
            Assert.Equal("Share your score on Facebook", phone.Find<Button>("btshare").Content);
            Assert.Empty(FacebookClient.Feed);
        }
    }
}
