using System.Runtime.InteropServices;
using System.Resources;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using System.Security.Policy;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Security.Cryptography;


namespace LanvoDex.HtmlConverter.Natives
{
	/// <summary>
	/// The structure is used to configure the user interface of the ActiveX control. 
	/// It is filled in by the container and retrieved by the control through the 
	/// IDocHostUIHandler::GetHostInfo interface.
	/// </summary>
	[ComVisible(true)]
    public struct DOCHOSTUIINFO
    {
		/// <summary>
		/// Specifies the size of the structure used to configure the UI.
		/// [out] Size (in bytes) of this structure. The control calls its IDocHostUIHandler::GetHostInfo
		/// method (if implemented) to get a populated DOCHOSTUIINFO structure.
		/// </summary>
        [MarshalAs(UnmanagedType.U4)]
		public uint cbSize;

		/// <summary>
		/// [out] DOCHOSTUIFLAG value (actually a DOCHOSTUIFLAG enumerator combination)
		/// that specifies the UI for the host.
		/// </summary>
        [MarshalAs(UnmanagedType.U4)]
		public uint dwFlags;

		/// <summary>
		/// [out] DOCHOSTUIDBLCLK value that specifies the double-click behavior of the control.
		/// </summary>
        [MarshalAs(UnmanagedType.U4)]
		public uint dwDoubleClick;

		/// <summary>
		/// [out] Zero-terminated Unicode string containing a semicolon-delimited list of CSS URIs.
		/// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pchHostCss;

		/// <summary>
		/// [out] Zero-terminated Unicode string containing the registry path to the user's settings. 
		/// If the argument is a null pointer, default settings are used.
		/// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pchHostNS;
    }
}
