/*
 * Writes character, row and paragraph format properties and latent styles through the shared
 * writer, taking each name from BookmarkStart.b with the method's key and each namespace from
 * namespaceMap. Every format method wraps its output in an outer writer.ᜃ call and a closing
 * no-argument writer.ᜁ. Each optional property gets its own inner ᜃ/ᜁ pair, guarded by HasValue or
 * a format test, so it appears only when the format holds it. WriteCharacterFormat and
 * WriteParagraphProperties pass texture and colour output to WriteCharacterBorders and
 * WriteParagraphBorders. WriteLatentStyles chooses between the document's two latent-style
 * sources.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Drawing;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// The sections are written in a fixed order inside the outer pair: borders, texture and
	/// colours, an empty pair, padding, then vertical alignment. Moving a call past the final
	/// writer.ᜁ() would place it outside the outer pair.
	/// </summary>
	private void WriteCharacterFormat(Border2 format)
	{
		// The key is passed unchanged to every BookmarkStart.b call in this method, so changing it
		// changes every string written here.
		int key = 15;
		writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
		// Both tests must pass. A non-default border with key 1 unset writes nothing, and so does
		// key 1 set with a default border.
		if (!format.ᜄ().IsDefault && format.HasValue(1))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			ApplyBorders(format.ᜄ(), 8);
			writer.ᜁ();
		}
		WriteCharacterBorders(format);
		// When ᜀ() returns false, a pair is written with nothing between its two calls.
		if (!format.ᜀ())
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.ᜁ();
		}
		if (!format.ᜁ().IsDefault && format.HasValue(2))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			WriteCellPadding(format.ᜁ());
			writer.ᜁ();
		}
		// This is called on every path, with no HasValue test here.
		WriteVerticalAlignment(format.ᜆ());
		writer.ᜁ();
	}

	private void WriteRowFormat(RowFormat2 format)
	{
		int key = 10;
		// Each inner block below is guarded independently. Several can appear together, always in
		// this order.
		writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
		if (format.ᜃ())
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.ᜁ();
		}
		if (format.ᜇ())
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.ᜁ();
		}
		// Unlike the two blocks above, this empty pair is written when the test is false.
		if (!format.ᜄ())
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.ᜁ();
		}
		if (format.HasValue(4290))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			// The stored value is multiplied by 20 before RoundToIntegerString. For example, 12.5
			// becomes 250.
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerString(format.ᜁ() * 20f));
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.ᜁ();
		}
		if (format.HasValue(4010))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			RowAlignment alignment = format.ᜀ();
			// Only Center and Right have their own branch. Every other RowAlignment value takes
			// the default branch.
			switch (alignment)
			{
				case RowAlignment.Center:
					writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
					break;
				case RowAlignment.Right:
					writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
					break;
				default:
					writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
					break;
			}
			writer.ᜁ();
		}
		writer.ᜁ();
	}

	private void WriteParagraphProperties(spr᩷ format)
	{
		int key = 6;
		writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
		// Keys 4500 and 4510 are written only when the format's owner is a ConditionalStyle. For
		// any other owner they are skipped, even when set.
		if (format.OwnerBase is ConditionalStyle && format.HasValue(4500))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], format.ᜈ().ToString());
			writer.ᜁ();
		}
		if (format.OwnerBase is ConditionalStyle && format.HasValue(4510))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], format.ᜌ().ToString());
			writer.ᜁ();
		}
		if (format.HasValue(4010))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			RowAlignment alignment = format.ᜀ();
			switch (alignment)
			{
				case RowAlignment.Center:
					writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
					break;
				case RowAlignment.Right:
					writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
					break;
				default:
					writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
					break;
			}
			writer.ᜁ();
		}
		if (format.HasValue(4290))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			// This uses the same ×20 scaling as the row width, but reads ᜂ(). Key 4340 below does
			// the same with ᜊ(), so 3 becomes 60.
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerString(format.ᜂ() * 20f));
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.ᜁ();
		}
		if (format.HasValue(4340))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerString(format.ᜊ() * 20f));
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.ᜁ();
		}
		if (!format.ᜄ().IsDefault && format.HasValue(1))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			ApplyBorders(format.ᜄ(), 8);
			writer.ᜁ();
		}
		// Padding here reads ᜋ() under key 3, while the character format reads ᜁ() under key 2.
		if (!format.ᜋ().IsDefault && format.HasValue(3))
		{
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			WriteCellPadding(format.ᜋ());
			writer.ᜁ();
		}
		// This runs after padding and before the outer pair closes. It writes nothing when keys
		// 108, 111 and 110 are all unset.
		WriteParagraphBorders(format);
		writer.ᜁ();
	}

	private void WriteCharacterBorders(Border2 format)
	{
		int key = 3;
		// The method returns before writing anything when keys 3, 4 and 5 are all unset, so
		// callers can call it without checking first.
		if (!format.HasValue(3) && !format.HasValue(4) && !format.HasValue(5))
		{
			return;
		}
		writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
		string texture = TextureStyleName(format.ᜂ());
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], texture);
		// An Empty colour writes a fixed string only when HasKey(4) holds; otherwise the attribute
		// is left out. A non-empty colour is written through ColorToRgbString.
		if (format.ᜃ() == Color.Empty)
		{
			if (format.HasKey(4))
			{
				writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			}
		}
		else
		{
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], ColorToRgbString(format.ᜃ()));
		}
		// The second colour follows the same rule, with ᜅ() paired with key 3.
		if (format.ᜅ() == Color.Empty)
		{
			if (format.HasKey(3))
			{
				writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			}
		}
		else
		{
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], ColorToRgbString(format.ᜅ()));
		}
		writer.ᜁ();
	}

	private void WriteParagraphBorders(spr᩷ format)
	{
		int key = 9;
		if (!format.HasValue(108) && !format.HasValue(111) && !format.HasValue(110))
		{
			return;
		}
		writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
		string texture = TextureStyleName(format.ᜅ());
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], texture);
		// The colour from ᜉ() goes with key 111, and the colour from ᜃ() goes with key 108.
		if (format.ᜉ() == Color.Empty)
		{
			if (format.HasKey(111))
			{
				writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			}
		}
		else
		{
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], ColorToRgbString(format.ᜉ()));
		}
		if (format.ᜃ() == Color.Empty)
		{
			if (format.HasKey(108))
			{
				writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			}
		}
		else
		{
			writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], ColorToRgbString(format.ᜃ()));
		}
		writer.ᜁ();
	}

	/// <summary>
	/// LatentStyles is preferred and is handed writer.ᜂ(). LatentStyles2010 is used only when
	/// LatentStyles is null. When both are null, nothing is written.
	/// </summary>
	private void WriteLatentStyles()
	{
		if (document.LatentStyles != null)
		{
			document.LatentStyles.WriteTo(writer.ᜂ());
		}
		else if (document.LatentStyles2010 != null)
		{
			WriteBinaryPart(document.LatentStyles2010);
		}
	}
}
