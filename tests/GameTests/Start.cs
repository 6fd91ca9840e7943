using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace GameTests
{
    // The start as the tests drive it: the host's server and clients as processes fed typed commands.
    public static class Start
    {
        // One running host program (server or client) with its own data folder.
        public sealed class Peer : IDisposable
        {
            readonly Process process;
            readonly StringBuilder output = new StringBuilder();

            public Peer(string arguments)
            {
                // Runs Host.dll from the test's own output folder.
                var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" {arguments}")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                process = Process.Start(info);
                // The handler runs on another thread while Output reads, hence the lock. The null
                // Data at the end adds an empty line.
                process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
                process.BeginOutputReadLine();
            }

            public string Output { get { lock (output) return output.ToString(); } }

            /// <summary>
            /// Strips \r so a verbatim string with Windows line ends still sends one command per
            /// line. The trailing \n makes the last command run.
            /// </summary>
            public void Send(string commands) => process.StandardInput.Write(commands.Replace("\r", "") + "\n");

            // True once the output holds text, false after the time is up.
            public bool WaitFor(string text, int seconds = 30)
            {
                // Polls every 100 ms. The check runs on the whole output so far, so text printed
                // before the call counts too.
                for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds; Thread.Sleep(100))
                {
                    if (Output.Contains(text)) return true;
                }
                return false;
            }

            // Waits for the program to end and returns all its output.
            public string Ended(int seconds = 30)
            {
                Assert.True(process.WaitForExit(seconds * 1000), "the program did not end");
                // Without a timeout, WaitForExit also waits for the redirected output to be
                // drained, so Output is complete.
                process.WaitForExit();
                return Output;
            }

            public string Quit(int seconds = 30)
            {
                Send("quit");
                return Ended(seconds);
            }

            public void Dispose()
            {
                // Kills a program still running after a failed assert. A program that quit is left
                // alone.
                if (!process.HasExited) process.Kill();
            }
        }

        // Arms a saved character: a Greatsword of itemLevel in the main hand (1000 fells a bear at a stroke), at level.
        public static void Arm(string data, string name, int itemLevel, int level = 1)
        {
            string path = Path.Combine(data, "players", name + ".json");
            // Both Replace calls need the exact text: the level changes only from 1, and equipment
            // is added only where it is null. Slot 0 is the main hand.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"playerLevel\": 1,", $"\"playerLevel\": {level},").Replace("\"equipmentData\": null",
                $"\"equipmentData\": {{\"equipmentDataList\": [{{\"slotIndex\": 0, \"itemData\": {{\"itemID\": 1002, \"itemLevel\": {itemLevel}, \"stackSize\": 1}}}}]}}"));
        }

        /// <summary>
        /// A new folder for each test, so no characters or saves carry over.
        /// </summary>
        public static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid());

        // The output of the nth run of the command (its echo "> command") up to the next command.
        public static string After(string output, string command, int nth = 0)
        {
            int at = -1;
            // Each search starts past the last hit; with nth 1 it finds the second echo. The
            // trailing \n keeps "show Body" from matching a longer command.
            for (int i = 0; i <= nth; i++) at = output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
            Assert.True(at >= 0, "no output of " + command);
            // Ends at the next echo. The last command runs to the end of the output.
            int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        /// <summary>
        /// Waits for the character screen before typing. The list ends with "Aria, Fighter", which
        /// the tests wait for.
        /// </summary>
        public const string CreateAria = @"wait 5.5
type NameField Aria
click CreateButton
show CharacterList";

        // A server on port, with its data folder.
        public static Peer Server(int port, string data)
        {
            var server = new Peer($"server --port {port} --data {data}");
            // The client must not start before the server listens.
            Assert.True(server.WaitFor($"Server listening on 127.0.0.1:{port}"), server.Output);
            return server;
        }
    }
}
