/*
 * Declares the command-line switches that CommandLine parses into these properties. Only the
 * process name is required, and every other switch falls back to the listed default when it is
 * omitted.
 */
using CommandLine;

namespace PrintWindow
{
    public class CmdOptions
    {
        [Option('n', "name", Required=true, HelpText = "Process name")]
        public string ProcessName { get; set; }

        /// <summary>
        /// -1 is the marker for no id, which PrintHelper keeps as its own starting value.
        /// </summary>
        [Option('i', "id", Required = false, Default = -1, HelpText = "Process ID number")]
        public int ProcessIDNum { get; set; }

        [Option('p', "printer", Required = false, Default = "Default", HelpText = "Printer name")]
        public string PrinterName {get; set;}

        [Option('t', "title", Required = false, Default = "Screenshot", HelpText = "The title for logbook print")]
        public string PrintTitle { get; set; }

        /// <summary>
        /// The default "UserName" is a marker that SetAuthor replaces with the current login name.
        /// </summary>
        [Option('a', "author", Required = false, Default = "UserName", HelpText = "Author for logbook print")]
        public string PrintAuthor { get; set; }
    }
}
