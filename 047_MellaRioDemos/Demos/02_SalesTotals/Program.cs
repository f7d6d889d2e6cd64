// Demo: sums the quarterly sales of two regions and writes the sheet with a total row as Totals.csv.
using System;
using System.IO;
using System.Linq;

class Program
{
    static void Main()
    {
        int[] north = { 120, 135, 150, 160 };
        int[] south = { 90, 110, 95, 130 };
        var lines = Enumerable.Range(0, 4).Select(q => string.Format("Q{0},{1},{2}", q + 1, north[q], south[q])).ToList();
        lines.Insert(0, "Quarter,North,South");
        lines.Add(string.Format("Total,{0},{1}", north.Sum(), south.Sum()));
        File.WriteAllLines("Totals.csv", lines);
        Console.WriteLine("Totals.csv written: North {0}, South {1}.", north.Sum(), south.Sum());
    }
}
