using System;
using System.Globalization;
using UnityEngine;

// The start: the game on the Unity stand-in, one touch command a line on standard input.
//   wait S | tap NAME | type TEXT | drag X Y | release | scroll V | key escape | show | quit
Host.Start();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2);
    string rest = words.Length > 1 ? words[1] : "";
    switch (words[0])
    {
        case "wait":
            Host.Wait(Number(rest));
            break;
        case "tap":
            if (!Host.Tap(rest))
            {
                Console.WriteLine("no button to tap: " + rest);
            }
            break;
        case "type":
            if (!Host.Type(rest))
            {
                Console.WriteLine("no name field");
            }
            break;
        case "drag":
            string[] xy = rest.Split(' ');
            Host.Drag(Number(xy[0]), Number(xy[1]));
            break;
        case "release":
            Host.Release();
            break;
        case "scroll":
            if (!Host.Scroll(Number(rest)))
            {
                Console.WriteLine("no skin list");
            }
            break;
        case "key" when rest == "escape":
            Engine.Press(KeyCode.Escape);
            break;
        case "show":
            Console.Write(Host.Show());
            break;
        case "quit":
            return;
        case "":
            break;
        default:
            Console.WriteLine("unknown command: " + line);
            break;
    }
}

static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
