/*
 * Static helpers shared by the pages: bug-grid geometry, the best score and level kept as strings
 * in IsolatedStorageSettings under "maxScore" and "maxLevel", and the texts used to post a score
 * to Facebook.
 */
using System.IO.IsolatedStorage;
using System;
using System.Windows;

namespace ComboBUG
{
    public static class Helper
    {
        /// <summary>
        /// The integer part is the row, counted from 1: 2.5 gives Floor 2 + 1 = 3.
        /// </summary>
        public static double GetLineBug(double position)
        {
            return Math.Floor(position) + 1;
        }

        public static double GetColumnBug(double position, double bugs_per_line)
        {
            // The fractional part, scaled by bugs per line, gives a 1-based column: 2.5 with 6 per
            // line gives 0.5 * 6 + 1 = 4.
            double relativeColumn = (position - Math.Floor(position)) * bugs_per_line + 1;
            return Math.Round(relativeColumn,0);
        }

        public static double SetBugSize(int Qtd_Elementos, double wrap_width, double wrap_height)
        {
            // Edge of a square that shares the area evenly: 480 by 600 with 30 elements gives
            // Sqrt(9600) ≈ 97.98, rounded to 98.
            return Math.Round(Math.Sqrt((wrap_width * wrap_height) / Qtd_Elementos),0);
        }

        public static void SetMaxScore(int score) 
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            string msc = "0";
            int imsc = 0;
            try
            {
                // A missing key leaves msc null, which becomes "0"; only a strictly higher score
                // replaces the record, and a read or parse error shows a message box instead.
                settings.TryGetValue<string>("maxScore", out msc);
                if (string.IsNullOrEmpty(msc)) msc = "0";
                imsc = int.Parse(msc);
                if (score > imsc) 
                {
                    settings["maxScore"] = score.ToString();
                }
            }
            catch
            {
                MessageBox.Show("error");
            }
        }

        public static void SetMaxLevel(int level)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            string msc = "0";
            int imsc = 0;
            try
            {
                settings.TryGetValue<string>("maxLevel", out msc);
                if (string.IsNullOrEmpty(msc)) msc = "0";
                imsc = int.Parse(msc);
                if (level > imsc)
                {
                    settings["maxLevel"] = level.ToString();
                }
            }
            catch
            {
                MessageBox.Show("error");
            }
        }

        public static string linkToShare = "www.game-author.example";
        public static string shareImage = "http://www.game-author.example/images/combobug/ApplicationIcon.png";
        public static string shareTitle = "ComboBUG";
        /// <summary>
        /// Template filled by string.Format: {0} is the score, {1} the level and {3}
        /// urlCentrodeTreinamento.
        /// </summary>
        public static string shareDescription = "Fiz {0} pontos no level {1}, você consegue me vencer? Faça o download do ComboBUG para seu Windows Phone 7! \r\n Além de jogar, gostaria também de desenvolver seu próprio game? Então acesse o centro de treinamento MSDN do Windows Phone 7 em {3}.";
        public static string urlCentrodeTreinamento = "http://msdn.microsoft.com/pt-br/hh230679";
    }
}
