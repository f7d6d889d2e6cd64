/*
 * Stores a section's page margins, header and footer distances and gutter, filled in one property
 * record at a time by ApplySprm, and turns them into named entries. GetAttributes lists the seven
 * stored values in a fixed order. EmitLayout writes entries into an ElementContainer2 for one of
 * three modes, adjusting margins by the border data the loader returns from GetColumns. Every
 * field starts null and is set only when a matching record arrives, so output reflects only
 * records applied before the call.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SectionLayout2 : PropertyBase
{
	/// <summary>
	/// Top and bottom are TabPosition values read as signed numbers; the other five are TwipsValue
	/// read as unsigned numbers.
	/// </summary>
	private TabPosition topMargin;

	private TwipsValue rightMargin;

	private TabPosition bottomMargin;

	private TwipsValue leftMargin;

	private TwipsValue headerDistance;

	private TwipsValue footerDistance;

	private TwipsValue gutter;

	/// <summary>
	/// Reads the first two bytes of RawData for the seven handled record kinds. A later record of
	/// the same kind replaces the earlier value. RawData with fewer than two bytes makes
	/// BitConverter throw.
	/// </summary>
	internal bool ApplySprm(PrlEntry prl)
	{
		switch ((SprmEnum)prl.Sprm.aafc())
		{
		case SprmEnum.sprmSDyaTop:
			// Signed read: bytes FF FF give -1 here, while the same bytes give 65535 in the
			// unsigned cases below.
			topMargin = new TabPosition(BitConverter.ToInt16(prl.RawData, 0));
			return true;
		case SprmEnum.sprmSDyaBottom:
			bottomMargin = new TabPosition(BitConverter.ToInt16(prl.RawData, 0));
			return true;
		case SprmEnum.sprmSDyaHdrTop:
			headerDistance = new TwipsValue(BitConverter.ToUInt16(prl.RawData, 0));
			return true;
		case SprmEnum.sprmSDyaHdrBottom:
			footerDistance = new TwipsValue(BitConverter.ToUInt16(prl.RawData, 0));
			return true;
		case SprmEnum.sprmSDxaLeft:
			leftMargin = new TwipsValue(BitConverter.ToUInt16(prl.RawData, 0));
			return true;
		case SprmEnum.sprmSDxaRight:
			rightMargin = new TwipsValue(BitConverter.ToUInt16(prl.RawData, 0));
			return true;
		case SprmEnum.sprmSDzaGutter:
			gutter = new TwipsValue(BitConverter.ToUInt16(prl.RawData, 0));
			return true;
		default:
			// False tells the caller this record belongs to some other handler; no field changes.
			return false;
		}
	}

	/// <summary>
	/// The seven entries always come in the order top, right, bottom, left, header, footer, gutter,
	/// and a field never set is passed as null.
	/// </summary>
	public ChildNode[] GetAttributes()
	{
		int key = 12;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), topMargin));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), rightMargin));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), bottomMargin));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), leftMargin));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), headerDistance));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), footerDistance));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), gutter));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	public NamedActionItem[] GetChildren()
	{
		return new NamedActionItem[0];
	}

	/// <summary>
	/// Emits entries in container order for the given mode. Each margin is adjusted by the matching
	/// border from GetColumns, and borders.Offset() picks which formula applies.
	/// </summary>
	internal void EmitLayout(ElementContainer2 container, RenderContext context, string mode, SectionPropertyLoader loader)
	{
		int key = 10;
		PageBorders borders = loader.GetColumns();
		// A null or empty mode falls back to the default name, so the method always takes one of
		// the branches below.
		if (mode == null || mode.Length == 0)
		{
			mode = PdfNamedAction.b("", key);
		}
		// This branch emits the header and footer distances, then the right and left margins, and
		// skips any field that is null.
		if (mode == PdfNamedAction.b("", key))
		{
			if (headerDistance != null)
			{
				container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(headerDistance.ygh())));
			}
			if (footerDistance != null)
			{
				container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(footerDistance.ygh())));
			}
			if (rightMargin != null)
			{
				if (borders != null && borders.RightBorder() != null)
				{
					if (borders.Offset() != 0)
					{
						// With a non-zero offset the border is taken out of the margin: ygh 72,
						// agpv 16, lkw 4 gives 72 - 2 - 4 = 66.
						container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(rightMargin.ygh() - borders.RightBorder().agpv() / 8f - borders.RightBorder().agpt().lkw())));
					}
					else
					{
						// With a zero offset only the border's own lkw value is emitted, not the
						// margin.
						container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.RightBorder().agpt().lkw())));
					}
				}
				else
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(rightMargin.ygh())));
				}
			}
			if (leftMargin != null)
			{
				if (borders != null && borders.LeftBorder() != null)
				{
					if (borders.Offset() != 0)
					{
						container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(leftMargin.ygh() - borders.LeftBorder().agpv() / 8f - borders.LeftBorder().agpt().lkw())));
					}
					else
					{
						container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.LeftBorder().agpt().lkw())));
					}
				}
				else
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(leftMargin.ygh())));
				}
			}
			return;
		}
		// This branch handles the top and bottom edges when there are no borders, and every edge
		// otherwise.
		if (mode == PdfNamedAction.b("", key))
		{
			if (borders == null)
			{
				if (topMargin != null)
				{
					if (headerDistance == null)
					{
						container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(topMargin.aogb())));
					}
					else if (loader.GetHeader() == null || loader.GetHeader().nym().Count <= 2)
					{
						// A header distance with no header, or a header whose nym() has at most
						// two items, emits (aofz - ygg) / 20: 1440 and 720 give 36.
						container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix((topMargin.aofz() - headerDistance.ygg()) / 20f)));
					}
					else
					{
						// Otherwise the larger value plus half the gap is used: aofz 1440, ygg 720
						// gives (1440 + 360) / 20 = 90. If the two are equal, neither test passes
						// and no top entry is written.
						if (topMargin.aofz() > headerDistance.ygg())
						{
							container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix((topMargin.aofz() + (topMargin.aofz() - headerDistance.ygg()) / 2f) / 20f)));
						}
						if (headerDistance.ygg() > topMargin.aofz())
						{
							container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix((headerDistance.ygg() + (headerDistance.ygg() - topMargin.aofz()) / 2f) / 20f)));
						}
					}
				}
				// Bottom follows the simple top rule: (aofz - ygg) / 20 when a footer distance
				// exists, aogb() when it does not.
				if (bottomMargin != null)
				{
					if (footerDistance != null)
					{
						container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix((bottomMargin.aofz() - footerDistance.ygg()) / 20f)));
					}
					else
					{
						container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(bottomMargin.aogb())));
					}
				}
				return;
			}
			// From here the fields are used without null checks, so topMargin, headerDistance,
			// bottomMargin, footerDistance and both side margins must already be set for any edge
			// that has a border.
			if (borders.TopBorder() != null)
			{
				if (borders.Offset() != 0)
				{
					// The non-zero offset emits two entries for the top edge: the margin minus
					// header distance, border lkw and agpv / 8, then the border lkw alone.
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(topMargin.aogb() - headerDistance.ygh() - borders.TopBorder().agpt().lkw() - borders.TopBorder().agpv() / 8f)));
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.TopBorder().agpt().lkw())));
				}
				else
				{
					// The zero offset emits the same two quantities split differently: border lkw
					// less header distance, then margin less border lkw and agpv / 8.
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.TopBorder().agpt().lkw() - headerDistance.ygh())));
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(topMargin.aogb() - borders.TopBorder().agpt().lkw() - borders.TopBorder().agpv() / 8f)));
				}
			}
			if (borders.BottomBorder() != null)
			{
				if (borders.Offset() != 0)
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(bottomMargin.aogb() - footerDistance.ygh() - borders.BottomBorder().agpt().lkw() - borders.BottomBorder().agpv() / 8f)));
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.BottomBorder().agpt().lkw())));
				}
				else
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.BottomBorder().agpt().lkw() - footerDistance.ygh())));
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(bottomMargin.aogb() - borders.BottomBorder().agpt().lkw() - borders.BottomBorder().agpv() / 8f)));
				}
			}
			// For the sides this branch reverses the first one: a non-zero offset emits only the
			// border lkw, and a zero offset subtracts the border from the margin.
			if (borders.LeftBorder() != null)
			{
				if (borders.Offset() != 0)
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.LeftBorder().agpt().lkw())));
				}
				else
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(leftMargin.ygh() - borders.LeftBorder().agpv() / 8f - borders.LeftBorder().agpt().lkw())));
				}
			}
			if (borders.RightBorder() != null)
			{
				if (borders.Offset() != 0)
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.RightBorder().agpt().lkw())));
				}
				else
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(rightMargin.ygh() - borders.RightBorder().agpv() / 8f - borders.RightBorder().agpt().lkw())));
				}
			}
			return;
		}
		// The last mode emits only left and right border entries, and nothing at all when
		// GetColumns returned null.
		if (mode == PdfNamedAction.b("", key) && borders != null)
		{
			if (borders.LeftBorder() != null)
			{
				if (borders.Offset() != 0)
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.LeftBorder().agpt().lkw())));
				}
				else
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(leftMargin.ygh() - borders.LeftBorder().agpv() / 8f - borders.LeftBorder().agpt().lkw())));
				}
			}
			if (borders.RightBorder() != null)
			{
				if (borders.Offset() != 0)
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(borders.RightBorder().agpt().lkw())));
				}
				else
				{
					container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix(rightMargin.ygh() - borders.RightBorder().agpv() / 8f - borders.RightBorder().agpt().lkw())));
				}
			}
		}
	}
}
