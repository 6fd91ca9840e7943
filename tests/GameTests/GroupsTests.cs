/*
 * Runs a server and two client peers that share one data folder, and drives the clients with text
 * commands. Two starts all three and waits until Aria and Bobo are both in the game; if they are
 * not, it disposes of everything itself before throwing. Run sends the commands followed by a
 * marker wait, then polls until a new echo of that marker appears, and returns only the output
 * printed since it sent them. Invite, Accept and Mark are built on Run, and the tests use them to
 * cover invites, declines, roles shown on party frames, leaving, logging out, and a group's trip
 * into the Bear Den and back out.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static GameTests.Start;

namespace GameTests
{
    // Through the start: Aria and Bobo, two clients of one server, group up and go into the Bear Den.
    public class GroupsTests
    {
        // A server, and Aria and Bobo in the game, each on a client of their own.
        static (Peer, Peer, Peer) Two(int port)
        {
            // The server and both clients get this same data folder.
            string data = NewDataFolder();
            var server = Server(port, data);
            var aria = new Peer($"client --port {port} --account h-aria --data {data}");
            var bobo = new Peer($"client --port {port} --account h-bobo --data {data}");
            aria.Send(CreateAria + "\nclick PlayButton\nwait 4\nshow PlayerName");
            // Bobo is created with Aria's creation commands, with the name swapped.
            bobo.Send(CreateAria.Replace("Aria", "Bobo") + "\nclick PlayButton\nwait 4\nshow PlayerName");
            // The waits run in order, and the && skips the remaining ones after the first one that
            // fails.
            if (aria.WaitFor("Connected") && bobo.WaitFor("Connected") && aria.WaitFor("PlayerName \"Aria\"") && bobo.WaitFor("PlayerName \"Bobo\""))
            {
                return (server, aria, bobo);
            }
            // The caller's using blocks are never reached when this throws, so all three are
            // disposed of here.
            server.Dispose();
            aria.Dispose();
            bobo.Dispose();
            throw new Xunit.Sdk.XunitException("Aria and Bobo did not get into the game\n" + aria.Output + bobo.Output);
        }

        // Runs the commands on the peer and returns what they printed, once it has run them all.
        static string Run(Peer peer, string commands)
        {
            const string done = "> wait 0.2\n";
            // Markers already in the output are counted, so older echoes cannot end the wait: with
            // two markers present, the wait runs until a third one appears, and from marks where
            // the new output begins.
            int before = Regex.Matches(peer.Output, done).Count, from = peer.Output.Length;
            peer.Send(commands + "\nwait 0.2");
            // The output is polled every 100 ms, and the test fails after 30 s with the peer's
            // output in the message.
            for (var clock = Stopwatch.StartNew(); Regex.Matches(peer.Output, done).Count == before; Thread.Sleep(100))
            {
                Assert.True(clock.Elapsed.TotalSeconds < 30, peer.Output);
            }
            return peer.Output.Substring(from);
        }

        // Aria invites Bobo from her group window, who sees the invite.
        static void Invite(Peer aria, Peer bobo)
        {
            Run(aria, "click PlayerRow(Clone)\nclick InviteButton\nwait 1");
            // Bobo's invite must name Aria as the sender.
            Assert.Contains("\"Aria has invited you to join a group.\"", Run(bobo, "show GroupInvite(Clone)"));
        }

        static void Accept(Peer aria, Peer bobo)
        {
            Invite(aria, bobo);
            Run(bobo, "click GroupInvite(Clone)/AcceptButton\nwait 1");
        }

        /// <summary>
        /// Waits half a second before showing the party frames, so they have time to update.
        /// </summary>
        const string Frames = "wait 0.5\nshow PartyFrames";

        // The mark on a member's party frame (lead, assist), or "" for none.
        static string Mark(string frames, string name) => Regex.Match(frames, $"Name \"{name}\"\n +ClassImage\n( +Mark sprite (\\w+))?").Groups[2].Value;

        [Fact]
        public void H1_InviteAcceptDeclinePromoteLeaveAndLogOut()
        {
            // Two hands over the peers, and the using blocks here dispose of them.
            var (server, aria, bobo) = Two(7975);
            using (server)
            using (aria)
            using (bobo)
            {
                Run(aria, "key G");
                Invite(aria, bobo);
                // After Bobo declines, neither client shows any party frame.
                Run(bobo, "click GroupInvite(Clone)/DeclineButton\nwait 1");
                Assert.DoesNotContain("PartyFrame(", Run(aria, Frames));
                Assert.DoesNotContain("PartyFrame(", Run(bobo, Frames));

                Accept(aria, bobo);
                foreach (Peer peer in new[] { aria, bobo })
                {
                    string frames = Run(peer, Frames);
                    // Each client shows a frame for both members, each with a health line.
                    Assert.Matches("Name \"Bobo\"\n(.*\n)+? +Health \"\\d+HP - \\d+%\"", frames);
                    Assert.Matches("Name \"Aria\"\n(.*\n)+? +Health \"\\d+HP - \\d+%\"", frames);
                    // Once the invite is accepted, Aria carries the Lead mark and Bobo has none.
                    Assert.Equal(("Lead", ""), (Mark(frames, "Aria"), Mark(frames, "Bobo")));
                }

                // The row at index 1 is Bobo's, as the Assist mark checked next shows.
                Run(aria, "key O\nclick OrgaRow(Clone)[1]/MakeAssistButton\nwait 1");
                Assert.Equal("Assist", Mark(Run(aria, Frames), "Bobo"));
                Assert.Equal("Assist", Mark(Run(bobo, Frames), "Bobo"));
                // Making Bobo lead moves the Lead mark to him and leaves Aria unmarked on both
                // clients.
                Run(aria, "click OrgaRow(Clone)[1]/MakeLeadButton\nwait 1");
                foreach (Peer peer in new[] { aria, bobo })
                {
                    string frames = Run(peer, Frames);
                    Assert.Equal(("", "Lead"), (Mark(frames, "Aria"), Mark(frames, "Bobo")));
                }

                // Bobo, who leads, invites Aria, who is in his group already: she gets no invite.
                Run(bobo, "key G\nclick PlayerRow(Clone)\nclick InviteButton\nwait 1");
                Assert.DoesNotContain("has invited", Run(aria, "wait 1\nshow GroupInvite(Clone)"));

                // Leaving a group of two removes the party frames on both clients.
                Run(aria, "click GroupOrgaWindow/LeaveButton\nwait 1");
                Assert.DoesNotContain("PartyFrame(", Run(aria, Frames));
                Assert.DoesNotContain("PartyFrame(", Run(bobo, Frames));

                Accept(aria, bobo);
                Assert.Contains("Name \"Bobo\"", Run(aria, Frames));
                // After Bobo logs out, the server reports the disconnect, and Aria is left with no
                // party frames.
                Run(bobo, "key Escape\nclick EscMenu/LogoutButton\nwait 1");
                Assert.True(server.WaitFor(" disconnected"), server.Output);
                Assert.DoesNotContain("PartyFrame(", Run(aria, Frames));
            }
        }

        [Fact]
        public void H2_TheGroupGoesIntoTheBearDenAndLeavesByThePortal()
        {
            var (server, aria, bobo) = Two(7976);
            using (server)
            using (aria)
            using (bobo)
            {
                Run(aria, "key G");
                Accept(aria, bobo);
                // Aria's camera is recorded after she moves, so it can be compared with where the
                // portal returns her.
                string start = Regex.Match(Run(aria, "hold W 0.5\nshow Camera"), "Camera at .*").Value;

                // Duo and Tier2 are picked in the dropdowns before the launch, and the invite must
                // show both choices.
                string invite = Run(aria, "key J\nclick InstanceRow(Clone)\nclick GroupSizeDropDown/Duo\nclick TierDropDown/Tier2\nclick LaunchButton\nwait 1\nshow InstanceInvite(Clone)");
                Assert.Contains("Name \"Bear Den\"", invite);
                Assert.Contains("GroupSize \"Duo\"", invite);
                Assert.Contains("Tier \"Tier2\"", invite);
                Assert.Contains("Name \"Bear Den\"", Run(bobo, "show InstanceInvite(Clone)"));

                // In the den, a cave bear is at the instance's level 10 with the health of Tier 2 (hard: twice).
                string inside = Run(aria, "click InstanceInvite(Clone)/TravelButton\nwait 2\nshow Camera\npoint CaveBear(Clone)\nkey Mouse0\nwait 0.5\nshow EnemyFrame");
                // Both travellers arrive at the same entrance camera spot.
                Assert.Contains("Camera at (300.00, 3.00, 294.00)", inside);
                Assert.Contains("Name \"Cave Bear\"", inside);
                Assert.Contains("Level \"10\"", inside);
                Assert.Contains("Value \"800/800\"", inside);
                Assert.Contains("Camera at (300.00, 3.00, 294.00)", Run(bobo, "click InstanceInvite(Clone)/TravelButton\nwait 2\nshow Camera"));

                // A second launch while the den runs sends no invite.
                Assert.Contains("? no object InstanceInvite(Clone)", Run(aria, "click LaunchButton\nwait 1\nshow InstanceInvite(Clone)"));
                // Bobo gets no invite from the second launch either.
                Assert.Contains("? no object InstanceInvite(Clone)", Run(bobo, "show InstanceInvite(Clone)"));

                // The portal takes Aria back to where she was; the den runs on with Bobo in it, and ends when he leaves too.
                string back = Run(aria, "key Escape\nkey Escape\npoint ExitPortal\nkey Mouse0\nkey M\nwait 2\nshow Camera\nshow BearDen");
                // The portal returns Aria to her recorded spot.
                Assert.Contains(start, back);
                // Cave bears remain in the den while Bobo is still inside.
                Assert.Contains("CaveBear(Clone)", back);
                string left = Run(bobo, "point ExitPortal\nkey Mouse0\nkey M\nwait 2\nshow Camera\nshow BearDen");
                Assert.Contains("Camera at (0.00, 3.00, -6.00)", left);
                // Once Bobo leaves too, neither client sees a cave bear in the den.
                Assert.DoesNotContain("CaveBear", left);
                Assert.DoesNotContain("CaveBear", Run(aria, "show BearDen"));
            }
        }

        [Fact]
        public void H2_AfterAWipeInTheBearDenTheRetreatIsToItsEntrance()
        {
            // This test has a port of its own.
            var (server, aria, bobo) = Two(8402);
            using (server)
            using (aria)
            using (bobo)
            {
                Run(aria, "key G");
                Accept(aria, bobo);
                // Aria walks on into the den and then waits ten seconds, which leaves time for the
                // wipe that the retreat below relies on.
                Run(aria, "key J\nclick InstanceRow(Clone)\nclick LaunchButton\nwait 1\nclick InstanceInvite(Clone)/TravelButton\nwait 2\nhold W 2\nwait 10");
                // Retreating puts the camera back at the den's entrance, the same spot the travel
                // put it.
                Assert.Contains("Camera at (300.00, 3.00, 294.00)", Run(aria, "click DeadScreen(Clone)/RetreatButton\nwait 1\nshow Camera"));
            }
        }
    }
}
