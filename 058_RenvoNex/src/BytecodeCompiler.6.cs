/*
 * Applies one control keyword read from a Cursor to the compiler's formatting state. RunScript
 * reads the keyword, switches on it, and usually reads one numeric argument. It then either
 * updates the current Operands, writes a field of the active layer node or the child slot being
 * built in it, edits a list section entry, switches the current font, or sets picture dimensions.
 * Many keywords share a handler and take their real parameter from ElementTable2.Entries indexed
 * by cursor.Keyword(). Arguments that fall outside a case's checked range are ignored.
 */
using System;

internal partial class BytecodeCompiler : CodeEmitter, System.IDisposable
{
	private void RunScript(ref Cursor cursor)
	{
		short keyword = cursor.Keyword();
		switch (keyword)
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
				// Every keyword in this group sets the same flag: any non-zero argument turns it
				// on, and zero turns it off.
				Operands.SetTintEnabled(cursor.Argument() != 0);
				break;
			case 6:
				// The picture height is scaled by VerticalDpi as a percentage, using integer
				// division. For example, argument 333 with VerticalDpi 50 gives 333*50/100 = 166.
				// Because the scaling happens when this keyword is read, a VerticalDpi set later
				// by keyword 332 does not affect it.
				if (Operands.Primary() == TokenKind.Picture)
				{
					Index = cursor.Argument();
					if (VerticalDpi == 100)
						Index = cursor.Argument();
					else
						Index = cursor.Argument() * VerticalDpi / 100;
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
				// The new font id comes from the table entry for the keyword, not from the
				// argument.
				CurrentFontId = (byte)ElementTable2.Entries[cursor.Keyword()].Value;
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
				// The byte passed on comes from the keyword's table entry, so each keyword in this
				// group stands for one fixed setting value.
				ApplyByteSetting((byte)ElementTable2.Entries[cursor.Keyword()].Value);
				break;
			case 17:
				Operands.SetStyleFlag(cursor.Argument() != 0);
				break;
			case 21:
			case 36:
			case 76:
			case 247:
			case 273:
				// Slot kinds are only taken inside a Text destination; anywhere else these
				// keywords do nothing.
				if (Operands.Primary() == TokenKind.Text)
					Operands.SetSlotKind((byte)ElementTable2.Entries[cursor.Keyword()].Value);
				break;
			case 40:
				ParsePictureField(false);
				break;
			case 41:
			case 90:
				if (ActiveLayer != null)
					ActiveLayer.IsReady = true;
				break;
			case 43:
				// Only positive offsets are stored, and they go into the entry currently selected
				// by Marker and Mode.
				if (Operands.Primary() == TokenKind.ListLevel && cursor.Argument() > 0)
					Sections[Marker].Entries[Mode].Offset = (short)cursor.Argument();
				break;
			case 47:
				// Runs only when there is no destination, or inside a Field that is not open.
				if (Operands.Primary() == TokenKind.None || (Operands.Primary() == TokenKind.Field && !IsOpen))
					Flush3();
				break;
			case 50:
				if (Operands.Primary() == TokenKind.Text)
				{
					Operands.SetStrokeWidth(1);
					Operands.SetLevel(0);
					Operands.SetSlotKind(1);
				}
				break;
			case 54:
				ParsePictureField(true);
				break;
			case 57:
				// The argument indexes Levels, so it must lie in 0..Position-1. Index 0 does not
				// read Levels and uses a fixed colour instead.
				if (cursor.Argument() >= 0 && cursor.Argument() < Position)
				{
					if (cursor.Argument() != 0)
						Operands.SetColor(Levels[cursor.Argument()]);
					else
						Operands.SetColor(16777215);
				}
				break;
			case 65:
				// Order and Rank both get the argument, but only while ActiveCount is 0, that is,
				// before any child slot has been committed. The argument must lie in -32768..32766
				// to fit the short.
				if (cursor.Argument() >= -32768 && cursor.Argument() < 32767 && ActiveLayer != null && ActiveLayer.ActiveCount == 0)
				{
					Node layer = ActiveLayer;
					short rank;
					ActiveLayer.Order = rank = (short)cursor.Argument();
					layer.Rank = rank;
				}
				break;
			case 67:
				if (Operands.Primary() == TokenKind.None || (Operands.Primary() == TokenKind.Field && !IsOpen))
					ParseFieldEnd();
				break;
			case 72:
				if (ActiveLayer != null)
					ActiveLayer.HasBlock = true;
				break;
			case 77:
				// Children[ActiveCount] is the slot still being built. EnsureCapacity must return
				// true before the slot can be written, and keyword 227 later commits it.
				if (ActiveLayer != null && ActiveLayer.EnsureCapacity())
					ActiveLayer.Children[ActiveLayer.ActiveCount].Active = true;
				break;
			case 81:
			case 284:
				// Index 0 copies the value from Operands.Sequence(); any other index in range
				// reads Levels.
				if (cursor.Argument() >= 0 && cursor.Argument() < Position)
				{
					if (cursor.Argument() == 0)
						Operands.SetTint(Operands.Sequence());
					else
						Operands.SetTint(Levels[cursor.Argument()]);
				}
				break;
			case 85:
				// Delay -1 means no section is selected, so there is no entry to write to.
				if (Operands.Primary() == TokenKind.Text && Operands.Delay() != -1)
					Sections[Operands.Delay()].Entries[Operands.Gain()].Offset = (short)cursor.Argument();
				break;
			case 87:
			case 147:
			case 308:
				// Replaces one byte of Offset, selected by the table value times 8. For example,
				// with table value 1 and argument 0x1FF, bits 8 to 15 are cleared and then set to
				// 0xFF, because only the low byte of the argument is used.
				if (Operands.Primary() == TokenKind.Settings)
				{
					Offset &= ~(255 << ElementTable2.Entries[cursor.Keyword()].Value * 8);
					Offset |= (cursor.Argument() & 255) << ElementTable2.Entries[cursor.Keyword()].Value * 8;
				}
				break;
			case 97:
			case 99:
				if (cursor.Argument() >= 0 && cursor.Argument() < Position && ActiveLayer != null && ActiveLayer.EnsureCapacity())
					ActiveLayer.Children[ActiveLayer.ActiveCount].Kind = (MaskCode)(byte)ElementTable2.Entries[cursor.Keyword()].Value;
				break;
			case 98:
			case 197:
				Operands.SetFillEnabled(cursor.Argument() != 0);
				break;
			case 100:
				if (cursor.Argument() >= 0 && cursor.Argument() < 10)
					Last2 = cursor.Argument();
				break;
			case 101:
				// Levels are stored zero-based: argument 3 becomes level 2. This is allowed only
				// while no section is selected (Delay == -1).
				if (Operands.Primary() == TokenKind.Text && cursor.Argument() >= 1 && cursor.Argument() <= 9 && Operands.Delay() == -1)
				{
					Operands.SetStrokeWidth(0);
					Operands.SetLevel((byte)(cursor.Argument() - 1));
				}
				break;
			case 102:
				if (cursor.Argument() >= 0 && cursor.Argument() <= 3 && ActiveLayer != null && ActiveLayer.EnsureCapacity())
					ActiveLayer.Children[ActiveLayer.ActiveCount].Index = (byte)cursor.Argument();
				break;
			case 104:
				ParseGroupContent(true);
				break;
			case 110:
			case 111:
			case 115:
			case 119:
			case 139:
			case 140:
				Operands.SetFillKind((byte)ElementTable2.Entries[cursor.Keyword()].Value);
				break;
			case 112:
				{
					// Keyword 112 switches fonts only within the font-table destinations.
					if (Operands.Primary() != TokenKind.FontTable && Operands.Primary() != TokenKind.FontAlternate && Operands.Primary() != TokenKind.FontName)
						break;
					// Before the new font is selected, the text gathered in Buffer is stored as
					// the Table of the previous font and cleared, so each font keeps only its own
					// text.
					if (Operands.GetFontIndex() >= 0 && Operands.GetFontIndex() < FontCount)
					{
						Fonts[Operands.GetFontIndex()].Table = CharTable2.FromBuffer(Buffer);
						Buffer.Clear();
						Operands.SetStrokeDash(-1);
					}
					short font = Source.MapFontId((short)cursor.Argument());
					// A negative mapped id means the font is unknown, so the keyword is ignored
					// after the previous font has been closed.
					if (font < 0)
						break;
					Operands.SetStrokeDash(font);
					if (font >= FontCount)
					{
						// The array grows to the larger of double its length and font+1. For
						// example, length 8 and font 20 give 21 entries. Only the first FontCount
						// entries are copied across.
						if (font >= Fonts.Length)
						{
							FontEntry[] grown = new FontEntry[Math.Max(Fonts.Length * 2, font + 1)];
							Array.Copy(Fonts, grown, FontCount);
							Fonts = grown;
						}
						FontCount = (short)(font + 1);
					}
					// A pending value is registered once and then reset, so selecting the same
					// font again does not register it twice.
					if (Fonts[font].Pending.IsValid())
					{
						Register(Fonts[font].Pending);
						Fonts[font].Pending = OperandValue.None;
					}
					break;
				}
			case 117:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null)
					ActiveLayer.Lookup.Third = (short)cursor.Argument();
				break;
			case 118:
				ParseGroupContent(false);
				break;
			case 120:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null)
					ActiveLayer.Lookup.Second = (short)cursor.Argument();
				break;
			case 125:
				if (Operands.Primary() == TokenKind.None || (Operands.Primary() == TokenKind.Field && !IsOpen))
					Emit(1);
				break;
			case 130:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null)
					ActiveLayer.Lookup.First = (short)cursor.Argument();
				break;
			case 135:
				Operands.SetEmphasis(cursor.Argument() != 0);
				break;
			case 137:
				Operands.SetStrokeJoin((short)cursor.Argument());
				break;
			case 138:
				Operands.SetStyleIndex((short)cursor.Argument());
				break;
			case 141:
				Operands.SetStrokeCap((short)cursor.Argument());
				break;
			case 142:
				if (cursor.Argument() >= 0 && cursor.Argument() < Position && ActiveLayer != null)
					ActiveLayer.InitialBound = Levels[cursor.Argument()];
				break;
			case 143:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null)
					ActiveLayer.Lookup.Fourth = (short)cursor.Argument();
				break;
			case 150:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null)
					ActiveLayer.Depth = (short)cursor.Argument();
				break;
			case 153:
				// The picture width is scaled in the same way by HorizontalDpi (keyword 331),
				// which must therefore come before this keyword.
				if (Operands.Primary() == TokenKind.Picture)
				{
					if (HorizontalDpi == 100)
						Count = cursor.Argument();
					else
						Count = cursor.Argument() * HorizontalDpi / 100;
				}
				break;
			case 156:
				{
					// A pending record is read first so the anchor instruction is not mixed into
					// the skipped content. IsReady is cleared after the marker string has been
					// written to the top table cursor.
					if (IsSkipping)
						ReadRecord();
					EmitInstruction(ByteCategory.Anchor, true);
					TableCursor target = Top();
					target.WriteString(PriorityLevel.Normal, 49, "objattph://");
					IsReady = false;
					break;
				}
			case 159:
				if (ActiveLayer != null && ActiveLayer.EnsureCapacity())
					ActiveLayer.Children[ActiveLayer.ActiveCount].Enabled = true;
				break;
			case 160:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null && ActiveLayer.EnsureCapacity())
					ActiveLayer.Children[ActiveLayer.ActiveCount].Offsets.Third = (short)cursor.Argument();
				break;
			case 162:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null && ActiveLayer.EnsureCapacity())
					ActiveLayer.Children[ActiveLayer.ActiveCount].Offsets.Second = (short)cursor.Argument();
				break;
			case 166:
				if (cursor.Argument() >= 0 && cursor.Argument() < Position)
					SetLayerValue(Levels[cursor.Argument()]);
				break;
			case 169:
				Operands.ResetFormat();
				break;
			case 171:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null && ActiveLayer.EnsureCapacity())
					ActiveLayer.Children[ActiveLayer.ActiveCount].Offsets.First = (short)cursor.Argument();
				break;
			case 172:
				// In a list table, the argument is stored as the section's Position. In an
				// override table, the first section from 1 upward with that Position is recorded
				// in the most recent slot. If SectionCount is 1, there is nothing to search.
				if (Operands.Primary() == TokenKind.ListTable)
				{
					Sections[Marker].Position = cursor.Argument();
				}
				else if (Operands.Primary() == TokenKind.ListOverrideTable && SectionCount != 1)
				{
					for (short section = 1; section < SectionCount; section++)
					{
						if (Sections[section].Position == cursor.Argument())
						{
							SlotMap[ActiveIndex - 1] = section;
							break;
						}
					}
				}
				break;
			case 173:
			case 330:
				// A back colour equal to the first constant is swapped for the second one.
				if (cursor.Argument() >= 0 && cursor.Argument() < Position)
				{
					Operands.SetBackColor(Levels[cursor.Argument()]);
					if (Operands.Total() == 16777215)
						Operands.SetBackColor(13619151);
				}
				break;
			case 175:
				Operands.SetWrapEnabled(true);
				break;
			case 178:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null && ActiveLayer.EnsureCapacity())
					ActiveLayer.Children[ActiveLayer.ActiveCount].Offsets.Fourth = (short)cursor.Argument();
				break;
			case 179:
				Operands.SetShadowVisible(cursor.Argument() != 0);
				break;
			case 183:
				Operands.ResetStyle();
				// Resetting the style also clears Last2. Keyword 190 then sets Last2 to 1 only if
				// nothing else has set it since.
				Last2 = 0;
				break;
			case 190:
				if (Last2 == 0)
					Last2 = 1;
				break;
			case 198:
			case 258:
				if (ActiveLayer != null)
					ActiveLayer.EnsureCapacity();
				break;
			case 199:
				RecycleNodes();
				break;
			case 204:
				// The argument must be below the Flags value of the selected section. The slot
				// kind is then copied from that section's current entry.
				if (Operands.Delay() >= 0 && cursor.Argument() >= 0 && cursor.Argument() < Sections[Operands.Delay()].Flags)
				{
					Operands.SetLevel((byte)cursor.Argument());
					Operands.SetSlotKind(Sections[Operands.Delay()].Entries[Operands.Gain()].Kind);
				}
				break;
			case 205:
				Operands.SetSpacing((short)cursor.Argument());
				break;
			case 210:
				Operands.SetTintEnabled(false);
				break;
			case 212:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null && ActiveLayer.EnsureCapacity())
					ActiveLayer.Children[ActiveLayer.ActiveCount].Level = (short)cursor.Argument();
				break;
			case 218:
				{
					// Arguments below 1 are ignored. Any slot at or beyond ActiveIndex falls back
					// to slot 0: for example, ActiveIndex 3 with argument 5 uses SlotMap[0].
					if (Operands.Primary() == TokenKind.ListOverrideTable || cursor.Argument() < 1)
						break;
					short slot = (short)cursor.Argument();
					if (slot < 0 || slot >= ActiveIndex)
						slot = 0;
					Operands.SetStrokeWidth(SlotMap[slot]);
					Operands.SetLevel(0);
					Operands.SetSlotKind(Sections[Operands.Delay()].Entries[Operands.Gain()].Kind);
					break;
				}
			case 219:
				if (cursor.Argument() >= 0 && cursor.Argument() <= 75)
					ApplyStyleSetting((byte)cursor.Argument());
				break;
			case 227:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null && ActiveLayer.EnsureCapacity())
				{
					// Commits the child slot being built. Its Mode becomes the larger of the
					// argument and the layer's Order, so Order never decreases. For example, with
					// Order 4, argument 2 gives Mode 4, while argument 7 gives Mode 7 and raises
					// Order to 7. Incrementing ActiveCount moves the later child keywords on to a
					// new slot.
					if (cursor.Argument() >= ActiveLayer.Order)
					{
						Node layer = ActiveLayer;
						short order;
						ActiveLayer.Children[ActiveLayer.ActiveCount].Mode = order = (short)cursor.Argument();
						layer.Order = order;
					}
					else
					{
						ActiveLayer.Children[ActiveLayer.ActiveCount].Mode = ActiveLayer.Order;
					}
					ActiveLayer.ActiveCount++;
				}
				break;
			case 228:
				// Clears the slot kind and sets the stroke width to -1 for text.
				if (Operands.Primary() == TokenKind.Text)
				{
					Operands.SetSlotKind(0);
					Operands.SetStrokeWidth(-1);
				}
				break;
			case 236:
				if (cursor.Argument() >= 0 && cursor.Argument() < 32767 && ActiveLayer != null)
					ActiveLayer.ShortValue = (short)cursor.Argument();
				break;
			case 261:
				Operands.SetFontFlag(cursor.Argument() != 0);
				break;
			case 263:
				Operands.SetFontFlag(false);
				Operands.SetShadowEnabled(false);
				break;
			case 283:
				Operands.SetFontIndex((short)cursor.Argument());
				break;
			case 292:
				if (ActiveLayer != null)
					ActiveLayer.HasPending = true;
				break;
			case 295:
				if (Operands.Primary() == TokenKind.ListLevel && cursor.Argument() >= 0 && cursor.Argument() <= 255)
					Sections[Marker].Entries[Mode].Kind = MapCategory(cursor.Argument());
				break;
			case 317:
				if (cursor.Argument() >= 0 && cursor.Argument() < Position && ActiveLayer != null && ActiveLayer.EnsureCapacity())
				{
					// Index 0 gives the child a fixed depth; other indexes read Levels, as in
					// keyword 57.
					if (cursor.Argument() != 0)
						ActiveLayer.Children[ActiveLayer.ActiveCount].Depth = Levels[cursor.Argument()];
					else
						ActiveLayer.Children[ActiveLayer.ActiveCount].Depth = 16777215;
				}
				break;
			case 319:
				if (cursor.Argument() >= 0 && cursor.Argument() <= 3 && ActiveLayer != null)
					ActiveLayer.ByteValue = (byte)cursor.Argument();
				break;
			case 321:
				// Sets stroke width and level to 0, but only while no section is selected.
				if (Operands.Primary() == TokenKind.Text && Operands.Delay() == -1)
				{
					Operands.SetStrokeWidth(0);
					Operands.SetLevel(0);
				}
				break;
			case 322:
				Operands.SetShadowEnabled(cursor.Argument() != 0);
				break;
			case 331:
				// The DPI values are percentages that are used only when a later picture size
				// keyword is read; 100 leaves the sizes unchanged.
				if (Operands.Primary() == TokenKind.Picture)
					HorizontalDpi = cursor.Argument();
				break;
			case 332:
				if (Operands.Primary() == TokenKind.Picture)
					VerticalDpi = cursor.Argument();
				break;
		}
	}
}
