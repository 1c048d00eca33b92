/*
 * Pairs a command string with a Unix timestamp, set once in the constructor, and renders both as
 * one readable line.
 */
namespace FensavanTransport
{
    public class Command
    {
        private double time;
        private string command;

        public Command(string command, double time)
        {
            this.command = command;
            this.time = time;
        }

        public double GetTime()
        {
            return time;
        }

        public string GetCommand()
        {
            return command;
        }

        public override string ToString()
        {
            // Prints the converted time down to milliseconds, then " : " and the command.
            return "" + FensavanLink.ConvertFromUnixTimestamp(time).ToString("dd.MM.yyyy HH:mm:ss.fff") + " : " + command;
        }
    }
}
