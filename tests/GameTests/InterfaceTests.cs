/*
 * Drives the game client as a separate process through text scripts and checks the interface in
 * what it prints back. Play starts a server and has a client create a character. It writes the
 * wanted items straight into that character's saved JSON and enters the world; Playing then polls
 * until the HUD shows the character's name. Each fact sends one script, quits the client and reads
 * the output of each show command in order through After. The persistence facts keep the data
 * folder and port, then start a second client through Again, which logs the same account back in,
 * to check what was saved.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameTests.Start;

namespace GameTests
{
    // Through the start: tooltips, window keys, rebinding, moving and scaling panels, the HUD.
    public class InterfaceTests
    {
        // A server, and a client that created name (a Fighter, or a Swordmaster) with the items (slot, ID, level,
        // count) saved in the inventory, and plays.
        static (Peer, Peer) Play(int port, string data, string name, params (int slot, int id, int level, int count)[] items)
        {
            // The server and the client both get the same data folder, and the saved character is
            // edited there below.
            var server = Server(port, data);
            var client = new Peer($"client --port {port} --account ui --data {data}");
            // Aria reuses the stock creation script. Any other name clicks SwordmasterButton
            // before typing and swaps in the name, so Bob in these facts is a Swordmaster.
            client.Send(name == "Aria" ? CreateAria : CreateAria.Replace("type", "click SwordmasterButton\ntype").Replace("Aria", name));
            // The character list prints name and class, e.g. "Bob, Swordmaster"; on a miss the
            // client's output is the failure message.
            Assert.True(client.WaitFor(", " + (name == "Aria" ? "Fighter" : "Swordmaster")), client.Output);
            string path = Path.Combine(data, "players", name + ".json");
            // Each tuple becomes one JSON entry, since doubled braces print as single ones. For
            // (0, 1001, 10, 1) that is {"slotID": 0, "itemData": {"itemID": 1001, "itemLevel": 10,
            // "stackSize": 1}}, and no items give an empty list.
            string list = string.Join(",", items.Select(i => $"{{\"slotID\": {i.slot}, \"itemData\": {{\"itemID\": {i.id}, \"itemLevel\": {i.level}, \"stackSize\": {i.count}}}}}"));
            // The saved file is only changed if it still reads "inventoryData": null; otherwise it
            // is written back unchanged. The edit sits between creation and PlayButton, so the
            // character enters the world with these items.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"inventoryData\": null", $"\"inventoryData\": {{\"itemDataList\": [{list}]}}"));
            client.Send("click PlayButton\nwait 4");
            Playing(client, name);
            return (server, client);
        }

        // Waits (on a busy machine too) until the client plays name: its HUD shows the name.
        internal static void Playing(Peer client, string name)
        {
            // Each round waits with a timeout of 1 for the name. On a miss it asks for the name
            // again half a second later, so newer output can match. Thirty misses end the loop,
            // and the assert then fails with the output.
            for (int i = 0; i < 30 && !client.WaitFor($"PlayerName \"{name}\"", 1); i++) client.Send("wait 0.5\nshow HUD/PlayerName");
            Assert.Contains($"PlayerName \"{name}\"", client.Output);
        }

        // The same account in a new client process, playing its character again.
        static Peer Again(int port, string data, string name, string commands)
        {
            var client = new Peer($"client --port {port} --account ui --data {data}");
            // The 5.5-second wait comes before the first CharacterRow(Clone) is clicked. It is the
            // same ui account Play uses, so that row is the character made there.
            client.Send("wait 5.5\nclick CharacterRow(Clone)\nclick PlayButton\nwait 4");
            Playing(client, name);
            client.Send(commands);
            return client;
        }

        [Fact]
        public void J1_HoveringShowsTooltipsLeavingHidesThemAndThePinKeyKeepsASnapshot()
        {
            // InventoryWindow/Slot1 shows the item saved in slot 0 and Slot2 the one saved in slot
            // 1; the second is used below to put an effect on the buff bar.
            var (server, client) = Play(7991, NewDataFolder(), "Aria", (0, 1001, 10, 1), (1, 2004, 1, 1));
            using (server)
            using (client)
            {
                // The six show Tooltips are read back in order: Quickslot1's skill, after hovering
                // the bare HUD, the item in Slot1, the effect icon, the trait, and the bear. Tab
                // and Alpha1 are pressed after 2.3 seconds of walking, before the skills window is
                // opened and closed again.
                client.Send(@"hover Quickslot1
wait 1
show Tooltips
key H
hover HUD
show Tooltips
show Snapshot(Clone)
click Snapshot(Clone)/CloseButton
show Snapshot(Clone)
key I
hover InventoryWindow/Slot1
wait 1
show Tooltips
hold W 2.3
key Tab
key Alpha1
wait 1
click InventoryWindow/Slot2 right
wait 0.5
key K
hover SkillsWindow/SkillCategory(Clone)/Skill(Clone)
wait 1
key K
hover EffectBars/Buffs/EffectIcon(Clone)
wait 1.5
show Tooltips
key I
key N
hover TraitSlot(Clone)
wait 1
show Tooltips
key N
hover Bear/Enemy
wait 1
show Tooltips");
                string output = client.Quit();

                string skill = After(output, "show Tooltips");
                Assert.Contains("\"Aggressive Strike\"", skill);
                Assert.Contains("\"Range: 5m\"", skill);
                Assert.Contains("0 Damage</color>\"", skill); // no weapon, no damage
                Assert.Contains("\"Cooldown: 8s\"", skill);
                // After the pin key H and a move onto the HUD, no tooltip object is left. The
                // pinned Snapshot(Clone) is read next, and then shown gone after its CloseButton.
                Assert.DoesNotContain("Tooltip(Clone)", After(output, "show Tooltips", 1));
                Assert.Contains("\"Aggressive Strike\"", After(output, "show Snapshot(Clone)"));
                Assert.Contains("CloseButton", After(output, "show Snapshot(Clone)"));
                Assert.Contains("? no object Snapshot(Clone)", After(output, "show Snapshot(Clone)", 1));
                string item = After(output, "show Tooltips", 2);
                Assert.Contains("\"Iron Sword\"", item);
                Assert.Contains("\"Itemlevel: 10\"", item);
                Assert.Contains("+5 Critical Rating", item); // 10 levels of a common one-handed weapon
                string effect = After(output, "show Tooltips", 3);
                Assert.Contains("\"Fast Feet\"", effect);
                Assert.Contains("Adds 6 to speed.", effect);
                Assert.Matches("Line10 \"[0-9]+s\"", effect.Substring(effect.LastIndexOf("Tooltip(Clone)"))); // not the struck skill's cooldown, left behind by the closed panel
                Assert.Contains("\"Strength Of Heart\"", After(output, "show Tooltips", 4));
                string enemy = After(output, "show Tooltips", 5);
                Assert.Contains("\"Bear\"", enemy);
                Assert.Matches("\"Health: 71/71 - 100%\"", enemy);
            }
        }

        [Fact]
        public void J2_EachWindowTogglesWithItsKeyAndEscClosesWindowsThenTheMenu()
        {
            // No items are saved: the windows only need their empty slots and the class's skills.
            var (server, client) = Play(7992, NewDataFolder(), "Aria");
            using (server)
            using (client)
            {
                client.Send(@"key N
show TraitWindow
key N
show TraitWindow
key I
key K
show InventoryWindow
show SkillsWindow
key Escape
show InventoryWindow
show SkillsWindow
show EscMenu
key Escape
show EscMenu");
                string output = client.Quit();

                // AcceptButton is present only while the trait window is open, so its absence
                // marks the closed window.
                Assert.Contains("AcceptButton", After(output, "show TraitWindow"));
                Assert.DoesNotContain("AcceptButton", After(output, "show TraitWindow", 1));
                Assert.Contains("Slot1", After(output, "show InventoryWindow"));
                Assert.Contains("Aggressive Strike", After(output, "show SkillsWindow"));
                Assert.DoesNotContain("Slot1", After(output, "show InventoryWindow", 1));
                Assert.DoesNotContain("Aggressive Strike", After(output, "show SkillsWindow", 1));
                Assert.Contains("LogoutButton", After(output, "show EscMenu"));
                Assert.DoesNotContain("LogoutButton", After(output, "show EscMenu", 1));
            }
        }

        [Fact]
        public void J3_RebindingTakesTheNextKeyTheOldKeyStopsAndTheBindingStays()
        {
            string data = NewDataFolder();
            // Bob is a Swordmaster; the data folder is kept for the restart below.
            var (server, client) = Play(7993, data, "Bob");
            using (server)
            {
                using (client)
                {
                    // Clicking a Secondary cell starts recording, and the very next key, F5 or F6,
                    // becomes the binding. OptionsPanel is closed before the old and new keys are
                    // pressed in play.
                    client.Send(@"key Escape
click EscMenu/OptionsButton
click Quickslot1Keys/Secondary
show Quickslot1Keys
key F5
click TraitWindowKeys/Secondary
key F6
show OptionsPanel
click OptionsPanel/CloseButton
key Alpha1
wait 0.5
show Quickslot1
key F5
wait 0.5
show Quickslot1
key N
show TraitWindow
key F6
show TraitWindow");
                    string output = client.Quit();

                    Assert.Contains("\"Press a key...\"", After(output, "show Quickslot1Keys"));
                    string options = After(output, "show OptionsPanel");
                    // The pattern relies on show's layout: two lines below the row name, then an
                    // indented Secondary with its Text child.
                    Assert.Matches("Quickslot1Keys\n.*\n.*\n +Secondary\n +Text \"F5\"", options);
                    Assert.Matches("TraitWindowKeys\n.*\n.*\n +Secondary\n +Text \"F6\"", options);
                    // Alpha1, no longer bound, leaves Quickslot1 white, while F5 turns it green.
                    Assert.Contains("Quickslot1 colour RGBA(255.000, 255.000, 255.000", After(output, "show Quickslot1"));
                    Assert.Contains("Quickslot1 colour RGBA(0.000, 1.000, 0.000", After(output, "show Quickslot1", 1)); // its guard runs
                    // N now does nothing and F6 opens the trait window.
                    Assert.DoesNotContain("AcceptButton", After(output, "show TraitWindow"));
                    Assert.Contains("AcceptButton", After(output, "show TraitWindow", 1));
                }
                // A new client process with the same folder and account. The bindings can only
                // come from what was saved, and they are checked on the quickslot label, in play
                // and in the options.
                using var again = Again(7993, data, "Bob", @"show Quickslot1
key F6
show TraitWindow
key Escape
click EscMenu/OptionsButton
show Quickslot1Keys");
                string restarted = again.Quit();

                Assert.Contains("Text \"F5\"", After(restarted, "show Quickslot1"));
                Assert.Contains("AcceptButton", After(restarted, "show TraitWindow"));
                Assert.Contains("Text \"F5\"", After(restarted, "show Quickslot1Keys"));
            }
        }

        [Fact]
        public void J3_AnInputFieldWithoutFocusLeavesTheFlagOfAKeyBeingRecorded()
        {
            // Runs the engine loop in process instead of a client. An InputManager sits on a
            // Player object, and a child field with a TMP_InputField and InputFieldScript is never
            // selected.
            var input = new UnityEngine.GameObject("Player").AddComponent<InputManager>();
            var field = new UnityEngine.GameObject("NameField");
            field.transform.SetParent(input.transform);
            field.AddComponent<TMPro.TMP_InputField>();
            field.AddComponent<InputFieldScript>();
            // One step lets the new scripts run before the flag is set.
            UnityEngine.EngineLoop.Step();
            // The second step is a frame in which the unfocused field's script runs with the flag
            // set; the flag must come through it still true.
            input.inputFieldSelected = true; // as Keybind sets it while it records the next key
            UnityEngine.EngineLoop.Step();
            // Destroy removes the game object, but the managed InputManager can still be read for
            // its field.
            UnityEngine.Object.Destroy(input.gameObject);

            Assert.True(input.inputFieldSelected);
        }

        [Fact]
        public void J3_EscWhileAKeyIsRecordedLeavesTheOldKeyBound()
        {
            string data = NewDataFolder();
            // The asserts expect Alpha1, the binding before recording began, both on screen and in
            // ui.prefs.json.
            var (server, client) = Play(8500, data, "Aria");
            using (server)
            using (client)
            {
                client.Send(@"key Escape
click EscMenu/OptionsButton
click Quickslot1Keys/Secondary
key Escape
wait 0.5
show Quickslot1Keys");
                string output = client.Quit();

                Assert.Matches("Secondary\n +Text \"Alpha1\"", After(output, "show Quickslot1Keys"));
                // The prefs file sits at the root of the data folder, beside players, and keeps
                // the key under SecondaryKey_0.
                Assert.Contains("\"SecondaryKey_0\": \"Alpha1\"", File.ReadAllText(Path.Combine(data, "ui.prefs.json")));
            }
        }

        // Where "show Inventory" puts the inventory window on the screen.
        static (float, float) At(string shown)
        {
            // Reads the first two numbers after "InventoryWindow at ("; a failed match fails the
            // fact with the whole shown text.
            Match m = Regex.Match(shown, @"InventoryWindow at \(([-0-9.]+), ([-0-9.]+),");
            Assert.True(m.Success, shown);
            // Parsing with the invariant culture keeps the decimal point readable whatever the
            // machine's locale.
            return (float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void J4_InMoveModeAPanelStaysWhereDroppedInsideTheScreenAndScaledAndBothStay()
        {
            // The data folder and the dropped position outlive the first client, so the restarted
            // one can be compared with them.
            string data = NewDataFolder();
            var (server, client) = Play(7994, data, "Aria");
            using (server)
            {
                (float, float) dropped;
                using (client)
                {
                    // The first drag comes before move mode. Holding LeftAlt with Backspace turns
                    // it on; the window is then dragged toward the Pond and back toward the Elder.
                    // Two Increase clicks change the quick bar scale.
                    client.Send(@"key I
drag InventoryWindow Elder
show Inventory
hold LeftAlt Backspace 0.1
drag InventoryWindow Pond
show Inventory
drag InventoryWindow Elder
show Inventory
key I
key Escape
click EscMenu/OptionsButton
click QuickBarScale/Increase
click QuickBarScale/Increase
show QuickBarScale");
                    string output = client.Quit();

                    Assert.DoesNotContain(" at ", After(output, "show Inventory")); // not in move mode: it stays
                    Assert.Equal(1720f, At(After(output, "show Inventory", 1)).Item1); // the pond is behind: at the edge
                    dropped = At(After(output, "show Inventory", 2));
                    Assert.InRange(dropped.Item1, 200, 1720);
                    Assert.InRange(dropped.Item2, 150, 930);
                    Assert.NotEqual((960f, 540f), dropped);
                    Assert.NotEqual(At(After(output, "show Inventory", 1)), dropped); // at the Elder, off the edge
                    Assert.Contains("Value \"1.10\"", After(output, "show QuickBarScale"));
                }
                // The restarted client opens the inventory and the options without dragging or
                // clicking Increase, so the position and scale it shows can only be the saved
                // ones.
                using var again = Again(7994, data, "Aria", @"key I
show Inventory
key Escape
click EscMenu/OptionsButton
show QuickBarScale");
                string restarted = again.Quit();

                Assert.Equal(dropped, At(After(restarted, "show Inventory")));
                Assert.Contains("Value \"1.10\"", After(restarted, "show QuickBarScale"));
            }
        }

        [Fact]
        public void J4_AHudPartDraggedStaysWhereLeftAfterQuitFromTheEscMenu()
        {
            string data = NewDataFolder();
            var (server, client) = Play(8401, data, "Aria");
            using (server)
            {
                string dragged;
                using (client)
                {
                    // Move mode, a drag toward the Elder, then leaving through the EscMenu's
                    // QuitButton. The client ends by itself here, and its output is read through
                    // Ended.
                    client.Send("hold LeftAlt Backspace 0.1\ndrag HealthBar Elder\nshow HUD/HealthBar\nkey Escape\nclick EscMenu/QuitButton");
                    // The whole "HealthBar at ..." line is kept, so the restarted client must
                    // print exactly the same position text.
                    dragged = Regex.Match(After(client.Ended(), "show HUD/HealthBar"), "HealthBar at .*").Value;
                    Assert.NotEmpty(dragged);
                }
                using var again = Again(8401, data, "Aria", "show HUD/HealthBar");
                Assert.Contains(dragged, After(again.Quit(), "show HUD/HealthBar"));
            }
        }

        [Fact]
        public void J5_TheHudFollowsHealthXpCastsStatsMoneyAndEffects()
        {
            // Bob the Swordmaster gets a weapon in slot 0, a consumable in slot 1, and four of an
            // item that is sold below.
            var (server, client) = Play(7996, NewDataFolder(), "Bob", (0, 1001, 10, 1), (1, 2004, 1, 1), (2, 3001, 1, 4));
            using (server)
            using (client)
            {
                // Mouse0 then M talks to the NPC the pointer is on, followed by a second's wait
                // each time.
                const string talk = "key Mouse0\nkey M\nwait 1";
                // In order: the quest taken from the Elder, the Scout, back to the Elder to
                // complete it, then using the Slot2 item. Next the stats are opened before and
                // after equipping the Slot1 weapon, the Merchant buys, quickslot 1 is cast, and
                // Bob walks forward 2.5 seconds before health is read again.
                client.Send($@"show HUD
point Elder
{talk}
click QuestRow(Clone)[1]
click AcceptButton
point Scout
{talk}
click ContinueButton
point Elder
{talk}
click CanEnd/QuestRow(Clone)
click CompleteButton
wait 1
show XPBar
key I
click InventoryWindow/Slot2 right
wait 0.5
show EffectBars
key C
show Stats
click InventoryWindow/Slot1 right
wait 0.5
show Stats
key Escape
key Escape
point Merchant
{talk}
click SellButton
click SellRow(Clone)[0] right
wait 0.5
show Currency
key Escape
key Escape
key Alpha1
wait 0.5
show HUD/CastBar
show HUD/HealthBar
hold W 2.5
wait 2
show HUD/HealthBar");
                string output = client.Quit(60);

                // The first show HUD comes before anything happens: no XP and no money.
                string before = After(output, "show HUD");
                Assert.Contains("Value \"0/100\"", before);
                Assert.Contains("Currency\n    Gold \"0\"\n    Silver \"0\"", before);
                // Bob's first quickslot skill, cast by Alpha1, is what the cast bar names.
                Assert.Contains("Name \"Guard of Wrath\"", After(output, "show HUD/CastBar"));
                Assert.Matches("Value \"[1-9][0-9]*/100\"", After(output, "show XPBar")); // the quest's XP
                Assert.Contains("EffectIcon(Clone) sprite FastFeet", After(output, "show EffectBars"));
                Assert.Contains("\"Critical Chance: 0%\"", After(output, "show Stats"));
                Assert.Contains("\"Critical Chance: 0.17%\"", After(output, "show Stats", 1)); // the sword's crit rating
                Assert.Contains("Silver \"6\"", After(output, "show Currency")); // 4 pelts at 1s 50c
                // Reads the current health from the bar's "N/30" value; index 0 is read before the
                // walk, 1 after the wait.
                int Health(int nth) => int.Parse(Regex.Match(After(output, "show HUD/HealthBar", nth), "Value \"([0-9]+)/30\"").Groups[1].Value);
                Assert.True(Health(1) < Health(0), "the bear's blows show on the health bar");
            }
        }
    }
}
