// The example: starts the game at MainMenu and plays the commands typed on standard input, one a
// line, until the input ends (see README).
using System;
using System.Text;

Console.OutputEncoding = Encoding.UTF8;
Host.Start(Environment.GetEnvironmentVariable("TRIBLOX_PREFS") ?? "playerprefs.txt");
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.Write(Host.Run(line));
}
