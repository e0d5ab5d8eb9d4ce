// Does Unity's part: loads the scene named on the command line, then reads commands (README) from
// standard input; the end of input quits as Unity does.
if (args.Length == 0)
{
    Console.WriteLine("usage: dotnet run --project example -- wheelchair|tennis < commands");
    return;
}
Host.Load(args[0]);
for (string line; (line = Console.ReadLine()) != null;)
    if (line.Trim() != "") Host.Run(line.Trim());
Host.Quit();
