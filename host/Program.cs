// The example host: it does the phone's part for a person at a terminal. It starts the platform
// stand-in, which creates the real App, then reads commands (from the keyboard or a pipe).
using System;
using loopChamp;
using loopChamp.Stubs;

var phone = Phone.Start(() => new App());
Console.WriteLine("loopChamp is running. Commands: tap NAME, show, show NAME, wait SECONDS, back, quit");

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    string argument = words.Length > 1 ? words[1].Trim() : null;
    switch (words[0])
    {
        case "tap" when argument != null:
            Console.WriteLine(phone.Tap(argument));
            break;
        case "show" when argument != null:
            Console.WriteLine(phone.Show(argument));
            break;
        case "show":
            foreach (var label in phone.Labels())
                Console.WriteLine(label.Key + ": " + label.Value.Replace("\r", "").Replace("\n", " / "));
            break;
        case "wait" when double.TryParse(argument, out double seconds):
            phone.Wait(seconds);
            break;
        case "back":
            phone.Back();
            break;
        case "quit":
            phone.Quit();
            return;
        default:
            Console.WriteLine("Commands: tap NAME, show, show NAME, wait SECONDS, back, quit");
            break;
    }
}
phone.Quit();
