/*
 * Applies one parsed record to the compiler's state, chosen by its numeric kind, with its integer
 * size as the argument. Most kinds set a flag or field on Tokens, on the Current object, or on
 * fields of this class. Many take their value from CodePageTable.Entries[kind].Code rather than
 * from the size. Several kinds fill Current.Nodes[Current.Used] piece by piece, and kind 227 then
 * advances Used. Other kinds act only while Tokens.Timer holds a given ItemStatus, so records only
 * take effect in the state that earlier records have set.
 */
using System;

internal partial class BytecodeCompiler : BaseCodec, IDisposable
{
	private void RunScript(ref RecordCursor record)
	{
		// Kind and size are read once; each case below uses only these two values and existing
		// state.
		short kind = record.GetKind();
		int size = record.GetSize();
		switch (kind)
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
				// Every kind in this group writes the same flag, set for any non-zero size.
				Tokens.Inverted = size != 0;
				break;
			case 6:
				if (Tokens.Timer == ItemStatus.ImageScale)
				{
					// A size of 200 with imageHeight 50 gives 200 * 50 / 100 = 100; when
					// imageHeight is 100 the division is skipped and the size passes through
					// unchanged.
					leftMargin = imageHeight == 100 ? size : size * imageHeight / 100;
				}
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
				// The table entry for the kind, not the record's size, supplies the value, so
				// these kinds differ only in their table entries.
				encodingFlags = (byte)CodePageTable.Entries[kind].Code;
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
				Decode((byte)CodePageTable.Entries[kind].Code);
				break;
			case 17:
				Tokens.Ready = size != 0;
				break;
			case 21:
			case 36:
			case 76:
			case 247:
			case 273:
				if (Tokens.Timer == ItemStatus.LevelText)
				{
					Tokens.Gain = (byte)CodePageTable.Entries[kind].Code;
				}
				break;
			case 40:
				WriteFlag(false);
				break;
			case 41:
			case 90:
				if (Current != null)
				{
					Current.Reading = true;
				}
				break;
			case 43:
				if (Tokens.Timer == ItemStatus.ListLevel && size > 0)
				{
					Sections[blockIndex].Pairs[columnCount].Length = (short)size;
				}
				break;
			case 47:
				// Runs at the top level (default Timer), or inside Picture while atEnd is still
				// false; kinds 67 and 125 use the same guard.
				if (Tokens.Timer == default(ItemStatus) || (Tokens.Timer == ItemStatus.Picture && !atEnd))
				{
					Flush();
				}
				break;
			case 50:
				if (Tokens.Timer == ItemStatus.LevelText)
				{
					Tokens.Delay = 1;
					Tokens.Index = 0;
					Tokens.Gain = 1;
				}
				break;
			case 54:
				WriteFlag(true);
				break;
			case 57:
				// The bounds check keeps the index inside charBuffer; size 0 uses a fixed value
				// instead of charBuffer[0].
				if (size >= 0 && size < charCount)
				{
					if (size != 0)
					{
						Tokens.SetTag(charBuffer[size]);
					}
					else
					{
						Tokens.SetTag(16777215);
					}
				}
				break;
			case 65:
				// Only applies before any node has been committed (Used == 0); Pending and Offset
				// start out equal.
				if (size >= -32768 && size < 32767 && Current != null && Current.Used == 0)
				{
					Current.Pending = Current.Offset = (short)size;
				}
				break;
			case 67:
				if (Tokens.Timer == default(ItemStatus) || (Tokens.Timer == ItemStatus.Picture && !atEnd))
				{
					ReadPictureData();
				}
				break;
			case 72:
				if (Current != null)
				{
					Current.Finished = true;
				}
				break;
			case 77:
				if (Current != null && Current.TryExpand())
				{
					// Like the other Nodes[Current.Used] writes, this marks the node that kind 227
					// will later commit, and only when TryExpand succeeds.
					Current.Nodes[Current.Used].Restart = true;
				}
				break;
			case 81:
			case 284:
				if (size >= 0 && size < charCount)
				{
					if (size == 0)
					{
						// Size 0 falls back to Tokens.Divider instead of reading charBuffer[0].
						Tokens.Phase = Tokens.Divider;
					}
					else
					{
						Tokens.Phase = charBuffer[size];
					}
				}
				break;
			case 85:
				if (Tokens.Timer == ItemStatus.LevelText && Tokens.Delay != -1)
				{
					Sections[Tokens.Delay].Pairs[Tokens.Index].Length = (short)size;
				}
				break;
			case 87:
			case 147:
			case 308:
				if (Tokens.Timer == ItemStatus.Locale)
				{
					// Code selects a byte lane of bufferPosition: Code 1 shifts by 8, so bits 8 to
					// 15 are cleared and size & 255 is put there. A size of 300 stores 44 and
					// leaves the other lanes unchanged.
					bufferPosition &= ~(255 << CodePageTable.Entries[kind].Code * 8);
					bufferPosition |= (size & 255) << CodePageTable.Entries[kind].Code * 8;
				}
				break;
			case 97:
			case 99:
				if (size >= 0 && size < charCount && Current != null && Current.TryExpand())
				{
					Current.Nodes[Current.Used].Mode = (ByteStatus)(byte)CodePageTable.Entries[kind].Code;
				}
				break;
			case 98:
			case 197:
				Tokens.Detached = size != 0;
				break;
			case 100:
				// Only sizes 0 to 9 are accepted; anything else leaves expectedLength as it was.
				if (size >= 0 && size < 10)
				{
					expectedLength = size;
				}
				break;
			case 101:
				if (Tokens.Timer == ItemStatus.LevelText && size >= 1 && size <= 9 && Tokens.Delay == -1)
				{
					Tokens.Delay = 0;
					// Size 1 to 9 selects Index 0 to 8, and only when no Delay is set yet (-1).
					Tokens.Index = (byte)(size - 1);
				}
				break;
			case 102:
				if (size >= 0 && size <= 3 && Current != null && Current.TryExpand())
				{
					Current.Nodes[Current.Used].Shift = (byte)size;
				}
				break;
			case 104:
				Decode(true);
				break;
			case 110:
			case 111:
			case 115:
			case 119:
			case 139:
			case 140:
				Tokens.Shape = (byte)CodePageTable.Entries[kind].Code;
				break;
			case 112:
				if (Tokens.Timer == ItemStatus.FontTable || Tokens.Timer == ItemStatus.FontInfo || Tokens.Timer == ItemStatus.Font)
				{
					// Before the next entry is selected, the open entry, if any, takes its Codes
					// from the encoder. The encoder is then reset so that the next entry starts
					// empty.
					if (Tokens.Volume >= 0 && Tokens.Volume < fontFaceCount)
					{
						Fonts[Tokens.Volume].Codes = CharCodes.Create(encoder);
						encoder.Reset();
						Tokens.Volume = -1;
					}
					short index = Source.IndexOf((short)size);
					if (index >= 0)
					{
						Tokens.Volume = index;
						if (index >= fontFaceCount)
						{
							if (index >= Fonts.Length)
							{
								// The array at least doubles: with Length 4 and index 9 it grows
								// to max(8, 10) = 10. Only the first fontFaceCount entries are
								// copied.
								global::Channel[] grown = new global::Channel[Math.Max(Fonts.Length * 2, index + 1)];
								Array.Copy(Fonts, grown, fontFaceCount);
								Fonts = grown;
							}
							fontFaceCount = (short)(index + 1);
						}
						// Any data the reused slot still holds is released before the slot is
						// filled again.
						if (Fonts[index].Data.IsAllocated())
						{
							Release(Fonts[index].Data);
							Fonts[index].Data = Operand.Empty;
						}
					}
				}
				break;
			case 117:
				if (size >= 0 && size < 32767 && Current != null)
				{
					Current.shortQueue.Tertiary = (short)size;
				}
				break;
			case 118:
				Decode(false);
				break;
			case 120:
				if (size >= 0 && size < 32767 && Current != null)
				{
					Current.shortQueue.Secondary = (short)size;
				}
				break;
			case 125:
				if (Tokens.Timer == default(ItemStatus) || (Tokens.Timer == ItemStatus.Picture && !atEnd))
				{
					WriteCount(1);
				}
				break;
			case 130:
				if (size >= 0 && size < 32767 && Current != null)
				{
					Current.shortQueue.Primary = (short)size;
				}
				break;
			case 135:
				Tokens.Locked = size != 0;
				break;
			case 137:
				Tokens.Sustain = (short)size;
				break;
			case 138:
				Tokens.Step = (short)size;
				break;
			case 141:
				Tokens.Hold = (short)size;
				break;
			case 142:
				if (size >= 0 && size < charCount && Current != null)
				{
					Current.Threshold = charBuffer[size];
				}
				break;
			case 143:
				if (size >= 0 && size < 32767 && Current != null)
				{
					Current.shortQueue.Quaternary = (short)size;
				}
				break;
			case 150:
				if (size >= 0 && size < 32767 && Current != null)
				{
					Current.Position = (short)size;
				}
				break;
			case 153:
				if (Tokens.Timer == ItemStatus.ImageScale)
				{
					colorIndex = horizontalScale == 100 ? size : size * horizontalScale / 100;
				}
				break;
			case 156:
				// A pending style run is read first, so that it is not mixed into the new section.
				if (Finished)
				{
					ReadStyleRun();
				}
				OpenSection(CalendarType.Attachment, true);
				Cursor cursor = CreateCursor();
				cursor.WriteText(default(ScanMode), (ushort)49, "objattph://");
				IsPending = false;
				break;
			case 159:
				if (Current != null && Current.TryExpand())
				{
					Current.Nodes[Current.Used].Active = true;
				}
				break;
			case 160:
				if (size >= 0 && size < 32767 && Current != null && Current.TryExpand())
				{
					Current.Nodes[Current.Used].Pitches.Tertiary = (short)size;
				}
				break;
			case 162:
				if (size >= 0 && size < 32767 && Current != null && Current.TryExpand())
				{
					Current.Nodes[Current.Used].Pitches.Secondary = (short)size;
				}
				break;
			case 166:
				if (size >= 0 && size < charCount)
				{
					WriteValue(charBuffer[size]);
				}
				break;
			case 169:
				Tokens.ResetRecord();
				break;
			case 171:
				if (size >= 0 && size < 32767 && Current != null && Current.TryExpand())
				{
					Current.Nodes[Current.Used].Pitches.Primary = (short)size;
				}
				break;
			case 172:
				if (Tokens.Timer == ItemStatus.List)
				{
					Sections[blockIndex].Size = size;
				}
				else if (Tokens.Timer == ItemStatus.ListOverride && blockCount != 1)
				{
					// Searches from index 1 for a section with the same Size and stores the first
					// match for the last line. Returning ends the method, so no other case runs.
					for (short i = 1; i < blockCount; i++)
					{
						if (Sections[i].Size == size)
						{
							glyphWidths[lineCount - 1] = i;
							return;
						}
					}
				}
				break;
			case 173:
			case 330:
				if (size >= 0 && size < charCount)
				{
					Tokens.Elapsed = charBuffer[size];
					// One fixed value is swapped for another, so a stored Elapsed never holds
					// 16777215.
					if (Tokens.Elapsed == 16777215)
					{
						Tokens.Elapsed = 13619151;
					}
				}
				break;
			case 175:
				Tokens.Stale = true;
				break;
			case 178:
				if (size >= 0 && size < 32767 && Current != null && Current.TryExpand())
				{
					Current.Nodes[Current.Used].Pitches.Quaternary = (short)size;
				}
				break;
			case 179:
				Tokens.Armed = size != 0;
				break;
			case 183:
				// Kind 183 clears both the token state and expectedLength; kind 190 then sets
				// expectedLength to 1 only if it is still zero.
				Tokens.ResetState();
				expectedLength = 0;
				break;
			case 190:
				if (expectedLength == 0)
				{
					expectedLength = 1;
				}
				break;
			case 198:
			case 258:
				if (Current != null)
				{
					Current.TryExpand();
				}
				break;
			case 199:
				RebuildChain();
				break;
			case 204:
				// The size must be below the section's Flag, which bounds the pair index; Gain is
				// then read from that pair.
				if (Tokens.Delay >= 0 && size >= 0 && size < Sections[Tokens.Delay].Flag)
				{
					Tokens.Index = (byte)size;
					Tokens.Gain = Sections[Tokens.Delay].Pairs[Tokens.Index].Symbol;
				}
				break;
			case 205:
				Tokens.Release = (short)size;
				break;
			case 210:
				Tokens.Inverted = false;
				break;
			case 212:
				if (size >= 0 && size < 32767 && Current != null && Current.TryExpand())
				{
					Current.Nodes[Current.Used].Countdown = (short)size;
				}
				break;
			case 218:
				if (Tokens.Timer != ItemStatus.ListOverride && size >= 1)
				{
					short line = (short)size;
					if (line < 0 || line >= lineCount)
					{
						line = 0;
					}
					Tokens.Delay = glyphWidths[line];
					Tokens.Index = 0;
					Tokens.Gain = Sections[Tokens.Delay].Pairs[Tokens.Index].Symbol;
				}
				break;
			case 219:
				if (size >= 0 && size <= 75)
				{
					WriteRegister((byte)size);
				}
				break;
			case 227:
				if (size >= 0 && size < 32767 && Current != null && Current.TryExpand())
				{
					// Counter never falls below the running Offset. With Offset 5, a size of 3
					// stores Counter 5 and leaves Offset at 5, while a size of 8 raises both to 8.
					if (size >= Current.Offset)
					{
						Current.Offset = Current.Nodes[Current.Used].Counter = (short)size;
					}
					else
					{
						Current.Nodes[Current.Used].Counter = Current.Offset;
					}
					// Incrementing Used commits the node filled by the earlier node kinds, so the
					// next record writes to a new slot.
					Current.Used++;
				}
				break;
			case 228:
				if (Tokens.Timer == ItemStatus.LevelText)
				{
					Tokens.Gain = 0;
					// Setting Delay back to -1 lets kinds 101 and 321 select a level again.
					Tokens.Delay = -1;
				}
				break;
			case 236:
				if (size >= 0 && size < 32767 && Current != null)
				{
					Current.Remaining = (short)size;
				}
				break;
			case 261:
				Tokens.Paused = size != 0;
				break;
			case 263:
				Tokens.Paused = false;
				Tokens.Sustained = false;
				break;
			case 283:
				Tokens.Attack = (short)size;
				break;
			case 292:
				if (Current != null)
				{
					Current.IsActive = true;
				}
				break;
			case 295:
				if (Tokens.Timer == ItemStatus.ListLevel && size >= 0 && size <= 255)
				{
					// Emit maps the size, limited to 0 to 255, to the symbol stored in the current
					// column's pair.
					Sections[blockIndex].Pairs[columnCount].Symbol = Emit(size);
				}
				break;
			case 317:
				if (size >= 0 && size < charCount && Current != null && Current.TryExpand())
				{
					// Size 0 stores the same fixed value as kind 57 instead of charBuffer[0].
					if (size != 0)
					{
						Current.Nodes[Current.Used].Period = charBuffer[size];
					}
					else
					{
						Current.Nodes[Current.Used].Period = 16777215;
					}
				}
				break;
			case 319:
				if (size >= 0 && size <= 3 && Current != null)
				{
					Current.Mode = (byte)size;
				}
				break;
			case 321:
				if (Tokens.Timer == ItemStatus.LevelText && Tokens.Delay == -1)
				{
					Tokens.Delay = 0;
					Tokens.Index = 0;
				}
				break;
			case 322:
				Tokens.Sustained = size != 0;
				break;
			case 331:
				if (Tokens.Timer == ItemStatus.ImageScale)
				{
					// Kinds 331 and 332 only store the scale factors; kinds 153 and 6 use them
					// when they come later in the ImageScale state.
					horizontalScale = size;
				}
				break;
			case 332:
				if (Tokens.Timer == ItemStatus.ImageScale)
				{
					imageHeight = size;
				}
				break;
		}
	}
}
