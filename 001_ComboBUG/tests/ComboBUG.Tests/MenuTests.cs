/*
 * Checks the app's launch, the menu's navigation, and how the score record is shown and kept. The
 * launch and menu tests work through Phone commands. The record tests write the isolated storage
 * settings directly, then read them back through the ScorePage or Play.Kept. Tests that restart
 * the app reuse one folder from Play.NewStorage, so that the second phone sees what the first one
 * saved.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using WindowsPhone;
using Xunit;

namespace ComboBUG.Tests
{
    public class MenuTests
    {
        [Fact]
        public void Launch_starts_the_services_and_shows_MainPage_on_the_root_frame()
        {
            Phone phone = Play.Phone();

            App app = (App)Application.Current;
            // The root frame must be the visual root, because Phone.Page reads the current page
            // from RootVisual.
            Assert.Same(app.RootFrame, app.RootVisual);
            Assert.IsType<MainPage>(phone.Page);
            Assert.Contains(app.ApplicationLifetimeObjects.Cast<object>(), o => o is PhoneApplicationService);
            Assert.Contains(app.ApplicationLifetimeObjects.Cast<object>(), o => o is XnaFrameworkDispatcherService);
            Assert.Contains("Next \"Start\"", phone.Screen());
        }

        [Fact]
        public void Menu_opens_each_page_and_Back_on_MainPage_closes_the_app()
        {
            Phone phone = Play.Phone();

            phone.Run("tap Score");
            Assert.IsType<ScorePage>(phone.Page);
            phone.Run("back");
            Assert.IsType<MainPage>(phone.Page);
            Assert.False(phone.Page.NavigationService.CanGoBack);
            phone.Run("tap About");
            Assert.IsType<AboutPage>(phone.Page);
            phone.Run("back");
            phone.Run("tap Next");
            Assert.IsType<GamePage>(phone.Page);
            phone.Run("back");
            Assert.IsType<MainPage>(phone.Page);
            // Back on MainPage, with nothing behind it, closes the app, and Run then returns only
            // the closed notice.
            Assert.Equal("(the application has closed)\n", phone.Run("back"));
        }

        /// <summary>
        /// A kept score alone is not enough: all four elements, the share button included, show
        /// only when a level is kept as well.
        /// </summary>
        [Theory]
        [InlineData(null, null, false)]
        [InlineData("35", null, false)]
        [InlineData("35", "2", true)]
        public void ScorePage_shows_the_kept_score_only_with_a_kept_level(string score, string level, bool shown)
        {
            Phone phone = Play.Phone();
            if (score != null) IsolatedStorageSettings.ApplicationSettings["maxScore"] = score;
            if (level != null) IsolatedStorageSettings.ApplicationSettings["maxLevel"] = level;

            phone.Run("tap Score");

            Visibility expected = shown ? Visibility.Visible : Visibility.Collapsed;
            foreach (string name in new[] { "lblScore", "labelLevel", "lblLevel", "btShare" })
                Assert.Equal(expected, phone.Find<UIElement>(name).Visibility);
            if (shown) Assert.Equal(new[] { score, level }, new[] { phone.Text("lblScore"), phone.Text("lblLevel") });
        }

        [Fact]
        public void ScorePage_shows_what_a_cleared_level_kept_after_a_restart_and_opens_a_new_game()
        {
            string storage = Play.NewStorage();
            Phone phone = Play.Phone(storage);
            phone.Run("tap Next");
            phone.ClearBoard();
            // Quit closes the app, which saves the settings to the folder, so the second phone on
            // the same folder reads score 35 and level 2.
            phone.Run("quit");

            phone = Play.Phone(storage);
            phone.Run("tap Score");

            Assert.Equal("35", phone.Text("lblScore"));
            Assert.Equal("2", phone.Text("lblLevel"));
            Assert.Equal(Visibility.Visible, phone.Find<Button>("btShare").Visibility);
            phone.Run("tap NewGame");
            Assert.IsType<GamePage>(phone.Page);
        }

        /// <summary>
        /// Each row gives the kept value, the score passed and the value expected. A kept '020'
        /// stays against '20', '-5' gives way to 'abc', and a null score leaves '10' alone.
        /// </summary>
        [Theory]
        [InlineData(null, "7", "7")]
        [InlineData("10", "20", "20")]
        [InlineData("020", "20", "020")]
        [InlineData("10", null, "10")]
        [InlineData("-5", "abc", "abc")]
        [InlineData("", "0", "0")]
        public void SaveMaxScore_keeps_the_score_string_only_when_it_beats_the_kept_one(string kept, string score, string expected)
        {
            string storage = Play.NewStorage();
            Play.Phone(storage);
            if (kept != null) IsolatedStorageSettings.ApplicationSettings["maxScore"] = kept;
            IsolatedStorageSettings.ApplicationSettings.Save();

            ((App)Application.Current).SaveMaxScore_IsolatedStorage(score);

            // A new phone on the same folder resets the device, which drops the settings held in
            // memory, so Kept shows what was written to the folder.
            new Phone(storage);
            Assert.Equal(expected, Play.Kept("maxScore"));
        }
    }
}
