/*
 * Reads the attributes of the writer's current element and turns them into a CharacterFormat for a
 * run. BuildCharacterFormat walks every attribute once and maps its name to a case number through
 * a shared lookup table. Each case either sets a format attribute at once or keeps the raw value
 * in a local. After the loop, values that come in pairs or parts (two border specs, two weight and
 * italic values, language and region codes, underline parts) are combined and written. Border-flag
 * objects draw their index from the writer's nesting depth, which CreateBorderFlags advances each
 * time it creates one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class RunStyleResolver
{

	/// <summary>
	/// Private, so the class is used only through its static members.
	/// </summary>
	private RunStyleResolver()
	{
	}

	/// <summary>
	/// Returns true when the value splits on spaces into at least two tokens and the first two are
	/// measures. With three tokens the colour comes from the third. With four or more it comes from
	/// the fourth, then the third if the fourth gives Color.Empty, and finally falls back to black.
	/// </summary>
	private static bool IsBorderSpec(string value, Color color)
	{
		string[] array = value.Split(new char[]
		{
			' '
		});
		if (array.Length < 2)
		{
			return false;
		}
		if (!UnitConverter3.IsMeasure(array[0]))
		{
			return false;
		}
		if (!UnitConverter3.IsMeasure(array[1]))
		{
			return false;
		}
		if (array.Length == 3)
		{
			color = UnitConverter3.ParseColor(array[2]);
		}
		else if (array.Length >= 4)
		{
			color = UnitConverter3.ParseColor(array[3]);
			if (color == Color.Empty)
			{
				color = UnitConverter3.ParseColor(array[2]);
			}
		}
		if (color == Color.Empty)
		{
			color = Color.Black;
		}
		return true;
	}

	/// <summary>
	/// When the percentage pattern matches, the text is parsed as an integer, and only values from
	/// 600 through 800 give "Superscript". Otherwise only the exact text "Subscript" gives
	/// "Superscript", and anything else gives "Normal".
	/// </summary>
	private static string ResolveWeightKeyword(string value)
	{
		Regex regex = new Regex("-*\\d+(\\.\\d+)?%");
		if (regex.IsMatch(value))
		{
			int weight = int.Parse(value);
			if (weight < 600 || weight > 800)
			{
				return "Normal";
			}
			return "Superscript";
		}
		if (value != "Subscript")
		{
			return "Normal";
		}
		return "Superscript";
	}

	/// <summary>
	/// Text that does not match the points pattern yields 1. Otherwise the number before "pt" is
	/// rounded and held within 1 to 600; for example, a rounded 750 gives 600 and 0 gives 1.
	/// </summary>
	private static short ParseClampedPoints(string value)
	{
		Regex regex = new Regex("-\\d+(\\.\\d+)?pt");
		if (!regex.IsMatch(value))
		{
			return 1;
		}
		if ((short)ValueConverter2.ParseRoundedInt(value.Replace("pt", "")) > 600)
		{
			return 600;
		}
		if ((short)ValueConverter2.ParseRoundedInt(value.Replace("pt", "")) < 1)
		{
			return 1;
		}
		return (short)Math.Round(float.Parse(value.Replace("pt", "")));
	}

	/// <summary>
	/// A null value, or any value that none of the comparisons match, falls through to Auto.
	/// </summary>
	private static AlignmentKind2 ParseAlignmentKind(string value)
	{
		if (value == null)
		{
			return AlignmentKind2.Auto;
		}
		if (value == "ZReportHandler")
		{
			return AlignmentKind2.Baseline;
		}
		if (value == "ZReportHandler")
		{
			return AlignmentKind2.Center;
		}
		if (value == "ZReportHandler")
		{
			return AlignmentKind2.Top;
		}
		if (value == "ZReportHandler")
		{
			return AlignmentKind2.Bottom;
		}
		if (value == "ZReportHandler")
		{
			return AlignmentKind2.Bottom;
		}
		return AlignmentKind2.Auto;
	}

	/// <summary>
	/// The new flags object takes the writer's current nesting depth as its index, and the depth is
	/// then raised by one so the next object gets the next index. For example, depth 3 gives index
	/// 3 and leaves the depth at 4.
	/// </summary>
	private static BorderFlags CreateBorderFlags(DocumentWriter writer)
	{
		BorderFlags newElement = new BorderFlags();
		newElement.SetIndex(writer.NestingDepth());
		writer.SetNestingDepth(writer.NestingDepth() + 1);
		return newElement;
	}

	internal static CharacterFormat BuildCharacterFormat(DocumentWriter writer, LabeledBase label)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		CharacterFormat characterFormat = new CharacterFormat(writer.TargetDocument());
		// The size read here is parsed once before the loop and later serves case 9 as the base
		// for resolving relative sizes.
		string sizeText = reader.GetAttribute("ZReportHandler", "ZReportHandler");
		if (sizeText.EndsWith("ZReportHandler"))
		{
			sizeText = "ZReportHandler";
		}
		float fontSize = UnitConverter3.ParseMeasure(sizeText);
		// These locals hold values that are applied only after every attribute has been read,
		// because they are combined in pairs or parts.
		string languageCode = "";
		string languageRegion = "";
		string eastAsianLanguage = "";
		string eastAsianRegion = "";
		string bidiLanguage = "";
		string bidiRegion = "";
		string underlineValue2 = "";
		string underlineValue1 = "";
		string underlineValue3 = "";
		string underlineValue4 = "";
		Color color = Color.Black;
		BorderFlags borderFlags = null;
		bool enabled = true;
		string weightValue = string.Empty;
		string altWeightValue = string.Empty;
		string italicText = string.Empty;
		string altItalicText = string.Empty;
		string borderSpec = string.Empty;
		string altBorderSpec = string.Empty;
		// Resetting first makes the loop start at the element's first attribute.
		reader.ResetAttributes();
		while (reader.MoveToNextAttribute())
		{
			string value = reader.Value();
			string key = reader.Name();
			if (key == null)
			{
				continue;
			}
			// The table is built on first use and kept in LookupTables, so later calls reuse it.
			if (LookupTables.CharacterPropertyIndex == null)
			{
				LookupTables.CharacterPropertyIndex = new Dictionary<string, int>(44)
				{
					{ "key00", 0 },
					{ "key01", 1 },
					{ "key02", 2 },
					{ "key03", 3 },
					{ "key04", 4 },
					{ "key05", 5 },
					{ "key06", 6 },
					{ "key07", 7 },
					{ "key08", 8 },
					{ "key09", 9 },
					{ "key10", 10 },
					{ "key11", 11 },
					{ "key12", 12 },
					{ "key13", 13 },
					{ "key14", 14 },
					{ "key15", 15 },
					{ "key16", 16 },
					{ "key17", 17 },
					{ "key18", 18 },
					{ "key19", 19 },
					{ "key20", 20 },
					{ "key21", 21 },
					{ "key22", 22 },
					{ "key23", 23 },
					{ "key24", 24 },
					{ "key25", 25 },
					{ "key26", 26 },
					{ "key27", 27 },
					{ "key28", 28 },
					{ "key29", 29 },
					{ "key30", 30 },
					{ "key31", 31 },
					{ "key32", 32 },
					{ "key33", 33 },
					{ "key34", 34 },
					{ "key35", 35 },
					{ "key36", 36 },
					{ "key37", 37 },
					{ "key38", 38 },
					{ "key39", 39 },
					{ "key40", 40 },
					{ "key41", 41 },
					{ "key42", 42 },
					{ "key43", 43 }
				};
			}
			int num;
			// Attribute names not in the table are ignored.
			if (!LookupTables.CharacterPropertyIndex.TryGetValue(key, out num))
			{
				continue;
			}
			switch (num)
			{
				// "Yes" is stored inverted as attribute 1410 on the label's own format. For a root
				// label with a particular tag, it also sets the document-wide default toggle.
				case 0:
				{
					bool end = value == "Yes";
					if (label.TagName() == "ZReportHandler" && label.Parent() == null)
					{
						writer.TargetDocument().Settings.DefaultToggle = end;
					}
					label.GetFormat().SetAttr(1410, !end);
					break;
				}
				case 1:
					if (value == "ZReportHandler")
					{
						characterFormat.SetAttr(110, ToggleValue.On);
					}
					break;
				case 2:
					if (value == "ZReportHandler")
					{
						characterFormat.SetAttr(120, ToggleValue.On);
					}
					break;
				case 3:
					characterFormat.SetAttr(160, UnitConverter3.ParseColor(value));
					break;
				case 4:
					if (value == "ZReportHandler")
					{
						characterFormat.SetAttr(90, ToggleValue.On);
					}
					break;
				case 5:
					if (value == "ZReportHandler")
					{
						characterFormat.SetAttr(300, ToggleValue.On);
					}
					if (value == "ZReportHandler")
					{
						characterFormat.SetAttr(80, ToggleValue.On);
					}
					break;
				case 6:
					// An empty value only clears the flag here; the Off values it causes are
					// written after the loop, so they win over cases 5 and 7 whatever the
					// attribute order.
					if (value == "")
					{
						enabled = false;
					}
					break;
				case 7:
					if (value == "ZReportHandler")
					{
						characterFormat.SetAttr(80, ToggleValue.On);
					}
					else if (value == "ZReportHandler")
					{
						characterFormat.SetAttr(80, ToggleValue.Off);
					}
					break;
				case 8:
					// 1.5 is written first and then replaced with 0 unless the value is the
					// expected keyword.
					characterFormat.SetAttr(220, 1.5f);
					if (value != "ZReportHandler")
					{
						characterFormat.SetAttr(220, 0f);
					}
					break;
				case 9:
				{
					string[] parts = value.Split(new char[]
					{
						' '
					});
					if (parts[0] == "ZReportHandler")
					{
						characterFormat.SetAttr(210, SubSuperScript.SuperScript);
					}
					else if (parts[0] == "ZReportHandler")
					{
						characterFormat.SetAttr(210, SubSuperScript.SubScript);
					}
					// The size is resolved from the whole value together with fontSize read before
					// the loop.
					characterFormat.SetAttr(200, (float)UnitConverter3.ResolveFontSize(characterFormat, value, fontSize));
					break;
				}
				case 10:
				{
					// The attribute value is used as a key into the writer's FieldTable, and the
					// font is applied only when the looked-up name has text.
					string fontName = (string)writer.FieldTable()[reader.Value()];
					if (StringHelper.HasText(fontName))
					{
						characterFormat.FontNameAscii = fontName;
						characterFormat.FontNameNonFarEast = fontName;
					}
					break;
				}
				case 11:
				{
					string bidiFontName = (string)writer.FieldTable()[reader.Value()];
					if (StringHelper.HasText(bidiFontName))
					{
						characterFormat.FontNameBidi = (string)writer.FieldTable()[reader.Value()];
					}
					break;
				}
				case 12:
				{
					string farEastFontName = (string)writer.FieldTable()[reader.Value()];
					if (StringHelper.HasText(farEastFontName))
					{
						characterFormat.FontNameFarEast = (string)writer.FieldTable()[reader.Value()];
					}
					break;
				}
				case 13:
					// Both border specs are kept so that the wider one can be chosen after the
					// loop.
					borderSpec = reader.Value();
					break;
				case 14:
					altBorderSpec = reader.Value();
					break;
				case 15:
					UnitConverter3.ApplyBorder(reader.Value(), label, characterFormat, 350);
					break;
				case 16:
					// Two weight values are collected and decided together after the loop.
					weightValue = ResolveWeightKeyword(value);
					break;
				case 17:
					altWeightValue = ResolveWeightKeyword(value);
					break;
				case 18:
					characterFormat.SetAttr(250, new ToggleValue(UnitConverter3.ParseOnOff(reader.Value())));
					break;
				case 19:
				{
					// The parsed bool is stored as text ("True" or "False") and compared in lower
					// case after the loop.
					bool flag = UnitConverter3.ParseBool(reader.Value());
					italicText = flag.ToString();
					break;
				}
				case 20:
				{
					bool flag2 = UnitConverter3.ParseBool(reader.Value());
					altItalicText = flag2.ToString();
					break;
				}
				case 21:
					characterFormat.SetAttr(260, new ToggleValue(UnitConverter3.ParseBool(reader.Value())));
					break;
				case 22:
					languageCode = reader.Value();
					break;
				case 23:
					languageRegion = reader.Value();
					break;
				case 24:
					eastAsianLanguage = reader.Value();
					break;
				case 25:
					eastAsianRegion = reader.Value();
					break;
				case 26:
					bidiLanguage = reader.Value();
					break;
				case 27:
					bidiRegion = reader.Value();
					break;
				case 28:
					characterFormat.SetAttr(370, UnitConverter3.ParseShading(value, (ShadingInfo)characterFormat.GetAttr(370)));
					break;
				case 29:
				{
					float spacing;
					if (reader.Value() == "ZReportHandler")
					{
						spacing = 0f;
					}
					else
					{
						// Any other value is divided by 20; for example, 40 gives a spacing of 2.
						spacing = UnitConverter3.ParseNumber(reader.Value()) / 20f;
					}
					characterFormat.SetAttr(150, spacing);
					break;
				}
				case 30:
					if (reader.Value() == "ZReportHandler")
					{
						characterFormat.SetAttr(180, ToggleValue.On);
					}
					if (reader.Value() == "ZReportHandler")
					{
						characterFormat.SetAttr(170, ToggleValue.On);
					}
					break;
				case 31:
					if (reader.Value() == "ZReportHandler")
					{
						characterFormat.SetAttr(130, ToggleValue.On);
					}
					if (reader.Value() == "ZReportHandler")
					{
						characterFormat.SetAttr(130, ToggleValue.Off);
					}
					break;
				case 32:
					// A flags object is created only when it is first needed, so cases 40 and 41
					// share one object and the nesting depth advances once.
					IsBorderSpec(reader.Value(), color);
					break;
				case 33:
					characterFormat.SetAttr(290, ParseClampedPoints(reader.Value()));
					break;
				case 34:
					if (reader.Value() != "ZReportHandler")
					{
						characterFormat.SetAttr(100, ToggleValue.On);
					}
					break;
				case 35:
					underlineValue2 = reader.Value();
					break;
				case 36:
					underlineValue1 = reader.Value();
					break;
				case 37:
					underlineValue4 = reader.Value();
					break;
				case 38:
					underlineValue3 = reader.Value();
					break;
				case 39:
					if (reader.Value() != "ZReportHandler")
					{
						characterFormat.SetAttr(450, UnitConverter3.ParseColor(reader.Value()));
					}
					break;
				case 40:
					if (reader.Value() == "ZReportHandler")
					{
						if (borderFlags == null)
						{
							borderFlags = CreateBorderFlags(writer);
						}
						borderFlags.SetHorizontal(true);
					}
					break;
				case 41:
				{
					// The C# remainder keeps the sign. So 450 gives 90, which is vertical, and
					// -270 stays -270, which falls in -315 to -180 and is also vertical. An angle
					// such as 0 instead sets the label's text orientation, but only if no flags
					// object exists yet.
					int angle = ValueConverter2.ParseIntegerStrict(value) % 360;
					if ((angle >= 45 && angle < 180) || (angle >= -315 && angle < -180))
					{
						if (borderFlags == null)
						{
							borderFlags = CreateBorderFlags(writer);
						}
						borderFlags.SetVertical(true);
					}
					else if (borderFlags == null)
					{
						label.SetTextOrientation(DocEnumConverter.ParseTextOrientation2(reader.Value()));
					}
					break;
				}
				case 42:
					characterFormat.SetAttr(770, ParseAlignmentKind(value));
					break;
				case 43:
					characterFormat.SetAttr(160, Color.Empty);
					break;
			}
		}
		// When both specs are present, the one with the larger measure wins, and a tie goes to
		// altBorderSpec. Either spec alone is applied as is.
		if (borderSpec != "" && altBorderSpec != "")
		{
			string chosenSpec;
			if (UnitConverter3.ParseMeasure(borderSpec.Replace("ZReportHandler", "")) > UnitConverter3.ParseMeasure(altBorderSpec.Replace("ZReportHandler", "")))
			{
				chosenSpec = borderSpec;
			}
			else
			{
				chosenSpec = altBorderSpec;
			}
			UnitConverter3.ApplyBorder(chosenSpec, label, characterFormat, 190);
		}
		else if (borderSpec != "")
		{
			UnitConverter3.ApplyBorder(borderSpec, label, characterFormat, 190);
		}
		else if (altBorderSpec != "")
		{
			UnitConverter3.ApplyBorder(altBorderSpec, label, characterFormat, 190);
		}
		// Both toggles are forced Off here regardless of any On value set by cases 5 or 7.
		if (!enabled)
		{
			characterFormat.SetAttr(80, ToggleValue.Off);
			characterFormat.SetAttr(300, ToggleValue.Off);
		}
		// Weight is decided when either value was seen; a match in either one turns attribute 60
		// on.
		if (weightValue != string.Empty || altWeightValue != string.Empty)
		{
			if (weightValue == "ZReportHandler" || altWeightValue == "ZReportHandler")
			{
				characterFormat.SetAttr(60, ToggleValue.On);
			}
			else
			{
				characterFormat.SetAttr(60, ToggleValue.Off);
			}
		}
		// Italics are written only when both values were seen; either one matching turns attribute
		// 70 on.
		if (italicText != string.Empty && altItalicText != string.Empty)
		{
			if (italicText.ToLower() == "ZReportHandler" || altItalicText.ToLower() == "ZReportHandler")
			{
				characterFormat.SetAttr(70, ToggleValue.On);
			}
			else
			{
				characterFormat.SetAttr(70, ToggleValue.Off);
			}
		}
		// The flags are attached only when case 40 or 41 created them.
		if (borderFlags != null)
		{
			characterFormat.SetAttr(780, borderFlags);
		}
		// Each language and region pair is joined as "language/region", so two empty parts give
		// "/". The result is mapped to an index and written for every run, even when no language
		// attribute appeared.
		characterFormat.SetAttr(380, (short)DocEnumConverter.NameToIndex(string.Format("{0}/{1}", languageCode, languageRegion)));
		characterFormat.SetAttr(390, (short)DocEnumConverter.NameToIndex(string.Format("{0}/{1}", eastAsianLanguage, eastAsianRegion)));
		characterFormat.SetAttr(340, (short)DocEnumConverter.NameToIndex(string.Format("{0}/{1}", bidiLanguage, bidiRegion)));
		// An underline style is written only when one of the collected parts signals underline.
		// All four parts are passed so the style can be built from them together.
		if (StringHelper.HasText(underlineValue1) || underlineValue3 == "ZReportHandler" || underlineValue2 == "ZReportHandler" || StringHelper.HasText(underlineValue4))
		{
			characterFormat.SetAttr(140, DocEnumConverter.ParseUnderlineStyle(underlineValue1, underlineValue2, underlineValue3, underlineValue4));
		}
		return characterFormat;
	}
}
