using System;
using System.Collections.Generic;
using System.Threading;
using log4net;

namespace VellaLix.Utils.Common
{
    /// <summary>
    /// One worker thread that runs the actions given to it one after another, in the order they came (FIFO).
    /// postAction queues and returns; sendAction runs on the worker and waits (inline when already on it).
    /// An action that throws is logged and the worker goes on with the next one.
    /// </summary>
    public class Handler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Handler).Name);

        private readonly string mName;
        private readonly Queue<Action> mQueue = new Queue<Action>();
        private readonly object mLock = new object();
        private readonly Thread mThread;
        private bool mStopped;

        public Handler(string name)
        {
            mName = name;
            mThread = new Thread(run);
            mThread.Name = name;
            // a background thread never keeps the process alive
            mThread.IsBackground = true;
            mThread.Start();
        }

        /// <summary>
        /// Queues the action for the worker and returns at once. Dropped after shutdown().
        /// </summary>
        public void postAction(Action action)
        {
            if (action == null)
            {
                return;
            }
            lock (mLock)
            {
                if (mStopped)
                {
                    log.Warn(string.Format("handler {0} is shut down, action dropped", mName));
                    return;
                }
                mQueue.Enqueue(action);
                Monitor.Pulse(mLock);
            }
        }

        /// <summary>
        /// Runs the action on the worker and waits until it has run. Called on the worker itself it runs
        /// inline. Skipped after shutdown().
        /// </summary>
        public void sendAction(Action action)
        {
            if (action == null)
            {
                return;
            }
            if (Thread.CurrentThread == mThread)
            {
                runSafely(action);
                return;
            }

            ManualResetEventSlim done = new ManualResetEventSlim(false);
            lock (mLock)
            {
                if (mStopped)
                {
                    log.Warn(string.Format("handler {0} is shut down, action skipped", mName));
                    return;
                }
                mQueue.Enqueue(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                Monitor.Pulse(mLock);
            }
            done.Wait();
        }

        /// <summary>
        /// Stops taking actions. What was queued before still runs, then the worker ends. Does not wait.
        /// </summary>
        public void shutdown()
        {
            lock (mLock)
            {
                if (mStopped)
                {
                    return;
                }
                mStopped = true;
                Monitor.Pulse(mLock);
            }
            log.Info(string.Format("handler {0} shut down", mName));
        }

        private void run()
        {
            while (true)
            {
                Action action;
                lock (mLock)
                {
                    while (mQueue.Count == 0 && !mStopped)
                    {
                        Monitor.Wait(mLock);
                    }
                    if (mQueue.Count == 0)
                    {
                        break;
                    }
                    action = mQueue.Dequeue();
                }
                runSafely(action);
            }
        }

        private void runSafely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                log.Error(string.Format("handler {0}: action failed", mName), e);
            }
        }
    }
}
