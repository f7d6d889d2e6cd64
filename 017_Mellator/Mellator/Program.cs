using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        Mellator.Mail.MailProcessor.ProcessCommandLine(args, new DirectoryInfo(Environment.CurrentDirectory), Console.WriteLine, Console.WriteLine, false, true);
    }
}
