/*
 * Appends a run's label text and then registers one character-property record for it at the text
 * position just after that label. Visible runs get only a fixed set of flag entries. Other runs
 * get a font id, size, weight, slant, decoration and colour, taken from Owner when it is set and
 * otherwise from Details. Formats() is used both to obtain the font id and to store the finished
 * record.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class RunFormatWriter
{
	public void WriteRunProperties(ReportItem run, DocumentVisitor bodyWriter)
	{
		// The label is appended first, so GetPosition at the end points past this run's text.
		bodyWriter.Source.Text().Append(run.Label);
		ContainerRecord6 list = new ContainerRecord6();
		if(run.Visible)
		{
			list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCRsidProp, new byte[] { 0x20, 0x4b, 0xdd, 0 }));
			list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCRsidText, new byte[] { 0x20, 0x4b, 0xdd, 0 }));
			list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCFSpec, new byte[] { 1 }));
			list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCFNoProof, new byte[] { 1 }));
		}
		else
		{
			short fontId;
			// Without an Owner, the font is registered from Details' font name together with the
			// label; with one, the Owner itself is registered. Either way, the returned id fills
			// all three font slots below.
			if(run.Owner == null)
			{
				fontId = bodyWriter.Source.Formats().Add(run.Details.GetFontName(), run.Label);
			}
			else
			{
				fontId = bodyWriter.Source.Formats().Add(run.Owner);
			}
			list.Children.Add(Sprm.CreateFromShort(SprmEnum.sprmCRgFtc0, fontId));
			list.Children.Add(Sprm.CreateFromShort(SprmEnum.sprmCRgFtc1, fontId));
			list.Children.Add(Sprm.CreateFromShort(SprmEnum.sprmCRgFtc2, fontId));
			list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCRsidProp, new byte[] { 0x20, 0x4b, 0xdd, 0 }));
			list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCRsidText, new byte[] { 0x20, 0x4b, 0xdd, 0 }));
			// Selected runs also get the bidirectional flag and the same font id in the
			// bidirectional font slot.
			if(run.Selected)
			{
				list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCFBiDi, new byte[] { 1 }));
				list.Children.Add(Sprm.CreateFromShort(SprmEnum.sprmCRgFtc2, fontId));
				list.Children.Add(Sprm.CreateFromShort(SprmEnum.sprmCFtcBi, fontId));
			}

			float fontSize = run.Owner != null ? run.Owner.GetSize() : run.Details.GetFontSize();
			// The size is doubled and truncated to short: 10.5 becomes 21 and 11.25 becomes 22.
			list.Children.Add(Sprm.CreateFromShort(SprmEnum.sprmCHps, (short)(fontSize * 2)));

			if(run.Owner != null)
			{
				if((run.Owner.GetStyle() & FontStyle.Bold) != 0)
				{
					list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCFBold, new byte[] { 0x81 }));
				}
				if((run.Owner.GetStyle() & FontStyle.Italic) != 0)
				{
					list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCFItalic, new byte[] { 0x81 }));
				}
				if((run.Owner.GetStyle() & FontStyle.Strikeout) != 0)
				{
					list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCFStrike, new byte[] { 0x81 }));
				}
				if((run.Owner.GetStyle() & FontStyle.Underline) != 0)
				{
					list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCKul, new byte[] { 0x1 }));
				}
			}
			else
			{
				if(run.Details.IsBold())
				{
					list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCFBold, new byte[] { 0x81 }));
				}
				if(run.Details.IsItalic())
				{
					list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCFItalic, new byte[] { 0x81 }));
				}
			}

			list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCIco, new byte[] { 6 }));
			// The colour bytes come straight from Tint's red, green and blue, followed by a
			// trailing zero.
			list.Children.Add(Sprm.CreateFromBytes(SprmEnum.sprmCCv, new byte[] { run.Tint.R, run.Tint.G, run.Tint.B, 0 }));
		}

		list.UpdateSize();
		bodyWriter.Source.Formats().Add(list, bodyWriter.Source.Text().GetPosition());
	}
}
