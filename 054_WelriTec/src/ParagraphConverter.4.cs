/*
 * Converts a paragraph element's attribute stream into a ParagraphFormat and attaches it to a
 * ListElement. ConvertParagraph drives the work: ReadParagraphProperties consumes flat attributes
 * and finishes with ApplyBorders, then ReadParagraphGroups walks nested groups for tabs and drop
 * caps. Every reader reads from the one AttributeReader returned by context.syy(), so each call
 * continues from where the previous one stopped. Name-to-case tables live in LookupTables, are
 * built on first use and are reused after that.
 */
using System;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class ParagraphConverter
{
	/// <summary>
	/// The private constructor means the class cannot be instantiated; it is used only through its
	/// static methods.
	/// </summary>
	private ParagraphConverter()
	{
	}

	internal static void ConvertParagraph(DocumentContext3 context, ListElement element)
	{
		ParagraphFormat format = new ParagraphFormat((WelriTec.Interface.IDocument)context.syw());
		// Properties must be read before groups because both read the same reader and the flat
		// attributes come first.
		ParagraphConverter.ReadParagraphProperties(context, element, format);
		ParagraphConverter.ReadParagraphGroups(context, element, format);
		// An empty format is never attached, so an element without paragraph attributes keeps
		// whatever it had.
		if (format.Count <= 0)
		{
			return;
		}
		// When the element already has an attribute collection, it is passed to format.ebj;
		// otherwise the new format is stored on the element through ivj.
		if (element.ivl() != null)
		{
			format.ebj((AttrCollection)element.ivl());
		}
		else
		{
			element.ivj(format);
		}
	}

	private static void ReadParagraphProperties(DocumentContext3 context, ListElement element, ParagraphFormat format)
	{
		// Loop locals hold values that are combined only after every attribute has been read, so
		// the order of attributes in the input does not matter.
		AttributeReader reader = context.syy();
		bool borderFlag = false;
		int gridType = 0;
		int gridLevel = 0;
		string distribution = null;
		string alignment = null;
		bool alignmentFlag = false;
		while (reader.ecn())
		{
			// Each attribute is first offered to the DocumentContext3.syr overloads: the paragraph
			// format, then the element's rit, riu and riv border objects. Only attributes that
			// none of them consume reach the lookup table.
			if (DocumentContext3.syr(reader, element, format))
			{
				continue;
			}
			if (DocumentContext3.syr(reader, element.rit()))
			{
				continue;
			}
			if (DocumentContext3.syr(reader, element.riu()))
			{
				continue;
			}
			if (DocumentContext3.syr(reader, element.riv()))
			{
				continue;
			}
			string name = reader.ecd();
			if (name == null)
			{
				continue;
			}
			// The table is built on first use and kept in a static field. Names it does not
			// contain are skipped.
			if (LookupTables.agbr == null)
			{
				LookupTables.agbr = new Dictionary<string, int>(22)
				{
					{
						"BS-tabs",
						0
					},
					{
						"BS-space",
						1
					},
					{
						"",
						2
					},
					{
						"BS-symbol",
						3
					},
					{
						"",
						4
					},
					{
						"BS-backspace",
						5
					},
					{
						"",
						6
					},
					{
						"",
						7
					},
					{
						"",
						8
					},
					{
						"",
						9
					},
					{
						"",
						10
					},
					{
						"",
						11
					},
					{
						"",
						12
					},
					{
						"BS-page",
						13
					},
					{
						"BS-column",
						14
					},
					{
						"BS-tabs-toassembled",
						15
					},
					{
						"",
						16
					},
					{
						"",
						17
					},
					{
						"",
						18
					},
					{
						"BS-space-spec",
						19
					},
					{
						"",
						20
					},
					{
						"BS-space-spec2",
						21
					}
				};
			}
			int index;
			if (!LookupTables.agbr.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				if (reader.ecf() != "")
				{
					element.rio(reader.ecf());
				}
				break;
			// BS-space is only remembered here; after the loop it decides the Distribute
			// alignment.
			case 1:
				distribution = reader.ecf();
				break;
			case 2:
				element.rio(reader.ecg());
				break;
			case 3:
				if (reader.ecf() == "")
				{
					format.SuppressLineNumbers = false;
				}
				break;
			// ivc is set only when StringHelper.gnq(element.ivb()) returns false.
			case 4:
				if (!StringHelper.gnq(element.ivb()))
				{
					element.ivc(ValueConverter3.aebt(reader.ecf()));
				}
				break;
			case 5:
				// BS-backspace is kept until after the loop, because it is combined with
				// alignmentFlag, which case 6 may set later.
				alignment = reader.ecf();
				break;
			case 6:
				alignmentFlag = (reader.ecf() == "");
				if (reader.ecf() == "" || reader.ecf() == "")
				{
					format.SetAttr(1560, true);
				}
				if (reader.ecf() == "" || reader.ecf() == "")
				{
					format.SetAttr(1560, false);
				}
				break;
			case 7:
				// Dividing by 20 converts the parsed integer, so an input of 360 gives an indent
				// of 18.
				format.FirstLineIndent = (float)ValueConverter3.aebn(reader.ecf()) / 20f;
				break;
			// A value ending in "m+" selects Multiple spacing and any other value selects Exactly.
			// For example, 480 gives a LineSpacing of 24.
			case 8:
				if (reader.ecf() != "")
				{
					format.LineSpacing = (float)ValueConverter3.aebv(reader.ecf()) / 20f;
					if (reader.ecf().EndsWith("m+"))
					{
						format.LineSpacingRule = WelriTec.LineSpacingRule.Multiple;
					}
					else
					{
						format.LineSpacingRule = WelriTec.LineSpacingRule.Exactly;
					}
				}
				break;
			case 9:
				format.LineSpacingRule = WelriTec.LineSpacingRule.AtLeast;
				format.LineSpacing = (float)ValueConverter3.aebn(reader.ecf()) / 20f;
				break;
			case 10:
				if (reader.ecf() == "")
				{
					format.SetAttr(1040, true);
				}
				break;
			case 11:
				if (reader.ecf() == "")
				{
					format.SetAttr(1050, true);
				}
				break;
			case 12:
				if (reader.ecf() != "")
				{
					format.SetAttr(1460, ValueConverter3.aeap(reader.ecf(), (CellShading)format.ebg(1460)));
					element.ivl().SetAttr(1460, ValueConverter3.aeap(reader.ecf(), (CellShading)format.ebg(1460)));
				}
				break;
			// BS-page always writes attribute 1240, as either true or false.
			case 13:
				format.SetAttr(1240, reader.ecf() == "");
				break;
			case 14:
				if (reader.ecf() == "")
				{
					format.SetAttr(1090, false);
				}
				break;
			case 15:
				// BS-tabs-toassembled stores a baseline alignment only when it differs from
				// Baseline, so the default adds nothing to the format.
				BaselineAlignment baseline = DocEnumConverter.ParseBaselineAlignment(reader.ecf());
				if (baseline != BaselineAlignment.Baseline)
				{
					format.SetAttr(1510, baseline);
				}
				break;
			case 16:
				if (reader.ecf() == "")
				{
					format.SetAttr(1260, true);
				}
				break;
			case 17:
				if (reader.ecf() == "")
				{
					format.SetAttr(1410, true);
				}
				break;
			case 18:
				// The document-wide setting dof is written only when element.ius() is null.
				if (element.ius() == null)
				{
					context.syw().Settings.dof = ValueConverter3.aebn(reader.ecf());
				}
				break;
			// BS-space-spec gives the flag passed to every border built in ApplyBorders.
			case 19:
				borderFlag = ValueConverter3.aebw(reader.ecf());
				break;
			case 20:
				gridType = reader.ecg();
				break;
			case 21:
				gridLevel = reader.ecg();
				break;
			}
		}
		if (alignment != null)
		{
			format.HorizontalAlignment = DocEnumConverter.ParseHorizontalAlignment(alignment, alignmentFlag);
		}
		// sameGrid is true only when both values equal 2. For example, gridType 2 with gridLevel 3
		// gives false.
		bool sameGrid = false;
		if (gridType == 2)
		{
			sameGrid = (gridLevel == 2);
		}
		// When ius has no value (null or empty), the result goes to the document Settings.dqv
		// instead of the paragraph. dqv is false if either value is below 2 and true if both are
		// 2. Otherwise, such as 3 and 2, it is left unchanged.
		if (element.ius() == null || element.ius() == "")
		{
			if (gridType < 2 || gridLevel < 2)
			{
				context.syw().Settings.dqv = false;
			}
			else if (sameGrid)
			{
				context.syw().Settings.dqv = true;
			}
		}
		else if (sameGrid)
		{
			format.SetAttr(1470, true);
		}
		// A BS-space attribute that was never read leaves distribution null, so this does not
		// apply.
		if (distribution == "")
		{
			format.SetAttr(1020, WelriTec.Documents.HorizontalAlignment.Distribute);
		}
		// Borders are applied last, after the syr overloads have filled the border objects during
		// the loop.
		ParagraphConverter.ApplyBorders(format, element, borderFlag);
	}

	/// <summary>
	/// Handles each side in the order top, bottom, left, right. A border is built only when the
	/// side has a factory or a nonzero size, so an absent border never overwrites Borders. Spacing
	/// attributes are set separately, based on flags in rit's hxj and hxi.
	/// </summary>
	private static void ApplyBorders(ParagraphFormat format, ListElement element, bool borderFlag)
	{
		BorderSet borderSet = element.riu();
		BorderSizes borderSizes = element.riv();
		BorderFormatSource source = element.rit();
		if (borderSet.plt() != null || borderSizes.goz() != 0.0)
		{
			format.SetAttr(1350, ParagraphConverter.CreateBorder(borderSet.plt(), borderSizes.goz(), borderFlag));
			// The descriptor is read back from the format under the same key and copied into the
			// matching Borders side.
			BorderDescriptor descriptor = (BorderDescriptor)format.ebg(1350);
			ParagraphConverter.ApplyBorder(format.Borders.Top, descriptor);
		}
		if (source.hxj().plg())
		{
			// aeas converts the value and the division by 20 scales it, so a converted value of
			// 100 becomes 5.
			format.SetAttr(1200, (float)ValueConverter3.aeas(source.hxj().pld()) / 20f);
		}
		if (borderSet.plv() != null || borderSizes.gpb() != 0.0)
		{
			format.SetAttr(1370, ParagraphConverter.CreateBorder(borderSet.plv(), borderSizes.gpb(), borderFlag));
			BorderDescriptor descriptor = (BorderDescriptor)format.ebg(1370);
			ParagraphConverter.ApplyBorder(format.Borders.Bottom, descriptor);
		}
		if (source.hxj().ple())
		{
			format.SetAttr(1220, (float)ValueConverter3.aeas(source.hxj().plf()) / 20f);
		}
		if (borderSet.plu() != null || borderSizes.gpa() != 0.0)
		{
			format.SetAttr(1360, ParagraphConverter.CreateBorder(borderSet.plu(), borderSizes.gpa(), borderFlag));
			BorderDescriptor descriptor = (BorderDescriptor)format.ebg(1360);
			ParagraphConverter.ApplyBorder(format.Borders.Left, descriptor);
		}
		if (source.hxi().rjp())
		{
			format.SetAttr(1160, (float)ValueConverter3.aeas(source.hxi().rjm()) / 20f);
		}
		if (borderSet.plw() != null || borderSizes.gpc() != 0.0)
		{
			format.SetAttr(1380, ParagraphConverter.CreateBorder(borderSet.plw(), borderSizes.gpc(), borderFlag));
			BorderDescriptor descriptor = (BorderDescriptor)format.ebg(1380);
			ParagraphConverter.ApplyBorder(format.Borders.Right, descriptor);
		}
		if (source.hxi().rjn())
		{
			format.SetAttr(1150, (float)ValueConverter3.aeas(source.hxi().rjo()) / 20f);
		}
	}

	private static void ApplyBorder(Border border, BorderDescriptor descriptor)
	{
		// Copies the descriptor onto the Border object. LineWidth divides by 8, so 12 gives 1.5.
		// IsChanged is set so the side counts as changed.
		border.BorderType = descriptor.adev();
		border.LineWidth = (float)descriptor.adex() / 8f;
		border.Space = (float)descriptor.adfg();
		border.Color = descriptor.adfe();
		border.Shadow = descriptor.adfi();
		border.ShadeTheme = descriptor.adfl();
		border.IsChanged = true;
	}

	private static BorderDescriptor CreateBorder(BorderFactory factory, double size, bool borderFlag)
	{
		// aajx is always called with 0 as its third argument. Only the flag set through adey
		// differs between calls.
		BorderDescriptor descriptor = BorderFactory.aajx(factory, size, 0);
		descriptor.adey(borderFlag);
		return descriptor;
	}

	private static void ReadParagraphGroups(DocumentContext3 context, ListElement element, ParagraphFormat format)
	{
		AttributeReader reader = context.syy();
		// Reads child groups until __n4e07408562bedb8b60ce05c1 returns false for "dt-w". Groups
		// with an unrecognised name are skipped through __nd4735e3a265e16eee03f5971.
		while (reader.__n4e07408562bedb8b60ce05c1("dt-w"))
		{
			string name = reader.ecd();
			if (name == "")
			{
				// The tab offset comes from element.rit().hxi().rjm() and is added to every tab
				// position.
				format.SetAttr(1140, ParagraphConverter.ReadTabs(context, element.rit().hxi().rjm()));
			}
			else if (name == "")
			{
				ParagraphConverter.ReadDropCap(context, format, element);
			}
			else if (name == "")
			{
				ParagraphConverter.ReadReservedGroup(context, element);
			}
			else
			{
				reader.__nd4735e3a265e16eee03f5971();
			}
		}
	}

	private static TabCollection ReadTabs(DocumentContext3 context, double offset)
	{
		TabCollection tabCollection = new TabCollection(context.syw());
		AttributeReader reader = context.syy();
		// Each matching child group becomes one Tab, added through aibr. Other children are
		// skipped, so an empty group yields an empty collection.
		while (reader.__n4e07408562bedb8b60ce05c1(""))
		{
			if (reader.ecd() == "")
			{
				tabCollection.aibr(ParagraphConverter.ReadTab(context, offset));
			}
			else
			{
				reader.__nd4735e3a265e16eee03f5971();
			}
		}
		return tabCollection;
	}

	private static WelriTec.Tab ReadTab(DocumentContext3 context, double offset)
	{
		WelriTec.Tab tab = new WelriTec.Tab((WelriTec.Interface.IDocument)context.syw());
		AttributeReader reader = context.syy();
		string leader = "";
		string leaderStyle = "";
		string justification = "";
		string justificationStyle = "";
		// TAB-default, TAB-clear, TAB-center and TAB-right are only stored here and resolved after
		// the loop. TAB-bar, TAB-list, TAB-number and TAB-zero are in the table but have no case,
		// so their values are ignored.
		while (reader.ecn())
		{
			string name = reader.ecd();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.agbs == null)
			{
				LookupTables.agbs = new Dictionary<string, int>(9)
				{
					{
						"TAB-default",
						0
					},
					{
						"TAB-clear",
						1
					},
					{
						"TAB-center",
						2
					},
					{
						"TAB-right",
						3
					},
					{
						"TAB-decimal",
						4
					},
					{
						"TAB-bar",
						5
					},
					{
						"TAB-list",
						6
					},
					{
						"TAB-number",
						7
					},
					{
						"TAB-zero",
						8
					}
				};
			}
			int index;
			if (!LookupTables.agbs.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				justification = reader.ecf();
				break;
			case 1:
				leader = reader.ecf();
				break;
			case 2:
				leaderStyle = reader.ecf();
				break;
			case 3:
				justificationStyle = reader.ecf();
				break;
			case 4:
				// The position is the parsed value plus the converted offset. For example, 720
				// plus a converted offset of 360 gives 1080.
				tab.Position = (float)ValueConverter3.aebn(reader.ecf()) + ValueConverter3.aeas(offset);
				break;
			}
		}
		// TabLeader is set only when gnq returns true for either string. Justification is always
		// set, even when both of its strings were never read.
		if (StringHelper.gnq(leader) || StringHelper.gnq(leaderStyle))
		{
			tab.TabLeader = DocEnumConverter.ParseTabLeader(leader, leaderStyle);
		}
		tab.Justification = DocEnumConverter.ParseTabJustification(justification, justificationStyle);
		return tab;
	}

	private static void ReadReservedGroup(DocumentContext3 context, ListElement element)
	{
	}

	private static void ReadDropCap(DocumentContext3 context, ParagraphFormat format, ListElement element)
	{
		AttributeReader reader = context.syy();
		while (reader.ecn())
		{
			string name = reader.ecd();
			// D-pos sets the number of lines to drop, and D-font-size is stored as attribute 1500.
			if (name == "D-pos")
			{
				format.DropCapLinesToDrop = reader.ecg();
			}
			else if (name == "D-font-size")
			{
				format.SetAttr(1500, ValueConverter3.aebn(reader.ecf()));
			}
			else if (name == "D-parameters")
			{
				// D-parameters either sets a flag through rik(true) or passes the integer value to
				// rii.
				if (reader.ecf() == "")
				{
					element.rik(true);
				}
				else
				{
					element.rii(reader.ecg());
				}
			}
		}
	}
}
