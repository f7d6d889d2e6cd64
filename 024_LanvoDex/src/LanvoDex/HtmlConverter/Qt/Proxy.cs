/*
 * Loads the native HTMLConverter.dll from the plugin directory and runs every conversion on a
 * single background worker thread. The static constructor builds one Proxy and one
 * ConversionService and starts the thread. The worker loads the library, signals initEvent, then
 * loops: it waits for a request, converts it and signals back. The static Convert methods take a
 * lock on the service, write the request into its shared fields, wake the worker and block until
 * the result is stored. HasProvider blocks until loading has finished, so the plugin check in
 * HtmlConverter.init waits for the worker.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using System.Reflection;

namespace LanvoDex.HtmlConverter.Qt
{
    internal class Proxy
    {
        /// <summary>
        /// Runs on first use of Proxy and reads HtmlConverter.PluginPath only at that moment, so
        /// changing PluginPath afterwards does not change which directory is loaded.
        /// </summary>
        static Proxy()
        {
            Proxy pp = new Proxy(HtmlConverter.PluginPath);
            service = new ConversionService(pp);
            serviceThread = new Thread(() =>
            {
                service.Start();
            });
            // A background thread does not keep the process alive, and the worker loop has no
            // other exit while servicing stays true.
            serviceThread.IsBackground = true;
            serviceThread.Start();
        }

        const string DllFileName = "HTMLConverter.dll";

        /// <summary>
        /// Native module handle: zero until Init loads the library and again after Dispose frees
        /// it.
        /// </summary>
        IntPtr hLib = IntPtr.Zero;
        /// <summary>
        /// Keeping the callback delegate in a field keeps it reachable for as long as native code
        /// may call it through the function pointer.
        /// </summary>
        LogInfoDelegate pLogInfoMethod;
        ConvertToHTMLDelegate ConvertToHTMLMethod;
        string dllPath;

        private Proxy(string dllPath)
        {
            this.dllPath = dllPath;
        }

        /// <summary>
        /// Runs on the worker thread through Init0, which catches anything thrown here. It checks
        /// that the file exists, points the DLL search path at the plugin directory, loads the
        /// library by bare name and resolves the exports.
        /// </summary>
        private void Init()
        {
            DebugLog.Print("Loading dll with name: {0}", dllPath);
            string sDllFile = Path.Combine(dllPath, DllFileName);

            if (!File.Exists(sDllFile))
            {
                DebugLog.Print("DLL File is not exist: {0}", sDllFile);
                throw new Exception(String.Format("DLL File is not exist: {0}", sDllFile));
            }

            DebugLog.Print("DLL file found: {0}", sDllFile);

            // With the plugin directory on the search path, both the bare-name LoadLibrary below
            // and the library's own dependencies can be found there. The return value is only
            // logged.
            bool ret = SetDllDirectory(dllPath);
            DebugLog.Print("SetDllDirectory: {0} -- {1}", dllPath , ret);

            hLib = LoadLibrary(DllFileName);
            if (hLib == IntPtr.Zero)
            {
                int err = GetLastError();
                DebugLog.Print("Error Code: {0}", err);
                // The exception carries no message; the Win32 error code appears only in the log
                // above.
                throw new Exception();
            }

            DebugLog.Print("Loaded Library {0}", hLib);

            DebugLog.Print("Check check ResourcePath");
            CheckConverterDelegate checkConverterMethod = (CheckConverterDelegate)this.GetMethod<CheckConverterDelegate>();
            // If CheckConverter returns false, ConvertToHTMLMethod stays null, yet Init still
            // completes and Init0 still sets hasProvider to true.
            if (checkConverterMethod())
            {
                DebugLog.Print("");
                ConvertToHTMLMethod = (ConvertToHTMLDelegate)this.GetMethod<ConvertToHTMLDelegate>();

                DebugLog.Print("");
            }

            pLogInfoMethod = new LogInfoDelegate(DebugLog.CLogInfo);

        }

        /// <summary>
        /// Resetting the handle to zero makes a second call do nothing.
        /// </summary>
        private void Dispose()
        {
            if (hLib != IntPtr.Zero)
            {
                FreeLibrary(hLib);
                hLib = IntPtr.Zero;

                DebugLog.Print("Free Library");
            }
        }

        /// <summary>
        /// Blocks until the worker's Init0 has ended, whether it succeeded or failed. Because
        /// initEvent is manual-reset, later calls return at once.
        /// </summary>
        internal static bool HasProvider()
        {
            service.Init();
            return service.HasProvider();
        }

        /// <summary>
        /// Derives the export name from the delegate type name by removing the 8-character
        /// "Delegate" suffix, for example ConvertToHTMLDelegate becomes ConvertToHTML and
        /// CheckConverterDelegate becomes CheckConverter.
        /// </summary>
        private Delegate GetMethod<T>()
        {
            Type type = typeof(T);
            string functionName = type.Name;

            if (functionName.EndsWith("Delegate"))
            {
                functionName = functionName.Substring(0, functionName.Length - 8);
            }

            IntPtr pFunction = GetProcAddress(hLib, functionName);
            return Marshal.GetDelegateForFunctionPointer(pFunction, type);
        }

        [DllImport("kernel32.dll")]
        private static extern bool SetDllDirectory(string path);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string path);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr lib, string funcName);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr lib);

        [DllImport("kernel32.dll")]
        private static extern int GetLastError();

        /// <summary>
        /// The exports use the Cdecl convention, while the logging callback handed to native code
        /// uses StdCall.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool CheckConverterDelegate();

        /// <summary>
        /// Strings are passed as UTF-16 pointers, and the options go in by reference. The native
        /// side fills result, and htmlType is 0 for a URL and 1 for HTML source.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ConvertToHTMLDelegate(
            [In, MarshalAs(UnmanagedType.LPWStr)] string url,
            [In, MarshalAs(UnmanagedType.LPWStr)] string fileName,
            [In, MarshalAs(UnmanagedType.LPWStr)] string libPath,
            [In, MarshalAs(UnmanagedType.Struct)] ref HTML2PDFOption option,
            [Out, In, MarshalAs(UnmanagedType.Struct)] ref PdfLayoutHTMLResult result,
            [In, MarshalAs(UnmanagedType.I4)] int htmlType,
            [In, MarshalAs(UnmanagedType.FunctionPtr)] LogInfoDelegate logger
            );

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void LogInfoDelegate(
            [In, MarshalAs(UnmanagedType.LPWStr)] string strParam
            );

        /// <summary>
        /// The lock lets only one caller at a time write the service's shared request fields. It
        /// keeps that caller waiting until its own result comes back, so concurrent calls cannot
        /// overwrite each other's request.
        /// </summary>
        internal static PdfLayoutHTMLResult Convert(string url, string fileName, HTML2PDFOption option, LoadHtmlType urlHtml)
        {
            lock (service)
            {
                return service.Convert(url, fileName, option, urlHtml);
            }
        }

        internal static PdfLayoutHTMLResult Convert(string url, Stream stream, HTML2PDFOption option, LoadHtmlType urlHtml)
        {
            lock (service)
            {
                return service.Convert(url, stream, option, urlHtml);
            }
        }

        static ConversionService service;
        static Thread serviceThread;
        
        /// <summary>
        /// Hands requests between caller threads and the worker through three events and a set of
        /// shared fields.
        /// </summary>
        private class ConversionService : IDisposable
        {
            public ConversionService(Proxy convertor)
            {
                this.convertor = convertor;
            }
            
            /// <summary>
            /// The worker thread's body. Each pass waits for one taskEvent, converts the fields the
            /// caller wrote, stores m_result and then releases the waiting caller.
            /// </summary>
            public void Start()
            {
                Init0();
                initEvent.Set();

                while(servicing)
                {
                    taskEvent.WaitOne();
                    m_result = Convert0(m_url, m_fileName, m_stream, m_option);
                    conversionEvent.Set();
                }
            }

            string dllPath;
            
            /// <summary>
            /// hasProvider becomes true only if convertor.Init completes. Any exception is logged
            /// and leaves it false, and Start sets initEvent in both cases.
            /// </summary>
            private void Init0()
            {
                try
                {
                    convertor.Init();
                    hasProvider = true;
                    
                    servicing = true;
                }
                catch(Exception e)
                {
                    DebugLog.Print("Creating Proxy error");
                    DebugLog.Indent();
                    DebugLog.WriteLine(e);
                    DebugLog.Unindent();
                    hasProvider = false;
                }
            }

            public void Init()
            {
                initEvent.WaitOne();
            }

            /// <summary>
            /// initEvent is manual-reset, so it stays signalled for every later Init. The other two
            /// are auto-reset, so each Set releases exactly one wait and pairs one request with one
            /// result.
            /// </summary>
            EventWaitHandle initEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
            EventWaitHandle taskEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
            EventWaitHandle conversionEvent = new EventWaitHandle(false, EventResetMode.AutoReset);

            bool servicing = true;

            string m_url;
            string m_fileName;
            Stream m_stream;
            HTML2PDFOption m_option;
            PdfLayoutHTMLResult m_result;
            bool hasProvider;

            Proxy convertor;

            LoadHtmlType m_urlHtml;

            /// <summary>
            /// Clears m_stream so that Convert0 writes straight to the file path. It must be called
            /// under the lock taken by Proxy.Convert.
            /// </summary>
            public PdfLayoutHTMLResult Convert(string url, string fileName, HTML2PDFOption option, LoadHtmlType urlHtml)
            {
                m_url = url;
                m_fileName = fileName;
                m_stream = null;
                m_option = option;
                m_urlHtml = urlHtml;
                taskEvent.Set();
                conversionEvent.WaitOne();
                return m_result;
            }

            /// <summary>
            /// Clearing m_fileName sends Convert0 to the temporary-file branch, which copies the
            /// PDF into the stream.
            /// </summary>
            public PdfLayoutHTMLResult Convert(string url, Stream stream, HTML2PDFOption option, LoadHtmlType urlHtml)
            {
                m_url = url;
                m_fileName = null;
                m_stream = stream;
                m_option = option;
                m_urlHtml = urlHtml;
                taskEvent.Set();
                conversionEvent.WaitOne();
                return m_result;
            }

            private PdfLayoutHTMLResult Convert0(string url, string fileName, Stream stream, HTML2PDFOption option)
            {
                if (!hasProvider)
                    throw new InvalidOperationException("There is no PDF layout plugins!");

                // A zero view width is treated as unset and defaults to the printable width. For
                // example, a page width of 612 with left and right margins of 90 gives 432.
                if (option.InitViewSize.Width == 0F)
                {
                    option.InitViewSize.Width = option.PageSize.Width - option.PageMargins.Left - option.PageMargins.Right;
                }

                // For a one-page layout trimmed in width, the computed view width is overridden
                // with 1.
                if (option.Layout == PdfLayoutType.OnePage)
                {
                    if (option.TrimPage == Clip.Width || option.TrimPage == Clip.Both)
                    {
                        option.InitViewSize.Width = 1;
                    }
                }

                PdfLayoutHTMLResult result = new PdfLayoutHTMLResult();
                int htmlType = 0;

                // The load type comes from the m_urlHtml field, not from a parameter. A value
                // other than URL or SourceCode leaves htmlType at 0.
                LoadHtmlType app = m_urlHtml;

                switch (app)
                {
                    case LoadHtmlType.URL:
                        htmlType = 0;
                        break;
                    case LoadHtmlType.SourceCode:
                        htmlType = 1;
                        break;
                }

                byte[] data = null;
                Assembly assembly = null;
                int length = 0;
                if (fileName != null && fileName != "" && !Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    assembly = Assembly.GetExecutingAssembly();
                    string path1 = System.IO.Path.GetDirectoryName(assembly.CodeBase) + "\\" + fileName;
                    fileName = path1.Substring(6, path1.Length - 6);
                    convertor.ConvertToHTMLMethod(url, fileName, convertor.dllPath, ref option, ref result, htmlType, convertor.pLogInfoMethod);
                }
                else if (stream == null || (fileName != null && fileName != ""))
                {
                    // Reached when the file name's directory exists, or when there is no stream;
                    // the file name is passed on unchanged.
                    convertor.ConvertToHTMLMethod(url, fileName, convertor.dllPath, ref option, ref result, htmlType, convertor.pLogInfoMethod);
                }
                else
                {
                    // With a stream and no file name, the PDF is rendered to a uniquely named
                    // temporary file in the assembly directory, copied into the stream and then
                    // deleted.
                    Guid guid = Guid.NewGuid();
                    fileName = $"{guid}_HTML2PDF.pdf";
                    assembly = Assembly.GetExecutingAssembly();
                    string path1 = System.IO.Path.GetDirectoryName(assembly.CodeBase) + "\\" + fileName;
                    fileName = path1.Substring(6, path1.Length - 6);
                    convertor.ConvertToHTMLMethod(url, fileName, convertor.dllPath, ref option, ref result, htmlType, convertor.pLogInfoMethod);
                    using (FileStream fswrite = new FileStream(@fileName, FileMode.Open, FileAccess.Read)) //创造文件流
                    {
                        using (StreamReader reader = new StreamReader(fswrite))
                        {
                            // Copies the whole file into the stream after seeking it to position
                            // 0, so the stream must support seeking and writing.
                            length = (int)reader.BaseStream.Length;          //获取 fswrite 读取的长度
                            data = new byte[length];                         //创建每次读取一次数据长度的byte数组
                            reader.BaseStream.Read(data, 0, length);
                            stream.Seek(0, SeekOrigin.Begin);
                            stream.Write(data, 0, length);
                            data = null;
                        }
                    }
                    // The temporary file is deleted only after the using blocks have closed it.
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }

                return result;
            }

            bool disposed = false;

            /// <summary>
            /// Does not wait for initialisation; callers go through Proxy.HasProvider, which waits
            /// first.
            /// </summary>
            public bool HasProvider()
            {
                return hasProvider;
            }

            /// <summary>
            /// Clears servicing, closes the three events while ignoring any errors and frees the
            /// native library. The disposed flag makes repeated calls do nothing.
            /// </summary>
            public void Dispose()
            {
                if (disposed)
                    return;

                servicing = false;

                try
                {
                    initEvent.Close();
                }
                catch { }
                try
                {
                    taskEvent.Close();
                }
                catch { }

                try
                {
                    conversionEvent.Close();
                }
                catch { }

                try
                {
                    convertor.Dispose();
                }
                catch { }
                disposed = true;
            }
        }

    }
}
