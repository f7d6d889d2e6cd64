/*
 * Parses the required input option and connects to the named pipe that option names. It then
 * registers one license stream with three libraries and serves preview requests until the loop
 * throws, at which point it logs an exit line. Exit codes are -1 for a parse failure, -10086 if
 * the startup log call throws, and 0 otherwise.
 */
using CommandLine;
using CommandLine.Text;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace OfficePreView
{
    internal class Program
    {
        static int Main(string[] args)
        {
            // On platforms other than macOS, when arguments were given and input comes from a
            // console, up to 1000 pending input lines are read and discarded.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                if (args.Length > 0 && !Console.IsInputRedirected)
                {
                    for (int i = 0; i < 1000 && Console.KeyAvailable; i++)
                    {
                        Console.ReadLine();
                    }
                }
               
            }
            
            Options opts = new Options();
            var bInit = false;
            var ret = 0;
            //检查OS版本 。。web7以下都不支持 压死都不维护了 
            try
            {
                // LogPrint drops JX_DEBUG, so this only evaluates DateTime.UtcNow.ToString(); if
                // that throws, Main returns -10086.
                JxLog.LogPrint(JxLog.LogType.JX_DEBUG, DateTime.UtcNow.ToString());
            }
            catch(Exception) 
            { 
                JxLog.LogPrint(JxLog.LogType.JX_FAIL, "win7 without kb2731771");
                return -10086;
            }
            // bInit is set only in the success callback, so a parse failure leaves it false and
            // Main returns -1.
            Parser.Default.ParseArguments<Options>(args)
                .WithParsed(o =>
                {
                    opts = o;
                    bInit = true;
                })
                .WithNotParsed(errors =>
                    {
                        JxLog.LogPrint(JxLog.LogType.JX_FAIL, "Failed to parse command line arguments.");
                    }
                );
            if (!bInit)
                return -1;
            PreviewManager preview = new PreviewManager();
            // This runs outside the try block, so a connect timeout leaves Main with the
            // exception.
            preview.PipeConnectionWait(opts.Input);

            try
            {
                // The same stream instance is passed to all three SetLicense calls.
                var st0 = new MemoryStream(Convert.FromBase64String("YOUR+SPIRE+LICENSE+HERE="));
                Spire.Presentation.License.LicenseProvider.SetLicense(st0);
                MellaRio.License.LicenseProvider.SetLicense(st0);
                WelriTec.License.LicenseProvider.SetLicense(st0);
                preview.RunPreviewEvent();
            }
            catch(Exception ex)
            {
                // Any exception from the request loop lands here, including a closed pipe; ret is
                // still 0, so the process exits with 0.
                JxLog.LogPrint(JxLog.LogType.JX_LOG, "Exit Office PreView");
            }
            

            return ret;
        }
    }
}
