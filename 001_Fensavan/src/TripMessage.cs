using System;

namespace Fensavan
{
    /// <summary>A threshold violation in the trip log: its text, when it began and when it ended.</summary>
    public class TripMessage
    {
        private readonly string message;
        private readonly DateTime time = DateTime.Now;
        private DateTime timeCleared;
        private bool active = true;

        public TripMessage(string message)
        {
            this.message = message ?? "";
        }

        public void SetInactive()
        {
            if (!active) return;
            active = false;
            timeCleared = DateTime.Now;
        }

        public bool IsActive() { return active; }

        public override string ToString()
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + (active ? "" : " (cleared " + timeCleared.ToString("HH:mm:ss") + ")");
        }
    }
}
