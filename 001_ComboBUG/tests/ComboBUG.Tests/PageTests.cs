/*
 * Checks the About page's texts and a run through all seven levels that ends on EndOfGame.
 */
using WindowsPhone;
using Xunit;

namespace ComboBUG.Tests
{
    public class PageTests
    {
        [Fact]
        public void About_opens_from_the_menu_and_Back_returns()
        {
            Phone phone = Play.Phone();

            phone.Run("tap About");

            Assert.IsType<AboutPage>(phone.Page);
            Assert.Equal(new[] { Helper.shareTitle, Helper.linkToShare }, new[] { phone.Text("txtTitle"), phone.Text("txtLink") });
            phone.Run("back");
            Assert.IsType<MainPage>(phone.Page);
        }

        [Fact]
        public void Clearing_level_7_opens_EndOfGame_and_Back_goes_to_MainPage()
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");

            // Each pass clears the whole board with one tap; clearing level 7 opens EndOfGame and
            // keeps 8 as the highest level.
            for (int level = 1; level <= 7; level++)
            {
                Assert.Equal(level.ToString(), phone.Text("txtNivel"));
                phone.ClearBoard();
            }

            Assert.IsType<EndOfGame>(phone.Page);
            Assert.Equal("8", Play.Kept("maxLevel"));
            // Back on EndOfGame goes to MainPage, not to the emptied game page.
            phone.Run("back");
            Assert.IsType<MainPage>(phone.Page);
        }
    }
}
