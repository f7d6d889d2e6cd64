/*
 * Initialize accepts a reading context and a bookmark element and does no work with either.
 */
using LanvoDex;
using Spire.License;
using System.Security;
using System.Windows.Forms;
using System.Drawing.Imaging;
using LanvoDex.Security;
using System.Windows;
using System.Drawing.Drawing2D;
using System.Web;

internal class PropertyHelper
{
	private PropertyHelper()
	{
	}

	internal static void Initialize(DocumentContext8 context, BookmarkElement2 bookmark)
	{
	}
}
