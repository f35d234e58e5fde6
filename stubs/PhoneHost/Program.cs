// The phone host's console: starts the app against the API (--api URL, else LORREDEX_API_URL) with its
// data in --data DIR, prints the screen, then does one command a line from standard input.
using System;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string api = Environment.GetEnvironmentVariable("LORREDEX_API_URL");
            string data = null;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--api")
                    api = args[++i];
                else if (args[i] == "--data")
                    data = args[++i];
            }
            if (string.IsNullOrEmpty(api))
            {
                Console.Error.WriteLine("usage: PhoneHost --api URL [--data DIR]   (or set LORREDEX_API_URL)");
                return 2;
            }

            using var phone = Phone.Start(api, data);
            Console.Write(phone.StartText);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                Console.Write(phone.Run(line));
            }
            return 0;
        }
    }
}
