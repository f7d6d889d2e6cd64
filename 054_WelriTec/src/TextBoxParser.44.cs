/*
 * Reads the child elements of one format element from an XmlReader and applies them to a
 * CharacterFormat2, picking the setter by each child's local name. The ReadColors overloads each
 * read up to three namespaced attributes. For the first two, one reserved value clears the colour
 * to Color.Empty and any other value goes through ParseColor2. The third goes through
 * ParseTextureStyle.
 */
using System;
using System.Drawing;
using System.Xml;
using WelriTec;

internal partial class TextBoxParser : IDisposable
{
	private void ReadFormatProperties(XmlReader A_0, CharacterFormat2 A_1)
	{
		// An empty element has no children or end tag, so scanning would run past it.
		if (A_0.IsEmptyElement)
		{
			return;
		}
		// The loop stops at the next node with this local name, meant as the end tag, or at end of
		// file.
		string text = A_0.LocalName;
		A_0.Read();
		SkipWhitespace(A_0);
		while (A_0.LocalName != text && !A_0.EOF)
		{
			if (A_0.NodeType == XmlNodeType.Element)
			{
				string b = A_0.LocalName;
				if (b != null)
				{
					if (b == BookmarkStart.b("Уї", 7))
					{
						// The flag is stored inverted.
						A_1.acwo(!ReadFlagAttribute(A_0));
					}
					else if (b == BookmarkStart.b("Уї", 7))
					{
						A_1.acwo(ReadVerticalAlignment(A_0));
					}
					else if (b == BookmarkStart.b("Уї", 7))
					{
						ReadColors(A_0, A_1.acwm());
					}
					else if (b == BookmarkStart.b("Уї", 7))
					{
						ReadColors(A_0, A_1.acwo());
					}
					else if (b == BookmarkStart.b("Уї", 7))
					{
						ReadColors(A_0, A_1);
					}
				}
			}
			// Non-element nodes and unmatched names are passed over one node at a time.
			A_0.Read();
			SkipWhitespace(A_0);
		}
	}

	private void ReadColors(XmlReader A_0, BorderFormat3 A_1)
	{
		string attribute = A_0.GetAttribute(BookmarkStart.b("Уї", 2), namespaceUris[BookmarkStart.b("Уї", 2)]);
		// A missing attribute leaves the existing value unchanged.
		if (attribute != null)
		{
			if (attribute == BookmarkStart.b("Уї", 2))
			{
				A_1.vos(Color.Empty);
			}
			else
			{
				A_1.vos(ParseColor2(attribute));
			}
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("Уї", 2), namespaceUris[BookmarkStart.b("Уї", 2)]);
		if (attribute != null)
		{
			if (attribute == BookmarkStart.b("Уї", 2))
			{
				A_1.vou(Color.Empty);
			}
			else
			{
				A_1.vou(ParseColor2(attribute));
			}
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("Уї", 2), namespaceUris[BookmarkStart.b("Уї", 2)]);
		if (attribute != null)
		{
			// The texture style is set through a different vou overload than the colour.
			A_1.vou(ParseTextureStyle(attribute));
		}
	}

	private void ReadColors(XmlReader A_0, CharacterFormat2 A_1)
	{
		string attribute = A_0.GetAttribute(BookmarkStart.b("Уї", 17), namespaceUris[BookmarkStart.b("Уї", 17)]);
		if (attribute != null)
		{
			if (attribute == BookmarkStart.b("Уї", 17))
			{
				A_1.acwm(Color.Empty);
			}
			else
			{
				A_1.acwm(ParseColor2(attribute));
			}
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("Уї", 17), namespaceUris[BookmarkStart.b("Уї", 17)]);
		if (attribute != null)
		{
			if (attribute == BookmarkStart.b("Уї", 17))
			{
				A_1.acwo(Color.Empty);
			}
			else
			{
				A_1.acwo(ParseColor2(attribute));
			}
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("Уї", 17), namespaceUris[BookmarkStart.b("Уї", 17)]);
		if (attribute != null)
		{
			A_1.acwo(ParseTextureStyle(attribute));
		}
	}
}
