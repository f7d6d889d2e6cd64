/*
 * Writes one page element: it requires both a width and a height in its format attributes and
 * throws ArgumentException if either is missing. It starts the page with DrawLine when a top
 * margin is present and with MoveTo otherwise, writes each child in order, and then calls Save.
 * PageSize exposes the same two dimensions under the same check.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class PaperFormatter : ElementList3
{
	internal PaperFormatter(FormatAttributes format)
		: base(format)
	{
	}

	internal override void WriteTo(PageWriter writer)
	{
		if (!Format().Contains(FormatAttributeEnum.Width) || !Format().Contains(FormatAttributeEnum.Height))
		{
			throw new ArgumentException(string.Concat(PdfNamedAction.DecryptString("᫄狆ᙈﰌⰎ㨐挒扔綖퐘퓚튜쩞ᵠῢ āḤΩ䄨䌪椬桮筰쬲ᅴ䩾䱀ᵂ藄皆ᝈ᱊峌㍎獐㎒㕔罖搘牚䉜ᱞōđṓ㊢挤杦硨", 2), ToString()));
		}
		if (Format().Contains(FormatAttributeEnum.TopMargin))
		{
			writer.DrawLine((float)Format().GetValue(FormatAttributeEnum.Width), (float)Format().GetValue(FormatAttributeEnum.Height), Format());
		}
		else
		{
			writer.MoveTo((float)Format().GetValue(FormatAttributeEnum.Width), (float)Format().GetValue(FormatAttributeEnum.Height));
		}
		// Children are written after the page has been started and before Save, so their output
		// belongs to this page.
		foreach (ElementList3 child in this)
		{
			child.WriteTo(writer);
		}
		writer.Save();
	}

	/// <summary>
	/// Applies the same width-and-height check as WriteTo and throws ArgumentException when either
	/// value is missing.
	/// </summary>
	internal SizeF PageSize
	{
		get
		{
			if (!Format().Contains(FormatAttributeEnum.Width) || !Format().Contains(FormatAttributeEnum.Height))
			{
				throw new ArgumentException(PdfNamedAction.DecryptString("⥃ᘅ緇睉ࡋ歍≯㕱忳㕵岷‹⑽吿ᙁⱃസ潝掟湡㭣䭥碧粩", 1));
			}
			return new SizeF((float)Format().GetValue(FormatAttributeEnum.Width), (float)Format().GetValue(FormatAttributeEnum.Height));
		}
	}
}
