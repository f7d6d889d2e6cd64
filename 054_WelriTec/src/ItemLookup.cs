/*
 * FindOrCreate walks the children of the named element through the context's reader, passes each
 * matching child to ShapeSizeApplier.ApplyExtent together with one fresh cursor, skips the other
 * children, and returns that cursor.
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

internal class ItemLookup
{
	private ItemLookup()
	{
	}

	internal static NodeCursor FindOrCreate(DocumentContext8 context, string elementName)
	{
		NodeCursor cursor = new NodeCursor();
		StreamDocumentReader reader = context.GetReader();
		while (reader.ReadChild(elementName))
		{
			string localName = reader.GetLocalName();
			if (localName != null && localName == "")
			{
				bool flag = elementName == "";
				ShapeSizeApplier.ApplyExtent(context, cursor, flag);
			}
			else
			{
				reader.Skip();
			}
		}
		return cursor;
	}
}
