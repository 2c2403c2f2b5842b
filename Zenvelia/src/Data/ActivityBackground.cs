using System;
using Zenvelia.Data.Logging;
using System.Threading;

namespace Zenvelia.Data
{
    /// <summary>
    /// Runs one Find-then-Get cycle per tick, never overlapping, since the timer is one-shot and
    /// rearmed only after the cycle ends.
    /// </summary>
    public class ActivityBackground
    {
        private Timer _timer;
        private int _interval;

        private ActivityManager manager = new ActivityManager();

        public ActivityBackground(int interval)
        {
            _interval = interval;
            SetTimer();
        }

        public void SetTimer()
        {
            // Period -1 makes the timer fire once after the interval instead of repeating.
            _timer = new Timer(new TimerCallback(Tick), null, _interval, -1);
        }

        private async void Tick(object state)
        {
            try
            {
                Logger.TraceLine("Background-sync Activity");
                await manager.Find().ConfigureAwait(false);
                manager.Get();
            }
            catch (Exception ex)
            {
                // An exception leaving an async void method ends the process, so a failed cycle
                // is only logged.
                Logger.TraceLine($"Background-sync Activity: {ex.Message}");
            }
            finally
            {
                // Rearms in finally so a failed cycle still schedules the next tick.
                _timer?.Change(_interval, -1);
            }
        }
    }
}
