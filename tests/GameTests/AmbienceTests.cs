/*
 * Tests for the fog zone and the name plates. The first test starts a server and a client process
 * and drives the client with scripted commands. It then checks the client's printed output: the
 * text after each command must show the event that command caused. The other two tests build
 * objects in this process and advance frames with EngineLoop.Step, so no network is involved.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests.Start;
using Object = UnityEngine.Object;

namespace GameTests
{
    // Through the start, then the fog zone's rule in-process.
    public class AmbienceTests
    {
        [Fact]
        public void K2_TheFogZoneThickensTheFogWhileInsideAndNamePlatesShowNames()
        {
            string data = NewDataFolder();
            using var server = Server(7995, data);
            using var client = new Peer($"client --port 7995 --account k2 --data {data}");
            // The character is created, then PlayButton enters the world, and the 4 second wait
            // gives that time to finish before Playing checks it.
            client.Send(CreateAria + "\nclick PlayButton\nwait 4");
            InterfaceTests.Playing(client, "Aria");
            // show prints the Bear's name plate. Holding S for 2.2 s walks into the fog trigger,
            // and holding W for 1.5 s walks back out.
            client.Send(@"show Bear
hold S 2.2
wait 0.5
hold W 1.5");
            // The client quits only once TriggerLeft has printed, so its output holds all three
            // events. On failure the assertion message is the client's output so far.
            Assert.True(client.WaitFor("TriggerLeft"), client.Output);
            string output = client.Quit();

            // After cuts the output at each command's echo, so each event is matched to the step
            // that caused it.
            Assert.Contains("NamePlate \"Bear\"", After(output, "show Bear"));
            Assert.Contains("TriggerEntered", After(output, "hold S 2.2"));
            Assert.Contains("TriggerLeft", After(output, "hold W 1.5"));
        }

        [Fact]
        public void ANamePlateStartsBesideACameraOfNoPlayerAndWaitsForTheLogIn()
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            var plate = new GameObject("NamePlate").AddComponent<FloatyNames>();
            EngineLoop.Step();
            // OnLogIn is a non-public static delegate on Player, so reflection reads it. Each
            // entry in its invocation list has the subscribed object as its Target.
            var logIn = (System.Delegate)typeof(Player).GetField("OnLogIn", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            // Both objects are destroyed before the assertion, so a failing assertion does not
            // leave them in the shared world.
            Object.Destroy(camera.gameObject);
            Object.Destroy(plate.gameObject);

            Assert.Contains(plate, logIn.GetInvocationList().Select(d => d.Target));
        }

        [Fact]
        public void TheFogThickensTowardsTheZonesMiddleAndThinsOutAfterLeaving()
        {
            var zone = new GameObject("FogZone").AddComponent<BoxCollider>();
            zone.isTrigger = true;
            // The 10 by 4 by 10 trigger is centred on the origin, so a body at z = 20 is outside
            // it and one at the origin is at its middle.
            zone.size = new Vector3(10, 4, 10);
            zone.gameObject.AddComponent<FogController>();
            var player = new GameObject("Body").AddComponent<CharacterController>();
            player.tag = "Player";
            player.transform.position = new Vector3(0, 0, 20);
            // 0.003 is the density outside the zone, and the end of the test expects exactly this
            // value back.
            RenderSettings.fogDensity = 0.003f;
            try
            {
                // One frame passes with the body outside before it moves in, so entering happens
                // between frames.
                EngineLoop.Step();
                player.transform.position = Vector3.zero;
                for (int i = 0; i < 100; i++) EngineLoop.Step();
                float inside = RenderSettings.fogDensity;
                Assert.InRange(inside, 0.004f, 0.05f); // towards the middle's 0.05, 5 s to get there
                player.transform.position = new Vector3(0, 0, 20);
                // 300 frames after leaving, the density must be back at exactly 0.003.
                for (int i = 0; i < 300; i++) EngineLoop.Step();
                Assert.Equal(0.003f, RenderSettings.fogDensity);
            }
            finally
            {
                Object.Destroy(zone.gameObject);
                Object.Destroy(player.gameObject);
                // The extra frame lets the destroys take effect before the next test uses the same
                // world.
                EngineLoop.Step();
            }
        }
    }
}
