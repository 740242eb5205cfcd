// Stand-in for UnityThreading (Unity threading helper): starts worker threads and hands work back to the main thread.
using System;

namespace UnityThreading
{
    public static class UnityThreadHelper
    {
        private static readonly Dispatcher _dispatcher = new Dispatcher();

        public static Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }

        /// <summary>Starts <paramref name="action"/> on a new background thread at once.</summary>
        public static ActionThread CreateThread(Action action)
        {
            return new ActionThread(action);
        }
    }

    public class Dispatcher
    {
        /// <summary>
        /// Queues the action to run on the main thread, in order, at the start of the next frame. Uses the engine's
        /// main-thread queue rather than ThreadDispatcher's, whose Queue is not safe to fill from workers.
        /// </summary>
        public void Dispatch(Action action)
        {
            UnityEngine.Engine.Post(action);
        }
    }
}
