/*
 * Applies one leading formatting code to the context's writer, strips it from the text and returns
 * control to the context's content handler.
 */
using System;
using System.Drawing;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;

internal class ColorTokenParser : NameResolver
{
	public ColorTokenParser(SheetImageRenderer context)
	{
		Context = context;
	}

	public override ParseResult ResolveName(ref string text)
	{
		int messageKey = 16;
		int start = 0;
		int index = 1;
		// The code is the second character; the first is dropped with it.
		char code = text[index];
		bool readSize = false;

		if (code > 'B')
		{
			switch (code)
			{
			case 'E':
				Context.Writer.viv(MellaRio.FontUnderlineType.Double);
				break;
			case 'I':
				Context.Writer.vja(true);
				break;
			case 'K':
				// K needs six hex digits RRGGBB after it: "&KFF0000x" gives red 255 and leaves
				// "x"; unparsable digits fall back to black.
				if (index + 6 >= text.Length)
				{
					throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", messageKey));
				}
				try
				{
					int red = int.Parse(text.Substring(index + 1, 2), NumberStyles.HexNumber);
					int green = int.Parse(text.Substring(index + 3, 2), NumberStyles.HexNumber);
					int blue = int.Parse(text.Substring(index + 5, 2), NumberStyles.HexNumber);
					Context.Writer.viv(Color.FromArgb(red, green, blue));
				}
				catch
				{
					Context.Writer.viv(Color.FromArgb(0, 0, 0));
				}
				index += 6;
				break;
			case 'S':
				Context.Writer.vjb(true);
				break;
			case 'U':
				Context.Writer.viv(MellaRio.FontUnderlineType.Single);
				break;
			case 'X':
				Context.Writer.IsSuperscript(true);
				break;
			case 'Y':
				Context.Writer.IsSubscript(true);
				break;
			default:
				readSize = true;
				break;
			}
		}
		else if (code == '"')
		{
			index++;
			start = index;
			// The name runs to the next double quote, which ends the index and is then dropped
			// with the name.
			while (index < text.Length && text[index] != '"')
			{
				index++;
			}
			string name = text.Substring(start, index - start);
			Context.ParseEntry(name);
		}
		else if (code == 'B')
		{
			Context.Writer.vjc(true);
		}
		else
		{
			readSize = true;
		}

		if (readSize)
		{
			// Unlisted codes land here too; size parsing starts at the code character, so "&12ab"
			// reads 12, steps index back onto the last digit and leaves "ab", while a non-number
			// drops just the first two characters.
			start = index;
			index++;
			while (index < text.Length && char.IsDigit(text[index]))
			{
				index++;
			}
			int size;
			if (int.TryParse(text.Substring(start, index - start), out size))
			{
				Context.Writer.vjc(size);
				index--;
			}
			else
			{
				index = 1;
			}
		}

		text = text.Substring(index + 1);
		Context.ActiveHandler = Context.ContentHandlerField;
		return ParseResult.Handled;
	}
}
