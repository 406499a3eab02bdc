// Stand-in for GameSparks' GS (GameSparks.Core): whether the server can be reached and whether this
// player is signed in. Both come from the in-memory server GameSparksServer (Online, Authenticated);
// GameSparksAvailable is raised when a test switches GameSparksServer.Online. Answers to requests
// wait for a later frame and are delivered from the Update of a GameSparksUnity object, as the real
// service's are.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameSparks.Core
{
    public static class GS
    {
        static readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();
        static GameSparksUnity handler;

        public static event Action<bool> GameSparksAvailable;

        public static bool Available
        {
            get { return GameSparksServer.Online; }
        }

        public static bool Authenticated
        {
            get { return GameSparksServer.Online && GameSparksServer.Authenticated; }
        }

        internal static void RaiseAvailable(bool available)
        {
            Action<bool> handlers = GameSparksAvailable;
            if (handlers != null)
            {
                handlers(available);
            }
        }

        internal static void ClearHandlers()
        {
            GameSparksAvailable = null;
            answers.Clear();
        }

        // Queues a request's callback for a frame after this one.
        internal static void Later<T>(Action<T> callback, T response)
        {
            if (callback == null)
            {
                return;
            }
            answers.Add(new KeyValuePair<int, Action>(Time.frameCount, () => callback(response)));
            if (handler == null)
            {
                GameObject go = new GameObject("GameSparks");
                UnityEngine.Object.DontDestroyOnLoad(go);
                handler = go.AddComponent<GameSparksUnity>();
            }
        }

        // Runs the callbacks queued before this frame, in the order they were sent.
        internal static void Deliver()
        {
            while (answers.Count > 0 && answers[0].Key < Time.frameCount)
            {
                Action answer = answers[0].Value;
                answers.RemoveAt(0);
                answer();
            }
        }
    }

    /// <summary>Stand-in for the GameSparks object of the scene: delivers the server's answers.</summary>
    public class GameSparksUnity : MonoBehaviour
    {
        void Update()
        {
            GS.Deliver();
        }
    }
}
