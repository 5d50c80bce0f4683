/*
 * Runs the bot end to end against the Treasure Hunters server program. Each case writes a board to
 * a temporary file, starts the server on a free loopback port, starts the bot and types the server
 * address into its standard input, then waits for the bot to exit and checks the last thing it
 * printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace JedenHrac.Tests
{
    public class BotTests
    {
        // 20 moves, the player on its base: the 08 fits on its own (14 moves), the 05 too (10), both not (24).
        static readonly string[] Board =
        {
            "20",
            ". . . . . . . . . . ",
            ". + . . . . . . 08. ",
            ". . . . . . . . . . ",
            ". . X X X . . . . . ",
            ". . . 05. . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . - ",
            "2 2 0 0",
        };

        // 14 moves: the 08 is 7 steps away behind the 01, so the run to it fits and picks up the 01 too.
        static readonly string[] BoardThroughTreasure =
        {
            "14",
            ". . . . . . . . . . ",
            ". + 01. . . . . 08. ",
            ". . . . . . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . . ",
            ". . . . . . . . . - ",
            "2 2 0 0",
        };

        /// <summary>
        /// Each case pairs a board with the expected final line. With no opponent line on the
        /// board, the server's end message holds only the player's banked score, so 8 means the 08
        /// was carried back to base and 9 means 08 plus 01.
        /// </summary>
        public static TheoryData<string[], string> Games = new TheoryData<string[], string>
        {
            { Board, "Konec hry: 8" },
            { BoardThroughTreasure, "Konec hry: 9" },
        };

        [Theory]
        [MemberData(nameof(Games))]
        public async Task BotPlaysTheBestRunToTheEnd(string[] board, string end)
        {
            string boardFile = Path.GetTempFileName();
            File.WriteAllText(boardFile, string.Join("\n", board) + "\n");
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // so the server can bind it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Process server = Start("TreasureHuntersServer.dll", boardFile + " " + port), bot = null;
            try
            {
                // The server prints its one line only after its listener has started, so reading
                // it keeps the bot from connecting too early.
                server.StandardOutput.ReadLine();
                bot = Start("Jeden_hrac.dll", "");
                bot.StandardInput.WriteLine("localhost:" + port);
                // WaitAsync fails the test with a timeout if the bot has not closed its output
                // within a minute.
                string output = await bot.StandardOutput.ReadToEndAsync().WaitAsync(TimeSpan.FromMinutes(1));
                Assert.EndsWith(end, output.Trim());
            }
            finally
            {
                // The server loops forever, so it is always killed together with its process tree.
                server.Kill(true);
                bot?.Kill(true);
                File.Delete(boardFile);
            }
        }

        static Process Start(string dll, string arguments)
        {
            // The DLLs are looked up next to the test assembly, and the path is quoted in case it
            // contains spaces.
            return Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, dll) + "\" " + arguments)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
        }
    }
}
