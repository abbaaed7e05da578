/*
 * One bug tile on the game board. Its kind is an int kept in the inner UC element's Tag, which
 * picks the picture through RetornaImagem and drives the comparisons in EhIgual and CompareTo. A
 * tap finds the hosting GamePage in the visual tree and asks it to search for tiles to remove and
 * then check them. A static latch blocks further taps on any tile until LiberaClick runs. The
 * per-tile verified flag records a match from EhIgual until LimpaVerificacao or a reload clears
 * it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;


namespace ComboBUG
{
    public partial class UserControlElemento : UserControl, IComparable
    {
        /// <summary>
        /// Static, so one latch is shared by every tile: after one tap, taps on all tiles are
        /// ignored until LiberaClick is called.
        /// </summary>
        static bool ic_clicado = false;
        /// <summary>
        /// Set by EhIgual on a match, cleared by LimpaVerificacao or on Loaded, and read through
        /// GetVerificado.
        /// </summary>
        private bool Verificado_Se_Igual;

        public UserControlElemento()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(UserControlElemento_Loaded);
        }

        void UserControlElemento_Loaded(object sender, RoutedEventArgs e)
        {
            Verificado_Se_Igual = false;
        }
        

        public void SetTAG(int Tag)
        {
            UC.Tag = Tag;
        }

        /// <summary>
        /// Unboxes UC.Tag, so SetTAG must have stored an int first; a null or non-int Tag throws.
        /// </summary>
        public int GetTAG()
        {
            return (int)UC.Tag;
        }

        public void LiberaClick()
        {
            ic_clicado = false;
        }

        private void UC_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // When the latch is already set, the tap is ignored; otherwise it is set before any
            // work is done.
            if (ic_clicado == true) { return; }
            else
            {
                if (ic_clicado == false)
                {
                    ic_clicado = true;
                }
                GamePage ppGame = ControlFinder.FindParent<GamePage>(this);
                Microsoft.Phone.Controls.WrapPanel SomePanel = (Microsoft.Phone.Controls.WrapPanel)ppGame.FindName("WrapPanelPrincipal");

                if (SomePanel.Children.Contains(this))
                {
                    // The counter is reset before each search so every tap starts from zero, and
                    // VerificaElementos runs only after the search returns.
                    ppGame.contador_recursividade = 0;
                    ppGame.ProcuraElementosParaRemover(this);

                    ppGame.VerificaElementos();

                }
            }
        }

        public bool EhIgual(string tag)
        {
            // Compares as text, so the caller passes the kind code as a string: "3" matches a tile
            // whose UC.Tag is 3. On a match the flag is set, so the value returned here is always
            // true.
            if (this.UC.Tag.ToString() == tag)
            {
                Verificado_Se_Igual = true;
                return GetVerificado();
            }
            return false;
        }

        public bool GetVerificado()
        {
            return Verificado_Se_Igual;
        }

        public void LimpaVerificacao()
        {
            Verificado_Se_Igual = false;
        }
        

        public void Explode()
        {
            // Writes the control's own Tag, not UC.Tag, so the kind code read by GetTAG, EhIgual
            // and CompareTo is left unchanged.
            this.Tag = "BOOM";
        }

        public void ExplosaoAnimacao()
        {
            StoryboardExplosao.Begin();
        }

        /// <summary>
        /// Codes 1 to 8 give fixed images. A two-digit code ending in 2 picks a random variant of
        /// the image for code (tens digit − 1): 42 gives amarela2 or amarela1. Random.Next excludes
        /// its upper bound, so Next(1, 3) yields 1 or 2, and Next(1, 4) for 92 yields 1 to 3. Code
        /// 999 gives the refresh image; any other code returns an empty string.
        /// </summary>
        public string RetornaImagem(int numero)
        {
            string imagem = "";

            if (numero == 1)
            {
                imagem = "/ComboBUG;component/Media/Images/vermelha1.png";
            }
            else if (numero == 2)
            {
                imagem = "/ComboBUG;component/Media/Images/azul1.png";
            }
            else if (numero == 3)
            {
                imagem = "/ComboBUG;component/Media/Images/amarela1.png";
            }
            else if (numero == 4)
            {
                imagem = "/ComboBUG;component/Media/Images/verde1.png";
            }
            else if (numero == 5)
            {
                imagem = "/ComboBUG;component/Media/Images/roxa1.png";
            }
            else if (numero == 6)
            {
                imagem = "/ComboBUG;component/Media/Images/rosa1.png";
            }
            else if (numero == 7)
            {
                imagem = "/ComboBUG;component/Media/Images/colorida1.png";
            }
            else if (numero == 8)
            {
                imagem = "/ComboBUG;component/Media/Images/aranha1.png";
            }
            else if (numero == 22)
            {
                Random myRandom = new Random();
                int i = myRandom.Next(1, 3);
                if (i == 1)
                {
                    imagem = "/ComboBUG;component/Media/Images/vermelha2.png";
                }
                else if (i == 2)
                {
                    imagem = "/ComboBUG;component/Media/Images/vermelha1.png";
                }
            }
            else if (numero == 32)
            {
                Random myRandom = new Random();
                int i = myRandom.Next(1, 3);
                if (i == 1)
                {
                    imagem = "/ComboBUG;component/Media/Images/azul2.png";
                }
                else if (i == 2)
                {
                    imagem = "/ComboBUG;component/Media/Images/azul1.png";
                }
            }
            else if (numero == 42)
            {
                Random myRandom = new Random();
                int i = myRandom.Next(1, 3);
                if (i == 1)
                {
                    imagem = "/ComboBUG;component/Media/Images/amarela2.png";
                }
                else if (i == 2)
                {
                    imagem = "/ComboBUG;component/Media/Images/amarela1.png";
                }
            }
            else if (numero == 52)
            {
                Random myRandom = new Random();
                int i = myRandom.Next(1, 3);
                if (i == 1)
                {
                    imagem = "/ComboBUG;component/Media/Images/verde2.png";
                }
                else if (i == 2)
                {
                    imagem = "/ComboBUG;component/Media/Images/verde1.png";
                }
            }
            else if (numero == 62)
            {
                Random myRandom = new Random();
                int i = myRandom.Next(1, 3);
                if (i == 1)
                {
                    imagem = "/ComboBUG;component/Media/Images/roxa2.png";
                }
                else if (i == 2)
                {
                    imagem = "/ComboBUG;component/Media/Images/roxa1.png";
                }
            }
            else if (numero == 72)
            {
                Random myRandom = new Random();
                int i = myRandom.Next(1, 3);
                if (i == 1)
                {
                    imagem = "/ComboBUG;component/Media/Images/rosa2.png";
                }
                else if (i == 2)
                {
                    imagem = "/ComboBUG;component/Media/Images/rosa1.png";
                }
            }
            else if (numero == 82)
            {
                Random myRandom = new Random();
                int i = myRandom.Next(1, 3);
                if (i == 1)
                {
                    imagem = "/ComboBUG;component/Media/Images/colorida2.png";
                }
                else if (i == 2)
                {
                    imagem = "/ComboBUG;component/Media/Images/colorida1.png";
                }
            }
            else if (numero == 92)
            {
                Random myRandom = new Random();
                int i = myRandom.Next(1, 4);
                if (i == 1)
                {
                    imagem = "/ComboBUG;component/Media/Images/aranha2.png";
                }
                else if (i == 2)
                {
                    imagem = "/ComboBUG;component/Media/Images/aranha3.png";
                }
                else if (i == 3)
                {
                    imagem = "/ComboBUG;component/Media/Images/aranha4.png";
                }
            }
            else if (numero == 999)
            {
                imagem = "/ComboBUG;component/Media/Images/refresh.png";
            }

            return imagem;
        }

        public void TrocaImagem(int numero, double size = 0.0)
        {
            string imagem = RetornaImagem(numero);
            

            BitmapImage uriSource = new BitmapImage(new Uri(imagem, UriKind.Relative));
            image1.Source = uriSource;
            // The default 0.0 keeps the image's current width and height; any other value makes it
            // a square with that edge.
            if (size != 0.0)
            {
                this.image1.Width = size;
                this.image1.Height = size;
            }
        }

        public int CompareTo(object obj)
        {
            // Orders by the text of UC.Tag, not its number, so "10" sorts before "9"; any object
            // that is not a tile compares as equal.
            if (obj is UserControlElemento)
                return this.UC.Tag.ToString().CompareTo(((UserControlElemento)obj).UC.Tag.ToString());

            return 0;
        }

        public static class ControlFinder
        {
            /// <summary>
            /// Walks up the visual tree from the control's parent and returns the first ancestor of
            /// type T, or null when the root is reached without one.
            /// </summary>
            public static T FindParent<T>(UIElement control) where T : UIElement
            {
                UIElement parent = VisualTreeHelper.GetParent(control) as UIElement;
                if (parent != null)
                {
                    if (parent is T)
                        return parent as T;
                    return FindParent<T>(parent);
                }
                return default(T);
            }
        }
    }
}
