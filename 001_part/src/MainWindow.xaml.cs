/*
 * A WPF client for a turn-based game on a 10x10 grid, played over HTTP. The start button and each
 * move, made by button or arrow key, send a GET to the server named in txtServer. The reply text
 * goes to Parse, and Update then redraws the board. Parse fills the shared field grid: 0 is empty,
 * 255 a wall, 254 and 252 the two bases, 253 and 251 the two players, and any other value is drawn
 * as a treasure image with that number on it. A gameNumber of -1 means no game is running, and
 * Update and the key handler then do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Net;

namespace InteraktivniKlient
{
    /// <summary>
    /// Built from a line of four space-separated integers. The first two are 1-based column and row
    /// and are turned into 0-based indices into field. For example, "3 5 0 2" gives S=2, R=4, P=0
    /// and C=2. P and C are shown as held and secured treasure.
    /// </summary>
    class Player
    {
        public int S;
        public int R;
        public int P;
        public int C;

        public Player(string PlayerInfo)
        {
            var tmp = PlayerInfo.Split(' ');
            S = int.Parse(tmp[0].Trim()) - 1;
            R = int.Parse(tmp[1].Trim()) - 1;
            P = int.Parse(tmp[2].Trim());
            C = int.Parse(tmp[3].Trim());
        }
    }
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        WebClient wc = new WebClient();
        int gameNumber = -1;
        int remainingMoves = 0, totalMoves = 0;
        /// <summary>
        /// Indexed as [row, column] in Parse, Update and the Player positions.
        /// </summary>
        byte[,] field = new byte[10, 10];
        Player player, opponent;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Parse(wc.DownloadString(string.Format("http://{0}/start", txtServer.Text)));
            // Parse has just set remainingMoves from the start reply, so copying it here keeps the
            // starting count as the total in the "remaining/total" display.
            totalMoves = remainingMoves;
            Update();
        }

        private void Update()
        {
            // Before the first successful start, player is still null, so drawing must stop here.
            if (gameNumber == -1) return;
            txtRemainingMoves.Text = string.Format("{0}/{1}", remainingMoves, totalMoves);
            txtHeldTreasure.Text = player.P.ToString();
            txtSecuredTreasure.Text = player.C.ToString();
            

            // A direction is enabled only if it stays inside 0..9 and the target cell is below
            // 253. Walls, the opponent's base and the opponent block the move, while empty cells,
            // treasure and the player's own base allow it.
            btnDown.IsEnabled = player.R != 9 && field[player.R+1, player.S] < 253;
            btnUp.IsEnabled = player.R != 0 && field[player.R-1, player.S] < 253;
            btnLeft.IsEnabled = player.S != 0 && field[player.R, player.S-1] < 253;
            btnRight.IsEnabled = player.S != 9 && field[player.R, player.S+1] < 253;

            // The canvas is rebuilt from scratch on each update. Each non-empty cell becomes a
            // 10x10 image at (column*10, row*10).
            MainCanvas.Children.Clear();

            for(int r=0;r<10;r++)
                for (int s = 0; s < 10; s++)
                {
                    if (field[r, s] == 0) continue;  
                    Image currentField = new Image()
                    {
                        Width = 10,
                        Height = 10
                    };

                    Canvas.SetTop(currentField, r * 10);
                    Canvas.SetLeft(currentField, s * 10);

                    TextBlock text = null;

                    switch (field[r, s])
                    {
                        case 255: currentField.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/wall.png")); break;
                        case 254: currentField.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/opponentbase.png")); break;
                        case 253: currentField.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/opponent.png")); break;
                        case 252: currentField.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/playerbase.png")); break;
                        case 251: currentField.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/player.png")); break;
                        default: currentField.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/treasure.png"));
                            // The cell's number is laid over its tile, 3 units down.
                            text = new TextBlock() { Text = field[r, s].ToString(), Width = 10, Height = 7, TextAlignment = TextAlignment.Center, FontSize=5 };
                            Canvas.SetTop(text, r * 10 + 3);
                            Canvas.SetLeft(text, s * 10);
                            break;
                    }

                    MainCanvas.Children.Add(currentField);
                    if (text != null) MainCanvas.Children.Add(text);
                }
        }

        private void Parse(string Response)
        {
            // A full board reply has at least 13 lines: game number, moves, ten grid rows and the
            // player line. Shorter replies are either an error starting with "Chyba:" or a final
            // score.
            if (Response.Split('\n').Length < 13)
            {
                var tmp = Response.Split(' ');
                if (tmp[0] == "Chyba:")
                {
                    ShowError(Response);
                }
                else
                {
                    // The third word is the player's score. A fourth word, when present, is the
                    // opponent's score, and a tie is reported as a win.
                    int p = int.Parse(tmp[2]);
                    if (tmp.Length == 4)
                    {
                        int o = int.Parse(tmp[3]);
                        if (o > p) EndGame(string.Format("Prohráli jste: {0} vs {1}.", p, o), MessageBoxImage.Information);
                        else EndGame(string.Format("Vyhráli jste: {0} vs {1}.", p, o), MessageBoxImage.Information);
                    }
                    else EndGame(string.Format("Dosažené skóre: {0}", p), MessageBoxImage.Information);
                }
            } else { 
                var Input = Response.Split('\n');
                gameNumber = int.Parse(Input[0].Trim());
                remainingMoves = int.Parse(Input[1].Trim());

                for (int r=0;r<10;r++)
                    for (int s = 0; s < 10; s++)
                    {
                        // Each grid row uses two characters per cell, read at s*2. A symbol in the
                        // first character decides the cell. Otherwise both characters are parsed
                        // as a number, so "12" gives 12.
                        switch (Input[r+2][s*2])
                        {
                            case '.': field[r, s] = 0; break;
                            case 'X': field[r, s] = 255; break;
                            case '+': field[r, s] = 252; break;
                            case '-': field[r, s] = 254; break;
                            default: field[r, s] = byte.Parse(Input[r + 2].Substring(s * 2, 2)); break;
                        }
                    }

                player = new Player(Input[12].Trim());
                // Players are written after the grid, so their markers replace whatever was in the
                // cell they stand on.
                field[player.R, player.S] = 251;

                if ((Input.Length > 14) && Input[13].Trim().Length > 5)
                {
                    opponent = new Player(Input[13].Trim());
                    field[opponent.R, opponent.S] = 253;
                }
                else opponent = null;

            }
        }

        private void ShowError(string Text)
        {
            EndGame(Text, MessageBoxImage.Error);
        }
        private void EndGame(string Text, MessageBoxImage img)
        {
            MessageBox.Show(Text, "Treasure Hunters", MessageBoxButton.OK, img);
            // After this, Update and window_KeyDown return early because gameNumber is -1, so the
            // controls stay disabled.
            foreach (UIElement element in controlsCanvas.Children) element.IsEnabled = false;
            gameNumber = -1;
        }

        private void Arrow_Click(object sender, RoutedEventArgs e)
        {
           // The clicked button's Tag gives the move code sent as pohyb.
           Parse(wc.DownloadString("http://" + txtServer.Text + string.Format("/tah?id={0}&pohyb={1}",gameNumber,(sender as Button).Tag)));
           Update();
        }

        private void window_KeyDown(object sender, KeyEventArgs e)
        {
            if (gameNumber == -1) return;
            char move = '0';

            // A key maps to a move only while the matching button is enabled, so the keyboard
            // follows the same blocking as Update. The value '0' means no move.
            switch(e.Key)
            {
                case Key.Up: if (btnUp.IsEnabled) move = 'N'; break;
                case Key.Down: if (btnDown.IsEnabled) move = 'D'; break;
                case Key.Left: if (btnLeft.IsEnabled) move = 'L'; break;
                case Key.Right: if (btnRight.IsEnabled) move = 'P'; break;
            }

            if (move!='0')
            {
                Parse(wc.DownloadString("http://" + txtServer.Text + string.Format("/tah?id={0}&pohyb={1}", gameNumber, move)));
                Update();
            }
        }
    }
}
