using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameTests
{
    // The base of the tests that drive the game's own classes in this process: a started server, and the objects a
    // test makes, destroyed after it.
    public abstract class OnServer : IDisposable
    {
        protected readonly List<GameObject> made = new List<GameObject>();
        protected readonly NetworkManager network;

        protected OnServer()
        {
            network = Make("NetworkManager").AddComponent<NetworkManager>();
            // Port 0 is handed to the server before it starts, so it has to be set before
            // StartServer rather than after.
            NetworkManager.Port = 0;
            network.StartServer();
        }

        public void Dispose()
        {
            network.Shutdown();
            foreach (GameObject g in made)
            {
                // Destroy only takes effect later, so the object is switched off first to keep its
                // scripts from running in the meantime.
                g.SetActive(false);
                Object.Destroy(g);
            }
            // One more step lets the pending destroys happen before the next test builds its own
            // objects.
            EngineLoop.Step();
        }

        // A new root object made by the test (or a child of parent).
        protected GameObject Make(string name, GameObject parent = null)
        {
            GameObject g = new GameObject(name);
            // Only roots are tracked, because destroying a root also destroys its children.
            if (parent == null) made.Add(g);
            else g.transform.SetParent(parent.transform);
            return g;
        }

        protected static void Run(float seconds)
        {
            // The step count is seconds over the frame time, rounded. For example, 1 second at
            // 0.02 s per frame is 50 steps.
            for (int i = 0; i < Mathf.RoundToInt(seconds / Time.deltaTime); i++) EngineLoop.Step();
        }
    }
}
