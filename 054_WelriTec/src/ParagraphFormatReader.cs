/*
 * Builds a ParagraphFormat for one paragraph from the reader's current tokens and attaches it to a
 * BreakRecord. ReadParagraph makes two passes. ReadParagraphAttributes handles flat keywords: it
 * first offers each token to RtfDocumentReader helpers, sends the rest through a keyword-to-index
 * table built on first use, and then calls ApplyBorders to turn the record's border, spacing and
 * line-style objects into format attributes. ReadParagraphElements then walks nested groups for
 * tabs and drop caps. Some keywords write document-wide settings instead of paragraph attributes,
 * and both keyword tables live in static KeywordTables fields shared by every call.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using System.Collections.Generic;

internal class ParagraphFormatReader
{
	/// <summary>
	/// Private, so the class is never instantiated; every member is static.
	/// </summary>
	private ParagraphFormatReader()
	{
	}

	/// <summary>
	/// Attributes are read before nested elements because the attribute pass hands record.ᜎ() to
	/// ReadLineStyle, and the element pass reads the tab offset from that same object. The format
	/// is kept only when it holds at least one attribute. It is then passed with record.ᜑ() to ᜀ
	/// when that is non-null, or otherwise stored through record.ᜀ.
	/// </summary>
	internal static void ReadParagraph(RtfDocumentReader reader, BreakRecord record)
	{
		ParagraphFormat format = new ParagraphFormat((WelriTec.Interface.IDocument)reader.TargetDocument());
		ParagraphFormatReader.ReadParagraphAttributes(reader, record, format);
		ParagraphFormatReader.ReadParagraphElements(reader, record, format);
		// A value of -1 means no outline level is set, so the format keeps its default; any other
		// value is cast, so 2 becomes (OutlineLevel)2.
		if (record.ᜇ() != (-1))
		{
			format.OutlineLevel = ((OutlineLevel)record.ᜇ());
		}
		if (format.Count > 0)
		{
			if (record.ᜑ() != null)
			{
				((AttrCollection)format).ᜀ((AttrCollection)record.ᜑ());
			}
			else
			{
				record.ᜀ(format);
			}
		}
	}

	private static void ReadParagraphAttributes(RtfDocumentReader reader, BreakRecord record, WelriTec.Formatting.ParagraphFormat format)
	{
		// These locals hold values whose effect depends on more than one keyword, so they are
		// applied only after the loop, whatever order the keywords arrive in.
		NodeCursor cursor = reader.CurrentToken();
		bool hasNumber = false;
		string firstFlag = null;
		string secondFlag = null;
		string distributeValue = null;
		string alignmentValue = null;
		bool alignmentFlag = false;
		while (cursor.ᜧ())
		{
			// Each shared helper gets the first chance at the token; when one returns true the
			// token counts as handled and the keyword table is not consulted.
			if (RtfDocumentReader.ReadParagraphFlags(cursor, record, format))
			{
				continue;
			}
			if (RtfDocumentReader.ReadLineStyle(cursor, record.ᜎ()))
			{
				continue;
			}
			if (RtfDocumentReader.ReadBorderAttributes(cursor, record.ᜅ()))
			{
				continue;
			}
			if (RtfDocumentReader.ReadMarginValues(cursor, record.ᜈ()))
			{
				continue;
			}
			string name = cursor.ᜭ();
			if (name == null)
			{
				continue;
			}
			// Built on first use and then reused by later calls; each key maps to one switch case,
			// indices 0 to 21.
			if (KeywordTables.TokenTable028 == null)
			{
				KeywordTables.TokenTable028 = new Dictionary<string, int>(22)
				{
					{
						BookmarkStart.b("", 4),
						0
					},
					{
						BookmarkStart.b("", 4),
						1
					},
					{
						BookmarkStart.b("", 4),
						2
					},
					{
						BookmarkStart.b("", 4),
						3
					},
					{
						BookmarkStart.b("", 4),
						4
					},
					{
						BookmarkStart.b("", 4),
						5
					},
					{
						BookmarkStart.b("", 4),
						6
					},
					{
						BookmarkStart.b("", 4),
						7
					},
					{
						BookmarkStart.b("", 4),
						8
					},
					{
						BookmarkStart.b("", 4),
						9
					},
					{
						BookmarkStart.b("", 4),
						10
					},
					{
						BookmarkStart.b("", 4),
						11
					},
					{
						BookmarkStart.b("", 4),
						12
					},
					{
						BookmarkStart.b("", 4),
						13
					},
					{
						BookmarkStart.b("", 4),
						14
					},
					{
						BookmarkStart.b("", 4),
						15
					},
					{
						BookmarkStart.b("", 4),
						16
					},
					{
						BookmarkStart.b("", 4),
						17
					},
					{
						BookmarkStart.b("", 4),
						18
					},
					{
						BookmarkStart.b("", 4),
						19
					},
					{
						BookmarkStart.b("", 4),
						20
					},
					{
						BookmarkStart.b("", 4),
						21
					}
				};
			}
			int index;
			// Names not in the table are ignored.
			if (!KeywordTables.TokenTable028.TryGetValue(name,
				out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				if (cursor.ᜪ() != BookmarkStart.b("", 4))
				{
					record.ᜀ(cursor.ᜪ());
				}
				break;
			case 1:
				distributeValue = cursor.ᜪ();
				break;
			case 2:
				record.ᜀ(cursor.ᜩ());
				break;
			case 3:
				if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1130, false);
				}
				else if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1130, true);
				}
				break;
			case 4:
				// Only the first such keyword sets the value; once record.ckz() is non-empty,
				// later ones are ignored.
				if (!CommonHelper.IsNotNullOrEmpty(record.ckz()))
				{
					record.ᜁ(DocumentFormatHelper.SanitizeIdentifier(cursor.ᜪ()));
				}
				break;
			case 5:
				alignmentValue = cursor.ᜪ();
				break;
			case 6:
				// alignmentFlag records whether the value matched one token and is combined with
				// alignmentValue from case 5 after the loop. Attribute 1560 is set true for two
				// values and false for two others, and any other value leaves it untouched.
				alignmentFlag = cursor.ᜪ() == BookmarkStart.b("", 4);
				if (cursor.ᜪ() == BookmarkStart.b("", 4) || cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1560, true);
				}
				if (cursor.ᜪ() == BookmarkStart.b("", 4) || cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1560, false);
				}
				break;
			case 7:
				// The parsed number is divided by 20 and stored as a float, so a parsed 240
				// becomes 12.0.
				format.SetAttr(1170, (float)DocumentFormatHelper.ParseMeasurementToTwips(cursor.ᜪ()) / 20f);
				break;
			case 8:
				if (cursor.ᜪ() != BookmarkStart.b("", 4))
				{
					// The value is divided by 20 as in case 7; the rule is Multiple when the raw
					// text ends with a given suffix and Exactly otherwise.
					format.SetAttr(1650, (float)DocumentFormatHelper.ParseScaleValue(cursor.ᜪ()) / 20f);
					format.SetAttr(1655, cursor.ᜪ().EndsWith(BookmarkStart.b("", 4)) ? LineSpacingRule.Multiple : LineSpacingRule.Exactly);
				}
				break;
			case 9:
				// Unlike case 8, the rule is always AtLeast and the value comes from the
				// measurement parser rather than the scale parser.
				format.SetAttr(1655, LineSpacingRule.AtLeast);
				format.SetAttr(1650, (float)DocumentFormatHelper.ParseMeasurementToTwips(cursor.ᜪ()) / 20f);
				break;
			case 10:
				if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1040, true);
				}
				else if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1040, false);
				}
				break;
			case 11:
				if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1050, true);
				}
				else if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1050, false);
				}
				break;
			case 12:
				// BackColor is set from the hex value even when the check below skips the shading
				// attribute.
				format.BackColor = DocumentFormatHelper.ParseHexColor(cursor.ᜪ());
				if (cursor.ᜪ() != BookmarkStart.b("", 4))
				{
					format.SetAttr(1460, DocumentFormatHelper.EnsureShadingInfo(cursor.ᜪ(), (AttributeValue)format.ᜐ(1460)));
					record.ᜑ().SetAttr(1460, DocumentFormatHelper.EnsureShadingInfo(cursor.ᜪ(), (AttributeValue)format.ᜐ(1460)));
				}
				break;
			case 13:
				format.SetAttr(1240, cursor.ᜪ() == BookmarkStart.b("", 4));
				break;
			case 14:
				if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1090, false);
				}
				break;
			case 15:
			{
				WelriTec.Fields.Shape.BaselineAlignment baseline = ValueConverter2.ᜏ(cursor.ᜪ());
				// The Baseline value is not stored, so a paragraph whose only keyword is a default
				// baseline still has Count 0 and is dropped in ReadParagraph.
				if (baseline != WelriTec.Fields.Shape.BaselineAlignment.Baseline)
				{
					format.SetAttr(1510, baseline);
				}
				break;
			}
			case 16:
				if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1260, true);
				}
				else if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1260, false);
				}
				break;
			case 17:
				if (cursor.ᜪ() == BookmarkStart.b("", 4))
				{
					format.SetAttr(1410, true);
				}
				break;
			case 18:
				// Writes a document setting rather than a paragraph attribute, and only when
				// record.bqd() is null.
				if (record.bqd() == null)
				{
					reader.TargetDocument().Settings.iyw = DocumentFormatHelper.ParseMeasurementToTwips(cursor.ᜪ());
				}
				break;
			case 19:
				// Passed to ApplyBorders after the loop as its isParagraphBorder argument.
				hasNumber = DocumentFormatHelper.IsNonEmptyWithNumber(cursor.ᜪ());
				break;
			case 20:
				// Kept as text so the pair can be compared with expected tokens after the loop.
				firstFlag = cursor.ᜩ().ToString();
				break;
			case 21:
				secondFlag = cursor.ᜩ().ToString();
				break;
			}
		}
		// Applied after the loop so the result depends on both keywords, regardless of their
		// order.
		if (alignmentValue != null)
		{
			format.SetAttr(1020, ValueConverter2.ᜀ(alignmentValue, alignmentFlag));
		}
		if (firstFlag != null && secondFlag != null)
		{
			// enabled is true only when both values match their expected tokens. It goes to the
			// document settings when record.bqd() is null or equals a given token, and otherwise
			// to paragraph attribute 1470.
			bool enabled = firstFlag == BookmarkStart.b("", 4) && secondFlag == BookmarkStart.b("", 4);
			if (record.bqd() == null || record.bqd() == BookmarkStart.b("", 4))
			{
				reader.TargetDocument().Settings.jae = enabled;
			}
			else
			{
				format.SetAttr(1470, enabled);
			}
		}
		// Checked last, so it overrides the alignment set just above.
		if (distributeValue == BookmarkStart.b("", 4))
		{
			format.SetAttr(1020, WelriTec.Documents.HorizontalAlignment.Distribute);
		}
		// Runs after the loop because it reads the border, margin and line-style objects that were
		// handed to the helper readers during the loop.
		ParagraphFormatReader.ApplyBorders(format, record, hasNumber);
	}

	private static void ApplyBorders(WelriTec.Formatting.ParagraphFormat format, BreakRecord record, bool isParagraphBorder)
	{
		// Sides are handled in the order top, bottom, left, right. A side gets a border when its
		// converter is non-null or its spacing is non-zero, so a null converter with spacing 3.0
		// still yields a border built from that spacing. Between sides, line-style values are
		// copied into attributes 1200, 1220, 1160 and 1150, each only when its matching flag is
		// set.
		LayoutSettings2 borders = record.ᜅ();
		FormattingSettings spacing = record.ᜈ();
		var lineStyle = record.ᜎ();
		if (borders.ᜁ() != null || spacing.ᜀ() != 0.0)
		{
			BorderData topBorder = ParagraphFormatReader.CreateBorder(borders.ᜁ(), spacing.ᜀ(), isParagraphBorder);
			ParagraphFormatReader.ApplyBorderStyle(format.Borders.Top, topBorder);
		}
		if (lineStyle.ᜁ().ᜂ())
		{
			format.SetAttr(1200, (float)lineStyle.ᜁ().ᜁ());
		}
		if (borders.ᜃ() != null || spacing.ᜃ() != 0.0)
		{
			BorderData bottomBorder = ParagraphFormatReader.CreateBorder(borders.ᜃ(), spacing.ᜃ(), isParagraphBorder);
			ParagraphFormatReader.ApplyBorderStyle(format.Borders.Bottom, bottomBorder);
		}
		if (lineStyle.ᜁ().ᜀ())
		{
			format.SetAttr(1220, (float)lineStyle.ᜁ().ᜃ());
		}
		if (borders.ᜂ() != null || spacing.ᜁ() != 0.0)
		{
			BorderData leftBorder = ParagraphFormatReader.CreateBorder(borders.ᜂ(), spacing.ᜁ(), isParagraphBorder);
			ParagraphFormatReader.ApplyBorderStyle(format.Borders.Left, leftBorder);
		}
		if (lineStyle.ᜀ().ᜃ())
		{
			format.SetAttr(1160, (float)lineStyle.ᜀ().ᜂ());
		}
		if (borders.ᜀ() != null || spacing.ᜂ() != 0.0)
		{
			BorderData rightBorder = ParagraphFormatReader.CreateBorder(borders.ᜀ(), spacing.ᜂ(), isParagraphBorder);
			ParagraphFormatReader.ApplyBorderStyle(format.Borders.Right, rightBorder);
		}
		if (lineStyle.ᜀ().ᜁ())
		{
			format.SetAttr(1150, (float)lineStyle.ᜀ().ᜀ());
		}
	}

	internal static void ApplyBorderStyle(WelriTec.Formatting.Border border, BorderData data)
	{
		// Copies each property from the converted data, then sets IsChanged.
		border.LineWidth = (float)data.kkr();
		border.BorderType = data.ᜈ();
		border.Space = (float)data.ᜏ();
		border.Color = data.ᜑ();
		border.Shadow = data.kkv();
		border.ShadeTheme = data.ᜎ();
		border.IsChanged = true;
	}

	private static BorderData CreateBorder(BorderConverter converter, double spacing, bool isParagraphBorder)
	{
		// Converts with a fixed third argument of 0, then passes the isParagraphBorder flag to the
		// result.
		BorderData result = BorderConverter.ᜀ(converter, spacing, 0);
		result.ᜀ(isParagraphBorder);
		return result;
	}

	private static void ReadParagraphElements(RtfDocumentReader reader, BreakRecord record, WelriTec.Formatting.ParagraphFormat format)
	{
		NodeCursor cursor = reader.CurrentToken();
		// Loops over the groups reported by the cursor; unnamed and unrecognised groups are passed
		// to cursor.ᜂ().
		while (cursor.ᜃ(BookmarkStart.b("", 10)))
		{
			string name = cursor.ᜭ();
			if (name == null)
			{
				cursor.ᜂ();
			}
			else if (name == BookmarkStart.b("", 10))
			{
				// When the record's offset is zero and its flag is unset, the offset is taken from
				// the style looked up by record.cla(), but only if that style's flag is set. For
				// example, a record offset of 0.0 and a flagged style offset of 0.5 shift every
				// tab by 0.5.
				if (record.ᜎ().ᜀ().ᜂ() == 0.0 && !record.ᜎ().ᜀ().ᜃ())
				{
					BreakRecord style = (BreakRecord)(object)reader.StyleTable().ᜀ(record.cla(), BookmarkStart.b("", 10));
					if (style != null && style.ᜎ().ᜀ().ᜃ())
					{
						record.ᜎ().ᜀ().ᜁ(style.ᜎ().ᜀ().ᜂ());
					}
				}
				format.SetAttr(1140, ParagraphFormatReader.ReadTabs(reader, record.ᜎ().ᜀ().ᜂ()));
			}
			else if (name == BookmarkStart.b("", 10))
			{
				ParagraphFormatReader.ReadDropCap(reader, format, record);
			}
			else if (name == BookmarkStart.b("", 10))
			{
				ParagraphFormatReader.IgnoreElement(reader, record);
			}
			else
			{
				cursor.ᜂ();
			}
		}
	}

	private static TabCollection ReadTabs(RtfDocumentReader reader, double offset)
	{
		// Collects one Tab per matching child group and passes the same offset to each.
		TabCollection tabCollection = new TabCollection(reader.TargetDocument());
		NodeCursor cursor = reader.CurrentToken();
		while (cursor.ᜃ(BookmarkStart.b("", 9)))
		{
			string name = cursor.ᜭ();
			if (name != null && name == BookmarkStart.b("", 9))
			{
				tabCollection.ᜀ(ParagraphFormatReader.ReadTab(reader, offset));
			}
			else
			{
				cursor.ᜂ();
			}
		}
		return tabCollection;
	}

	private static Tab ReadTab(RtfDocumentReader reader, double offset)
	{
		Tab result = new Tab((WelriTec.Interface.IDocument)reader.TargetDocument());
		NodeCursor cursor = reader.CurrentToken();
		// These start empty rather than null, so the IsNotNullOrEmpty check below treats an absent
		// keyword as unset.
		string leaderStyle = "";
		string leaderValue = "";
		string justificationStyle = "";
		string justificationValue = "";
		while (cursor.ᜧ())
		{
			string name = cursor.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (KeywordTables.TokenTable029 == null)
			{
				KeywordTables.TokenTable029 = new Dictionary<string, int>(9)
				{
					{
						BookmarkStart.b("", 6),
						0
					},
					{
						BookmarkStart.b("", 6),
						1
					},
					{
						BookmarkStart.b("", 6),
						2
					},
					{
						BookmarkStart.b("", 6),
						3
					},
					{
						BookmarkStart.b("", 6),
						4
					},
					{
						BookmarkStart.b("", 6),
						5
					},
					{
						BookmarkStart.b("", 6),
						6
					},
					{
						BookmarkStart.b("", 6),
						7
					},
					{
						BookmarkStart.b("", 6),
						8
					}
				};
			}
			int index;
			// The table has nine entries, but only indices 0 to 4 have cases; the others are
			// matched and change nothing.
			if (!KeywordTables.TokenTable029.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				justificationStyle = cursor.ᜪ();
				break;
			case 1:
				leaderStyle = cursor.ᜪ();
				break;
			case 2:
				leaderValue = cursor.ᜪ();
				break;
			case 3:
				justificationValue = cursor.ᜪ();
				break;
			case 4:
				// The value is parsed inches plus the paragraph offset, so 1.0 with an offset of
				// 0.25 gives 1.25.
				result.Position = (float)DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()) + (float)offset;
				break;
			}
		}
		// The leader is set only when at least one leader string is non-empty, while Justification
		// is always assigned, even from two empty strings.
		if (CommonHelper.IsNotNullOrEmpty(leaderStyle) || CommonHelper.IsNotNullOrEmpty(leaderValue))
		{
			result.TabLeader = ValueConverter2.ᜀ(leaderStyle, leaderValue);
		}
		result.Justification = ValueConverter2.ᜁ(justificationStyle, justificationValue);
		return result;
	}

	private static void ReadDropCap(RtfDocumentReader reader, WelriTec.Formatting.ParagraphFormat format, BreakRecord record)
	{
		// Reads three keywords: the lines to drop, a measurement stored in attribute 1500, and one
		// whose specific value calls record.ᜃ(true) while any other value passes its integer to
		// record.ᜁ.
		NodeCursor cursor = reader.CurrentToken();
		while (cursor.ᜧ())
		{
			string name = cursor.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 3))
			{
				format.DropCapLinesToDrop = cursor.ᜩ();
			}
			else if (name == BookmarkStart.b("", 3))
			{
				format.SetAttr(1500, DocumentFormatHelper.ParseMeasurementToTwips(cursor.ᜪ()));
			}
			else if (name == BookmarkStart.b("", 3))
			{
				if (cursor.ᜪ() == BookmarkStart.b("", 3))
				{
					record.ᜃ(true);
				}
				else
				{
					record.ᜁ(cursor.ᜩ());
				}
			}
		}
	}

	private static void IgnoreElement(RtfDocumentReader reader, BreakRecord record)
	{
	}
}
