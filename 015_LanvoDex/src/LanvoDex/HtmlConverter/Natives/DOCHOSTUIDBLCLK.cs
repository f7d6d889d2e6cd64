using System.Runtime.CompilerServices;
using System.Resources;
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
	/// The DOCHOSTUIDBLCLK enumeration specifies the behavior of a double-click on the document.
	/// </summary>
	internal enum DOCHOSTUIDBLCLK
	{
		/// <summary>
		/// The default behavior. 
		/// The double click will show the default menu for the document type determined by its MIME type.
		/// </summary>
		DOCHOSTUIDBLCLK_DEFAULT = 0x00000000,

		/// <summary>
		/// If the enum field is set to this value, the double click will display the property
		/// sheet for the document.
		/// </summary>
		DOCHOSTUIDBLCLK_SHOWPROPERTIES = 0x00000001,

		/// <summary>
		/// If the enum field is set to this value, the double-click will display
		/// the source of the document in Notepad.
		/// </summary>
		DOCHOSTUIDBLCLK_SHOWCODE = 0x00000002,
	}
}
