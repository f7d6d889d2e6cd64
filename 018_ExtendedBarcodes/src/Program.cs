/*
 * Reads an optional image path and numeric settings from the command line, passes them to
 * TalvaZa.Recognizer.Decode and prints what it returns.
 */
using System;

namespace ExtendedBarcodes
{
    class Program
    {
        static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : "";
            // Missing arguments default to 0, and int.Parse throws on non-numeric text.
            int recognitionTimeOut = args.Length > 1 ? int.Parse(args[1]) : 0;
            int startX = args.Length > 2 ? int.Parse(args[2]) : 0;
            int distanceX = args.Length > 3 ? int.Parse(args[3]) : 0;
            int distanceY = args.Length > 4 ? int.Parse(args[4]) : 0;
            int widthInPixels = args.Length > 5 ? int.Parse(args[5]) : 0;
            int heightInPixels = args.Length > 6 ? int.Parse(args[6]) : 0;

            // The arguments reach Decode in a different order from the command line: timeout and
            // startX come after the size values.
            Console.WriteLine(TalvaZa.Recognizer.Decode(0, path, distanceX, distanceY, widthInPixels, heightInPixels, recognitionTimeOut, startX, true));
        }
    }
}
