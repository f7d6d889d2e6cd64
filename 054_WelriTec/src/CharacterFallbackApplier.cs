/*
 * Reads character formatting elements from the context's DocFieldReader and writes them onto a
 * CharacterFormat as attributes keyed by numeric ids. ApplyProperties loops while tag.jgl(...)
 * returns true and hands each element to ApplyCharacterProperties. That method maps the element
 * name from tag.jgd() to a case index through a dictionary kept in the shared LookupTables.ahvc.
 * It then either sets one attribute or hands nested content to ReadFonts, ReadUnderline,
 * ReadSymbol, ReadLanguage or ReadFarEastLayout, each of which loops while reader.jgo() is true.
 * Names not in the dictionary, and a null name, go to SkipIgnoredElement or to tag.jgl().
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using WelriTec;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Formatting;


internal class CharacterFallbackApplier
{
	/// <summary>
	/// The private constructor keeps the class from being instantiated, so it is used only through
	/// its static methods.
	/// </summary>
	private CharacterFallbackApplier()
	{
	}

	internal static void ApplyProperties(DocumentContext3 context, CharacterFormat format)
	{
		int num = 15;
		DocFieldReader tag = context.__nb17ef6d19c7a5b1ee83b907c();
		// Each pass handles exactly one element through ApplyCharacterProperties; the loop ends
		// when tag.jgl returns false for the string built from BookmarkStart.b and num.
		while (tag.jgl(BookmarkStart.b("", num)))
		{
			ApplyCharacterProperties(context, format);
		}
	}

	internal static void ApplyCharacterProperties(DocumentContext3 context, CharacterFormat format)
	{
		int num = 12;
		DocFieldReader tag = context.__nb17ef6d19c7a5b1ee83b907c();
		string styleNameID;
		string value;
		int index;
		string text;
		if ((text = tag.jgd()) != null)
		{
			// The table is built once, on the first call that finds ahvc null, and then reused by
			// every later call. Capacity 43 matches the 43 entries, indexes 0 through 42.
			// Dictionary.Add throws if two spr41198.BB results are equal.
			if (LookupTables.ahvc == null)
			{
				Dictionary<String, int> hashtable = new Dictionary<string, int>(43);
				hashtable.Add(spr41198.BB(11829, num), 0);
				hashtable.Add(spr41198.BB(11807, num), 1);
				hashtable.Add(spr41198.BB(11793, num), 2);//2
				hashtable.Add(spr41198.BB(11776, num), 3);//3
				hashtable.Add(spr41198.BB(11642, num), 4);//4
				hashtable.Add(spr41198.BB(11166, num), 5);//5
				hashtable.Add(spr41198.BB(11153, num), 6);//6
				hashtable.Add(spr41198.BB(11137, num), 7);//7
				hashtable.Add(spr41198.BB(11123, num), 8);//8
				hashtable.Add(spr41198.BB(11102, num), 9);//9
				hashtable.Add(spr41198.BB(11081, num), 10);//10
				hashtable.Add(spr41198.BB(11561, num), 11); //11
				hashtable.Add(spr41198.BB(11054, num), 12); //12
				hashtable.Add(spr41198.BB(11035, num), 13); //13
				hashtable.Add(spr41198.BB(11017, num), 14); //14
				hashtable.Add(spr41198.BB(10993, num), 15); //15
				hashtable.Add(spr41198.BB(10958, num), 16); //16
				hashtable.Add(spr41198.BB(10940, num), 17); //17
				hashtable.Add(spr41198.BB(10917, num), 18); //18
				hashtable.Add(spr41198.BB(11472, num), 19);//19
				hashtable.Add(spr41198.BB(10899, num), 20);//20
				hashtable.Add(spr41198.BB(10880, num), 21);//21
				hashtable.Add(spr41198.BB(10863, num), 22); //22
				hashtable.Add(spr41198.BB(10837, num), 23); //23
				hashtable.Add(spr41198.BB(10816, num), 24); //24
				hashtable.Add(spr41198.BB(10796, num), 25); //25
				hashtable.Add(spr41198.BB(10777, num), 26); //26
				hashtable.Add(spr41198.BB(10762, num), 27); //27
				hashtable.Add(spr41198.BB(10742, num), 28); //28
				hashtable.Add(spr41198.BB(10713, num), 29); //29
				hashtable.Add(spr41198.BB(10693, num), 30); //30
				hashtable.Add(spr41198.BB(10678, num), 31);//31
				hashtable.Add(spr41198.BB(10527, num), 32); //32
				hashtable.Add(spr41198.BB(10506, num), 33);//33
				hashtable.Add(spr41198.BB(10486, num), 34); //34
				hashtable.Add(spr41198.BB(12221, num), 35);//35
				hashtable.Add(spr41198.BB(11156, num), 36); //36
				hashtable.Add(spr41198.BB(11133, num), 37); //37
				hashtable.Add(spr41198.BB(11916, num), 38); //38
				hashtable.Add(spr41198.BB(11185, num), 39); //39
				hashtable.Add(spr41198.BB(11367, num), 40);//40
				hashtable.Add(spr41198.BB(11692, num), 41);//41
				hashtable.Add(spr41198.BB(11854, num), 42);//42
				LookupTables.ahvc = hashtable;
			}
			// Every matched case returns from the method, so only a null name or a name missing
			// from the table falls through to the skip logic below.
			if (LookupTables.ahvc.TryGetValue(text, out index))
			{
				switch (index)
				{
					case 0:
						{
							styleNameID = tag.ReadValueText();
							// If the id is not in StyleNameIds, CharStyleName keeps whatever value
							// it had before.
							if (context.__n5feceb66ffc86f38d952786c().StyleNameIds.ContainsKey(styleNameID))
							{
								format.CharStyleName = context.__n5feceb66ffc86f38d952786c().StyleNameIds[styleNameID];
							}
							return;
						}
					case 1:
						ReadFonts(format, tag);
						return;
					case 2:
						// Attribute 230 is written here only when format.ajns(230) is false.
						// ReadFonts writes the same key 230 without this check.
						if (!format.ajns(230))
						{
							format.SetAttr(230, tag.ReadValueText());
						}
						return;
					case 3:
						format.SetAttr(60, tag.ReadToggle());
						return;
					case 4:
						format.SetAttr(250, tag.ReadToggle());
						return;
					case 5:
						format.SetAttr(70, tag.ReadToggle());
						return;
					case 6:
						format.SetAttr(260, tag.ReadToggle());
						return;
					case 7:
						format.SetAttr(120, tag.ReadToggle());
						return;
					case 8:
						format.SetAttr(110, tag.ReadToggle());
						return;
					case 9:
						format.SetAttr(80, tag.ReadToggle());
						return;
					case 10:
						format.SetAttr(300, tag.ReadToggle());
						return;
					case 11:
						format.SetAttr(90, tag.ReadToggle());
						return;
					case 12:
						format.SetAttr(100, tag.ReadToggle());
						return;
					case 13:
						format.SetAttr(170, tag.ReadToggle());
						return;
					case 14:
						format.SetAttr(180, tag.ReadToggle());
						return;
					case 15:
						format.SetAttr(440, tag.ReadToggle());
						return;
					case 16:
						format.SetAttr(130, tag.ReadToggle());
						return;
					case 17:
						format.SetAttr(330, tag.ReadToggle());
						return;
					case 18:
						format.SetAttr(132, tag.ReadToggle());
						return;
					case 19:
						value = tag.ReadValueText();
						// A null value leaves attribute 160 unset instead of passing null to
						// ParseColor.
						if (value != null)
						{
							format.SetAttr(160, HtmlColorCodec.ParseColor(value));
						}
						return;
					case 20:
						{
							float size = tag.ReadInt();
							// The value is divided by 20 before it is stored, so a read of 240 is
							// stored as 12. A read equal to float.MaxValue writes nothing.
							if (size != float.MaxValue)
							{
								format.SetAttr(150, size / 20f);
							}
							return;
						}
					case 21:
						value = tag.ReadValueText();
						if (!string.IsNullOrEmpty(value))
						{
							// The text returned by spr41198.BB(9839, num) is removed before
							// parsing. short.Parse throws on text that is not an integer or lies
							// outside -32768 to 32767, for example 40000. Empty or null text is
							// skipped.
							format.SetAttr(290, short.Parse(value.Replace(spr41198.BB(9839, num), string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture));
						}
						return;
					case 22:
						// The integer is turned into text and parsed back as a float with
						// invariant culture, then halved, so 5 becomes 2.5.
						format.SetAttr(220, float.Parse(tag.ReadInt().ToString(), NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
						return;
					case 23:
						// The stored value is half the integer read, so 7 becomes 3.5.
						format.SetAttr(200, tag.ReadInt() / 2f);
						return;
					case 24:
						value = tag.ReadValueText();
						if (value != null)
						{
							// Parsing uses invariant culture, so "3" becomes 1.5 whatever the
							// thread culture is. Non-numeric text throws FormatException.
							format.SetAttr(190, float.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
						}
						return;
					case 25:
						value = tag.ReadValueText();
						if (value != null)
						{
							format.SetAttr(350, float.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
						}
						return;
					case 26:
						{
							Color color = ValueConverter.wxe(tag.ReadValueText());
							// A Color.Empty result leaves attribute 20 unchanged.
							if (color != Color.Empty)
							{
								format.SetAttr(20, color);
							}
							return;
						}
					case 27:
						ReadUnderline(format, tag);
						return;
					case 28:
						format.SetAttr(310, ValueConverter.wxc(tag.ReadValueText()));
						return;
					case 29:
						// Border data is written straight into format.Border rather than through
						// SetAttr.
						tag.ReadBorderStrict(format.Border);
						return;
					case 30:
						format.SetAttr(370, tag.ReadShadingSettings());
						return;
					case 31:
						// The name is matched, but nothing is stored; tag.jgl() is the same call
						// the unmatched path ends with.
						tag.jgl();
						return;
					case 32:
						format.SetAttr(210, ValueConverter.wxf(tag.ReadValueText()));
						return;
					case 33:
						format.SetAttr(265, tag.ReadToggle());
						return;
					case 34:
						format.SetAttr(268, tag.ReadToggle());
						return;
					case 35:
						format.SetAttr(770, ValueConverter.www(tag.ReadValueText()));
						return;
					case 36:
						ReadSymbol(format, tag);
						return;
					case 37:
						ReadLanguage(format, tag);
						return;
					case 38:
						ReadFarEastLayout(format, tag);
						return;
					case 39:
						format.SetAttr(10, tag.ReadToggle());
						return;
					case 40:
						tag.CloseReader();
						return;
					case 41:
						BookmarkConverter.ApplyRunRevisions(format, context);
						return;
					case 42:
						{
							// The grid span is set only when the current object's ParentObject is
							// a TableCell. Otherwise the value is not read at all.
							TableCell ownerTableCell = context.__n785f3ec7eb32f30b90cd0fcf().ParentObject as TableCell;
							if (ownerTableCell != null)
							{
								ownerTableCell.CellFormat.GridSpan = (short)tag.ReadInt();
							}
							return;
						}
					default:
						break;
				}
			}
		}
		// When SkipIgnoredElement returns true it has already called tag.jgd() and tag.jgl()
		// itself, so the trailing jgl call must not run again.
		if (SkipIgnoredElement(context, format))
		{
			return;
		}
		tag.jgl();
	}

	private static bool SkipIgnoredElement(DocumentContext3 context, CharacterFormat format)
	{
		// The method returns false, and changes nothing, unless the context is a VbaStorageReader
		// whose IgnoreErrors() returns true.
		VbaStorageReader storage = context as VbaStorageReader;
		if (storage == null || !storage.IgnoreErrors())
		{
			return false;
		}
		DocFieldReader tag = context.__nb17ef6d19c7a5b1ee83b907c();
		tag.jgd();
		tag.jgl();
		return true;
	}

	private static void ReadFarEastLayout(CharacterFormat format, DocFieldReader reader)
	{
		// A new BorderFlags is built on each call and assigned even if no child name matched, so
		// any earlier FarEastLayout is replaced.
		BorderFlags layout = new BorderFlags();
		int num = 8;
		while (reader.jgo())
		{
			string text;
			// A null name skips the iteration, and the loop carries on while reader.jgo() is true.
			if ((text = reader.jgd()) == null)
			{
				continue;
			}
			if (text == spr41198.BB(9387, num))
			{
				layout.hvl(reader.ReadNextFlag());
			}
			else if (text == spr41198.BB(9366, num))
			{
				layout.hvk(reader.ReadNextFlag());
			}
			else if (text == spr41198.BB(9338, num))
			{
				layout.hvm(reader.ReadNextFlag());
			}
			else if (text == spr41198.BB(9317, num))
			{
				// This branch and the first both call hvl, with values from ReadNextFlag and jgg
				// respectively.
				layout.hvl(reader.jgg());
			}
			else if (text == spr41198.BB(9293, num))
			{
				layout.hvl(ValueConverter.wwx(reader.jgf()));
			}
		}
		format.FarEastLayout = layout;
	}

	private static void ReadFonts(CharacterFormat format, DocFieldReader reader)
	{
		int num2 = 0;
		while (reader.jgo())
		{
			string value;
			if ((value = reader.jgd()) == null)
			{
				continue;
			}
			if (value == spr41198.BB(11698, num2))
			{
				format.SetAttr(400, ValueConverter.wwz(reader.jgf()));
			}
			else if (value == spr41198.BB(11676, num2))
			{
				// Each name-valued attribute is written only when StringHelper.nns accepts
				// reader.jgf(). The value stored comes from a second jgf() call.
				if (StringHelper.nns(reader.jgf()))
				{
					format.SetAttr(230, reader.jgf());
				}
			}
			else if (value == spr41198.BB(9179, num2))
			{
				if (StringHelper.nns(reader.jgf()))
				{
					format.SetAttr(270, reader.jgf());
				}
			}
			else if (value == spr41198.BB(9152, num2))
			{
				if (StringHelper.nns(reader.jgf()))
				{
					format.SetAttr(235, reader.jgf());
				}
			}
			else if (value == spr41198.BB(9389, num2))
			{
				if (StringHelper.nns(reader.jgf()))
				{
					format.SetAttr(240, reader.jgf());
				}
			}
		}
	}

	private static void ReadUnderline(CharacterFormat format, DocFieldReader reader)
	{
		int num = 7;
		while (reader.jgo())
		{
			string text;
			if ((text = reader.jgd()) == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", num))
			{
				format.SetAttr(140, ValueConverter.wxd(reader.jgf()));
			}
			else if (text == BookmarkStart.b("", num))
			{
				format.SetAttr(450, HtmlColorCodec.ParseColor(reader.jgf()));
			}
		}
	}

	private static void ReadSymbol(CharacterFormat format, DocFieldReader reader)
	{
		int num = 19;
		while (reader.jgo())
		{
			string text;
			if ((text = reader.jgd()) == null)
			{
				continue;
			}
			if (text == spr41198.BB(11115, num))
			{
				if (StringHelper.nns(reader.jgf()))
				{
					// Only the first character of the text is stored as attribute 470. The nns
					// check guards the indexing.
					format.SetAttr(470, reader.jgf()[0]);
				}
			}
			else if (text == spr41198.BB(9154, num))
			{
				format.SetAttr(460, ValueConverter.wwv(reader.jgf()));
			}
		}
	}

	private static void ReadLanguage(CharacterFormat format, DocFieldReader reader)
	{
		int num = 13;
		// The flag records whether any of the three language names matched during the loop.
		bool flag = false;
		while (reader.jgo())
		{
			string text;
			if ((text = reader.jgd()) == null)
			{
				continue;
			}
			if (text == spr41198.BB(17731, num))
			{
				format.SetAttr(380, (short)ValueConverter.wwv(reader.jgf(), false));
				flag = true;
			}
			else if (text == spr41198.BB(17638, num))
			{
				format.SetAttr(390, (short)ValueConverter.wwv(reader.jgf(), false));
				flag = true;
			}
			else if (text == spr41198.BB(10765, num))
			{
				format.SetAttr(340, (short)ValueConverter.wwv(reader.jgf(), false));
				flag = true;
			}
		}
		// With no matching child name, attribute 380 is set to 0, so an element with only unknown
		// children still leaves 380 defined.
		if (!flag)
		{
			format.SetAttr(380, (short)0);
		}
	}
}
