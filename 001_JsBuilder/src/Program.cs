/*
 * Validates the arguments, runs CxMsfProcessor on the survey file and returns 0 on success, or 1
 * for bad arguments or I/O and access failures.
 */
using System;
using System.IO;

namespace JsBuilder
{
    public static class Program
    {
        // JsBuilder <survey.msf> [local|web]: local (default) loads the runtime from <<i>>, web from [[:ExecUrl:]].
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine(args.Length == 0 ? "Usage: JsBuilder <survey.msf> [local|web]" : "File not found: " + args[0]);
                return 1;
            }
            try
            {
                // Anything but exactly "web" as the second argument, even "Web", selects local
                // mode.
                new CxMsfProcessor(args[0], args.Length < 2 || args[1] != "web", Console.WriteLine).run();
                return 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // Other exception types escape Main.
                Console.Error.WriteLine("Cannot process " + args[0] + ": " + e.Message);
                return 1;
            }
        }
    }
}
