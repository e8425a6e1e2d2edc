/*
 * Runs one update check from the command line. The first argument is the current version and the
 * second is the update source. When a newer release is found, it prints the download address and
 * the release text.
 */
using System;
using SoftwareUpdate;
namespace CheckUpdate
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: CheckUpdate <current version> <update file path or URL>");
                // Exit code 2 marks bad usage, while 0 covers both check outcomes.
                return 2;
            }

            Update update = new Update(args[0], args[1]);
            if (!update.UpdateCheck())
            {
                Console.WriteLine("no update");
                return 0;
            }

            Console.WriteLine("newer version found, download: " + update.UpdateLastDownLoadUrl);
            Console.WriteLine();
            Console.Write(update.UpdateAllContent);
            return 0;
        }
    }
}
