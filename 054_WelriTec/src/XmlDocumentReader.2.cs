using System;
using System.Drawing;
using System.Xml;

internal partial class XmlDocumentReader : System.IDisposable
{
	/// <summary>
	/// Walks the child elements of the current element until the reader comes back to a node with
	/// the same local name or reaches end of input, passing each recognized child to a helper that
	/// updates the builder. An empty element has no children, so it returns without moving the
	/// reader.
	/// </summary>
	private void ReadElement(System.Xml.XmlReader reader, ObjectBuilder builder)
	{
		int key = 5;
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Saved so the loop can stop at the matching end tag.
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					if (name == WelriTec.BookmarkStart.b("", key))
					{
						// The builder gets the inverse of the boolean that was read.
						builder.SetFlag(!ReadBoolValue(reader));
					}
					else if (name == WelriTec.BookmarkStart.b("", key))
					{
						builder.SetPairs(ReadValuePairs(reader));
					}
					else if (name == WelriTec.BookmarkStart.b("", key))
					{
						// The same attribute reader fills either the primary or the alternate
						// color format, depending on which branch matched.
						ReadColorAttributes(reader, builder.GetColorFormat());
					}
					else if (name == WelriTec.BookmarkStart.b("", key))
					{
						ReadColorAttributes(reader, builder.GetAlternateColorFormat());
					}
					else if (name == WelriTec.BookmarkStart.b("", key))
					{
						ReadStyleAttributes(reader, builder);
					}
				}
				// Steps past every child element, whether or not its name matched a branch.
				reader.Read();
			}
			else
			{
				reader.Read();
			}
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Reads up to three attributes, and each one that is missing leaves its target unchanged. A
	/// value equal to the compared string stores Color.Empty instead of being parsed.
	/// </summary>
	private void ReadColorAttributes(System.Xml.XmlReader reader, ColorFormat colors)
	{
		int key = 12;
		string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", key))
			{
				colors.SetFill(System.Drawing.Color.Empty);
			}
			else
			{
				colors.SetFill(ParseColor(value));
			}
		}
		value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", key))
			{
				colors.SetColor(System.Drawing.Color.Empty);
			}
			else
			{
				colors.SetColor(ParseColor(value));
			}
		}
		value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
		if (value != null)
		{
			// This runs after the second attribute, so when present its theme color replaces the
			// color set there.
			colors.SetColor(ParseThemeColor(value));
		}
	}

	/// <summary>
	/// Follows the same three-attribute pattern as ReadColorAttributes, with its own key, but
	/// writes straight to the builder.
	/// </summary>
	private void ReadStyleAttributes(System.Xml.XmlReader reader, ObjectBuilder builder)
	{
		int key = 19;
		string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", key))
			{
				builder.SetFill(System.Drawing.Color.Empty);
			}
			else
			{
				builder.SetFill(ParseColor(value));
			}
		}
		value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", key))
			{
				builder.SetColor(System.Drawing.Color.Empty);
			}
			else
			{
				builder.SetColor(ParseColor(value));
			}
		}
		value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
		if (value != null)
		{
			builder.SetColor(ParseThemeColor(value));
		}
	}
}
