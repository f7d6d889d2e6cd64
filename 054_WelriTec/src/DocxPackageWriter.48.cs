/*
 * Writes formatting objects as nested elements through writer, where each aezt call opens a level
 * that a later parameterless aezq call closes. Element and attribute names come from
 * BookmarkStart.b and the tagNames lookup. WriteCharacterFormat and WriteParagraphFormat each open
 * one outer element, add optional child groups guarded by HasValue or IsDefault checks, and hand
 * shading colors to WriteCharacterStyleValues or WriteParagraphStyleValues. WriteCharacterFormat
 * also nests WriteRowFormat's output before it closes. WriteLatentStyles stands apart and writes
 * from one of two latent style sources.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
	private void WriteCharacterFormat(CharacterFormat2 format)
	{
		writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
		// Borders are written only when they are non-default and key 1 is set, and both must hold.
		// WriteBorders runs inside the child element, so the aezq after it closes that child.
		if (!format.acxl().IsDefault && format.HasValue(1))
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			WriteBorders(format.acxl(), 8);
			writer.aezq();
		}
		WriteCharacterStyleValues(format);
		// When acxo() is false, this child is emitted with no content; when it is true, nothing is
		// written.
		if (!format.acxo())
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			writer.aezq();
		}
		if (!format.acxj().IsDefault && format.HasValue(2))
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			WritePaddings(format.acxj());
			writer.aezq();
		}
		// The row format goes into the outer element that is still open, so this call must come
		// before the final aezq.
		WriteRowFormat(format.acxn());
		writer.aezq();
	}

	private void WriteRowFormat(RowFormat2 format)
	{
		writer.aezt(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)]);
		if (format.fam())
		{
			writer.aezt(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)]);
			writer.aezq();
		}
		if (format.fao())
		{
			writer.aezt(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)]);
			writer.aezq();
		}
		if (!format.fan())
		{
			writer.aezt(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)]);
			writer.aezq();
		}
		// The value is scaled by 20 before koe formats it: for example, faq() = 12.5 gives 250. A
		// fixed second attribute follows it.
		if (format.HasValue(4290))
		{
			writer.aezt(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)]);
			writer.aezp(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], koe(format.faq() * 20f));
			writer.aezp(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], BookmarkStart.b("", 9));
			writer.aezq();
		}
		if (format.HasValue(4010))
		{
			writer.aezt(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)]);
			RowAlignment rowAlignment = format.far();
			// Only Center and Right get their own branch; every other RowAlignment value falls to
			// default.
			switch (rowAlignment)
			{
			case RowAlignment.Center:
				writer.aezq(BookmarkStart.b("", 9), BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], BookmarkStart.b("", 9));
				break;
			case RowAlignment.Right:
				writer.aezq(BookmarkStart.b("", 9), BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], BookmarkStart.b("", 9));
				break;
			default:
				writer.aezq(BookmarkStart.b("", 9), BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], BookmarkStart.b("", 9));
				break;
			}
			writer.aezq();
		}
		writer.aezq();
	}

	private void WriteParagraphFormat(BorderSpec3 format)
	{
		writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
		// Keys 4500 and 4510 are written only when the owner is a TableStyle3; other owners skip
		// them even if the value is set.
		if (format.OwnerBase is TableStyle3 && format.HasValue(4500))
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			writer.aezq(BookmarkStart.b("", 4), BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], format.vpx().ToString());
			writer.aezq();
		}
		if (format.OwnerBase is TableStyle3 && format.HasValue(4510))
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			writer.aezq(BookmarkStart.b("", 4), BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], format.vpw().ToString());
			writer.aezq();
		}
		if (format.HasValue(4010))
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			RowAlignment rowAlignment = format.vpv();
			switch (rowAlignment)
			{
			case RowAlignment.Center:
				writer.aezq(BookmarkStart.b("", 4), BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], BookmarkStart.b("", 4));
				break;
			case RowAlignment.Right:
				writer.aezq(BookmarkStart.b("", 4), BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], BookmarkStart.b("", 4));
				break;
			default:
				writer.aezq(BookmarkStart.b("", 4), BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], BookmarkStart.b("", 4));
				break;
			}
			writer.aezq();
		}
		if (format.HasValue(4290))
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			// The same ×20 scaling as in WriteRowFormat applies here and for key 4340: for
			// example, vpu() = 6 gives 120.
			writer.aezp(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], koe(format.vpu() * 20f));
			writer.aezp(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], BookmarkStart.b("", 4));
			writer.aezq();
		}
		if (format.HasValue(4340))
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			writer.aezp(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], koe(format.vpp() * 20f));
			writer.aezp(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)], BookmarkStart.b("", 4));
			writer.aezq();
		}
		if (!format.vps().IsDefault && format.HasValue(1))
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			WriteBorders(format.vps(), 8);
			writer.aezq();
		}
		// Paddings here depend on key 3, while WriteCharacterFormat checks key 2.
		if (!format.vpt().IsDefault && format.HasValue(3))
		{
			writer.aezt(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);
			WritePaddings(format.vpt());
			writer.aezq();
		}
		// Shading is written last, still inside the outer element that closes on the next line.
		WriteParagraphStyleValues(format);
		writer.aezq();
	}

	private void WriteCharacterStyleValues(CharacterFormat2 format)
	{
		// If none of keys 3, 4 or 5 is set, the method returns before opening anything, so no
		// empty element is produced.
		if (!format.HasValue(3) && !format.HasValue(4) && !format.HasValue(5))
		{
			return;
		}
		writer.aezt(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)]);
		// Once the element is open, the acxm shading value is always written, even if only key 3
		// or key 4 triggered the write.
		string shadingValue = kod(format.acxm());
		writer.aezq(BookmarkStart.b("", 9), BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], shadingValue);
		// A real color is written through kod. If the color is Empty but key 4 is present (HasKey,
		// not HasValue), a fixed string is written instead; with neither, the attribute is
		// omitted.
		if (format.acxk() != Color.Empty)
		{
			writer.aezp(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], kod(format.acxk()));
		}
		else if (format.HasKey(4))
		{
			writer.aezp(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], BookmarkStart.b("", 9));
		}
		if (format.acxi() != Color.Empty)
		{
			writer.aezp(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], kod(format.acxi()));
		}
		else if (format.HasKey(3))
		{
			writer.aezp(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], BookmarkStart.b("", 9));
		}
		writer.aezq();
	}

	private void WriteParagraphStyleValues(BorderSpec3 format)
	{
		// This follows the same pattern as WriteCharacterStyleValues, with keys 108, 111 and 110.
		if (!format.HasValue(108) && !format.HasValue(111) && !format.HasValue(110))
		{
			return;
		}
		writer.aezt(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)]);
		string shadingValue = kod(format.vpq());
		writer.aezq(BookmarkStart.b("", 0), BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)], shadingValue);
		// Key 111 pairs with vpo and key 108 with vpn in the Empty-color fallbacks below.
		if (format.vpo() != Color.Empty)
		{
			writer.aezp(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)], kod(format.vpo()));
		}
		else if (format.HasKey(111))
		{
			writer.aezp(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)], BookmarkStart.b("", 0));
		}
		if (format.vpn() != Color.Empty)
		{
			writer.aezp(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)], kod(format.vpn()));
		}
		else if (format.HasKey(108))
		{
			writer.aezp(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)], BookmarkStart.b("", 0));
		}
		writer.aezq();
	}

	private void WriteLatentStyles()
	{
		// LatentStyles takes precedence, and the return keeps both sources from being written; if
		// both are null, nothing is emitted.
		if (document.LatentStyles != null)
		{
			// WriteTo receives the object returned by writer.aezo(), not writer itself.
			document.LatentStyles.WriteTo(writer.aezo());
			return;
		}
		if (document.LatentStyles2010 != null)
		{
			WriteStreamContent(document.LatentStyles2010);
		}
	}
}
