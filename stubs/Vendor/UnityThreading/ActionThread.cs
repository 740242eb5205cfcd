// Stand-in for UnityThreading (Unity threading helper): a worker thread running one action.
using System;
using System.Threading;

namespace UnityThreading
{
    public class ActionThread
    {
        private readonly Thread _thread;

        internal ActionThread(Action action)
        {
            _thread = new Thread(UnityEngine.Engine.RunAsWorker(() =>
            {
                try
                {
                    action();
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception e)
                {
                    // Unity only logs a worker's exception; on Mono an unhandled one would end the process.
                    UnityEngine.Debug.LogError(e.ToString());
                }
            }));
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>Stops the thread (also when called from inside it).</summary>
        public void Abort()
        {
            _thread.Abort();
        }
    }
}
