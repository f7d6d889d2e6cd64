/*
 * Dispatches one parsed RTF token on its numeric code and updates whatever that code affects: the
 * current character and paragraph properties in Properties, the WorkingNode being built, the list
 * and font tables, or the picture scaling state. Many codes share a handler and take a per-code
 * parameter from RtfKeywordTable.Entries instead of the token's own value. Others use token.Span()
 * as a number, or as an index into Values that is bounds-checked against ValueCount. Several
 * handlers act only when Properties.ResultType names the destination being read, so the same code
 * can be ignored in one group and applied in another.
 */
using System;
using RenvoNex.Implementation.IO.Common;
using RenvoNex.Implementation.IO.Rtf;

internal partial class DocumentStyleApplier : RtfParserBase, IDisposable
{
	/// <summary>
	/// Takes the token by reference; codes without a case fall to the default and are ignored.
	/// </summary>
	private void ProcessRtfToken(ref RecordView token)
	{
		switch (token.Code())
		{
			case 4:
			case 5:
			case 19:
			case 60:
			case 62:
			case 75:
			case 149:
			case 154:
			case 158:
			case 177:
			case 189:
			case 224:
			case 277:
			case 278:
			case 293:
			case 298:
			case 309:
			case 312:
			case 325:
				// Any nonzero value sets the flag and zero clears it, so a parameter of 0 switches
				// the property off explicitly.
				Properties.IsHidden = !(0 == token.Span());
				break;

			case 7:
			case 10:
			case 12:
			case 16:
			case 22:
			case 25:
			case 180:
			case 185:
			case 187:
			case 193:
			case 194:
			case 195:
			case 214:
			case 217:
				// The index comes from the keyword table, not from the token, so each of these
				// codes selects a fixed index; the byte cast keeps only the low eight bits.
				TargetIndex = (byte)RtfKeywordTable.Entries[token.Code()].Parameter;
				break;

			case 11:
			case 14:
			case 23:
			case 45:
			case 51:
			case 63:
			case 79:
			case 88:
			case 89:
			case 96:
			case 121:
			case 131:
			case 155:
			case 170:
			case 208:
			case 215:
			case 238:
			case 242:
			case 246:
			case 250:
			case 253:
			case 255:
			case 260:
			case 275:
			case 288:
			case 320:
			case 327:
			case 329:
				// Each code forwards its fixed table parameter to DispatchWrite, and the token's
				// own value is not used.
				DispatchWrite((byte)RtfKeywordTable.Entries[token.Code()].Parameter);
				break;

			case 21:
			case 36:
			case 76:
			case 247:
			case 273:
				// Honoured only while reading paragraph numbering; elsewhere these codes are
				// dropped.
				if (Properties.ResultType == RtfResultType.ParaNumbering)
				{
					Properties.SetOutline((byte)RtfKeywordTable.Entries[token.Code()].Parameter);
				}
				break;

			case 110:
			case 111:
			case 115:
			case 119:
			case 139:
			case 140:
				Properties.Alignment = (byte)RtfKeywordTable.Entries[token.Code()].Parameter;
				break;

			case 81:
			case 227:
			case 284:
				// Out-of-range indices are ignored. Index 0 does not read Values but takes
				// Properties.GetColor(), so entry 0 stands for the current color.
				if (token.Span() >= 0 && token.Span() < ValueCount)
				{
					if (token.Span() == 0)
					{
						Properties.BackColorIndex = Properties.GetColor();
					}
					else
					{
						Properties.BackColorIndex = Values[token.Span()];
					}
				}
				break;

			case 41:
			case 90:
				if (WorkingNode != null)
				{
					WorkingNode.IsActive = true;
				}
				break;

			case 87:
			case 147:
			case 308:
				if (Properties.ResultType == RtfResultType.ColorTable)
				{
					// Replaces one byte of CurrentValue, with the table parameter picking the byte
					// and times 8 giving the shift. With parameter 1 and value 300, bits 8 to 15
					// are cleared and 300 & 255 = 44 is written there, adding 44 << 8 = 11264.
					CurrentValue &= ~(255 << RtfKeywordTable.Entries[token.Code()].Parameter * 8);
					CurrentValue |= (token.Span() & 255) << RtfKeywordTable.Entries[token.Code()].Parameter * 8;
				}
				break;

			case 97:
			case 99:
				// TryGrow must succeed before the envelope at WorkingNode.Count is written; if it
				// fails, the alignment is dropped.
				if (token.Span() >= 0 && token.Span() < ValueCount && WorkingNode != null && WorkingNode.TryGrow())
				{
					WorkingNode.Envelopes[WorkingNode.Count].VerticalAlignment = (RtfVertAlignment)(byte)RtfKeywordTable.Entries[token.Code()].Parameter;
				}
				break;

			case 98:
			case 197:
				Properties.IsOutline = !(0 == token.Span());
				break;

			case 173:
			case 330:
				if (token.Span() >= 0 && token.Span() < ValueCount)
				{
					Properties.ColorIndex = Values[token.Span()];
					// A looked-up color equal to 16777215 is swapped for 13619151 before it is
					// kept.
					if (Properties.ColorIndex == 16777215)
					{
						Properties.ColorIndex = 13619151;
					}
				}
				break;

			case 6:
				if (Properties.ResultType == RtfResultType.Picture)
				{
					// defaultY is a percentage. At exactly 100 the value passes through unchanged;
					// otherwise it is scaled with integer division, so 2000 at 50 gives 2000 * 50
					// / 100 = 1000. Code 332 must arrive before this one for the scale to apply.
					if (defaultY == 100)
					{
						elementCount = token.Span();
					}
					else
					{
						elementCount = token.Span() * defaultY / 100;
					}
				}
				break;

			case 17:
				Properties.IsEmboss = !(0 == token.Span());
				break;

			case 40:
				ApplyParagraphProperties(false);
				break;

			case 43:
				if (Properties.ResultType == RtfResultType.ListLevelEntry && token.Span() > 0)
				{
					// Writes the delay of the level addressed by LineCount and Indent; zero and
					// negative values are ignored.
					CellRows[LineCount].Pairs[Indent].Delay = (short)token.Span();
				}
				break;

			case 47:
				// Runs at the top level, or inside a field result that is not yet closed; codes 67
				// and 125 use the same gating.
				if (Properties.ResultType == RtfResultType.None)
				{
					CloseDocument();
				}
				else if (Properties.ResultType == RtfResultType.FieldResult && !IsClosed)
				{
					CloseDocument();
				}
				break;

			case 50:
				if (Properties.ResultType == RtfResultType.ParaNumbering)
				{
					Properties.SetListId((short)1);
					Properties.SetListLevel((byte)0);
					Properties.SetOutline((byte)1);
				}
				break;

			case 54:
				ApplyParagraphProperties(true);
				break;

			case 57:
				if (token.Span() >= 0 && token.Span() < ValueCount)
				{
					if (token.Span() != 0)
					{
						// Index 0 writes the fixed value 16777215 instead of reading Values[0].
						Properties.SetColor(Values[token.Span()]);
					}
					else
					{
						Properties.SetColor(16777215);
					}
				}
				break;

			case 65:
				// Accepted only before the node has any envelopes (Count == 0); the upper bound
				// excludes 32767 itself, and the value goes to both Volume and Divider.
				if (token.Span() >= -32768 && token.Span() < 32767 && WorkingNode != null && WorkingNode.Count == 0)
				{
					WorkingNode.Volume = WorkingNode.Divider = (short)token.Span();
				}
				break;

			case 67:
				if (Properties.ResultType == RtfResultType.None)
				{
					ProcessItems();
				}
				else if (Properties.ResultType == RtfResultType.FieldResult && !IsClosed)
				{
					ProcessItems();
				}
				break;

			case 72:
				if (WorkingNode != null)
				{
					WorkingNode.IsMuted = true;
				}
				break;

			case 77:
				if (WorkingNode != null && WorkingNode.TryGrow())
				{
					WorkingNode.Envelopes[WorkingNode.Count].IsSmallCaps = true;
				}
				break;

			case 85:
				if (Properties.ResultType == RtfResultType.ParaNumbering && Properties.LineSpacing != -1)
				{
					// Skipped when LineSpacing is -1; otherwise it writes the delay of the current
					// list level in the row that LineSpacing selects.
					CellRows[Properties.LineSpacing].Pairs[Properties.GetListLevel()].Delay = (short)token.Span();
				}
				break;

			case 100:
				if (token.Span() >= 0 && token.Span() < 10)
				{
					// Only values 0 to 9 are kept; anything else leaves PendingCellCount
					// unchanged.
					PendingCellCount = token.Span();
				}
				break;

			case 101:
				// Converts a 1-based level 1..9 to the 0-based level 0..8, so 3 becomes level 2.
				if (Properties.ResultType == RtfResultType.ParaNumbering && token.Span() >= 1 && token.Span() <= 9 && Properties.LineSpacing == -1)
				{
					Properties.SetListId((short)0);
					Properties.SetListLevel((byte)(token.Span() - 1));
				}
				break;

			case 102:
				if (token.Span() >= 0 && token.Span() <= 3 && WorkingNode != null && WorkingNode.TryGrow())
				{
					WorkingNode.Envelopes[WorkingNode.Count].Underline2 = (byte)token.Span();
				}
				break;

			case 104:
				ProcessContent(true);
				break;

			case 112:
				if (Properties.ResultType == RtfResultType.FontTable || Properties.ResultType == RtfResultType.AltFontName || Properties.ResultType == RtfResultType.RealFontName)
				{
					// Before the font is switched, the name gathered in TextBuffer is stored on
					// the currently selected font, the buffer is cleared, and the selection is
					// reset to -1, so each name is flushed once.
					if (Properties.FontSize >= 0 && Properties.FontSize < fontCount)
					{
						FontEntries[Properties.FontSize].Name = RtfHelper.ReadString(TextBuffer);
						TextBuffer.Clear();
						Properties.FontSize = (short)(-1);
					}

					// Maps the token's font number to a slot; a negative result leaves the
					// selection at -1.
					short index = FontNameMap.Lookup((short)token.Span());
					if (index >= 0)
					{
						Properties.FontSize = index;
						if (index >= fontCount)
						{
							if (index >= FontEntries.Length)
							{
								// The array doubles, or grows to index + 1 if that is larger;
								// length 8 with index 20 gives 21. Only the first fontCount
								// entries are copied.
								FontEntry[] grown = new FontEntry[Math.Max(FontEntries.Length * 2, index + 1)];
								Array.Copy(FontEntries, grown, fontCount);
								FontEntries = grown;
							}

							// fontCount becomes one past the highest slot used, so slots skipped
							// between the old count and index keep default entries.
							fontCount = (short)(index + 1);
						}

						// A value stored for this font before the font was defined is written now
						// and then cleared, so it is applied only once.
						if (FontEntries[index].PendingValue.HasValue())
						{
							WriteValue(FontEntries[index].PendingValue);
							FontEntries[index].PendingValue = PropertyValue.Empty;
						}
					}
				}
				break;

			case 117:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null)
				{
					WorkingNode.Counter.Third = (short)token.Span();
				}
				break;

			case 118:
				ProcessContent(false);
				break;

			case 120:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null)
				{
					WorkingNode.Counter.Second = (short)token.Span();
				}
				break;

			case 125:
				if (Properties.ResultType == RtfResultType.None)
				{
					EndField(1);
				}
				else if (Properties.ResultType == RtfResultType.FieldResult && !IsClosed)
				{
					EndField(1);
				}
				break;

			case 130:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null)
				{
					WorkingNode.Counter.First = (short)token.Span();
				}
				break;

			case 135:
				Properties.IsEngrave = !(token.Span() == 0);
				break;

			case 137:
				Properties.RightIndent = (short)token.Span();
				break;

			case 138:
				Properties.SpaceAfter = (short)token.Span();
				break;

			case 141:
				Properties.SpaceBefore = (short)token.Span();
				break;

			case 142:
				if (token.Span() >= 0 && token.Span() < ValueCount && WorkingNode != null)
				{
					WorkingNode.Period = Values[token.Span()];
				}
				break;

			case 143:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null)
				{
					WorkingNode.Counter.Fourth = (short)token.Span();
				}
				break;

			case 150:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null)
				{
					WorkingNode.Offset = (short)token.Span();
				}
				break;

			case 153:
				if (Properties.ResultType == RtfResultType.Picture)
				{
					// Same scaling as code 6, but it uses the percentage that code 331 stored in
					// bufferSize.
					if (bufferSize == 100)
					{
						fieldResultLevel = token.Span();
					}
					else
					{
						fieldResultLevel = token.Span() * bufferSize / 100;
					}
				}
				break;

			case 156:
				{
					// Pending properties are applied before the new object container is opened.
					if (Dirty)
					{
						ApplyProperties();
					}

					OpenContainer(MetaContainerType.Object, true);
					ContainerNode container = CurrentContainer();
					container.SetProperty(PropertyPrecedence.Default, (ushort)49, "objattph://");
					IsNumbered = false;
					break;
				}

			case 159:
				if (WorkingNode != null && WorkingNode.TryGrow())
				{
					WorkingNode.Envelopes[WorkingNode.Count].IsHidden = true;
				}
				break;

			case 160:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null && WorkingNode.TryGrow())
				{
					WorkingNode.Envelopes[WorkingNode.Count].Offsets.Third = (short)token.Span();
				}
				break;

			case 162:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null && WorkingNode.TryGrow())
				{
					WorkingNode.Envelopes[WorkingNode.Count].Offsets.Second = (short)token.Span();
				}
				break;

			case 166:
				if (token.Span() >= 0 && token.Span() < ValueCount)
				{
					ApplyProperty(Values[token.Span()]);
				}
				break;

			case 169:
				Properties.ResetFont();
				break;

			case 171:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null && WorkingNode.TryGrow())
				{
					WorkingNode.Envelopes[WorkingNode.Count].Offsets.First = (short)token.Span();
				}
				break;

			case 172:
				if (Properties.ResultType == RtfResultType.ListTableEntry)
				{
					CellRows[LineCount].Length = token.Span();
				}
				else if (Properties.ResultType == RtfResultType.ListOverrideTableEntry)
				{
					// The search starts at row 1, skipping row 0, and the first row whose Length
					// matches is stored in the last CharWidths slot; with no match the slot keeps
					// its previous value.
					for (short row = 1; row < RowCount; row++)
					{
						if (CellRows[row].Length == token.Span())
						{
							CharWidths[CharCount - 1] = row;
							break;
						}
					}
				}
				break;

			case 175:
				Properties.IsInTable = true;
				break;

			case 178:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null && WorkingNode.TryGrow())
				{
					WorkingNode.Envelopes[WorkingNode.Count].Offsets.Fourth = (short)token.Span();
				}
				break;

			case 179:
				Properties.IsShadow = !(0 == token.Span());
				break;

			case 183:
				Properties.ResetParagraph();
				// Resetting paragraph properties also clears the pending cell count.
				PendingCellCount = 0;
				break;

			case 190:
				if (PendingCellCount == 0)
				{
					PendingCellCount = 1;
				}
				break;

			case 198:
			case 258:
				if (WorkingNode != null)
				{
					// Adds an envelope without writing into it; the result of TryGrow is ignored.
					WorkingNode.TryGrow();
				}
				break;

			case 199:
				ManageNestedTables();
				break;

			case 204:
				// The level must be below the Kind of the selected row, and the outline is then
				// read from that level's pair.
				if (Properties.LineSpacing >= 0 && token.Span() >= 0 && token.Span() < CellRows[Properties.LineSpacing].Kind)
				{
					Properties.SetListLevel((byte)token.Span());
					Properties.SetOutline(CellRows[Properties.LineSpacing].Pairs[Properties.GetListLevel()].Value);
				}
				break;

			case 205:
				Properties.FirstLineIndent = (short)token.Span();
				break;

			case 210:
				Properties.IsHidden = false;
				break;

			case 212:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null && WorkingNode.TryGrow())
				{
					WorkingNode.Envelopes[WorkingNode.Count].Scale = (short)token.Span();
				}
				break;

			case 218:
				if (Properties.ResultType != RtfResultType.ListOverrideTableEntry && token.Span() >= 1)
				{
					short listIndex = (short)token.Span();
					// The short cast can wrap large values, and any index outside 0..CharCount-1
					// falls back to slot 0 of CharWidths.
					if (listIndex < 0 || listIndex >= CharCount)
					{
						listIndex = 0;
					}

					Properties.SetListId(CharWidths[listIndex]);
					Properties.SetListLevel((byte)0);
					Properties.SetOutline(CellRows[Properties.LineSpacing].Pairs[Properties.GetListLevel()].Value);
				}
				break;

			case 219:
				if (token.Span() >= 0 && token.Span() <= 75)
				{
					// Only values 0 to 75 inclusive reach DispatchFlush.
					DispatchFlush((byte)token.Span());
				}
				break;

			case 228:
				if (Properties.ResultType == RtfResultType.ParaNumbering)
				{
					Properties.SetOutline((byte)0);
					Properties.SetListId((short)(-1));
				}
				break;

			case 236:
				if (token.Span() >= 0 && token.Span() < 32767 && WorkingNode != null)
				{
					WorkingNode.Sweep = (short)token.Span();
				}
				break;

			case 261:
				Properties.IsAllCaps = !(0 == token.Span());
				break;

			case 263:
				Properties.IsAllCaps = false;
				// Clears both caps flags at once, unlike codes 261 and 322, which each set one
				// flag from the value.
				Properties.IsSmallCaps = false;
				break;

			case 283:
				Properties.Indent = (short)token.Span();
				break;

			case 292:
				if (WorkingNode != null)
				{
					WorkingNode.IsStarted = true;
				}
				break;

			case 295:
				if (Properties.ResultType == RtfResultType.ListLevelEntry && token.Span() >= 0 && token.Span() <= 255)
				{
					// The value is passed through ConsumeEnd before it is stored at the level
					// addressed by LineCount and Indent.
					CellRows[LineCount].Pairs[Indent].Value = ConsumeEnd(token.Span());
				}
				break;

			case 317:
				if (token.Span() >= 0 && token.Span() < ValueCount && WorkingNode != null && WorkingNode.TryGrow())
				{
					// As with code 57, index 0 yields the fixed value 16777215 instead of
					// Values[0].
					if (token.Span() != 0)
					{
						WorkingNode.Envelopes[WorkingNode.Count].Color = Values[token.Span()];
					}
					else
					{
						WorkingNode.Envelopes[WorkingNode.Count].Color = 16777215;
					}
				}
				break;

			case 319:
				if (token.Span() >= 0 && token.Span() <= 3 && WorkingNode != null)
				{
					WorkingNode.Shift = (byte)token.Span();
				}
				break;

			case 321:
				if (Properties.ResultType == RtfResultType.ParaNumbering && Properties.LineSpacing == -1)
				{
					Properties.SetListId((short)0);
					Properties.SetListLevel((byte)0);
				}
				break;

			case 322:
				Properties.IsSmallCaps = !(0 == token.Span());
				break;

			case 331:
				if (Properties.ResultType == RtfResultType.Picture)
				{
					// Stored for later use by code 153; a value already computed is not rescaled.
					bufferSize = token.Span();
				}
				break;

			case 332:
				if (Properties.ResultType == RtfResultType.Picture)
				{
					// Stored for later use by code 6; it only affects code 6 tokens that come
					// after it.
					defaultY = token.Span();
				}
				break;

			default:
				break;
		}
	}
}
