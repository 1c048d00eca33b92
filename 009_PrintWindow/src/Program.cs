/*
 * Parses the command line into static fields, then passes them to a PrintHelper and prints. If the
 * helper recorded errors, it lists them and waits for Enter instead.
 */
using System;
using System.Collections.Generic;
using CommandLine;

namespace PrintWindow
{
    class Program
    {
        static string psName;
        static int psId;
        static string printer;
        static string title;
        static string userName;

        static bool parseErr = false;

        static void Main(string[] args)
        {
            PrintHelper p = new PrintHelper();
            // The parse callbacks run inside ParseArguments, so the static fields are filled, or
            // parseErr is set, before the check below.
            Parser.Default.ParseArguments<CmdOptions>(args)
               .WithParsed<CmdOptions>(opts => RunOptionsAndReturnExitCode(opts))
               .WithNotParsed<CmdOptions>((errs) => HandleParseError(errs));

            if (!parseErr)
            {
                // The id must be set before SetProcess, which reads it to choose among processes
                // that share the name.
                p.SetProcessID(psId);
                p.SetProcess(psName);
                p.SetLogbook(printer);
                p.SetTitle(title);
                p.SetAuthor(userName);
                if (!p.GetError())
                {
                    p.DoPrint();
                    Console.WriteLine("print completed");
                }
                else
                {
                    Console.WriteLine("ERROR:");
                    p.PrintErrorText();
                    Console.WriteLine("\nPress enter to exit!");
                    Console.ReadLine();
                }
            }

        }

        static void RunOptionsAndReturnExitCode(CmdOptions opts)
        {
            psName = opts.ProcessName;
            psId = opts.ProcessIDNum;
            printer = opts.PrinterName;
            title = opts.PrintTitle;
            userName = opts.PrintAuthor;
        }

        static void HandleParseError(IEnumerable<Error> errs)
        {
            parseErr = true;
        }
    }
}
