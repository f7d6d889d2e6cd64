/*
 * Reads one field element through the context's attribute reader into a LabeledItem and passes the
 * finished item back to the context. WriteField first runs ReadProperties on the element's
 * attributes, which can set a language attribute on the item's character format. It then walks the
 * child elements and maps each name through a table that is built once, to a case that either
 * merges a character format or adds text to the label. Null or unlisted names go to
 * reader.__nd4735e3a265e16eee03f5971 and the loop moves on. FormatValue and CheckOption read the
 * current child's attributes to decide how a piece of text is formatted.
 */
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Formatting;

internal class FieldWriter2
{
	private FieldWriter2()
	{
	}

	internal static void WriteField(DocumentContext3 context, bool flag)
	{
		int num = 7;
		// The loop condition below is given this enclosing element name, and ReadProperties takes
		// its reader from the same context.syy() call.
		AttributeReader reader = context.syy();
		string elementName = reader.ecd();
		LabeledItem item = new LabeledItem();
		// Attribute settings, including the language, are applied to the item before any child can
		// merge a character format into it.
		ReadProperties(context, item);
		bool replaceNeeded = false;
		while (reader.__n4e07408562bedb8b60ce05c1(elementName))
		{
			string name = reader.ecd();
			if (name == null)
			{
				reader.__nd4735e3a265e16eee03f5971();
				continue;
			}
			// The name-to-case table is built on first use and kept in the static
			// LookupTables.aftz, so later calls reuse it instead of building it again.
			if (LookupTables.aftz == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
				dictionary.Add(ColumnCollection.b("", num), 0);
				dictionary.Add(ColumnCollection.b("", num), 1);
				dictionary.Add(ColumnCollection.b("", num), 2);
				dictionary.Add(ColumnCollection.b("", num), 3);
				dictionary.Add(ColumnCollection.b("", num), 4);
				dictionary.Add(ColumnCollection.b("", num), 5);
				dictionary.Add(ColumnCollection.b("", num), 6);
				dictionary.Add(ColumnCollection.b("", num), 7);
				dictionary.Add(ColumnCollection.b("", num), 8);
				dictionary.Add(ColumnCollection.b("", num), 9);
				dictionary.Add(ColumnCollection.b("", num), 10);
				LookupTables.aftz = dictionary;
			}
			int index;
			// A name not in the table is handled like a null name: it goes to the same reader call
			// and the loop continues.
			if (!LookupTables.aftz.TryGetValue(name, out index))
			{
				reader.__nd4735e3a265e16eee03f5971();
				continue;
			}
			switch (index)
			{
			case 0:
			{
				// An empty format leaves the item unchanged; otherwise the item's existing format,
				// if any, has ebj called with the new one before the new one replaces it.
				CharacterFormat format = CharacterFormatBuilder.BuildCharacterFormat(context, item);
				if (format.Count > 0)
				{
					if (item.CharFormat != null)
					{
						item.CharFormat.ebj(format);
					}
					item.CharFormat = format;
				}
				break;
			}
			case 1:
				// Each text case formats the current label together with a fragment into a new
				// label, so fragments build up in child order.
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel(), reader.eco()));
				break;
			case 2:
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel(), FormatValue(reader, ColumnCollection.b("", num))));
				break;
			case 3:
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel(), FormatValue(reader, ColumnCollection.b("", num))));
				// After the fragment is added, a match in CheckOption appends one more fixed piece
				// to the label.
				if (CheckOption(reader))
				{
					item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel()));
				}
				break;
			case 4:
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel(), FormatValue(reader, ColumnCollection.b("", num))));
				break;
			case 5:
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel()));
				break;
			case 6:
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel(), FormatValue(reader, ColumnCollection.b("", num))));
				break;
			case 7:
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel(), FormatValue(reader, ColumnCollection.b("", num))));
				break;
			case 8:
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel()));
				// This only sets a flag, so a single replacement runs over the whole finished
				// label after the loop and also covers text added by later children.
				replaceNeeded = true;
				break;
			case 9:
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel(), FormatValue(reader, ColumnCollection.b("", num))));
				break;
			case 10:
				item.SetLabel(string.Format(ColumnCollection.b("", num), item.GetLabel(), FormatValue(reader, ColumnCollection.b("", num))));
				break;
			default:
				reader.__nd4735e3a265e16eee03f5971();
				break;
			}
		}
		if (replaceNeeded)
		{
			item.SetLabel(item.GetLabel().Replace(ColumnCollection.b("", num), ColumnCollection.b("", num)));
		}
		// The item goes to the object returned by context.syz(), together with context.sze() and
		// the caller's flag.
		context.syz().adzo(item, context.sze(), flag);
	}

	private static void ReadProperties(DocumentContext3 context, LabeledItem item)
	{
		int num = 8;
		AttributeReader reader = context.syy();
		reader.ecm();
		string firstPart = "";
		string secondPart = "";
		while (reader.ecn())
		{
			// Attributes that DocumentContext3.syr handles for the item are consumed there and not
			// compared below.
			if (DocumentContext3.syr(reader, item))
			{
				continue;
			}
			string name = reader.ecd();
			if (name == null)
			{
				continue;
			}
			if (name == ColumnCollection.b("", num))
			{
				firstPart = reader.ecf();
			}
			else if (name == ColumnCollection.b("", num))
			{
				secondPart = reader.ecf();
			}
		}
		// When StringHelper.gnq holds for both parts, the method returns without touching the
		// format, so a character format is created only on the path below.
		if (!StringHelper.gnq(firstPart) && !StringHelper.gnq(secondPart))
		{
			return;
		}
		if (item.CharFormat == null)
		{
			item.CharFormat = new CharacterFormat();
		}
		// Both parts are combined into one string, converted to a language id, narrowed to short
		// and stored as attribute 380.
		item.CharFormat.SetAttr(380, (short)DocEnumConverter.GetLanguageId(string.Format(ColumnCollection.b("", num), firstPart, secondPart)));
	}

	private static bool CheckRepeatOption(AttributeReader reader)
	{
		int num = 16;
		// The attribute value from ece is lower-cased before it is compared with a fixed string,
		// so the match ignores case.
		return reader.ece(ColumnCollection.b("", num), ColumnCollection.b("", num)).ToLower() == ColumnCollection.b("", num);
	}

	private static bool CheckOption(AttributeReader reader)
	{
		int num = 5;
		return reader.ece(ColumnCollection.b("", num), ColumnCollection.b("", num)).ToLower() == ColumnCollection.b("", num);
	}

	private static string FormatValue(AttributeReader reader, string value)
	{
		int num = 9;
		// On a match the value is put twice into a format string; otherwise it is returned
		// unchanged.
		if (CheckRepeatOption(reader))
		{
			return string.Format(ColumnCollection.b("", num), value, value);
		}
		return value;
	}
}
