/*
 * Runs one binding example when the first argument names it; otherwise starts the host and replays
 * stdin lines until quit or end.
 */
using System;
using Example;

if (args.Length > 0 && args[0] == "zbar")
    return LibraryExamples.Zbar(args[1]);
if (args.Length > 0 && args[0] == "viewfinder")
    return LibraryExamples.ViewFinder();

var host = Host.Start(args);
host.Print(Console.Out);
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine($"> {line}");
    host.Do(line);
    host.Print(Console.Out);
    if (line == "quit")
        break;
}
return 0;
