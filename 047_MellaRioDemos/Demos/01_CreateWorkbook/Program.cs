// Demo: writes a small sheet of three products and prices as Sample.csv in its own folder.
using System;
using System.IO;

class Program
{
    static void Main()
    {
        string[] rows = { "Product,Price", "Pencil,0.50", "Notebook,2.25", "Ruler,1.10" };
        File.WriteAllLines("Sample.csv", rows);
        Console.WriteLine("Sample.csv written with {0} rows.", rows.Length - 1);
    }
}
