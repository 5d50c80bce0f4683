/*
 * Connects to a game server, reads a 10×10 board and a move budget, and finds the shortest path
 * from the player to every treasure cell with a search ordered by distance. Flood fills the shared
 * treasures list. Steal then tries orders of those treasures recursively and keeps the most
 * valuable set whose round trips fit the budget in bestStolen. Main sends each chosen path to the
 * server and walks it back, so every trip starts at the player's cell. It then sends filler moves
 * until the server reports an end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;

namespace JedenHrac
{
    class Program
    {        
        static Player player;
        static WebClient wc = new WebClient();
        /// <summary>
        /// Both are set by Parse from the first two lines of the start response.
        /// </summary>
        static int gameNumber = -1, remainingMoves = 0;
        static List<Treasure> treasures = new List<Treasure>();
        static List<Point> queue = new List<Point>();
        static List<Treasure> stolen = new List<Treasure>(), bestStolen = new List<Treasure>();
        static int bestValue = 0, bestMoves = 0;
        /// <summary>
        /// Cell codes are 201 for '.', 252 for '+', 251 for the player, 254 or 255 for cells Flood
        /// will not enter, and any value below 200 for a treasure read from two digits.
        /// </summary>
        static byte[,] field = new byte[10,10];
        static bool[,] flooded = new bool[10,10];
        
        static void Main(string[] args)
        {
            System.Console.WriteLine("Zadejte adresu serveru (ponechat prázdné pro localhost:8000):");
            string addr = System.Console.ReadLine();
            if (addr == "") addr = "localhost:8000";
            Parse(wc.DownloadString(string.Format("http://{0}/start", addr)));
            // Coordinates are row then column, so 'D' and 'N' change the row, and 'P' and 'L'
            // change the column.
            queue.Add(new Point(player.R, player.S, 0, ""));
            // Sorting by dist before each step puts the nearest pending cell first. Because every
            // step costs 1, the first path to mark a cell is a shortest one.
            while (queue.Count > 0)
            {
                Point p = queue[0];
                Flood(p.x, p.y, p.dist, p.path);
                queue.Remove(p);
                queue.Sort();
            }
            for (int i = 0; i < treasures.Count; i++)
                Steal(treasures[i], treasures[i].Distance, treasures[i].Value);
            string status = "";
            foreach (Treasure treasure in bestStolen)
            {
                for (int i = 0; i < treasure.Path.Length; i++)
                    status = wc.DownloadString("http://" + addr + string.Format("/tah?id={0}&pohyb={1}", gameNumber, treasure.Path[i]));
                // Replaying the path backwards with each move inverted returns the player to the
                // start before the next trip.
                for (int i = treasure.Path.Length - 1; i >= 0; i--)
                    status = wc.DownloadString("http://" + addr + string.Format("/tah?id={0}&pohyb={1}", gameNumber, invert(treasure.Path[i])));
            }
            // Sends filler moves until the reply contains one of the two end markers.
            while (!status.Contains("Konec") && !status.Contains("Chyba"))
                status = wc.DownloadString("http://" + addr + string.Format("/tah?id={0}&pohyb={1}", gameNumber, 'N'));
            System.Console.WriteLine(status);
        }

        private static char invert(char c)
        {
            switch (c)
            {
                case 'N': return 'D';
                case 'D': return 'N';
                case 'L': return 'P';
                case 'P': return 'L';
            }
            return 'Ž';
        }

        private static string invertstring(string str)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
                sb.Append(invert(str[i]));
            return sb.ToString();
        }

        private static void Steal(Treasure treasure, int sum, int value)
        {
            // The move budget is the only limit, and it counts every trip separately. With a
            // budget of 10, A (cost 4, value 5) then B (cost 6, value 7) reaches sum 10 and value
            // 12, which replaces the best of 5.
            if (sum > remainingMoves)
                return;
            // The treasure is removed so deeper calls cannot pick it again. It is reinserted at
            // the same index so the caller's loop over treasures sees the list unchanged.
            int index = treasures.IndexOf(treasure);
            treasures.Remove(treasure);
            stolen.Add(treasure);
            if (value > bestValue)
            {
                bestStolen = new List<Treasure>(stolen);
                bestValue = value;
                bestMoves = sum;
            }
            for (int i = 0; i < treasures.Count; i++)
                Steal(treasures[i], sum + treasures[i].Distance, value + treasures[i].Value);
            treasures.Insert(index, treasure);
            stolen.Remove(treasure);
        }
        
        private static void Flood(int x, int y, int dist, string path)
        {
            if (x < 0 || y < 0 || x > 9 || y > 9) return;
            if (flooded[x, y]) return;
            flooded[x, y] = true;
            if (field[x,y] > 252) return;
            if (field[x,y] < 200) {
                // Distance is doubled to cover the walk there and back. A treasure three steps
                // away costs 6 moves.
                treasures.Add(new Treasure(dist * 2, field[x, y], path));
            }
            queue.Add(new Point(x+1, y, dist + 1, path + 'D'));
            queue.Add(new Point(x-1, y, dist + 1, path + 'N'));
            queue.Add(new Point(x, y+1, dist + 1, path + 'P'));
            queue.Add(new Point(x, y-1, dist + 1, path + 'L'));
        }
        
        private static void Parse(string Response)
        {
            // A reply shorter than 13 lines is printed instead of parsed.
            if (Response.Split('\n').Length < 13) {
                System.Console.WriteLine(Response);
                return;
            }
            string[] Data = Response.Split('\n');
            gameNumber = int.Parse(Data[0].Trim());
            remainingMoves = int.Parse(Data[1].Trim());
            for (int i = 0; i < 10; i++)
                for (int j = 0; j < 10; j++) {
                    // Each cell takes two characters, so column j starts at character j*2 of row
                    // line i+2.
                    char c = Data[i+2][j*2];
                    if (c == '.') field[i,j] = 201;
                    else if (c == 'X') field[i,j] = 255;
                    else if (c == '+') field[i,j] = 252;
                    else if (c == '-') field[i,j] = 254;
                    else field[i, j] = byte.Parse(Data[i + 2].Substring(j * 2, 2));
                }
            player = new Player(Data[12].Trim());
            // The player's cell is marked so it is passable but not counted as a treasure.
            field[player.R, player.S] = 251;
        }
    }
    
    class Player
    {
        public int S, R, P, C;
        
        public Player(string PlayerInfo)
        {
            var Info = PlayerInfo.Split(' ');
            // The server's coordinates are 1-based. Subtracting 1 makes them indexes into field.
            S = int.Parse(Info[0].Trim()) - 1;
            R = int.Parse(Info[1].Trim()) - 1;
            P = int.Parse(Info[2].Trim());
            C = int.Parse(Info[3].Trim());
        }
    }
    
    class Treasure
    {
        public int Distance, Value;
        public string Path;
        
        public Treasure(int Distance, int Value, string Path)
        {
            this.Distance = Distance;
            this.Value = Value;
            this.Path = Path;
        }
    }
    class Point : IComparable
    {
        public int x, y, dist;
        public string path;
        public Point(int x, int y, int dist, string path)
        {
            this.x = x;
            this.y = y;
            this.dist = dist;
            this.path = path;
        }

        /// <summary>
        /// Orders points by dist alone. A null argument sorts before any point.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            Point otherPoint = obj as Point;
            if (otherPoint != null)
                return this.dist.CompareTo(otherPoint.dist);
            else
                throw new ArgumentException("Object is not a Point");
        }
    }
}
