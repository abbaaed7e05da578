/*
 * Represents one game piece on the board. It keeps its number code in the inner UC element's Tag,
 * shows the matching image from the app's resources, and passes taps to the enclosing GamePage. A
 * static click lock shared by all pieces lets one tap through and then blocks every later tap
 * until LiberaClick clears it. Each piece also has a match flag that EhIgual sets and
 * LimpaVerificacao clears. ControlFinder walks up the visual tree to reach the page that owns the
 * piece.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;

namespace WindowsPhoneGameCores
{
    //Classe principal dos elementos, onde a grande parte das funções estão nesse código
    public partial class UserControlElemento : UserControl, System.IComparable
    {
        /// <summary>
        /// Per-piece match flag. It is reset on Loaded and by LimpaVerificacao, and only EhIgual
        /// sets it to true.
        /// </summary>
        bool Verificado_Se_Igual;
        /// <summary>
        /// Static, so the lock is shared by every piece. One accepted tap blocks all pieces until
        /// LiberaClick sets it back to false.
        /// </summary>
        static bool ic_clicado = false;
        /// <summary>
        /// One generator for every piece: new ones made in quick succession share a seed.
        /// </summary>
        static Random random = new Random();
        
        public UserControlElemento()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(UserControlElemento_Loaded);

        }

        //Ao ser criado o user control, ele seta o metodo verificado como não verificado.
        private void UserControlElemento_Loaded(object sender, RoutedEventArgs e)
        {

            Verificado_Se_Igual = false;

        }
        public void SetTAG(int Tag)
        {
            this.UC.Tag = Tag;
        }

        public int GetTAG()
        {
            // The unboxing cast only works if SetTAG (or anything else) stored an int in UC.Tag;
            // any other value throws InvalidCastException.
            return (int)UC.Tag;
        }

        //Evento de clique na peça
        public void LiberaClick() { ic_clicado = false; }
        private void UC_MouseLeftButtonDown(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //Se ic_clicado = false libera o clique e vamos até o final do código
            if (ic_clicado == true) { return; }

            // Reached only when the lock was free. The lock is taken before the checks below, so
            // it stays set even if the method returns early.
            if (ic_clicado == false)
            {
                //Travamos o click
                ic_clicado = true;
            }
            // Finds the nearest GamePage ancestor of this piece, which owns the board panel and
            // the removal logic.
            GamePage cj =  (GamePage)ControlFinder.FindParent<GamePage>(this);
            //Preciso encontrar o wrappanel
            Microsoft.Phone.Controls.WrapPanel wrappanel = (Microsoft.Phone.Controls.WrapPanel)cj.FindName("WrapPanelPrincipal");

            //Se não há elementos, retorna, pois a fase foi zerada
            if (wrappanel.Children.Contains(this) == false) { return; }
            else
                //Zera a variável de recuorsividade para poder o método
                //Procura a próxima UC e apagar recursivamente caso 
            {
                // The page's counter is reset before each new search, so every tap starts counting
                // from zero. The search is then run, and VerificaElementos follows it.
                cj.contador_recursividade = 0;
                cj.ProcuraElementosParaRemover(this);
                cj.VerificaElementos();
            }

        }

        public bool EhIgual(string tag)
        {
            // Compares the text form of the stored code. For example, an int Tag of 3 matches the
            // argument "3".
            string tg = (string)UC.Tag.ToString();
            if (tg == tag)
            {
                // A mismatch leaves the flag as it was, so a piece that matched once stays marked
                // until LimpaVerificacao is called.
                Verificado_Se_Igual = true;
                return GetVerificado();
            }
            else { return false; }
        }
        public bool GetVerificado()
        {
            return Verificado_Se_Igual;
        }
        public void LimpaVerificacao()
        {
            Verificado_Se_Igual = false;
        }
        /// <summary>
        /// Writes to the control's own Tag, not UC.Tag, so the piece's number code used by EhIgual
        /// and CompareTo is kept.
        /// </summary>
        public void Explode()
            
        { this.Tag = "BOOM"; }
        public void ExplosaoAnimacao()
        { this.StoryboardExplosao.Begin(); }
        
        public string RetornaImagem(int numero)
        {
            // Codes 1 to 8 give a single image. Codes 22 to 82 pick one of two images at random,
            // because Next(1, 3) returns 1 or 2. Code 92 picks one of three, and 999 gives the
            // refresh image. Any other number leaves nome empty.
            string nome = "";
            if (numero == 1) { nome = "/WindowsPhoneGameCores;component/Media/Images/vermelha1.png"; }
            else if (numero == 2) { nome = "/WindowsPhoneGameCores;component/Media/Images/azul1.png"; }
            else if (numero == 3) { nome = "/WindowsPhoneGameCores;component/Media/Images/amarela1.png"; }
            else if (numero == 4) { nome = "/WindowsPhoneGameCores;component/Media/Images/verde1.png"; }
            else if (numero == 5) { nome = "/WindowsPhoneGameCores;component/Media/Images/roxa1.png"; }
            else if (numero == 6) { nome = "/WindowsPhoneGameCores;component/Media/Images/rosa1.png"; }
            else if (numero == 7) { nome = "/WindowsPhoneGameCores;component/Media/Images/colorida1.png"; }
            else if (numero == 8) { nome = "/WindowsPhoneGameCores;component/Media/Images/aranha1.png"; }
            else if (numero == 22){ int num_ = random.Next(1, 3); if (num_ == 1) { nome = "/WindowsPhoneGameCores;component/Media/Images/vermelha2.png"; } if (num_ == 2) { nome = "/WindowsPhoneGameCores;component/Media/Images/vermelha1.png"; } }
            else if (numero == 32) { int num_ = random.Next(1, 3); if (num_ == 1) { nome = "/WindowsPhoneGameCores;component/Media/Images/azul2.png"; } if (num_ == 2) { nome = "/WindowsPhoneGameCores;component/Media/Images/azul1.png"; } }
            else if (numero == 42) { int num_ = random.Next(1, 3); if (num_ == 1) { nome = "/WindowsPhoneGameCores;component/Media/Images/amarela2.png"; } if (num_ == 2) { nome = "/WindowsPhoneGameCores;component/Media/Images/amarela1.png"; } }
            else if (numero == 52) { int num_ = random.Next(1, 3); if (num_ == 1) { nome = "/WindowsPhoneGameCores;component/Media/Images/verde2.png"; } if (num_ == 2) { nome = "/WindowsPhoneGameCores;component/Media/Images/verde1.png"; } }
            else if (numero == 62) { int num_ = random.Next(1, 3); if (num_ == 1) { nome = "/WindowsPhoneGameCores;component/Media/Images/roxa2.png"; } if (num_ == 2) { nome = "/WindowsPhoneGameCores;component/Media/Images/roxa1.png"; } }
            else if (numero == 72) { int num_ = random.Next(1, 3); if (num_ == 1) { nome = "/WindowsPhoneGameCores;component/Media/Images/rosa2.png"; } if (num_ == 2) { nome = "/WindowsPhoneGameCores;component/Media/Images/rosa1.png"; } }
            else if (numero == 82) { int num_ = random.Next(1, 3); if (num_ == 1) { nome = "/WindowsPhoneGameCores;component/Media/Images/colorida2.png"; } if (num_ == 2) { nome = "/WindowsPhoneGameCores;component/Media/Images/colorida1.png"; } }
            else if (numero == 92) { int num_ = random.Next(1, 4); if (num_ == 1) { nome = "/WindowsPhoneGameCores;component/Media/Images/aranha2.png"; } 
                // Next(1, 4) returns 1, 2 or 3, so each of the three images can be chosen here.
                if (num_ == 2) { nome = "/WindowsPhoneGameCores;component/Media/Images/aranha3.png"; }
                if (num_ == 3) { nome = "/WindowsPhoneGameCores;component/Media/Images/aranha4.png"; } 
            
            }

            else if (numero == 999) { nome = "/WindowsPhoneGameCores;component/Media/Images/refresh.png"; }

            return nome;
        }


        public void TrocaImagem(int numero, double size = 0)
        {
            string link = RetornaImagem(numero);
            BitmapImage ImageTrocada = new BitmapImage(new Uri(link, UriKind.Relative));
            image1.Source = ImageTrocada;
            // With the default size of 0, the image keeps its current width and height. Any other
            // value makes the image square, for example 48 by 48.
            if (size != 0) { image1.Width = size; image1.Height = size; }
        }

        public int CompareTo(object obj)
        {
            // Pieces are ordered by the string form of their codes, not by number, so "10" comes
            // before "2". Any object that is not a piece compares as equal (0).
            if (obj is UserControlElemento)
                return this.UC.Tag.ToString().CompareTo(((UserControlElemento)obj).UC.Tag.ToString());
            else
                return 0;
        }

        //Procura na árvore visual o primeiro pai do tipo pedido
        public static class ControlFinder
        {
            public static T FindParent<T>(UIElement control) where T : UIElement
            {
                // Moves up one visual parent per call. When the top of the tree is passed without
                // finding a T, the result is null.
                UIElement parent = VisualTreeHelper.GetParent(control) as UIElement;
                if (parent == null) return default(T);
                if (parent is T) return parent as T;
                return FindParent<T>(parent);
            }
        }
    }
}
