/*
 * Loads a native HTML-to-PDF library from the plugin folder and runs every conversion on one
 * dedicated background thread. The static constructor builds a Proxy for HtmlConverter.PluginPath,
 * wraps it in a ConversionService and starts that service's Start loop. The loop loads the
 * library, resolves its exports through GetMethod, then signals initEvent; HasProvider waits on
 * that event, so callers see the real load outcome. Convert serialises callers with a lock, passes
 * the request through shared fields, wakes the worker with taskEvent and waits on conversionEvent
 * for the result.
 */
namespace LanvoDex.HtmlConverter.Qt
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Threading;
	using System.Runtime.InteropServices;

	using LanvoDex;
    using LanvoDex.Actions;

	internal class Proxy
	{
		private const string DllFileName = "HTMLConverter.dll";


		/// <summary>
		/// Native exports use cdecl; each export name is the delegate name minus its Delegate
		/// suffix, as GetMethod derives it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate bool CheckConverterDelegate();

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate void ConvertToHTMLDelegate([In][MarshalAs(UnmanagedType.LPWStr)]string url,
			[In][MarshalAs(UnmanagedType.LPWStr)] string fileName,
            [In][MarshalAs(UnmanagedType.LPWStr)] string libPath,
            [In][MarshalAs(UnmanagedType.Struct)] ref HTML2PDFOption option,
            [In][Out][MarshalAs(UnmanagedType.Struct)] ref PdfLayoutHTMLResult result,
            [In][MarshalAs(UnmanagedType.I4)] int htmlType,
			[In][MarshalAs(UnmanagedType.FunctionPtr)] LogInfoDelegate logger);

		/// <summary>
		/// Callback the native side uses to log text, routed to DebugLog.CLogInfo.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate void LogInfoDelegate([In][MarshalAs(UnmanagedType.LPWStr)] string strParam);

		private static ConversionService service;
        private static Thread serviceThread;

		static Proxy()
		{
			Proxy pp = new Proxy(HtmlConverter.PluginPath);
			service = new ConversionService(pp);
			
            // As a static constructor this body runs once per AppDomain, so only one service
            // thread is started.
            if (serviceThread == null)
            {
                serviceThread = new Thread(new ThreadStart(service.Start));
                // Background so the service loop does not keep the process alive.
                serviceThread.IsBackground = true;
                serviceThread.Start();

            }
		}

        [DllImport("kernel32.dll", EntryPoint = "SetDllDirectory")]
        private static extern bool SetDllDirectory(string path);

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        private static extern IntPtr LoadLibrary(string path);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        private static extern IntPtr GetProcAddress(IntPtr lib, string funcName);

		[DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
		private static extern bool FreeLibrary(IntPtr lib);

		[DllImport("kernel32.dll", EntryPoint = "GetLastError")]
		private static extern int GetLastError();
		
		private string dllPath;
		private IntPtr hLib = IntPtr.Zero;
		/// <summary>
		/// Held in a field so the delegate handed to native code stays referenced and is not
		/// collected by the garbage collector.
		/// </summary>
		private LogInfoDelegate pLogInfoMethod;
		
		private ConvertToHTMLDelegate ConvertToHTMLMethod;

		private Proxy(string dllPath)
		{
			this.dllPath = dllPath;
		}

		/// <summary>
		/// Runs on the service thread. Throws when the file is missing or LoadLibrary fails, and
		/// ConversionService.Init0 turns either case into hasProvider being false.
		/// </summary>
		private void Init()
		{
            string fileName = System.IO.Path.Combine(dllPath, /*"HTMLConverter.dll"*/PdfNamedAction.b("HTMLConverter.dll",17));

			DebugLog.Print(/*library path:{0}*/PdfNamedAction.b("library path:{0}",17), dllPath);

			if (!System.IO.File.Exists(fileName))
			{
				DebugLog.Print(/*library file {0} is not exists*/PdfNamedAction.b("library file {0} is not exists",17), fileName);
				throw new Exception(string.Format(/*library file {0} is not exists*/PdfNamedAction.b("library file {0} is not exists",17), fileName));
			}

			DebugLog.Print(/*library file:{0}*/PdfNamedAction.b("library file:{0}",17), fileName);

			// Adds the plugin folder to the DLL search path so LoadLibrary can find the library by
			// bare name, along with any dependencies in the same folder.
			bool succ = SetDllDirectory(this.dllPath);
			DebugLog.Print(/*SetDllDirectory({0}) : {1}*/PdfNamedAction.b("SetDllDirectory({0}) : {1}",17), this.dllPath, succ);
			hLib = LoadLibrary(/*"HTMLConverter.dll"*/PdfNamedAction.b("HTMLConverter.dll",17));
                
			if (hLib != IntPtr.Zero)
			{
				DebugLog.Print(/*LoadLibrary : {0}*/PdfNamedAction.b("LoadLibrary : {0}",17), hLib);
				DebugLog.Print(/*Locating ProxyMethods...*/PdfNamedAction.b("Locating ProxyMethods...",17));
				
				CheckConverterDelegate d =
					(CheckConverterDelegate)GetMethod<CheckConverterDelegate>();
				// ConvertToHTML is only resolved when the library's own check returns true.
				if (d())
				{
					DebugLog.Print(/*the ConvertorProxy has been initialized*/PdfNamedAction.b("the ConvertorProxy has been initialized",17));

		            ConvertToHTMLMethod = (ConvertToHTMLDelegate)GetMethod<ConvertToHTMLDelegate>();
					DebugLog.Print(/*ProxyMethods have been located.*/PdfNamedAction.b("ProxyMethods have been located.",17));
				}
			}
			else
			{
				int errCode = GetLastError();
				DebugLog.Print(/*Load Library failed! GetLastError={0}*/PdfNamedAction.b("Load Library failed! GetLastError={0}",17), errCode);
				throw new Exception();
			} 

			pLogInfoMethod = new LogInfoDelegate(DebugLog.CLogInfo);
		}

		/// <summary>
		/// Resets the handle so a second call does nothing.
		/// </summary>
		private void Dispose()
		{
			if (hLib != IntPtr.Zero)
			{
				FreeLibrary(hLib);
				hLib = IntPtr.Zero;
                DebugLog.Print(/*The library has been released.*/PdfNamedAction.b("The library has been released.",1));
            }
		}

		internal static bool HasProvider()
		{
			// Blocks until the worker thread has tried to load the library; the manual-reset event
			// stays set, so later calls return at once.
			service.Init();
			return service.HasProvider();
		}

		/// <summary>
		/// Example: CheckConverterDelegate loses its 8-character suffix and is looked up as
		/// CheckConverter; a name without the suffix is used unchanged.
		/// </summary>
		private Delegate GetMethod<T>()
		{
			Type funcType = typeof(T);
			string funcName = funcType.Name;
			
			if(funcName.EndsWith(/*"Delegate"*/PdfNamedAction.b("Delegate",2)))
				funcName = funcName.Substring(0, funcName.Length - 8);

            IntPtr ipAddr = GetProcAddress(hLib, funcName);
			return Marshal.GetDelegateForFunctionPointer(ipAddr, funcType);
		}

		internal static PdfLayoutHTMLResult Convert(string url, string fileName, 
            HTML2PDFOption option,LoadHtmlType urlHtml)
		{
            PdfLayoutHTMLResult result;
            // Only one caller at a time may use the service's shared request and result fields.
            lock (service)
			{
                result = service.Convert(url, fileName, option, urlHtml);
			}

            return result;
		}

		/// <summary>
		/// Owns the worker thread's loop and the events that hand requests to it and results back.
		/// </summary>
		private class ConversionService : IDisposable
		{
			private string dllPath;

			private bool hasProvider;

			private Proxy convertor;

			/// <summary>
			/// Manual-reset so every waiter passes once loading has been tried; the two auto-reset
			/// events pair one request with one result.
			/// </summary>
			private EventWaitHandle initEvent = new ManualResetEvent(false);
			private EventWaitHandle taskEvent = new AutoResetEvent(false);
			private EventWaitHandle conversionEvent = new AutoResetEvent(false);

			private bool servicing = true;
			private bool disposed = false;

            private string m_url;
            private string m_fileName;
            private HTML2PDFOption m_option;
            private PdfLayoutHTMLResult m_result ;

            private LoadHtmlType m_urlHtml;

			public ConversionService(Proxy convertor)
			{
				this.convertor = convertor;
			}
			
			public void Start()
			{
				// The library is loaded on this thread, and every later native call is made from
				// it too.
				Init0();
				initEvent.Set();
				
				while (servicing)
				{
                    taskEvent.WaitOne();
                    // The content type is not passed here; Convert0 reads it from m_urlHtml.
                    m_result = Convert0(m_url, m_fileName, m_option);
                    conversionEvent.Set();
				}
			}

			private void Init0()
			{
				try
				{
					convertor.Init();
					hasProvider = true;
					servicing = true;
				}
				catch (Exception ex)
				{
                    DebugLog.Print(/*Failed to initialize the convertor service!*/PdfNamedAction.b("Failed to initialize the convertor service!",19));
					DebugLog.Indent();
					DebugLog.WriteLine(ex);
					DebugLog.Unindent();

					hasProvider = false;
				}
			}
			
			public void Init()
			{
				initEvent.WaitOne();
			}

            /// <summary>
            /// All fields must be written before taskEvent is set, because the worker reads them as
            /// soon as it wakes.
            /// </summary>
            public PdfLayoutHTMLResult Convert(string url, string fileName, HTML2PDFOption option, LoadHtmlType urlHtml)
			{
                m_url = url;
                m_fileName = fileName;
                m_option = option;
                m_urlHtml = urlHtml;

                taskEvent.Set();

                conversionEvent.WaitOne();
                return m_result;
			}

            private PdfLayoutHTMLResult Convert0(string url, string fileName, HTML2PDFOption option)
            {
                PdfLayoutHTMLResult result;
                if (!hasProvider)
                    throw new InvalidOperationException(/*conversion convertor service is null!*/PdfNamedAction.b("conversion convertor service is null!",16));

                // A zero view width defaults to the printable width; a page width of 612 with left
                // and right margins of 90 gives 432.
                if (option.InitViewSize.Width == 0)
                {
                    option.InitViewSize.Width = option.PageSize.Width - option.PageMargins.Left - option.PageMargins.Right;
                }
                // For one-page layouts trimmed in width or both directions, the view width is
                // forced to 1.
                if (option.Layout == PdfLayoutType.OnePage)
                {
                    if (option.TrimPage == Clip.Width || option.TrimPage == Clip.Both)
                    {
                        option.InitViewSize.Width = 1;
                    }
                }

                result = new PdfLayoutHTMLResult();
                int urlType = 0;
                // URL maps to 0 and SourceCode to 1; any other value stays 0.
                switch (m_urlHtml)
                {
                    case LoadHtmlType.URL:
                        urlType = 0;
                        break;
                    case LoadHtmlType.SourceCode:
                        urlType = 1;
                        break;
                    default:
                        break;
                }

                // When the target folder does not exist, the file name is placed under the
                // assembly's CodeBase folder, and the Substring drops the six-character prefix
                // that the CodeBase URI scheme leaves in that path.
                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Assembly assem = Assembly.GetExecutingAssembly();
                    fileName = Path.GetDirectoryName(assem.CodeBase) + /*\\*/PdfNamedAction.b("\\",16) + fileName;
                    fileName = fileName.Substring(6, fileName.Length - 6);
                }

                // option and result go by reference, so the native call fills result in place.
                this.convertor.ConvertToHTMLMethod(url, fileName, this.convertor.dllPath, ref option, ref result, urlType, this.convertor.pLogInfoMethod);
                return result;


            }

			public bool HasProvider()
			{
				return hasProvider;
			}

			/// <summary>
			/// Clears the loop flag, closes all three events and frees the library, ignoring errors
			/// from each step; the disposed flag makes repeat calls do nothing.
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
				catch (Exception)
				{
				}
				
				try
				{
					taskEvent.Close();
				}
				catch (Exception)
				{
				}

				try
				{
					conversionEvent.Close();
				}
				catch (Exception)
				{
				}
				
				try
				{
					convertor.Dispose();
				}
				catch (Exception)
				{
				}
				
				disposed = true;
			}
			
		}

	}
}
