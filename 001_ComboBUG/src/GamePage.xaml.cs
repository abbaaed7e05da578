/*
 * Runs the bug-matching game board. A level is a wrap panel of bug controls, each with a tag
 * number. ProcuraElementosParaRemover flood-fills same-tag neighbours of a bug into
 * listagemElementos_paraRemover. VerificaElementos reads that list, so it must run after the fill;
 * it then scores, removes and clears the list, and hands over to ContinuaJogo. ContinuaJogo builds
 * the next level, leaves for the end page, or starts a delayed game over. A 250 ms timer swaps
 * pictures on random bugs while score, level and removal count live in fields these methods share.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Windows.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Microsoft.Xna.Framework.Media;
using Microsoft.Devices.Radio;
using System.Windows.Media.Effects;


namespace ComboBUG
{
    public partial class GamePage : PhoneApplicationPage
    {
        /// <summary>
        /// Fires every 250 ms for the life of the page and swaps the picture of at most one random
        /// bug per tick.
        /// </summary>
        DispatcherTimer timer_image_animation = new DispatcherTimer();
        /// <summary>
        /// Started only by ContinuaJogo on a lost game; its single tick leaves for the game-over
        /// page.
        /// </summary>
        DispatcherTimer timer_gameover = new DispatcherTimer();
        /// <summary>
        /// Static, so every GamePage instance draws from one generator, which also supplies the
        /// restart URI's rand value.
        /// </summary>
        static Random random = new Random();
        int tamanho_userControl = 85;
        /// <summary>
        /// Width and height handed to Helper.SetBugSize when a level is built; the neighbour search
        /// uses the panel's ActualWidth and ActualHeight instead.
        /// </summary>
        double wrap_w = 595;
        double wrap_h = 425;
        /// <summary>
        /// Running score, raised by AtualizaPontuacao and shown six-digit padded by
        /// TotalizaResultados.
        /// </summary>
        int pontuacao = 0;
        /// <summary>
        /// Size of the last scored group; TotalizaResultados refreshes the score text only while
        /// this is above zero, then sets it back to 0.
        /// </summary>
        int count_itens_removidos = 0;
        /// <summary>
        /// Current level; reaching 8 navigates to the end page instead of building a board, so
        /// boards exist only for levels 1 to 7.
        /// </summary>
        int ic_nivel = 1;
        /// <summary>
        /// Counts every ProcuraElementosParaRemover call, including calls that add nothing; nothing
        /// here resets it.
        /// </summary>
        public int contador_recursividade = 0;

        // Construtor
        public GamePage()
        {
            InitializeComponent();
            Loaded += this.MainPage_Loaded;
            btRestart.Click += btRestart_Click;
        }

        /// <summary>
        /// Starts the image animation and builds level 1, once: Loaded fires again when the page
        /// is returned to. The game-over timer only gets its settings here; ContinuaJogo starts it.
        /// </summary>
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= this.MainPage_Loaded;
            //Criar Animação na Imagem precionada no UserControl.
            timer_image_animation.Interval = TimeSpan.FromMilliseconds(250);
            timer_image_animation.Tick += timer_image_animation_Tick;
            timer_image_animation.Start();

            timer_gameover.Interval = TimeSpan.FromMilliseconds(2000);
            timer_gameover.Tick +=timer_gameover_Tick;

            ic_nivel = 1;
            Nivel(ic_nivel);
            txtNivel.Text = ic_nivel.ToString();
        }

        /// <summary>
        /// Always set to 35 in Nivel, so every level starts with 35 bugs whatever its number.
        /// </summary>
        int Numero_de_BUG_para_adicionar = 0;
        int qtde_elementos_inseridos_no_wrapPanel = 0;
        /// <summary>
        /// Bugs gathered by the current flood fill; Nivel replaces it with a new list, and
        /// VerificaElementos and ContinuaJogo clear it.
        /// </summary>
        List<UserControlElemento> listagemElementos_paraRemover;

        /// <summary>
        /// Adds 35 bugs to the panel without removing any, so each caller runs it only while the
        /// panel is empty. All 35 share one size from Helper.SetBugSize for the 595 by 425 area,
        /// and each gets a random tag whose range CreateUC widens with the level.
        /// </summary>
        private void Nivel(int nivel)
        {
            Numero_de_BUG_para_adicionar = 35;

            txtEspecial.Text = string.Empty;
            txtNivel.Text = ic_nivel.ToString();
            qtde_elementos_inseridos_no_wrapPanel = Numero_de_BUG_para_adicionar;
    
            double size_elemento = Helper.SetBugSize(qtde_elementos_inseridos_no_wrapPanel, wrap_w, wrap_h);
            for (int i = 0; i <= qtde_elementos_inseridos_no_wrapPanel - 1; i++)
            {
                WrapPanelPrincipal.Children.Add(CreateUC(nivel, 0, size_elemento));
            }
            
            listagemElementos_paraRemover = new List<UserControlElemento>();

            BitmapImage image = new BitmapImage(new Uri("/ComboBUG;component/Media/Images/fundo3.jpg", UriKind.Relative));
        }

        /// <summary>
        /// Maps level 1 to 8 onto an exclusive upper bound of 3 to 10 and draws from 1 up to that
        /// bound; any other level leaves the bound at 0, which RandomNumber turns into 1.
        /// </summary>
        private int RetornaNumeroAleatorioNilvel(int level)
        {
            int value = 0;

            if (level == 1)
                value = 3;

            if (level == 2)
                value = 4;

            if (level == 3)
                value = 5;

            if (level == 4)
                value = 6;

            if (level == 5)
                value = 7;

            if (level == 6)
                value = 8;

            if (level == 7)
                value = 9;

            if (level == 8)
                value = 10;

            return this.RandomNumber(1, value);
        }

        /// <summary>
        /// With numero_imagem 0 the tag is random: level 1 sets the bound to 3, so Random.Next(1,
        /// 3) gives tag 1 or 2, and level 8 gives 1 to 9. Any other numero_imagem n calls
        /// Random.Next(n, n), which returns n, so the tag is fixed.
        /// </summary>
        private UserControlElemento CreateUC(int level, int numero_imagem, double size_elemento)
        {
            int value = 0;

            if (level == 1)
                value = 3;

            if (level == 2)
                value = 4;

            if (level == 3)
                value = 5;

            if (level == 4)
                value = 6;

            if (level == 5)
                value = 7;

            if (level == 6)
                value = 8;

            if (level == 7)
                value = 9;

            if (level == 8)
                value = 10;


            UserControlElemento userControl = new UserControlElemento();

            int i_number;

            if (numero_imagem == 0)
                i_number = this.RandomNumber(1, value);
            else
                i_number = this.RandomNumber(numero_imagem, numero_imagem);


            // The same number becomes the tag that ProcuraElementosParaRemover compares through
            // GetTAG and EhIgual, and the picture shown.
            userControl.SetTAG(i_number);
            userControl.TrocaImagem(i_number, size_elemento);

            userControl.Height = size_elemento;
            userControl.Width = size_elemento;

            return userControl;
        }

        private void timer_image_animation_Tick(object sender, EventArgs e)
        {
            this.AleatorioImagem();
        }

        /// <summary>
        /// Random.Next excludes max, so RandomNumber(1, 3) returns 1 or 2; a max below 1, such as
        /// the 0 bound of an unmapped level, yields 1 without calling Random.
        /// </summary>
        private int RandomNumber(int min, int max)
        {
            if (max < 1)
                return 1;
            else
                return random.Next(min, max);
        }

        public void Reseta_numeros_removidos()
        {
            count_itens_removidos = 0;
        }

        /// <summary>
        /// Plays one WAV chosen by code: 1 one, 2 two, 3 ten, 4 erro, 5 GameOver, any other value
        /// ok. Nothing plays while the media player is playing or the FM radio is powered on, and
        /// load or play errors go to a message box instead of propagating.
        /// </summary>
        private void PlayBeep(int ic_play)
        {
            if (MediaPlayer.State != MediaState.Playing && FMRadio.Instance.PowerMode != RadioPowerMode.On)
            {
                try
                {
                    string filename = "Media/audio/ok.wav";

                    if (ic_play == 1)
                    {
                        filename = "Media/audio/one.wav";
                    }
                    else if (ic_play == 2)
                    {
                        filename = "Media/audio/two.wav";
                    }
                    else if (ic_play == 3)
                    {
                        filename = "Media/audio/ten.wav";
                    }
                    else if (ic_play == 4)
                    {
                        filename = "Media/audio/erro.wav";
                    }
                    else if (ic_play == 5)
                    {
                        filename = "Media/audio/GameOver.wav";
                    }

                    // Read from the app package through TitleContainer; SoundEffect is XNA audio,
                    // which depends on FrameworkDispatcher.Update being pumped as
                    // XnaFrameworkDispatcherService does while running.
                    using (var stream = TitleContainer.OpenStream(filename))
                    {
                        var effect = SoundEffect.FromStream(stream);
                        effect.Play();
                    }
                }
                catch (InvalidOperationException e)
                {
                    MessageBox.Show("ERRO:"+e.ToString());
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }
        }

        /// <summary>
        /// Acts only when the panel is empty. With restart true the current level is rebuilt;
        /// otherwise the level rises first, and reaching 8 leaves for the end page instead of
        /// building a board.
        /// </summary>
        public void MudaFase(bool restart)
        {
            if (WrapPanelPrincipal.Children.Count == 0)
            {
                if (!restart)
                {
                    ic_nivel++;
                }

                if (ic_nivel == 8)
                {
                    NavigationService.Navigate(new Uri(string.Format("/EndOfGame.xaml", string.Empty), UriKind.Relative));
                }
                else
                {
                    Nivel(ic_nivel);
                    txtNivel.Text = ic_nivel.ToString();
                }
            }
        }

        /// <summary>
        /// Shows the padded score only after a removal, then zeroes count_itens_removidos, so a
        /// second call without a new removal leaves the text as it was.
        /// </summary>
        public void TotalizaResultados()
        {
            if (count_itens_removidos > 0)
            {
                txtPontos.Text= FormataZerosPontos(pontuacao.ToString());
                Reseta_numeros_removidos();
            }
        }

        /// <summary>
        /// Pesquisa os vizinhos para remover caso sejam iguais ao que está sendo passado.
        /// </summary>
        /// <param name="bug">Instancia do UserControlElemento selecionado</param>
        public void ProcuraElementosParaRemover(UserControlElemento bug)
        {
            // This check ends the recursion: each bug enters the list before its neighbours are
            // visited, so a neighbour that points back is rejected. A null bug or one already
            // gathered only raises contador_recursividade.
            if (bug!=null && !listagemElementos_paraRemover.Contains(bug))
            {
                int indice;

                double itens_em_x;
                double itens_em_y;
                double qtde_itens_por_layout;
                double total_linhas_em_x;
                double total_vizinhos_uniforme_por_linha;

                int i_indice_acima_linhaAtual;
                int i_indice_abaixo_linhaAtual;
                int i_indice_direita_linhaAtual;
                int i_indice_esquerda_linhaAtual;

                UserControlElemento uc_elemento_acima_linhaAtual;
                UserControlElemento uc_elemento_abaixo_linhaAtual;
                UserControlElemento uc_elemento_direita_linhaAtual;
                UserControlElemento uc_elemento_esquerda_linhaAtual;

                i_indice_acima_linhaAtual = -1;
                i_indice_abaixo_linhaAtual = -1;
                i_indice_direita_linhaAtual = -1;
                i_indice_esquerda_linhaAtual = -1;


                indice = -1;
                itens_em_x = 0;
                itens_em_y = 0;
                qtde_itens_por_layout = 0;
                total_linhas_em_x = 0;
                total_vizinhos_uniforme_por_linha = 0;

                uc_elemento_acima_linhaAtual= null;
                uc_elemento_abaixo_linhaAtual = null;
                uc_elemento_direita_linhaAtual = null;
                uc_elemento_esquerda_linhaAtual = null;

                //Descobre o indice do ultimo onde foi clicado
                indice = WrapPanelPrincipal.Children.IndexOf(bug);

                // Turns pixel sizes into a grid: bugs per row is panel width over bug width, e.g.
                // 595 / 85 = 7; the (int) casts below drop any fraction.
                itens_em_x = WrapPanelPrincipal.ActualWidth / bug.ActualWidth;
                itens_em_y = (WrapPanelPrincipal.ActualHeight / bug.ActualHeight)-1;

                qtde_itens_por_layout = itens_em_x * itens_em_y;

                // With 35 children and 7 per row this gives ceil(5) = 5 rows; index 10 gives a
                // position quotient of 10 / 7 ≈ 1.43, which Helper.GetLineBug and
                // Helper.GetColumnBug turn into the row and column tests below.
                total_linhas_em_x = Math.Ceiling(WrapPanelPrincipal.Children.Count / itens_em_x);
                total_vizinhos_uniforme_por_linha = indice / itens_em_x;

                //ADICIONAR NA LISTA DE BUGS PARA REMOÇÃO
                listagemElementos_paraRemover.Add(bug);

                //VAI PARA ACIMA DA LINHA ATUAL
                if (Helper.GetLineBug(total_vizinhos_uniforme_por_linha) != 1)
                {
                    // One row up is the index minus the row width: 10 - 7 = 3 in the example;
                    // skipped when GetLineBug reports 1.
                    i_indice_acima_linhaAtual = indice - (int)itens_em_x;
                }

                //VAI PARA ABAIXO DA LINHA ATUAL
                if (Helper.GetLineBug(total_vizinhos_uniforme_por_linha) != Math.Floor(total_linhas_em_x))
                {
                    // One row down is 10 + 7 = 17; an index past the last child, as under a short
                    // final row, falls back to -1.
                    i_indice_abaixo_linhaAtual = indice + (int)itens_em_x;
                    if (i_indice_abaixo_linhaAtual > WrapPanelPrincipal.Children.Count - 1)
                        i_indice_abaixo_linhaAtual = -1;
                }

                //VAI PARA DIREITA DA LINHA ATUAL
                if (!(Helper.GetColumnBug(total_vizinhos_uniforme_por_linha, itens_em_x) == itens_em_x || (WrapPanelPrincipal.Children.Count - 1) == indice))
                {
                    // Right is the next index, 11 for index 10; skipped when GetColumnBug equals
                    // itens_em_x or the bug is the last child.
                    i_indice_direita_linhaAtual = indice + 1;
                    if (i_indice_direita_linhaAtual > WrapPanelPrincipal.Children.Count - 1)
                        i_indice_direita_linhaAtual = -1;
                }

                //VAI PARA ESQUERDA DA LINHA ATUAL
                if (Helper.GetColumnBug(total_vizinhos_uniforme_por_linha, itens_em_x) != 1)
                {
                    // Left is the previous index, 9 for index 10; skipped when GetColumnBug
                    // reports 1.
                    i_indice_esquerda_linhaAtual = indice - 1;
                }

                //Criado estas variaveis locais para guardar os indices para serem visualizados no Watch da aplicação
                // pois utilizando outra variavel, não modifica ela iniciada no inicio dos códigos
                uc_elemento_acima_linhaAtual = i_indice_acima_linhaAtual != -1 ? WrapPanelPrincipal.Children[i_indice_acima_linhaAtual] as UserControlElemento : null;
                uc_elemento_abaixo_linhaAtual = i_indice_abaixo_linhaAtual != -1 ? WrapPanelPrincipal.Children[i_indice_abaixo_linhaAtual] as UserControlElemento : null;
                uc_elemento_direita_linhaAtual = i_indice_direita_linhaAtual != -1 ? WrapPanelPrincipal.Children[i_indice_direita_linhaAtual] as UserControlElemento : null;
                uc_elemento_esquerda_linhaAtual = i_indice_esquerda_linhaAtual != -1 ? WrapPanelPrincipal.Children[i_indice_esquerda_linhaAtual] as UserControlElemento : null;
                
                //Verifica se o elemento faz parte do alvo "Tag" para adicionar elemento
                if (uc_elemento_acima_linhaAtual != null && uc_elemento_acima_linhaAtual.EhIgual(bug.GetTAG().ToString()))
                    ProcuraElementosParaRemover(uc_elemento_acima_linhaAtual);

                // A neighbour is followed only when its tag matches this bug's; visiting up, down,
                // right, left in turn fixes the order in which bugs enter the list.
                if (uc_elemento_abaixo_linhaAtual != null && uc_elemento_abaixo_linhaAtual.EhIgual(bug.GetTAG().ToString()))
                    ProcuraElementosParaRemover(uc_elemento_abaixo_linhaAtual);

                if (uc_elemento_direita_linhaAtual != null && uc_elemento_direita_linhaAtual.EhIgual(bug.GetTAG().ToString()))
                    ProcuraElementosParaRemover(uc_elemento_direita_linhaAtual);

                if (uc_elemento_esquerda_linhaAtual != null && uc_elemento_esquerda_linhaAtual.EhIgual(bug.GetTAG().ToString()))
                    ProcuraElementosParaRemover(uc_elemento_esquerda_linhaAtual);
            }
            
            contador_recursividade++;
        }


        /// <summary>
        /// Esta função realiza a verificação sobre a pontuação dos elementos que podem ser removidos.
        /// Após a verificação os elementos serão removidos e a pontuação será lançada na tela.
        /// </summary>
        public void VerificaElementos()
        {
            UserControlElemento bug = null;
            count_itens_removidos = listagemElementos_paraRemover.Count;

            // A group needs two or more bugs; a lone bug plays the error sound and nothing is
            // removed. The order below matters: scoring reads the list size, removal relies on
            // count_itens_removidos, ContinuaJogo clears and reuses the list for its own searches,
            // and TotalizaResultados zeroes the count last.
            if (listagemElementos_paraRemover.Count > 1)
            {
                bug = listagemElementos_paraRemover[0];
                if (bug != null)
                {
                    // The first entry is the bug the fill started from; RemoveBugsWrap calls
                    // LiberaClick on the same bug again.
                    bug.LiberaClick();
                }

                this.AtualizaPontuacao();
                this.RemoveBugsWrap();
                this.ContinuaJogo();
                this.TotalizaResultados();
            }
            else
            {
                PlayBeep(4);

                // Relies on the list holding at least the starting bug; an empty list makes this
                // index throw.
                bug = listagemElementos_paraRemover[0];
                if (bug != null)
                    bug.LiberaClick();
            }

            // Leaves the list empty for the next fill; ContinuaJogo or Nivel may already have
            // emptied or replaced it.
            listagemElementos_paraRemover.Clear();
        }


        /// <summary>
        /// Fires once. The first tick navigates with the final score and level, then stops the
        /// timer. Restart and Back stop it when the player leaves the lost game first.
        /// </summary>
        private void timer_gameover_Tick(object sender, EventArgs e)
        {
            // Score and level travel to the game-over page as the score and level query values.
            NavigationService.Navigate(new Uri(string.Format("/GameOver.xaml?score={0}&level={1}",pontuacao,ic_nivel), UriKind.Relative));
            timer_gameover.Stop();
        }


        /// <summary>
        /// Analiza se é necessário finalizar o jogo.
        /// </summary>
        private void ContinuaJogo()
        {
            // Runs after each scoring removal. An empty panel finishes the level; a single bug can
            // never form a group, so the game is lost; with 2 to 19 bugs every bug is tried as a
            // fill seed, and the game is lost if none gathers two; at 20 or more no check is made.
            bool enviar_dialog_gameover = false;

            if (WrapPanelPrincipal.Children.Count == 0)
            {
                /*
                 * 1 - 3 - BUG_01, BUG_02, BUG_03
                 * 2 - 4 - BUG_01, BUG_02, BUG_03, BUG_04
                 * 3 - 5 - BUG_01, BUG_02, BUG_03, BUG_04, BUG_05
                 * 4 - 6 - BUG_01, BUG_02, BUG_03, BUG_04, BUG_05, BUG_06
                 * 5 - 7 - BUG_01, BUG_02, BUG_03, BUG_04, BUG_05, BUG_06, BUG_07
                 * 6 - 8 - BUG_01, BUG_02, BUG_03, BUG_04, BUG_05, BUG_06, BUG_07, BUG_08
                 * 7 - 9 - BUG_01, BUG_02, BUG_03, BUG_04, BUG_05, BUG_06, BUG_07, BUG_08, BUG_09
                 * 8 - 10 - BUG_01, BUG_02, BUG_03, BUG_04, BUG_05, BUG_06, BUG_07, BUG_08, BUG_09, BUG_10
                 */

                ic_nivel++;
                // Helper.SetMaxLevel gets the new level before the 8 test, so finishing the last
                // board passes 8.
                Helper.SetMaxLevel(ic_nivel);

                //Quando estoura o número de níveis, enviar um evento de Vitória do jogador.
                if (ic_nivel == 8)
                {
                    NavigationService.Navigate(new Uri(string.Format("/EndOfGame.xaml", string.Empty), UriKind.Relative));
                    return;
                }
                
                // Nivel replaces the removal list and adds 35 bugs; VerificaElementos afterwards
                // clears that new list.
                Nivel(ic_nivel);
            }
            else if (WrapPanelPrincipal.Children.Count == 1)
            {
                enviar_dialog_gameover = true;
            }
            else
            {
                if (WrapPanelPrincipal.Children.Count < 20)
                {
                    bool continua_jogo = false;
                    // Each seed search starts from a cleared list, so bugs gathered from an
                    // earlier seed don't count. ProcuraElementosParaRemover only reads Children,
                    // so the collection is not modified during this foreach.
                    foreach (UserControlElemento bug in WrapPanelPrincipal.Children)
                    {
                        listagemElementos_paraRemover.Clear();
                        this.ProcuraElementosParaRemover(bug);

                        if (listagemElementos_paraRemover.Count > 1)
                        {
                            continua_jogo = true;
                            break;
                        }
                    }

                    if (continua_jogo == false)
                        enviar_dialog_gameover = true;

                    listagemElementos_paraRemover.Clear();
                }
            }

            if (enviar_dialog_gameover)
            {
                PlayBeep(5);
                // The game-over sound starts now; the navigation waits for the timer's tick 2
                // seconds later.
                this.timer_gameover.Start();
            }
        }

        /// <summary>
        /// Realiza a remoção dos elementos na tela
        /// </summary>
        private void RemoveBugsWrap()
        {
            // count_itens_removidos was set by AtualizaPontuacao; at one or fewer nothing is
            // removed and bug stays null.
            UserControlElemento bug = null;
            int i;
            if (count_itens_removidos > 1)
            {
                bug = listagemElementos_paraRemover[0];

                for (i = 0; i <= listagemElementos_paraRemover.Count - 1; i++)
                    WrapPanelPrincipal.Children.Remove(listagemElementos_paraRemover[i]);
            }

            if (bug != null)
                bug.LiberaClick();
        }

        /// <summary>
        /// Exibe o Score do jogo
        /// </summary>
        private void AtualizaPontuacao()
        {
            // Level 1 pays one point per bug. Later levels multiply the bug count by 5, 3 or 2
            // times (level - 1) for groups over 5, of 3 to 5, and under 3; at level 3 a group of 6
            // gives 6 * 10 = 60 and a group of 4 gives 4 * 6 = 24. At level 1 a group of 7 plays
            // the two sound and 8 or more play ten.
            count_itens_removidos = listagemElementos_paraRemover.Count;

            txtEspecial.Text = "";
            int i_pontos = 1;

            if (ic_nivel == 1)
            {
                i_pontos = count_itens_removidos;
                if (count_itens_removidos > 7)
                    PlayBeep(3);
                else if (count_itens_removidos == 7)
                    PlayBeep(2);
                else
                    PlayBeep(1);
            }
            else
            {
                if (count_itens_removidos > 5)
                    i_pontos = count_itens_removidos * (5 * (ic_nivel - 1));

                if (count_itens_removidos <= 5 && count_itens_removidos >= 3)
                    i_pontos = count_itens_removidos * (3 * (ic_nivel - 1));

                // Since VerificaElementos scores only groups of two or more, this case means
                // exactly 2 bugs: at level 2 that is 2 * 2 = 4 points.
                if (count_itens_removidos < 3)
                    i_pontos = count_itens_removidos * (2 * (ic_nivel - 1));

                if (count_itens_removidos > 5)
                    PlayBeep(3);
                else if (count_itens_removidos <= 5 && count_itens_removidos >= 3)
                    PlayBeep(2);
                else
                    PlayBeep(1);
            }


            pontuacao += i_pontos;
            txtEspecial.Text = string.Format("Combo {0} : {1} points", count_itens_removidos, i_pontos);
            // Helper.SetMaxScore receives the running total after every scored group.
            Helper.SetMaxScore(pontuacao);
        }

        private void btRestart_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Do you want to restart the game?", "Exit", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                timer_gameover.Stop();
                // The rand query makes each restart URI differ from the current page's; the
                // game-over timer is stopped first so it cannot fire from the page being left.
                NavigationService.Navigate(new Uri(string.Format("/GamePage.xaml?rand=" + random.Next(Int32.MaxValue).ToString(), string.Empty), UriKind.Relative));
            }
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            if (MessageBox.Show("Do you really want to exit?", "Exit", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }
            else
            {
                // The Back key's own navigation is cancelled too, so that only this one runs.
                e.Cancel = true;
                timer_gameover.Stop();
                NavigationService.Navigate(new Uri(string.Format("/MainPage.xaml", string.Empty), UriKind.Relative));
            }
        }

        /// <summary>
        /// Picks a random index from 1 to Count - 1, since Random.Next excludes the max, so the
        /// first child is never animated and a lone bug is left alone. For tags "1" to "8" it
        /// shows, with even odds, the tag's own picture number or the second number given for it,
        /// 22 for tag 1 up to 92 for tag 8; any other tag is left unchanged.
        /// </summary>
        private void AleatorioImagem()
        {

            int num_Child = WrapPanelPrincipal.Children.Count;
            UserControlElemento elemento;
            int i;

            if (num_Child < 0)
                return;

            if (num_Child == 1)
                num_Child = 0;

            if (num_Child == 0)
                return;


            int numero = this.RandomNumber(1, num_Child);
            elemento = null;

            try
            {
                // The child is fetched by visual-tree index; any failure, such as a child of
                // another type failing the cast, leaves elemento null and the tick does nothing.
                elemento = (UserControlElemento)VisualTreeHelper.GetChild(WrapPanelPrincipal, numero);
            }
            catch (Exception)
            {
            }

            if (elemento == null)
                return;

            // The tag read here comes from the inner UC element, not from GetTAG.
            if (((FrameworkElement)elemento.UC).Tag != null)
            {
                if (((FrameworkElement)elemento.UC).Tag.ToString() == "1")
                {
                    i = random.Next(1, 3);
                    if (i == 1)
                    {
                        elemento.TrocaImagem(1,0d);
                    }
                    else
                    {
                        elemento.TrocaImagem(22,0d);
                    }

                    
                }
                if (((FrameworkElement)elemento.UC).Tag.ToString() == "2")
                {
                    i = random.Next(1, 3);
                    if (i == 1)
                    {
                        elemento.TrocaImagem(2,0d);
                    }
                    else
                    {
                        elemento.TrocaImagem(32,0d);
                    }
                }
                if (((FrameworkElement)elemento.UC).Tag.ToString() == "3")
                {
                    i = random.Next(1, 3);
                    if (i == 1)
                    {
                        elemento.TrocaImagem(3,0d);
                    }
                    else
                    {
                        elemento.TrocaImagem(42,0d);
                    }
                }
                if (((FrameworkElement)elemento.UC).Tag.ToString() == "4")
                {
                    i = random.Next(1, 3);
                    if (i == 1)
                    {
                        elemento.TrocaImagem(4,0d);
                    }
                    else
                    {
                        elemento.TrocaImagem(52,0d);
                    }
                }
                if (((FrameworkElement)elemento.UC).Tag.ToString() == "5")
                {
                    i = random.Next(1, 3);
                    if (i == 1)
                    {
                        elemento.TrocaImagem(5,0d);
                    }
                    else
                    {
                        elemento.TrocaImagem(62,0d);
                    }
                }
                if (((FrameworkElement)elemento.UC).Tag.ToString() == "6")
                {
                    i = random.Next(1, 3);
                    if (i == 1)
                    {
                        elemento.TrocaImagem(6,0d);
                    }
                    else
                    {
                        elemento.TrocaImagem(72,0d);
                    }
                }
                if (((FrameworkElement)elemento.UC).Tag.ToString() == "7")
                {
                    i = random.Next(1, 3);
                    if (i == 1)
                    {
                        elemento.TrocaImagem(7,0d);
                    }
                    else
                    {
                        elemento.TrocaImagem(82,0d);
                    }
                }
                if (((FrameworkElement)elemento.UC).Tag.ToString() == "8")
                {
                    i = random.Next(1, 3);
                    if (i == 1)
                    {
                        elemento.TrocaImagem(8,0d);
                    }
                    else
                    {
                        elemento.TrocaImagem(92,0d);
                    }
                }
            }
        }

        /// <summary>
        /// Row heights for LinhaTop, LinhaMidle and LinhaBottom; the landscape set is filled in
        /// each time the page turns landscape.
        /// </summary>
        double vl_linha_layoutRoot_1_portrait = 0;
        double vl_linha_layoutRoot_2_portrait = 640;
        double vl_linha_layoutRoot_3_portrait = 160;

        double vl_linha_layoutRoot_1_landscape = 0;
        double vl_linha_layoutRoot_2_landscape = 0;
        double vl_linha_layoutRoot_3_landscape = 0;


        private void PhoneApplicationPage_BeginLayoutChanged(object sender, OrientationChangedEventArgs e)
        {
            // Landscape halves the middle row from 640 to 320, while the top stays 0 and the
            // bottom 160 in both orientations.
            if (e.Orientation == PageOrientation.LandscapeLeft || e.Orientation == PageOrientation.LandscapeRight)
            {
                vl_linha_layoutRoot_1_landscape = 0;
                vl_linha_layoutRoot_2_landscape = 320;
                vl_linha_layoutRoot_3_landscape = 160;

                GridLength linha1 = new GridLength(vl_linha_layoutRoot_1_landscape);
                GridLength linha2 = new GridLength(vl_linha_layoutRoot_2_landscape);
                GridLength linha3 = new GridLength(vl_linha_layoutRoot_3_landscape);

                LinhaTop.Height = linha1;
                LinhaMidle.Height = linha2;
                LinhaBottom.Height = linha3;
            }
            else if (e.Orientation == PageOrientation.Portrait || e.Orientation == PageOrientation.PortraitUp || e.Orientation == PageOrientation.PortraitDown)
            {
                GridLength linha1 = new GridLength(vl_linha_layoutRoot_1_portrait);
                GridLength linha2 = new GridLength(vl_linha_layoutRoot_2_portrait);
                GridLength linha3 = new GridLength(vl_linha_layoutRoot_3_portrait);

                LinhaTop.Height = linha1;
                LinhaMidle.Height = linha2;
                LinhaBottom.Height = linha3;
            }
        }

        /// <summary>
        /// Pads to six digits, so 42 becomes "000042", and a score above 999999 shows all its
        /// digits. The only caller passes pontuacao.ToString(), so Int32.Parse gets a valid
        /// integer.
        /// </summary>
        private string FormataZerosPontos(string valor)
        {
            return String.Format("{0:000000}", Int32.Parse(valor));
        }
    }
}
