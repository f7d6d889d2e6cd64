/*
 * Writes a fixed sequence of metadata entries to a PdfMetadataTarget. It starts with altq, then
 * writes five name pairs, six text entries, one list entry and a date. Two optional date blocks, a
 * final text entry and a closing altr() follow.
 */
using LanvoDex.Actions;
using System;

internal class MetadataWriter
{
	/// <summary>
	/// A private constructor keeps the class static-only.
	/// </summary>
	private MetadataWriter()
	{
	}

	public static void WriteMetadata(PdfMetadataTarget target, string text1, string text2, string text3, string text4, string text5, string text6, string listText, DateTime date1, DateTime date2, DateTime date3, string lastText)
	{
		target.altq(PdfNamedAction.b("", 15));
		target.altr(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		target.altr(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		target.altr(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		target.altr(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		target.altr(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		target.alty(PdfNamedAction.b("", 15), text1);
		target.alty(PdfNamedAction.b("", 15), text2);
		target.alty(PdfNamedAction.b("", 15), text3);
		target.alty(PdfNamedAction.b("", 15), text4);
		target.alty(PdfNamedAction.b("", 15), text5);
		target.alty(PdfNamedAction.b("", 15), text6);
		target.altu(PdfNamedAction.b("", 15), listText);
		// date1 is written directly without the year check, so a default DateTime is still emitted
		// here.
		target.alty(PdfNamedAction.b("", 15), date1);
		// date2 and date3 go through WriteDateEntry, which drops them when unset.
		MetadataWriter.WriteDateEntry(target, PdfNamedAction.b("", 15), date2);
		MetadataWriter.WriteDateEntry(target, PdfNamedAction.b("", 15), date3);
		target.alty(PdfNamedAction.b("", 15), lastText);
		target.altr();
	}

	private static void WriteDateEntry(PdfMetadataTarget target, string name, DateTime date)
	{
		// default(DateTime) and DateTime.MinValue both have Year 1, so an unset date writes
		// nothing at all.
		if (date.Year <= 1)
		{
			return;
		}
		// A written date is always the same four-call block, ending with alts(), with the value
		// formatted by NumberFormatter3.atgd.
		target.altp(PdfNamedAction.b("", 8) + name);
		target.altr(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
		target.altz(NumberFormatter3.atgd(date));
		target.alts();
	}
}
