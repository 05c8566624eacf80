// Stands in for the phone (no phone head is here): runs the app in the console, one command a line.
using System;
using PhoneStandIn;

// Piped input is echoed so that a transcript shows what was typed.
Func<string> readLine = () =>
{
    string line = Console.ReadLine();
    if (line != null && Console.IsInputRedirected)
        Console.WriteLine("> " + line);
    return line;
};

var phone = new Phone(readLine, Console.WriteLine);
phone.Start();
string command;
while ((command = readLine()) != null && command.Trim() != "quit")
    phone.Do(command);
