/*
 * Converts a print file named on the command line into a PDF next to it, and reports most failures
 * only through the process exit code. Main checks the argument and reads the file's first four
 * bytes through getPrinterFileType, then picks one of three paths. The type tagged ZIP goes
 * through xpsConvert, which runs an external converter to make an .xps file, then loads it and
 * saves it with PdfDocument. The type tagged PDF is only renamed to a .pdf extension. Anything
 * else goes to psConvert, which calls a native conversion function from a DLL loaded at run time,
 * or relaunches a 32-bit helper when running as a 64-bit process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex;

namespace pdfCreator
{
    class Program
    {
        /// <summary>
        /// Signature of the exported conversion function: StdCall convention, one ANSI
        /// null-terminated command string, and an int result that psConvert passes on as the exit
        /// code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int funcVeryPDF_PSToPDF([MarshalAs(UnmanagedType.LPStr)] string lpCommand);

        /// <summary>
        /// Runs an executable hidden and without the shell, waits for it, and returns its standard
        /// output. With checkResult true, a nonzero exit code throws an exception carrying stderr
        /// and stdout. A failure to start is rethrown with the full command line in the message.
        /// </summary>
        static string RunExternalExe(string filename, string arguments = null, bool checkResult = true)
        {
            Process proc = new Process();
            proc.StartInfo.FileName = filename;
            if (!String.IsNullOrEmpty(arguments))
            {
                proc.StartInfo.Arguments = arguments;
            }

            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardError = true;
            proc.StartInfo.RedirectStandardOutput = true;

            StringBuilder stdOutput = new StringBuilder();
            // Output lines are appended with no separators, so the returned text runs them
            // together; the null sent at end of stream adds nothing.
            proc.OutputDataReceived += (sender, args) => stdOutput.Append(args.Data);

            string stdError = null;
            try
            {
                proc.Start();
                // Stdout is read asynchronously while stderr is read to its end on this thread, so
                // neither pipe can fill up and stall the child while the other is being drained.
                proc.BeginOutputReadLine();
                stdError = proc.StandardError.ReadToEnd();
                proc.WaitForExit();
            }
            catch (Exception e)
            {
                throw new Exception("OS error while executing '" + filename + (string.IsNullOrEmpty(arguments)? string.Empty: " " + arguments) + "': " + e.Message, e);
            }

            // With checkResult false the exit code is ignored and stdout is returned even when the
            // child failed.
            if ( checkResult == false || proc.ExitCode == 0)
            {
                return stdOutput.ToString();
            }
            else
            {
                StringBuilder finalException = new StringBuilder();
                if (!String.IsNullOrEmpty(stdError))
                {
                    finalException.AppendLine(stdError);
                }
                if (stdOutput.Length > 0)
                {
                    finalException.AppendLine("Std output:");
                    finalException.AppendLine(stdOutput.ToString());
                }

                throw new Exception("'" + filename + (string.IsNullOrEmpty(arguments) ? string.Empty : " " + arguments) + "' finished with exit code = " + proc.ExitCode + ": " + finalException.ToString());
            }
        }
        /// <summary>
        /// Converts a PostScript file and ends every path in Environment.Exit. Exit codes are 18
        /// for a missing helper exe, 19 for a missing DLL, 20 when the DLL fails to load, and 4
        /// when the export is not found. Otherwise the exit code is the native function's result or
        /// the helper's exit code.
        /// </summary>
        static void psConvert(string filename)
        {
            // Exit code used when the export lookup finds nothing and the native function is never
            // called.
            int result = 4;

            Process proc = Process.GetCurrentProcess();
            string converterFilename;
            // IntPtr.Size is 8 only in a 64-bit process. That case does not load the DLL itself;
            // it passes the work to the 32-bit helper exe, quoting the path so a name with spaces
            // stays one argument.
            if (IntPtr.Size == 8)
            {
                // The program's own folder: under Mono the process's main module is the runtime, not this exe.
                converterFilename = Path.GetDirectoryName(typeof(Program).Assembly.Location) + Path.DirectorySeparatorChar + "pdfCreator32.exe";
                if (File.Exists(converterFilename) == false)
                {
                    Environment.Exit(18);
                }
                // The child's exit code is passed on as this process's exit code.
                Environment.Exit(RunAndGetExitCode(converterFilename, "\""+filename+"\""));
                return ;
            }
            else
            {
                string multiThreadsCode = "<PS2PDF_LICENSE_CODE>";
                // The program's own folder: under Mono the process's main module is the runtime, not this exe.
                string dllFilename = Path.GetDirectoryName(typeof(Program).Assembly.Location) + Path.DirectorySeparatorChar + "ps2pdfsdk.dll";
                if (File.Exists(dllFilename) == false)
                {
                    Environment.Exit(19);
                }

                // LoadLibrary and GetProcAddress come from kernel32, so this branch depends on
                // Windows.
                IntPtr dll = NativeMethods.LoadLibrary(dllFilename);
                try
                {
                    if (dll == IntPtr.Zero)
                    {
                        Environment.Exit(20);
                    }
                    IntPtr dllAddress = NativeMethods.GetProcAddress(dll, "VeryPDF_PSToPDF");
                    if (dllAddress != IntPtr.Zero)
                    {
                        funcVeryPDF_PSToPDF dll1ZalviTra = (funcVeryPDF_PSToPDF)Marshal.GetDelegateForFunctionPointer(dllAddress, typeof(funcVeryPDF_PSToPDF));
                        // The command string takes the form of a ps2pdf call: the code after -$
                        // comes first, then the quoted input path, and no output path is given.
                        String commandLine = String.Format("ps2pdf -$ \"{0}\" \"{1}\" ", multiThreadsCode, filename);

                        result = dll1ZalviTra(commandLine);
                    }
                    Environment.Exit(result);
                }
                finally
                {
                    NativeMethods.FreeLibrary(dll);
                }
            }
        }

        /// <summary>
        /// Starts the process without a window and waits with no timeout; output is not redirected,
        /// so it goes to this process's console.
        /// </summary>
        private static int RunAndGetExitCode(string filename, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(filename, arguments);
            info.CreateNoWindow = true;
            info.UseShellExecute = false;
            using (Process child = Process.Start(info))
            {
                child.WaitForExit();
                return child.ExitCode;
            }
        }

        /// <summary>
        /// A two-step conversion. The external converter writes name.xps beside the input,
        /// PdfDocument loads it and saves name.pdf, and the intermediate XPS is deleted at the end.
        /// For example, input job.tmp yields job.xps and then job.pdf.
        /// </summary>
        static void xpsConvert(string filename)
        {
            String xpsFilename = Path.ChangeExtension(filename, "xps");
            string arguments = String.Format("/XPS /InputFile=\"{0}\" /OutputFile=\"{1}\"", filename, xpsFilename);

            Process proc = Process.GetCurrentProcess() ;
            // The program's own folder: under Mono the process's main module is the runtime, not this exe.
            string converterFilename = Path.GetDirectoryName(typeof(Program).Assembly.Location) + Path.DirectorySeparatorChar + "XpsConverter.exe";

            // RunExternalExe throws if the converter exits nonzero, so that failure ends the
            // process with an exception rather than an exit code.
            RunExternalExe(converterFilename, arguments);

            // The XPS file's existence is checked separately from the converter's exit code; exit
            // code 10 if it is missing.
            if (File.Exists(xpsFilename) == false)
            {
                Environment.Exit(10);
            }

            string pdfFilename = Path.ChangeExtension(filename, "pdf");
            bool success = false;

            PdfDocument pdfDocument = new PdfDocument();
            try
            {
                pdfDocument.LoadFromXPS(xpsFilename);
                success = true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Error loading XPS: " + e.Message);
                Environment.Exit(11);
            }

            // success becomes true only when loading did not throw; after a load failure,
            // Environment.Exit(11) has already ended the process.
            if (success)
            {
                try
                {
                    pdfDocument.SaveToFile(pdfFilename);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Save error: " + e.Message);
                    Environment.Exit(12);
                }
            }
            pdfDocument.Close();

            File.Delete(xpsFilename);
        }
        enum printerFileType
        {
            pftUnknown = 0,
            pftZIP = 1,
            pftPDF = 2
        };
        /// <summary>
        /// Classifies a file by its first four bytes, which BinaryReader reads as a little-endian
        /// UInt32 and which are compared with the two constants the code maps to ZIP and PDF. Files
        /// under four bytes, and any other value, count as unknown.
        /// </summary>
        static printerFileType getPrinterFileType(string fileName)
        {
            System.IO.FileStream fs;
            fs = System.IO.File.OpenRead(fileName);
            System.IO.BinaryReader sr = new System.IO.BinaryReader(fs);

            // A file shorter than four bytes is treated as an unknown type.
            if (fs.Length < 4)
            {
                fs.Close();
                return printerFileType.pftUnknown;
            }
            UInt32 readValue = sr.ReadUInt32();
            fs.Close();

            if (readValue == 0x04034b50)
            {
              return printerFileType.pftZIP ;
            }
            if ( readValue == 0x46445025 )
            {
              return printerFileType.pftPDF ;
            } 
            return printerFileType.pftUnknown;
        }

        /// <summary>
        /// Exit code 1 means no argument was given, and 2 means the named file does not exist.
        /// </summary>
        static void Main(string[] args)
		{
            if (args.Length < 1)
            {
                Environment.Exit(1);
            }
            if (File.Exists(args[0]) == false)
            {
                Environment.Exit(2);
            }

            string filename = args[0];
            printerFileType PDLType = getPrinterFileType(filename);
            switch (PDLType)
            {
                case printerFileType.pftZIP:
                    {
                        xpsConvert(filename);
                        break;
                    }
                case printerFileType.pftPDF:
                    {
                        // Input that is already PDF is only renamed: Path.ChangeExtension swaps
                        // the extension, so job.tmp becomes job.pdf.
                        String pdfFilename = Path.ChangeExtension(filename, "pdf");
                        File.Move(filename, pdfFilename);
                        break;
                    }
                default:
                    {
                        // if accidentaly input format is not PS, conversion will fail
                        psConvert(filename);
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Win32 entry points that psConvert uses to load the conversion DLL at run time and look up
    /// its export by name.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string dllToLoad);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);
    }
}
