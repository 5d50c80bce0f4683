// Stand-in for the Treasure Hunters game server, not the real one: a small HttpListener program
// written from what InteraktivniKlient and JedenHrac send and parse, so that both can be played here.
// Start: dotnet run --project stubs/server -- BOARD_FILE [PORT]   (the port defaults to 8000)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace TreasureHuntersServer
{
    class Program
    {
        static string[] board;
        static List<Game> games = new List<Game>();

        static void Main(string[] args)
        {
            board = File.ReadAllLines(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8000;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            listener.Start();
            Console.WriteLine("Zástupný server Treasure Hunters běží na localhost:{0}", port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                byte[] answer = Encoding.ASCII.GetBytes(Answer(context.Request));
                context.Response.ContentType = "text/plain; charset=us-ascii";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        static string Answer(HttpListenerRequest request)
        {
            if (request.Url.AbsolutePath == "/start")
            {
                games.Add(new Game(board));
                return games[games.Count - 1].Board(games.Count);
            }
            int id;
            if (!int.TryParse(request.QueryString["id"], out id) || id < 1 || id > games.Count || games[id - 1].MovesLeft == 0)
                return "Chyba: neznama nebo skoncena hra";
            string move = request.QueryString["pohyb"];
            if (move == null || move.Length != 1 || !"NDLP".Contains(move))
                return "Chyba: neplatny pohyb";
            return games[id - 1].Move(move[0], id);
        }
    }

    class Game
    {
        public int MovesLeft;
        char[][] rows;
        int s, r, p, c;
        int[] opponent;

        public Game(string[] board)
        {
            MovesLeft = int.Parse(board[0].Trim());
            rows = board.Skip(1).Take(10).Select(row => row.PadRight(20).ToCharArray()).ToArray();
            int[] player = Numbers(board[11]);
            s = player[0] - 1;
            r = player[1] - 1;
            p = player[2];
            c = player[3];
            if (board.Length > 12 && board[12].Trim() != "")
                opponent = Numbers(board[12]);
        }

        static int[] Numbers(string line)
        {
            return line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }

        public string Move(char move, int id)
        {
            int ns = s + (move == 'L' ? -1 : move == 'P' ? 1 : 0);
            int nr = r + (move == 'N' ? -1 : move == 'D' ? 1 : 0);
            if (ns >= 0 && ns < 10 && nr >= 0 && nr < 10 && rows[nr][ns * 2] != 'X' && rows[nr][ns * 2] != '-'
                && (opponent == null || opponent[0] - 1 != ns || opponent[1] - 1 != nr))
            {
                s = ns;
                r = nr;
                if (char.IsDigit(rows[r][s * 2]))
                {
                    p += int.Parse(new string(rows[r], s * 2, 2));
                    rows[r][s * 2] = '.';
                    rows[r][s * 2 + 1] = ' ';
                }
                else if (rows[r][s * 2] == '+')
                {
                    c += p;
                    p = 0;
                }
            }
            MovesLeft--;
            if (MovesLeft > 0)
                return Board(id);
            return "Konec hry: " + c + (opponent == null ? "" : " " + opponent[3]);
        }

        public string Board(int id)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(id).Append('\n').Append(MovesLeft).Append('\n');
            foreach (char[] row in rows)
                sb.Append(row).Append('\n');
            sb.AppendFormat("{0} {1} {2} {3}\n", s + 1, r + 1, p, c);
            if (opponent != null)
                sb.Append(string.Join(" ", opponent)).Append('\n');
            return sb.ToString();
        }
    }
}
