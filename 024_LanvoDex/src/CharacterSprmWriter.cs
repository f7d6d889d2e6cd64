/// <summary>
/// Builds the character property pairs for one run and passes them, with a value from the context,
/// to alwf. Runs flagged by aciv() get fixed font, size and flag values. Other runs take their
/// font, size and styles from acja() when it is set and from aciz() otherwise, then add a color.
/// All pairs go into the list returned by properties.acio() before acin() and the final alwf call.
/// </summary>
internal class CharacterSprmWriter
{
	public void WriteCharacterSprms(FormattedRun run, DocumentContext2 context)
	{
		System.Drawing.Color color;
		context.agbo().agcn().agbd(run.aciy());
		CharacterProperties properties = new CharacterProperties();
		System.Collections.ArrayList arrayList = properties.acio();
		// In this branch the color's alpha is ignored, so its R, G and B bytes are written
		// unchanged, and the font index 2 and size 14 are fixed rather than looked up.
		if (run.aciv())
		{
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRsidProp, new byte[4] { 32, 75, 221, 0 }));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRsidText, new byte[4] { 32, 75, 221, 0 }));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFSpec, new byte[1] { 1 }));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFNoProof, new byte[1] { 1 }));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRgFtc0, (short)2));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRgFtc1, (short)2));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRgFtc2, (short)2));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHps, (short)14));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHpsBi, (short)14));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCCv, new byte[4]
			{
				run.aciw().R,
				run.aciw().G,
				run.aciw().B,
				0
			}));
		}
		else
		{
			// One index fills all three font slots. acja() is used when it is set, and only when
			// it is null does the lookup use aciz().ajvm() together with aciy().
			short fontIndex;
			if (run.acja() != null)
			{
				fontIndex = context.agbo().agck().alwf(run.acja());
			}
			else
			{
				fontIndex = context.agbo().agck().alwf(run.aciz().ajvm(), run.aciy());
			}
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRgFtc0, fontIndex));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRgFtc1, fontIndex));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRgFtc2, fontIndex));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRsidProp, new byte[4] { 32, 75, 221, 0 }));
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRsidText, new byte[4] { 32, 75, 221, 0 }));
			// When acix() is true, the third font slot is written a second time and the same index
			// is also set as the bidirectional font.
			if (run.acix())
			{
				arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFBiDi, new byte[1] { 1 }));
				arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRgFtc2, fontIndex));
				arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFtcBi, fontIndex));
			}
			if (run.acja() != null)
			{
				// Doubling turns a point size into half-points, and the cast truncates: 10.5 gives
				// 21, while 10.25 gives 20.5 and is stored as 20.
				arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHps, (short)(run.acja().yhh() * 2f)));
			}
			else
			{
				arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHps, (short)(run.aciz().ajvo() * 2f)));
			}
			if (run.acja() != null)
			{
				arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHpsBi, (short)(run.acja().yhh() * 2f)));
			}
			else
			{
				arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHpsBi, (short)(run.aciz().ajvo() * 2f)));
			}
			// Strikeout and underline are written only when acja() is set, so the aciz() path can
			// produce bold and italic alone.
			if (run.acja() != null)
			{
				if (run.acja().yhb().HasFlag(System.Drawing.FontStyle.Bold))
				{
					arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFBold, new byte[1] { 129 }));
				}
				if (run.acja().yhb().HasFlag(System.Drawing.FontStyle.Italic))
				{
					arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFItalic, new byte[1] { 129 }));
				}
				if (run.acja().yhb().HasFlag(System.Drawing.FontStyle.Strikeout))
				{
					arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFStrike, new byte[1] { 129 }));
				}
				if (run.acja().yhb().HasFlag(System.Drawing.FontStyle.Underline))
				{
					arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCKul, new byte[1] { 1 }));
				}
			}
			else
			{
				if (run.aciz().ajvp())
				{
					arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFBold, new byte[1] { 129 }));
				}
				if (run.aciz().ajvn())
				{
					arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFItalic, new byte[1] { 129 }));
				}
			}
			// This pair is added for every run in this branch, ahead of the sprmCCv pair that
			// follows.
			arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCIco, new byte[1] { 6 }));
			color = run.aciw();
			// A color that is not fully opaque is blended over white per channel as (1 - a) * 255
			// + a * c, with a = A / 255, and the result is truncated to a byte. For example, A = 0
			// gives 255 for every channel, so a fully transparent color is written as white.
			if (color.A != byte.MaxValue)
			{
				float alpha = (float)(int)run.aciw().A / 255f;
				byte red = (byte)((1f - alpha) * 255f + alpha * (float)(int)run.aciw().R);
				byte green = (byte)((1f - alpha) * 255f + alpha * (float)(int)run.aciw().G);
				byte blue = (byte)((1f - alpha) * 255f + alpha * (float)(int)run.aciw().B);
				arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCCv, new byte[4] { red, green, blue, 0 }));
			}
			else
			{
				arrayList.Add(Sprm.CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCCv, new byte[4]
				{
					run.aciw().R,
					run.aciw().G,
					run.aciw().B,
					0
				}));
			}
		}
		// acin() runs once every pair has been added, before the properties are passed to alwf
		// together with the value from agcn().agbb().
		properties.acin();
		context.agbo().agck().alwf(properties, context.agbo().agcn().agbb());
	}
}
