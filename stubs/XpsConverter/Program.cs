// Plain stand-in for XpsConverter.exe: "/XPS /InputFile=in /OutputFile=out" writes the input package unchanged as the XPS output.
using System;
using System.IO;

namespace XpsConverter
{
    static class Program
    {
        static int Main(string[] args)
        {
            string input = null, output = null;
            foreach (var arg in args)
            {
                if (arg.StartsWith("/InputFile=", StringComparison.OrdinalIgnoreCase))
                {
                    input = arg.Substring("/InputFile=".Length).Trim('"');
                }
                else if (arg.StartsWith("/OutputFile=", StringComparison.OrdinalIgnoreCase))
                {
                    output = arg.Substring("/OutputFile=".Length).Trim('"');
                }
            }
            if (input == null || output == null || !File.Exists(input))
            {
                Console.Error.WriteLine("usage: XpsConverter /XPS /InputFile=<file> /OutputFile=<file.xps>");
                return 1;
            }
            if (Path.GetFullPath(input) != Path.GetFullPath(output))
            {
                File.Copy(input, output, true);
            }
            return 0;
        }
    }
}
