/*
 * Throttles connection events so subscribers get at most one report per ten-second window, with
 * later reports held back. RaiseConnectionEvent delivers a report at once when allowed and then
 * closes the window by restarting the timer. Reports arriving while the window is closed are held,
 * and the timer's tick reopens the window and replays them. While OpenMessageBox is true, nothing
 * is delivered, held, or reopened.
 */
using Zenvelia.SDK.Support.CustomEventArgs;
using System;
using System.Collections.Generic;
using System.Timers;

namespace Zenvelia.SDK.Support.Objects
{
    public class ZenveliaEvents
    {
        /// <summary>
        /// Auto-resetting ten-second timer whose Elapsed handler runs on a thread-pool thread, so
        /// replayed events reach subscribers on that thread.
        /// </summary>
        private System.Timers.Timer timer;
        private static ZenveliaEvents _instance;
        private bool canSendEvent = true;
        /// <summary>
        /// Holds at most one pending report per event type and doubles as the lock object for the
        /// queue.
        /// </summary>
        private Dictionary<EventType, ConnectionEventArg> EventArgs;

        public bool OpenMessageBox { get; set; }
        public ZenveliaEvents()
        {
            timer = new System.Timers.Timer(10000);
            timer.AutoReset = true;
            timer.Enabled = true;
            timer.Elapsed += Timer_Elapsed_Reset_EventRaiser;
            this.EventArgs = new Dictionary<EventType, ConnectionEventArg>();
        }

        private void Timer_Elapsed_Reset_EventRaiser(object sender, ElapsedEventArgs e)
        {
            if (!OpenMessageBox)
            {
                canSendEvent = true;
                EmptyQueue();
            }
        }

        public static ZenveliaEvents Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ZenveliaEvents();
                }

                return _instance;
            }
        }

        public event EventHandler<ConnectionEventArg> ConnectionEvent;

        /// <summary>
        /// For example, a report at 0 s is delivered, a report at 3 s is held, a report at 5 s is
        /// dropped, and at 10 s the 3 s report is replayed.
        /// </summary>
        public void RaiseConnectionEvent(object sender, ConnectionEventArg connectionEventArg)
        {
            if (canSendEvent && !OpenMessageBox)
            {
                ConnectionEvent?.Invoke(sender, connectionEventArg);
                this.BlockConsecutiveEvents();
            }
            else if (OpenMessageBox && canSendEvent)
            {
                BlockConsecutiveEvents();
            }
            else
            {
                // Reaching this point means the window is closed.
                this.AddToQueue(EventType.ConnectionError, connectionEventArg);
            }
        }

        private void EmptyQueue()
        {
            if (!OpenMessageBox)
            {
                // Taking and clearing the held reports under one lock means each goes out once,
                // and one queued meanwhile waits for the next pause.
                List<KeyValuePair<EventType, ConnectionEventArg>> held;
                lock (this.EventArgs)
                {
                    held = new List<KeyValuePair<EventType, ConnectionEventArg>>(this.EventArgs);
                    this.EventArgs.Clear();
                }
                foreach (KeyValuePair<EventType, ConnectionEventArg> arg in held)
                {
                    switch (arg.Key)
                    {
                        case EventType.ConnectionError:
                            // Replayed reports carry a null sender, because the original sender is
                            // not stored.
                            ConnectionEvent?.Invoke(null, arg.Value);

                            break;
                    }
                }
            }
        }

        private void BlockConsecutiveEvents()
        {
            if (!OpenMessageBox)
            {
                this.canSendEvent = false;
                // Stopping and then starting restarts the full ten-second countdown from now,
                // instead of keeping the running one.
                this.timer.Stop();
                this.timer.Start();
            }
        }

        private void AddToQueue(EventType eventType, ConnectionEventArg arg)
        {
            lock (this.EventArgs)
            {
                // Only the first report per type is kept until the next flush, and later ones are
                // discarded.
                if (!OpenMessageBox && !this.EventArgs.ContainsKey(eventType))
                {
                    this.EventArgs.Add(eventType, arg);
                }
            }
        }
    }
}
