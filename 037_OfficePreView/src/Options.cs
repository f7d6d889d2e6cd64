/*
 * Command-line options; the required -i/--input value is used as the pipe name.
 */
using CommandLine;

namespace OfficePreView
{
    internal class Options
    {
        [Option('i', "input", Required = true, HelpText = "Intput File Name")]
        public string Input { get; set; }
    }
}
