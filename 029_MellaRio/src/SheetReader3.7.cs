/*
 * Reads two kinds of XML elements into the settings object returned by this.workbook2.juh().
 * ReadSettings takes flags from the element's attributes and three-part text values from its child
 * elements. SplitEscapedValues turns each child's text into up to three slots, which ReadSettings
 * passes to setters by index. ReadOptions first resets the settings with ApplyDefaults and then
 * overwrites them from attributes. Both readers expect the reader on the element's start tag and
 * leave it just past that element's end.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader3
{
	/// <summary>
	/// Attributes are read first, then child elements. Each recognised child's text fills up to
	/// three indexed values, and an empty slot leaves that index's earlier value untouched.
	/// </summary>
	private void ReadSettings(XmlTextReader reader)
	{
		PageMargins2 settings;
		string[] parts;
		// The same key is passed to every RecordTableEnumerator.b lookup in this method.
		int key = 18;
		settings = this.workbook2.juh();
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					if (reader.Value == RecordTableEnumerator.b("", key))
					{
						settings.tyq(true);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					if (reader.Value == RecordTableEnumerator.b("", key))
					{
						settings.txi(true);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					if (reader.Value == RecordTableEnumerator.b("", key))
					{
						settings.tyk(false);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
				{
					settings.tww(false);
				}
			}
			// Attribute iteration leaves the reader on an attribute, so it must return to the
			// element before IsEmptyElement and Skip give correct results.
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			// For a self-closing element there are no children and no end tag, so Skip alone moves
			// past it.
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// The namespace is compared by reference, which only works if this.namespaceUri is the
			// atomized string from the reader's own name table. Non-element nodes and elements in
			// other namespaces are skipped whole.
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// ReadElementString consumes the child element, so the loop needs no separate
				// advance on this path.
				parts = SplitEscapedValues(reader.ReadElementString().Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)));
				for (int index = 0; index < 3; index++)
				{
					// A null slot means the text had no content for that section.
					if (parts[index] != null)
					{
						settings.txp(index, parts[index]);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				parts = SplitEscapedValues(reader.ReadElementString().Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)));
				for (int index = 0; index < 3; index++)
				{
					if (parts[index] != null)
					{
						settings.tww(index, parts[index]);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				parts = SplitEscapedValues(reader.ReadElementString().Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)));
				for (int index = 0; index < 3; index++)
				{
					if (parts[index] != null)
					{
						settings.txb(index, parts[index]);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				parts = SplitEscapedValues(reader.ReadElementString().Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)));
				for (int index = 0; index < 3; index++)
				{
					if (parts[index] != null)
					{
						settings.txw(index, parts[index]);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				parts = SplitEscapedValues(reader.ReadElementString().Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)));
				for (int index = 0; index < 3; index++)
				{
					if (parts[index] != null)
					{
						settings.twz(index, parts[index]);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				parts = SplitEscapedValues(reader.ReadElementString().Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)));
				for (int index = 0; index < 3; index++)
				{
					if (parts[index] != null)
					{
						settings.txd(index, parts[index]);
					}
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the parent's end tag so the caller continues after this element.
		reader.ReadEndElement();
	}
	/// <summary>
	/// Splits text on the markers &amp;L, &amp;C and &amp;R (either case) into slots 0, 1 and 2.
	/// Text before any marker goes to slot 1. For example, "a&amp;Lb&amp;Rc" gives ["b", "a", "c"].
	/// Unfilled slots stay null, and a later marker for the same slot overwrites the earlier text.
	/// </summary>
	private static string[] SplitEscapedValues(string value)
	{
		string[] parts = new string[3];
		int section = 1;
		int start = 0;
		for (int position = 0; position < value.Length; position++)
		{
			if (value[position] != '&' || position + 1 >= value.Length)
			{
				continue;
			}
			char code = value[position + 1];
			int next;
			// "&&" is stepped over as a pair so its second '&' is never read as a marker start.
			// Both characters stay in the output text.
			if (code == '&')
			{
				position++;
				continue;
			}
			if (code == 'L' || code == 'l')
			{
				next = 0;
			}
			else if (code == 'C' || code == 'c')
			{
				next = 1;
			}
			else if (code == 'R' || code == 'r')
			{
				next = 2;
			}
			else
			{
				// Any other "&x" pair is kept as plain text within the current section.
				continue;
			}
			// An empty run between two markers assigns nothing, so the slot keeps any earlier
			// text.
			if (position - start > 0)
			{
				parts[section] = value.Substring(start, position - start);
			}
			section = next;
			// Skips the two marker characters.
			start = position + 2;
		}
		if (start < value.Length)
		{
			parts[section] = value.Substring(start);
		}
		return parts;
	}
	/// <summary>
	/// An element without attributes is skipped entirely. Otherwise defaults are applied first, so
	/// only the attributes present change the result.
	/// </summary>
	private void ReadOptions(XmlTextReader reader)
	{
		PageMargins2 settings;
		bool useFirstPage;
		string firstPage;
		int scale;
		int key = 18;
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}
		settings = this.workbook2.juh();
		this.ApplyDefaults(settings);
		useFirstPage = false;
		firstPage = null;
		while (reader.MoveToNextAttribute())
		{
			// This attribute is matched before the namespace filter, so it is accepted in any
			// namespace.
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				this.Context.gjz = reader.Value;
				continue;
			}
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
			{
				settings.txg(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				settings.tww(CellTokenMapper.ParseAlignmentName(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
			{
				settings.txn(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				settings.tww(CellTokenMapper.ParsePositionName(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				useFirstPage = CellTokenMapper.MatchesKeyword(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				firstPage = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// ParseInt32 calls outside a try block let any exception they throw leave this
				// method.
				settings.tya(CellTokenMapper.ParseInt32(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				settings.txv(CellTokenMapper.ParseInt32(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				this.ApplyValue(settings, reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				this.ApplyValue(settings, reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				settings.tww(CellTokenMapper.ParseOrientationName(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				settings.tww(CellTokenMapper.ParseScopeName(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				settings.tww((BorderStyle3)CellTokenMapper.ParseInt32(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				scale = CellTokenMapper.ParseInt32(reader.Value);
				// Out-of-range values such as 5 or 500 are ignored, keeping whatever ApplyDefaults
				// left.
				if (scale >= 10 && scale <= 400)
				{
					settings.txl(scale);
				}
			}
		}
		reader.MoveToElement();
		// Skip also discards any child elements, so only attributes are read.
		reader.Skip();
		// The page number is applied after all attributes are read, because its flag and its value
		// can come in either order. A parse failure keeps the default set by txz(1).
		if (useFirstPage && firstPage != null)
		{
			try
			{
				settings.txz(CellTokenMapper.ParseInt32(firstPage));
			}
			catch
			{
			}
		}
	}
	private void ApplyValue(PageMargins2 settings, string value)
	{
		// Values longer than five characters are ignored. Shorter ones that fail to parse are also
		// ignored, leaving the prior value.
		if (value.Length > 5)
		{
			return;
		}
		try
		{
			settings.txf(CellTokenMapper.ParseInt32(value));
		}
		catch
		{
		}
	}
	/// <summary>
	/// Sets a fixed baseline before ReadOptions reads attributes. txk(100) is applied only when
	/// txl() returns true.
	/// </summary>
	private void ApplyDefaults(PageMargins2 settings)
	{
		settings.txg(false);
		settings.tww(AlignmentKind.SOLID);
		settings.txn(false);
		settings.tww(Alignment6.SINGLE);
		settings.txz(1);
		settings.txq(true);
		settings.txf(600);
		settings.tww(BorderMode.AUTOMATIC);
		settings.tww(BorderStyle3.ACROSS);
		settings.tyk(true);
		settings.tww(true);
		settings.tyq(false);
		settings.txi(false);
		if (settings.txl())
		{
			settings.txk(100);
		}
	}
}
