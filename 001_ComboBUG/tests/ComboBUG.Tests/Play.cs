using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using WindowsPhone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ComboBUG.Tests
{
    /// <summary>Plays the game through the phone as a person would, each test from a fresh phone.</summary>
    static class Play
    {
        public static string NewStorage()
        {
            return Path.Combine(Path.GetTempPath(), "ComboBUG.Tests", Guid.NewGuid().ToString("N"));
        }

        public static Phone Phone(string storage = null)
        {
            Phone phone = new Phone(storage ?? NewStorage());
            phone.Start();
            return phone;
        }

        public static T Find<T>(this Phone phone, string name)
        {
            return (T)phone.Page.FindName(name);
        }

        public static string Text(this Phone phone, string name)
        {
            return phone.Find<TextBlock>(name).Text;
        }

        public static string Kept(string key)
        {
            string value;
            IsolatedStorageSettings.ApplicationSettings.TryGetValue(key, out value);
            return value;
        }

        public static List<UserControlElemento> Pieces(this Phone phone)
        {
            return phone.Find<Panel>("WrapPanelPrincipal").Children.Cast<UserControlElemento>().ToList();
        }

        /// <summary>Gives the dealt pieces known kinds, as the game sets them.</summary>
        public static void Deal(this Phone phone, Func<int, int> kind)
        {
            List<UserControlElemento> pieces = phone.Pieces();
            for (int i = 0; i < pieces.Count; i++)
            {
                pieces[i].SetTAG(kind(i));
                pieces[i].TrocaImagem(kind(i));
            }
        }

        /// <summary>Kinds 1 to 7 with no two neighbours alike in rows of 7, also once pieces shift back.</summary>
        public static int Apart(int i)
        {
            return 1 + (3 * (i / 7) + i % 7) % 7;
        }

        /// <summary>Clears the board in one tap: every piece of one kind.</summary>
        public static string ClearBoard(this Phone phone)
        {
            phone.Deal(i => 1);
            return phone.Run("tap WrapPanelPrincipal 0");
        }

        /// <summary>A game of level 1 that a tap on 16 pieces ends with score 16.</summary>
        public static string ToGameOver(this Phone phone)
        {
            phone.Run("tap Next");
            phone.Deal(i => i < 16 ? 8 : Apart(i - 16));
            return phone.Run("tap WrapPanelPrincipal 0") + phone.Run("wait 2000");
        }
    }
}
