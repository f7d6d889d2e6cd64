using System.Runtime.CompilerServices;
using System.Resources;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Security.Cryptography;


namespace LanvoDex.HtmlConverter.Natives
{
	/// <summary>
	/// The DOCHOSTUIFLAG enumeration specifies the UI for the host.
	/// </summary>
	internal enum DOCHOSTUIFLAG
	{
		/// <summary>
		/// These are MSHTML's single-bit values, combined with | into DOCHOSTUIINFO.dwFlags.
		/// Declaration order is not numeric order, so keep each explicit value.
		/// </summary>
		DOCHOSTUIFLAG_NO3DBORDER = 0x00000004,

		/// <summary>
		/// Disables the display of scroll bars on the WebBrowser control. 
		/// To hide scrollbars, your host's implementation of the IOleInPlaceSite::GetWindowContext method 
		/// must also return the OLEIVF_NOSCRLLBARS value in the lpFrameInfo parameter.
		/// </summary>
		DOCHOSTUIFLAG_SCROLL_NO = 0x00000008,

		DOCHOSTUIFLAG_DISABLE_HELP_MENU = 0x00000002,

		/// <summary>
		/// Displays the WebBrowser control as a dialog box.
		/// </summary>
		DOCHOSTUIFLAG_DIALOG = 0x00000001,

		DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE = 0x00000010,

		/// <summary>
		/// Opens a new WebBrowser control in a new window if the new window feature of the WebBrowser control is not disabled.
		/// </summary>
		DOCHOSTUIFLAG_OPENNEWWIN = 0x00000020,

		DOCHOSTUIFLAG_DISABLE_OFFSCREEN = 0x00000040,

		DOCHOSTUIFLAG_FLAT_SCROLLBAR = 0x00000080,

		DOCHOSTUIFLAG_DIV_BLOCKDEFAULT = 0x00000100,

		/// <summary>
		/// Enables AutoComplete for web form addresses.
		/// </summary>
		DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE = 0x00004000,

		DOCHOSTUIFLAG_NO3DOUTERBORDER = 0x00200000,

		DOCHOSTUIFLAG_ENABLE_INPLACE_NAVIGATION = 0x00010000,

		DOCHOSTUIFLAG_IME_ENABLE_RECONVERSION = 0x00020000,

		/// <summary>
		/// If the theme library theme.dll is present, a visual theme is used 
		/// to draw the scroll bar and other items in the Windows Internet Explorer window. 
		/// For example, the default theme on Windows XP is the Luna theme.
		/// </summary>
		DOCHOSTUIFLAG_THEME = 0x00040000,

		/// <summary>
		/// Disables the visual theme on the browser.
		/// </summary>
		DOCHOSTUIFLAG_NOTHEME = 0x00080000,

		/// <summary>
		/// Disables the loading of images.
		/// </summary>
		DOCHOSTUIFLAG_NOPICS = 0x00100000,

		DOCHOSTUIFLAG_DELEGATESIDOFDISPATCH = 0x00400000,

		DOCHOSTUIFLAG_OVERRIDEBEHAVIORFACTORY = 0x00000400,

		DOCHOSTUIFLAG_CODEPAGELINKEDFONTS = 0x00000800,

		/// <summary>
		/// This bit and URL_ENCODING_ENABLE_UTF8 request opposite behaviour; set at most one of
		/// them.
		/// </summary>
		DOCHOSTUIFLAG_URL_ENCODING_DISABLE_UTF8 = 0x00001000,

		DOCHOSTUIFLAG_URL_ENCODING_ENABLE_UTF8 = 0x00002000,

		DOCHOSTUIFLAG_ACTIVATE_CLIENTHIT_ONLY = 0x00000200,
	}
}
