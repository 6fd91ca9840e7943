using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static GameTests.Start;

namespace GameTests
{
    // Through the start: move, camera, select a target, interact, inspect.
    public class WorldTests
    {
        // Where the output of the nth run of command shows the object name.
        static Vector3 At(string output, string command, string name, int nth = 0)
        {
            // Matches "name … at (x, y, z)" at the start of an indented line. \b keeps "Body" from
            // matching a longer name.
            Match m = Regex.Match(After(output, command, nth), $@"\n *{Regex.Escape(name)}\b[^\n]* at \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
            Assert.True(m.Success, $"{name} after {command} #{nth}:\n{output}");
            // Invariant culture, so the decimal point parses on any machine.
            float F(int i) => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
            return new Vector3(F(1), F(2), F(3));
        }

        static void Near(Vector3 expected, Vector3 actual, float within = 0.1f) =>
            Assert.True(Vector3.Distance(expected, actual) <= within, $"expected {expected}, was {actual}");

        // A client of a new server with Aria in the game, the commands sent; returns its whole output. With an item level,
        // Aria is level 10 with a Greatsword of that item level in her hand (300: 12 damage a strike, 1000: a bear at a blow).
        static string Play(int port, string commands, int itemLevel = 0)
        {
            string data = NewDataFolder();
            using var server = Server(port, data);
            using var client = new Peer($"client --port {port} --account world --data {data}");
            client.Send(CreateAria);
            // The save exists only once Aria is listed. Arm also sets her level to 10.
            if (itemLevel > 0)
            {
                Assert.True(client.WaitFor("Aria, Fighter"), client.Output);
                Arm(data, "Aria", itemLevel, 10);
            }
            client.Send("click PlayButton\nwait 3\n" + commands);
            return client.Quit(90);
        }

        [Fact]
        public void B1_KeysRunStrafeTurnDashAndSwimSlower()
        {
            string data = NewDataFolder();
            using var server = Server(7915, data);
            using var client = new Peer($"client --port 7915 --account b1 --data {data}");
            // W 1 s at speed 7 reaches z 7. Right mouse with D strafes to x 7, and D alone for 1.5
            // s turns a quarter right. Space dashes 7 m to x 14, and A 1.5 s turns back. S 4 s
            // backs into the pond, and S 1 s swims about 0.45 × 7 = 3.15 m.
            client.Send(CreateAria + @"
click PlayButton
wait 3
show Body
hold W 1
show Body
hold Mouse1 D 1
show Body
hold D 1.5
show Body
key Space
wait 1
show Body
hold A 1.5
hold S 4
show Body
hold S 1
show Body
show Pond");
            Assert.True(client.WaitFor("Pond at", 60), client.Output);
            // The half-second wait lets the owner's last position reach the server.
            server.Send("wait 0.5\nshow Body");
            Assert.True(server.WaitFor("LookAtPoint at"), server.Output);
            string output = client.Quit();

            Near(Vector3.zero, At(output, "show Body", "Body", 0));
            Near(new Vector3(0, 0, 7), At(output, "show Body", "Body", 1));   // forward at the base speed 7
            Near(new Vector3(7, 0, 7), At(output, "show Body", "Body", 2));   // strafe right with the right mouse button
            Near(new Vector3(7, 0, 7), At(output, "show Body", "Body", 3));   // turned a quarter right in place: the camera behind
            Near(new Vector3(1, 3, 7), At(output, "show Body", "Camera", 3));
            Near(new Vector3(14, 0, 7), At(output, "show Body", "Body", 4));  // the jump dashes 7 m ahead
            Vector3 inWater = At(output, "show Body", "Body", 5), swum = At(output, "show Body", "Body", 6);
            Assert.True(inWater.z < -19.5f, "not in the pond: " + inWater);
            Assert.InRange(inWater.z - swum.z, 0.45f * 7 - 0.4f, 0.45f * 7 + 0.4f); // swimming at 0.45 of the speed
            Near(swum, At(server.Output, "show Body", "Body"));               // the server sees where the owner went
        }

        [Fact]
        public void ASlowLowersThePlayersSpeed()
        {
            var movement = new GameObject("Body").AddComponent<PlayerMovement>();
            movement.AddSpeedServerRpc(-3);
            // The -3 only takes effect through SpeedCalc.
            movement.SpeedCalc();
            Assert.Equal(movement.baseSpeed.Value - 3, movement.speed.Value);
            Object.Destroy(movement.gameObject);
        }

        [Fact]
        public void B2_CameraFollowsAndZoomsToFirstPersonAndOut()
        {
            string output = Play(7916, @"show Body
hold W 1
show Body
scroll 2
show Body
scroll 1.5
show Body
scroll -1
show Body
key L
hover QuestList
scroll 1
show Body");
            // Distance from the camera to the look point; 0 means first person.
            float Zoom(int nth) => Vector3.Distance(At(output, "show Body", "Camera", nth), At(output, "show Body", "LookAtPoint", nth));

            // After 1 s forward the camera moved the same 7 m as the body.
            Near(At(output, "show Body", "Camera", 0) + new Vector3(0, 0, 7), At(output, "show Body", "Camera", 1), 0.2f);
            Assert.InRange(Zoom(2), 3.5f, 4.5f);                                    // 2 m in
            Assert.Equal(0, Zoom(3), 2);                                            // first person: at the eyes, no body
            Assert.DoesNotContain("Model", After(output, "show Body", 3));
            Assert.InRange(Zoom(4), 3f, 3.5f);                                      // out again, the body shown
            Assert.Contains("Model", After(output, "show Body", 4));
            // Key L opens the quest log. The wheel over its list must leave the zoom as it was.
            Assert.Equal(Zoom(4), Zoom(5), 2);                                      // the wheel over a list scrolls the list
        }

        [Fact]
        public void C1_TabSelectsTheNearestEnemyTheServerStrikesItADeadTargetIsDroppedAClickSelectsAnother()
        {
            // Item level 1000 fells a bear at a blow, so after Alpha1 the target is dead. Bear[1]
            // is the second bear, which no longer exists.
            string output = Play(7917, @"hold W 2.3
key Tab
wait 0.5
show Target
key Alpha1
wait 1
show Target
show Bear[1]
point Bear
key Mouse0
wait 0.5
show Target", 1000);
            string first = After(output, "show Target", 0);
            Assert.Contains("Name \"Bear\"", first);
            Assert.Contains("Level \"2\"", first);
            Assert.Contains("Value \"71/71\"", first);
            Assert.DoesNotContain("EnemyFrame", After(output, "show Target", 1)); // the server's strike felled it: no target
            Assert.Contains("? no object Bear[1]", output);                          // one bear left
            Assert.Contains("Value \"71/71\"", After(output, "show Target", 2));   // the other bear, clicked
        }

        [Fact]
        public void C2_TheInteractKeyOpensTheTradersWindowOnlyInReach()
        {
            // At 1 s forward the Merchant is out of reach; backing 0.5 s brings it within reach.
            string output = Play(7918, @"hold W 1
point Merchant
key Mouse0
show Target
key M
show TraderWindow
hold S 0.5
key M
show TraderWindow");
            Assert.Contains("Name \"Merchant\"", After(output, "show Target"));
            Assert.DoesNotContain("SellButton", After(output, "show TraderWindow", 0));
            Assert.Contains("SellButton", After(output, "show TraderWindow", 1));
        }

        [Fact]
        public void C3_TheInspectKeyShowsTheEnemysStatsAndThePlayersThreat()
        {
            // Item level 300 does 12 damage a strike, so a full 71 drops to 59, within 1x–6x.
            string output = Play(7919, @"hold W 2.3
key Tab
key Alpha1
wait 1
key H
wait 1
show EnemyWindow(Clone)", 300);
            string window = After(output, "show EnemyWindow(Clone)");
            Assert.Contains("Target-name: Bear", window);
            Assert.Contains("Level: 2", window);
            Assert.Matches("Enemy-Health: [1-6][0-9]/71", window);                 // struck
            Assert.Matches("Own Aggro Points: [1-9]", window);                     // the threat of the strike
        }
    }

    // The rules of a click and of the interact key, on a server in this process: a player's targeting with a camera
    // at the origin looking north.
    public class WorldRulesTests : OnServer
    {
        readonly TargetSelection selection;

        public WorldRulesTests()
        {
            GameObject player = Make("Player");
            player.AddComponent<NetworkObject>();
            selection = player.AddComponent<TargetSelection>();
            Make("Target", player).AddComponent<TargetEffectManager>();
            Make("Camera").AddComponent<Camera>().tag = "MainCamera";
            Make("EventSystem").AddComponent<EventSystem>();
            // Start isn't public, so it runs by reflection to set the selection up before any
            // click.
            typeof(TargetSelection).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(selection, null);
        }

        [Fact]
        public void C1_AClickSelectsTheCharacterUnderThePointerUnlessAnObstacleStandsBetween()
        {
            GameObject merchant = Make("Merchant");
            merchant.AddComponent<NetworkObject>();
            GameObject body = Make("NPC", merchant);
            BoxCollider box = body.AddComponent<BoxCollider>();
            NPC npc = body.AddComponent<NPC>();
            merchant.transform.position = new Vector3(0, 0, 10);
            // Every layer but 10 can be selected; layer 10 only blocks.
            selection.selectionLayers = ~(1 << 10); // the ground's layer, an obstacle
            selection.obstacleLayer = 1 << 10;
            MethodInfo click = typeof(TargetSelection).GetMethod("PerformSelection", BindingFlags.Instance | BindingFlags.NonPublic);
            // The pointer over the NPC's box as the camera at the origin sees it.
            Input.mousePosition = Camera.main.WorldToScreenPoint(box.bounds.center);

            click.Invoke(selection, null);
            Assert.Same(npc, selection.GetSelectedObject());
            selection.DeselectTarget();
            GameObject wall = Make("Wall");
            wall.layer = 10;
            // Halfway between the camera and the NPC at z 10.
            wall.transform.position = new Vector3(0, 0, 5);
            wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
            click.Invoke(selection, null);
            Assert.Null(selection.GetSelectedObject());
            // On a selectable layer the wall is what the click hits. It must select nothing and
            // throw nothing.
            wall.layer = 0; // now the click hits the wall itself, no character
            Assert.Null(Record.Exception(() => click.Invoke(selection, null)));
            Assert.Null(selection.GetSelectedObject());
        }

        [Fact]
        public void C2_TheInteractKeyWithAPlayerSelectedInReachDoesNothing()
        {
            Make("Body", selection.gameObject).AddComponent<PlayerMovement>();
            GameObject bobo = Make("Bobo");
            bobo.AddComponent<NetworkObject>();
            PlayerStats stats = bobo.AddComponent<PlayerStats>();
            bobo.GetComponent<NetworkObject>().Spawn();
            // Spawned first, then started, so the stats are set up before selection.
            stats.Start();
            selection.SetSelectedTarget(stats);

            Assert.Null(Record.Exception(selection.Interact));
            Assert.Same(stats, selection.GetSelectedObject());
        }
    }
}
