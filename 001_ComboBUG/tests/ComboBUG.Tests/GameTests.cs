/*
 * Plays the game through the Phone host and checks what a player would see: the dealt board, the
 * score and combo texts, the sounds played, the kept records and the pages opened. Each test takes
 * a fresh phone from Play.Phone and taps Next to open a game. Most then call Deal to give the
 * pieces fixed kinds, so the group a tap removes is known in advance. Kind 8 marks the group under
 * test, since Apart gives only kinds 1 to 7 and never puts two alike side by side or one above the
 * other.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Devices.Radio;
using WindowsPhone;
using Xunit;

namespace ComboBUG.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Picks the played sound files out of what a command returned, in the order shown: a line
        /// "Sound one.wav" gives "one.wav", and lines of any other kind are skipped.
        /// </summary>
        static string[] Sounds(string shown)
        {
            return shown.Split('\n').Where(l => l.StartsWith("Sound ")).Select(l => l.Split(' ')[1]).ToArray();
        }

        [Fact]
        public void Start_deals_35_pieces_7_to_a_row_and_the_animation_swaps_a_picture()
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");

            Assert.Equal("1", phone.Text("txtNivel"));
            Assert.Equal(35, phone.Pieces().Count);
            Assert.All(phone.Pieces(), p => { Assert.Equal(85, p.Width); Assert.InRange(p.GetTAG(), 1, 2); });
            // Screen prints a panel's unnamed children on lines indented by two spaces, as many to
            // a line as the panel's width holds pieces, so five lines of seven words mean 35
            // pieces laid 7 to a row; a '?' would mark an image the app has no resource for.
            string[] rows = phone.Screen().Split('\n').SkipWhile(l => !l.StartsWith("WrapPanelPrincipal")).Skip(1).TakeWhile(l => l.StartsWith("  ")).ToArray();
            Assert.Equal(new[] { 7, 7, 7, 7, 7 }, rows.Select(r => r.Trim().Split(' ').Length));
            Assert.DoesNotContain("?", string.Join(" ", rows));

            // Each picture object is kept before the wait, so that after 250 ms exactly one piece
            // can be seen to hold a new one.
            object[] pictures = phone.Pieces().Select(p => ((Image)p.FindName("image1")).Source).ToArray();
            phone.Run("wait 250");
            Assert.Equal(1, phone.Pieces().Where((p, i) => ((Image)p.FindName("image1")).Source != pictures[i]).Count());
        }

        [Fact]
        public void Tapping_a_group_removes_and_scores_it_and_a_lone_piece_only_errs()
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");
            // Pieces 0 to 2 share kind 8 and form the only group on the board.
            phone.Deal(i => i < 3 ? 8 : Play.Apart(i));

            // Tapping piece 1, in the middle of the group, removes all three: 35 - 3 = 32 pieces
            // and 3 points, padded to six digits.
            string shown = phone.Run("tap WrapPanelPrincipal 1");

            Assert.Equal(32, phone.Pieces().Count);
            Assert.Equal("000003", phone.Text("txtPontos"));
            Assert.Equal("Combo 3 : 3 points", phone.Text("txtEspecial"));
            Assert.Equal(new[] { "one.wav" }, Sounds(shown));
            Assert.DoesNotContain("MessageBox", shown);
            Assert.Equal("3", Play.Kept("maxScore"));

            // After the removal, the old piece 3 sits at index 0 with no alike neighbour, so this
            // tap only plays the error sound and changes nothing.
            shown = phone.Run("tap WrapPanelPrincipal 0");

            Assert.Equal(new[] { "erro.wav" }, Sounds(shown));
            Assert.Equal(32, phone.Pieces().Count);
            Assert.Equal("000003", phone.Text("txtPontos"));
        }

        [Fact]
        public void An_emptied_board_deals_the_next_level_and_keeps_it()
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");

            phone.ClearBoard();

            Assert.Equal("2", phone.Text("txtNivel"));
            Assert.Equal(35, phone.Pieces().Count);
            Assert.All(phone.Pieces(), p => Assert.InRange(p.GetTAG(), 1, 3));
            Assert.Equal("000035", phone.Text("txtPontos"));
            Assert.Equal("2", Play.Kept("maxLevel"));
        }

        [Fact]
        public void A_board_with_no_group_left_plays_the_game_over_sound_and_opens_GameOver_2_s_later()
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");
            // The 16 pieces of kind 8 fill rows 0 and 1 and two places of row 2; the 19 left after
            // they go take Apart(0) to Apart(18), so no group remains.
            phone.Deal(i => i < 16 ? 8 : Play.Apart(i - 16));

            string shown = phone.Run("tap WrapPanelPrincipal 0") + phone.Run("wait 1999");

            Assert.Equal(new[] { "ten.wav", "GameOver.wav" }, Sounds(shown));
            // After 1999 ms the page is still GamePage; the extra 1 ms reaches the 2 s point at
            // which GameOver opens.
            Assert.IsType<GamePage>(phone.Page);
            phone.Run("wait 1");
            Assert.IsType<GameOver>(phone.Page);
            Assert.Equal("16", phone.Page.NavigationContext.QueryString["score"]);
            Assert.Equal("1", phone.Page.NavigationContext.QueryString["level"]);
        }

        [Fact]
        public void Restart_and_Back_ask_first()
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");
            object first = phone.Page;

            // Device.Answer gives the user's reply to each OK/Cancel box; false means Cancel, so
            // neither Restart nor Back may leave the page.
            Device.Answer = (caption, text) => false;
            phone.Run("tap btRestart");
            phone.Run("back");
            Assert.Same(first, phone.Page);

            Device.Answer = (caption, text) => true;
            phone.Run("tap btRestart");
            Assert.NotSame(first, phone.Page);
            Assert.Equal(35, phone.Pieces().Count);
            // The first game's page, returned to as the frame goes back, keeps its one board.
            ((App)System.Windows.Application.Current).RootFrame.GoBack();
            Assert.Same(first, phone.Page);
            Assert.Equal(35, phone.Pieces().Count);

            // A game just lost and left, by Restart or by Back, stays left: GameOver does not open.
            string shown = "";
            // Each pass loses the current game, then leaves before the 2 s are up. The last pass
            // leaves by Back, whose question is checked below and which lands on MainPage.
            foreach (string leave in new[] { "tap btRestart", "back" })
            {
                phone.Deal(i => i < 16 ? 8 : Play.Apart(i - 16));
                phone.Run("tap WrapPanelPrincipal 0");
                shown = phone.Run(leave) + phone.Run("wait 2000");
                Assert.IsNotType<GameOver>(phone.Page);
            }
            Assert.Contains("Do you really want to exit?", shown);
            Assert.IsType<MainPage>(phone.Page);
        }

        [Fact]
        public void Turning_the_phone_sets_the_row_heights()
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");

            phone.Run("rotate landscape");
            Assert.Equal(new double[] { 0, 320, 160 }, new[] { "LinhaTop", "LinhaMidle", "LinhaBottom" }.Select(n => phone.Find<RowDefinition>(n).Height.Value));
            phone.Run("rotate portrait");
            Assert.Equal(new double[] { 0, 640, 160 }, new[] { "LinhaTop", "LinhaMidle", "LinhaBottom" }.Select(n => phone.Find<RowDefinition>(n).Height.Value));
        }

        [Fact]
        public void GameOver_restarts_a_game_and_Back_goes_to_MainPage()
        {
            Phone phone = Play.Phone();
            // ToGameOver loses a level-1 game with one 16-piece tap and waits out the 2 s, so the
            // page is GameOver with score 16.
            phone.ToGameOver();
            phone.Run("tap btRestart");
            Assert.IsType<GamePage>(phone.Page);
            Assert.Equal(35, phone.Pieces().Count);

            phone.ToGameOver();
            phone.Run("back");
            Assert.IsType<MainPage>(phone.Page);
            Assert.False(phone.Page.NavigationService.CanGoBack);
        }

        /// <summary>
        /// Each row gives the level, the group size, the points and the sound. Level 2 is reached
        /// by ClearBoard, which already scores 35, so the expected total adds 35. At level 2 a
        /// group of 3 plays two.wav, while at level 1 it takes a group of 7.
        /// </summary>
        [Theory]
        [InlineData(1, 2, 2, "one.wav")]
        [InlineData(1, 7, 7, "two.wav")]
        [InlineData(1, 8, 8, "ten.wav")]
        [InlineData(2, 2, 4, "one.wav")]
        [InlineData(2, 3, 9, "two.wav")]
        [InlineData(2, 6, 30, "ten.wav")]
        public void Each_combo_size_scores_and_sounds_by_its_band(int level, int size, int points, string sounds)
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");
            if (level == 2) phone.ClearBoard();
            phone.Deal(i => i < size ? 8 : Play.Apart(i));

            string shown = phone.Run("tap WrapPanelPrincipal 0");

            Assert.Equal(string.Format("Combo {0} : {1} points", size, points), phone.Text("txtEspecial"));
            Assert.Equal((level == 2 ? 35 + points : points).ToString("000000"), phone.Text("txtPontos"));
            Assert.Equal(sounds.Split(' '), Sounds(shown));
        }

        [Fact]
        public void No_sound_while_the_radio_is_on_and_a_failing_sound_shows_its_error_while_the_move_goes_on()
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");
            // There are two pairs of kind 8, at 0-1 and 5-6. The first tap takes 0-1 with the
            // radio on, which moves the second pair to 3-4 for the tap at 3.
            phone.Deal(i => i < 2 || i == 5 || i == 6 ? 8 : Play.Apart(i));

            FMRadio.Instance.PowerMode = RadioPowerMode.On;
            string shown = phone.Run("tap WrapPanelPrincipal 0");
            Assert.Empty(Sounds(shown));
            Assert.Equal(33, phone.Pieces().Count);

            FMRadio.Instance.PowerMode = RadioPowerMode.Off;
            // Moving one.wav away makes its playback fail; the finally puts it back so that later
            // tests still find it.
            string sound = Path.Combine(System.AppContext.BaseDirectory, "Media", "audio", "one.wav");
            File.Move(sound, sound + ".away");
            try
            {
                shown = phone.Run("tap WrapPanelPrincipal 3");
            }
            finally
            {
                File.Move(sound + ".away", sound);
            }
            // The error appears in a message box, yet both pairs still count: 2 + 2 = 4 points and
            // 35 - 4 = 31 pieces.
            Assert.Contains("MessageBox System.IO.FileNotFoundException", shown);
            Assert.Equal(31, phone.Pieces().Count);
            Assert.Equal("000004", phone.Text("txtPontos"));
        }

        [Fact]
        public void The_neighbour_search_does_not_wrap_rows_and_stops_at_a_short_last_row()
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");
            phone.Deal(i => i < 2 || i == 15 || i == 16 || i == 27 || i == 34 ? 8 : Play.Apart(i));
            phone.Run("tap WrapPanelPrincipal 0");

            // Now 33 pieces: 13 (a row's end) and 14 (the next row's start) are alike, 27 has nothing
            // below it, and 32, the last piece, ends the short last row under its like 25.
            string shown = phone.Run("tap WrapPanelPrincipal 13") + phone.Run("tap WrapPanelPrincipal 27");
            Assert.Equal(new[] { "erro.wav", "erro.wav" }, Sounds(shown));
            Assert.Equal(33, phone.Pieces().Count);

            // Piece 32, the last one in the short row of five, still joins 25 above it, so 33 - 2
            // = 31 pieces remain.
            phone.Run("tap WrapPanelPrincipal 32");
            Assert.Equal("Combo 2 : 2 points", phone.Text("txtEspecial"));
            Assert.Equal(31, phone.Pieces().Count);
        }

        /// <summary>
        /// The first 'removed' pieces form the tapped group. With pairLeft, pieces 33 and 34 are
        /// also kind 8, out of the tap's reach. 35 - 34 = 1 piece ends the game. 35 - 16 = 19
        /// pieces go on only because the pair is left. 35 - 15 = 20 pieces with no group do not end
        /// it.
        /// </summary>
        [Theory]
        [InlineData(34, false, true)]
        [InlineData(16, true, false)]
        [InlineData(15, false, false)]
        public void The_game_ends_with_one_piece_left_or_under_20_with_no_group(int removed, bool pairLeft, bool over)
        {
            Phone phone = Play.Phone();
            phone.Run("tap Next");
            phone.Deal(i => i < removed || (pairLeft && i > 32) ? 8 : Play.Apart(i - removed));

            string shown = phone.Run("tap WrapPanelPrincipal 0") + phone.Run("wait 2000");

            Assert.Equal(over, Sounds(shown).Contains("GameOver.wav"));
            Assert.Equal(over, phone.Page is GameOver);
        }

        [Theory]
        [InlineData("100", 3, "100")]
        [InlineData("", 3, "3")]
        [InlineData("2", 3, "3")]
        public void SetMaxScore_only_raises_the_kept_score(string kept, int score, string expected)
        {
            // Play.Phone runs first so that ApplicationSettings belongs to a fresh storage folder.
            // Against a kept '100', a score of 3 leaves it as it is; an empty or lower kept value
            // becomes '3'.
            Play.Phone();
            IsolatedStorageSettings.ApplicationSettings["maxScore"] = kept;

            Helper.SetMaxScore(score);

            Assert.Equal(expected, Play.Kept("maxScore"));
        }
    }
}
