/*
 * Runs end-to-end tests that start the host as separate server and client processes, send each a
 * block of typed UI commands on standard input, and check the echoed output of chosen commands
 * with After. Each test makes a new temporary data folder, so characters saved by one test never
 * reach another. Tests with a server give it a port of their own and pass the client the same
 * folder. The using declarations kill any process still running when the test ends.
 */
using System.IO;
using Xunit;
using static GameTests.Start;

namespace GameTests
{
    // Through the start: the host's server and client as two processes driven by typed commands.
    public class StartTests
    {
        [Fact]
        public void A1_ServerListensAndClientConnects()
        {
            string data = NewDataFolder();
            using var server = Server(7891, data);
            using var client = new Peer($"client --port 7891 --account a1 --data {data}");
            // The client connects only when PlayButton is clicked, after CreateAria has made and
            // listed the character.
            client.Send(CreateAria + "\nclick PlayButton");
            Assert.True(client.WaitFor("Connected to the server as client 1"), client.Output);
            Assert.True(server.WaitFor("Client 1 connected"), server.Output);
        }

        [Fact]
        public void A2_CharacterScreenCreatesListsAndDeletesCharacters()
        {
            using var client = new Peer($"client --account a2 --data {NewDataFolder()}");
            client.Send(CreateAria + @"
click SwordmasterButton
type NameField Bob
click CreateButton
show CharacterList
show SlotCount
click FighterButton
type NameField Aria
click CreateButton
show NameTakenWindow
click NameTakenWindow/OkButton
type NameField Al
click CreateButton
show NameTooShortWindow
click CharacterRow(Clone)[1]
click DeleteButton
type DeleteNameField Bobb
click ConfirmDeleteButton
show DeletePanel
show CharacterList
type DeleteNameField Bob
click ConfirmDeleteButton
show CharacterList");
            // Quit sends "quit" and waits up to 60 seconds for the process to exit, then returns
            // everything it printed.
            string output = client.Quit(60);

            // The nth argument counts from zero. Index 0 is CreateAria's own listing, and index 1
            // comes after Bob was created, so both characters appear there.
            Assert.Contains("\"[1] Aria, Fighter\"", After(output, "show CharacterList", 1));
            Assert.Contains("\"[1] Bob, Swordmaster\"", After(output, "show CharacterList", 1));
            // "2/4" counts Aria and Bob. The rejected names "Aria" (taken) and "Al" (too short)
            // add no character.
            Assert.Contains("\"2/4 Characterslots used\"", After(output, "show SlotCount"));
            Assert.Contains("already taken", After(output, "show NameTakenWindow"));
            Assert.Contains("at least 3 letters", After(output, "show NameTooShortWindow"));
            Assert.Contains("names do not match", After(output, "show DeletePanel"));
            // Index 2 follows the delete confirmed with the mismatched name "Bobb", so Bob must
            // still be listed. Index 3 follows the matching name "Bob".
            Assert.Contains("Bob", After(output, "show CharacterList", 2));
            Assert.DoesNotContain("Bob", After(output, "show CharacterList", 3));
            Assert.Contains("Aria", After(output, "show CharacterList", 3));
        }
    
        [Fact]
        public void A3_PlayLoadsAriaAndShowsHerHud()
        {
            string data = NewDataFolder();
            using var server = Server(7893, data);
            using var client = new Peer($"client --port 7893 --account a3 --data {data}");
            client.Send(CreateAria + @"
click PlayButton
wait 0.5
show LoadingScreen
wait 3
show HUD");
            // The echo "> show HUD" only marks that the command began. Waiting for "QuickBar" too
            // makes sure its output arrived before the server is queried.
            Assert.True(client.WaitFor("> show HUD") && client.WaitFor("QuickBar"), client.Output);
            server.Send("show Player(Clone)");
            Assert.True(server.WaitFor("Player(Clone) at"), server.Output);
            string output = client.Quit();

            // The show at 0.5 s catches the loading screen partway, so the fill must be a fraction
            // 0.x.
            Assert.Matches("LoadingBar fill 0\\.[0-9]+", After(output, "show LoadingScreen"));
            string hud = After(output, "show HUD");
            Assert.Contains("PlayerName \"Aria\"", hud);
            Assert.Contains("Level \"1\"", hud);
            Assert.Matches("Value \"[0-9]+/[0-9]+\"", hud);
            Assert.Matches("Quickslot1[^\n]*\n[^\n]*\n +Icon sprite \\w+", hud);
            // Client and server share one data folder, so the character's save can be read from
            // players/Aria.json.
            string saved = File.ReadAllText(Path.Combine(data, "players", "Aria.json"));
            Assert.Contains("\"playerName\": \"Aria\"", saved);
            Assert.Contains("\"traitSaveList\"", saved);
        }

        [Fact]
        public void A4_EscMenuLogsOutPlaysAgainAndQuits()
        {
            string data = NewDataFolder();
            using var server = Server(7894, data);
            using var client = new Peer($"client --port 7894 --account a4 --data {data}");
            client.Send(CreateAria + @"
click PlayButton
wait 3
key Escape
show EscMenu
click EscMenu/LogoutButton
wait 1
show CharacterList");
            // Logging out closes the connection, and the server reports client 1 gone.
            Assert.True(server.WaitFor("Client 1 disconnected"), server.Output);
            Assert.True(client.WaitFor("> show CharacterList\n", 20) && client.WaitFor("Aria, Fighter"), client.Output);
            server.Send("show Player(Clone)");
            // After logout the server must hold no Player(Clone) object.
            Assert.True(server.WaitFor("? no object Player(Clone)"), server.Output);

            // The second batch is sent only after the list reappears. Playing again opens a new
            // connection, which the server numbers client 2.
            client.Send(@"wait 5.5
click CharacterRow(Clone)
click PlayButton
wait 3
show HUD
key Escape
click EscMenu/QuitButton");
            // QuitButton ends the program itself, so the test only waits for it with Ended rather
            // than sending "quit".
            string output = client.Ended(40);

            Assert.Contains("LogoutButton", After(output, "show EscMenu"));
            Assert.Contains("Connected to the server as client 2", output);
            Assert.Contains("PlayerName \"Aria\"", After(output, "show HUD"));
            Assert.True(server.WaitFor("Client 2 disconnected"), server.Output);
        }
    }
}
