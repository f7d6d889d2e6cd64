/*
 * Turns one character run into a formatted span of output: the run's text is appended to the
 * writer's text state, then a PropertyCommand of sprm operations for font, size, style and colour
 * is built and registered at the text state's position. Symbol runs get a fixed set (font index 2,
 * size value 14) and take only their colour from the run. Other runs take font, size and style
 * from their Font object when it is present, and otherwise from their text style.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class CharacterPropertyWriter
{
	public void WriteCharacterProperties(CharacterRun run, ConversionContext context)
	{
		// The text is appended first, so the position that AddRunProperties reads at the end is
		// the one after this run's text.
		context.GetWriter().GetTextState().AppendText(run.GetText());
		PropertyCommand command = new PropertyCommand();
		if (run.IsSymbol())
		{
			Color symbolColor = run.GetColor();
			command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCRsidProp, new byte[4]
			{
				32,
				75,
				221,
				0
			}));
			command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCRsidText, new byte[4]
			{
				32,
				75,
				221,
				0
			}));
			command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCFSpec, new byte[1]
			{
				1
			}));
			command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCFNoProof, new byte[1]
			{
				1
			}));
			// Symbol runs ignore the run's own font and size, and all three font slots point at
			// index 2.
			command.GetSprms().Add(SprmOperation.CreateFromInt(SprmEnum.sprmCRgFtc0, 2));
			command.GetSprms().Add(SprmOperation.CreateFromInt(SprmEnum.sprmCRgFtc1, 2));
			command.GetSprms().Add(SprmOperation.CreateFromInt(SprmEnum.sprmCRgFtc2, 2));
			command.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmCHps, (short)14));
			command.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmCHpsBi, (short)14));
			command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCCv, new byte[4]
			{
				symbolColor.R,
				symbolColor.G,
				symbolColor.B,
				0
			}));
		}
		else
		{
			short ftcindex;
			// Without a Font object, the font is registered by its style name together with the
			// run text. Either AddFont call returns the index that every font sprm below reuses.
			if (run.GetFont() == null)
			{
				ftcindex = context.GetWriter().GetFormatting().AddFont(run.GetTextStyle().GetFontName(), run.GetText());
			}
			else
			{
				ftcindex = context.GetWriter().GetFormatting().AddFont(run.GetFont());
			}
			command.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmCRgFtc0, ftcindex));
			command.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmCRgFtc1, ftcindex));
			command.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmCRgFtc2, ftcindex));
			command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCRsidProp, new byte[4]
			{
				32,
				75,
				221,
				0
			}));
			command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCRsidText, new byte[4]
			{
				32,
				75,
				221,
				0
			}));
			if (run.IsRightToLeft())
			{
				command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCFBiDi, new byte[1]
				{
					1
				}));
				// Right-to-left runs repeat sprmCRgFtc2 with the same index and also set the
				// bidirectional font, so both scripts use one font.
				command.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmCRgFtc2, ftcindex));
				command.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmCFtcBi, ftcindex));
			}
			// Sizes are doubled and then truncated to short, so 10.5 gives 21 and 10.3 gives 20
			// (20.6 cut down). sizeBi is computed the same way and always equals size.
			float size = (run.GetFont() != null) ? (run.GetFont().GetSize() * 2f) : (run.GetTextStyle().GetFontSize() * 2f);
			command.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmCHps, (short)size));
			float sizeBi = (run.GetFont() != null) ? (run.GetFont().GetSize() * 2f) : (run.GetTextStyle().GetFontSize() * 2f);
			command.GetSprms().Add(SprmOperation.CreateFromShort(SprmEnum.sprmCHpsBi, (short)sizeBi));
			// Strikeout and underline come only from a Font object, because the text-style
			// fallback carries bold and italic only.
			if (run.GetFont() != null)
			{
				if ((run.GetFont().GetStyle() & FontStyle.Bold) != 0)
				{
					command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCFBold, new byte[1]
					{
						129
					}));
				}
				if ((run.GetFont().GetStyle() & FontStyle.Italic) != 0)
				{
					command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCFItalic, new byte[1]
					{
						129
					}));
				}
				if ((run.GetFont().GetStyle() & FontStyle.Strikeout) != 0)
				{
					command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCFStrike, new byte[1]
					{
						129
					}));
				}
				if ((run.GetFont().GetStyle() & FontStyle.Underline) != 0)
				{
					command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCKul, new byte[1]
					{
						1
					}));
				}
			}
			else
			{
				if (run.GetTextStyle().IsBold())
				{
					command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCFBold, new byte[1]
					{
						129
					}));
				}
				if (run.GetTextStyle().IsItalic())
				{
					command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCFItalic, new byte[1]
					{
						129
					}));
				}
			}
			command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCIco, new byte[1]
			{
				6
			}));
			Color color = run.GetColor();
			// A colour that is not fully opaque is blended over white. With A = 51 (alpha about
			// 0.2) and R = 100, red is about 0.8 * 255 + 0.2 * 100 = 224, and A = 0 gives pure
			// white.
			if (color.A != 255)
			{
				float alpha = color.A / 255f;
				byte red = (byte)((1f - alpha) * 255f + alpha * color.R);
				byte green = (byte)((1f - alpha) * 255f + alpha * color.G);
				byte blue = (byte)((1f - alpha) * 255f + alpha * color.B);
				command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCCv, new byte[4]
				{
					red,
					green,
					blue,
					0
				}));
			}
			else
			{
				command.GetSprms().Add(SprmOperation.CreateFromBytes(SprmEnum.sprmCCv, new byte[4]
				{
					color.R,
					color.G,
					color.B,
					0
				}));
			}
		}
		// Every branch reaches this point, so each run yields exactly one completed property set,
		// registered after its text.
		command.Complete();
		context.GetWriter().GetFormatting().AddRunProperties(command, context.GetWriter().GetTextState().GetPosition());
	}
}
