// Stand-in for the phone platform's start: creates the app and shows it, taking a user's touches as
// lines of input (see Host.Do) until the input closes.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace PhoneHost
{
    static class Program
    {
        static void Main()
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            using (var host = new Host(Console.Out))
            {
                host.Start(() => new Elysium.App());
                Console.WriteLine(host.Screen());
                while (!lines.IsCompleted)
                {
                    if (lines.TryTake(out var line))
                    {
                        if (line.Trim().Length > 0)
                            host.Do(line);
                    }
                    else
                        host.Pump(TimeSpan.FromMilliseconds(50));
                }
            }
        }
    }
}
