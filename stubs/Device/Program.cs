// The phone stand-in (no phone runs here): starts Jalnorio's App, then reads one command a line
// from standard input and prints the screen after each. See Phone.cs for the commands.
using System;

var phone = new Jalnorio.Device.Phone();
phone.Start();
string line;
while (!phone.Quit && (line = Console.ReadLine()) != null)
{
    phone.Run(line);
}
