/*
 * Builds text fragments for writing embedded OLE objects and pictures, and pulls values out of XML
 * to hand to EnsureFieldCodes. Both OLE helpers look up the object's ProgId through
 * OleClassIds.GetProgId and choose literal text by comparing it against fixed strings.
 * BuildOleObjectTag also draws one value from the shared NextSequenceNumber counter on every call,
 * so calling it changes later numbering. The XML helpers read either a node tree or a stream and
 * forward a single attribute value.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordDocumentWriter : IDisposable
{
	private string BuildOleObjectTag(OleObjectType A_0)
	{
		string text = null;
		// Branches are tested in order and the first matching ProgId wins; anything unmatched
		// falls to the final else. Every branch, the else included, calls NextSequenceNumber
		// exactly once, so each call advances the counter by one whatever the type.
		string text2 = OleClassIds.GetProgId(A_0, false);
		if (text2 == BookmarkStart.b("", 11) || text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else if (text2 == BookmarkStart.b("", 11))
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		else
		{
			text = BookmarkStart.b("", 11) + NextSequenceNumber().ToString() + BookmarkStart.b("", 11);
		}
		return text;
	}

	private string ResolveOleObjectName(OleObjectType A_0)
	{
		string text = null;
		string text2 = OleClassIds.GetProgId(A_0, false);
		// Any ProgId in this group maps to one shared name; every other value, including unmatched
		// ones, gets the default in the else branch.
		if (text2 == BookmarkStart.b("", 3)
			|| text2 == BookmarkStart.b("", 3)
			|| text2 == BookmarkStart.b("", 3)
			|| text2 == BookmarkStart.b("", 3)
			|| text2 == BookmarkStart.b("", 3)
			|| text2 == BookmarkStart.b("", 3)
			|| text2 == BookmarkStart.b("", 3)
			|| text2 == BookmarkStart.b("", 3)
			|| text2 == BookmarkStart.b("", 3)
			|| text2 == BookmarkStart.b("", 3))
		{
			text = BookmarkStart.b("", 3);
		}
		else
		{
			text = BookmarkStart.b("", 3);
		}
		return text;
	}

	private string FormatPictureSize(DocPicture A_0)
	{
		string text = string.Empty;
		// Scale is a percentage, so the shown width is Width * WidthScale / 100; for example,
		// Width 200 with WidthScale 50 gives 100.
		float num = A_0.Width * A_0.WidthScale / 100f;
		// float.ToString uses the current culture, and its result goes through a substring
		// replacement before being wrapped in the surrounding literals.
		text = BookmarkStart.b("", 16) + num.ToString().Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16)) + BookmarkStart.b("", 16);
		text += BookmarkStart.b("", 16);
		// Height uses the same percentage rule as width, so Height 80 with HeightScale 150 gives
		// 120.
		num = A_0.Height * A_0.HeightScale / 100f;
		return text + BookmarkStart.b("", 16) + num.ToString().Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16)) + BookmarkStart.b("", 16);
	}

	private void ParseNodeAttribute(XmlNode A_0)
	{
		// Looks up a named child and reads one attribute from it; when that attribute exists, its
		// value goes to EnsureFieldCodes, otherwise nothing happens.
		XmlNode childNode = XmlNodeHelper.FindChild(A_0, BookmarkStart.b("", 13));
		if (A_0 == null)
		{
			return;
		}
		XmlAttribute xmlAttribute = childNode.Attributes[BookmarkStart.b("", 13)];
		if (xmlAttribute != null)
		{
			EnsureFieldCodes(xmlAttribute.Value);
		}
	}

	private void ReadXmlElement(Stream A_0)
	{
		string text = null;
		XmlReader xmlReader = XmlReaderFactory.Create(A_0);
		// ReadToFollowing skips forward to the first element with the given local name and
		// namespace; the LocalName check below handles the case where input ends without a match.
		xmlReader.ReadToFollowing(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
		if (xmlReader.LocalName == BookmarkStart.b("", 4))
		{
			text = xmlReader.GetAttribute(BookmarkStart.b("", 4));
			if (text != null)
			{
				// The matched element is consumed with ReadOuterXml before its attribute value is
				// passed on; when the attribute is absent, the method has no effect.
				xmlReader.ReadOuterXml();
				EnsureFieldCodes(text);
			}
		}
	}
}
