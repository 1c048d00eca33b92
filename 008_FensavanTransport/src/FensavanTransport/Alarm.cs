using System;

namespace FensavanTransport
{
    /// <summary>
    /// Every field is set only in the constructor and has no setter, so an alarm never changes once
    /// built.
    /// </summary>
    public class Alarm
    {
        public enum State
        {
            unmonitored = 0x00000000, // Alarm is unmonitored
            stale = 0x00000001, // Alarm monitoring has not been able to connect
            synchronized = 0x00000002, // Alarm monitoring is working (but the alarm instance is not necessarily active)
            FENSAVAN_MP_DISABLED = 0x00000003 // Alarm monitoring is switched off by the client
        }

        /// <summary>
        /// Values rise with the name's seriousness, so severities compare numerically, e.g. warning
        /// (2) is below error (3).
        /// </summary>
        public enum Severity
        {
            none = 0x00000000,
            information = 0x00000001,
            warning = 0x00000002,
            error = 0x000000003,
            fatal = 0x000000004
        }

        private string key;
        private string message;
        private string longMessage;
        private double time;
        private double timeCleared;
        private bool isActive;
        private Severity severity;

        /// <summary>
        /// Time and timeCleared are both doubles passed by position, so swapping them still
        /// compiles; keep this order. Nothing here checks timeCleared against time or the active
        /// flag.
        /// </summary>
        public Alarm(string key, string message, string longMessage,
                double time, double timeCleared, Severity severity, bool active)
        {
            this.key = key;
            this.message = message;
            this.longMessage = longMessage;
            this.time = time;
            this.timeCleared = timeCleared;
            this.severity = severity;
            this.isActive = active;
        }

        /// <summary>
        /// Returns the name of the alarm
        /// <para>It is the object ID.CODE in case the alarm belongs to an device/paramter (e.g. any device-related error)</para>
        /// <para>Or it is just an code key defined in the server code (mainly seen from other properties)</para>
        /// </summary>
        public string GetMessage()
        {
            return message;
        }
        /// <summary>
        /// Returns the description of the alarm as defined in the manifest
        /// </summary>
        public string GetLongMessage()
        {
            return longMessage;
        }
        /// <summary>
        /// Returns the time stamp (Unix time) of Lanronia db when alarm fired
        /// </summary>
        public double GetTime()
        {
            return time;
        }
        /// <summary>
        /// Returns the time stamp (Unix time) of Lanronia db when alarm was cleared (UTC)
        /// </summary>
        public double GetTimeCleared()
        {
            return timeCleared;
        }
        /// <summary>
        /// Returns the severity of the alarm as defined in the manifest
        /// </summary>
        public Severity GetSeverity()
        {
            return severity;
        }
        /// <summary>
        /// Returns weather this alarm instance is active or not
        /// </summary>
        public Boolean IsActive()
        {
            return isActive;
        }
        /// <summary>
        /// Returns the code key used internally in the server;
        /// </summary>
        public string GetKey()
        {
            return key;
        }
    }
}
