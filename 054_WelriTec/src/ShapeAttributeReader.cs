/*
 * Reads the attributes of one shape element from the importer's tokenizer and builds a shape
 * property bag from them. The bag is stored on the shape only if it holds at least one entry.
 * ReadShapeAttributes starts from a copy of a named base shape's properties. It walks every
 * attribute, offering each to the importer's border, fill and spacing readers first, and maps the
 * rest through a name-to-index table, built once, onto numbered property keys. Stroke, fill,
 * arrow-size and vertical-alignment values are only collected during the walk, because they depend
 * on other attributes or on elements looked up by name. They are resolved after it through
 * ApplyFill, ApplyArrowSize and ApplyBorders.
 */
using System;
using System.Collections.Generic;
using WelriTec;

/// <summary>
/// Holds only static members; the private constructor keeps it from being created.
/// </summary>
internal class ShapeAttributeReader
{
	private ShapeAttributeReader()
	{
	}

	internal static void ReadShapeAttributes(DocumentImporter importer, ExportBase shape)
	{
		AttributeReader reader = importer.Tokenizer();
		ShapePropertyBag properties = new ShapePropertyBag();
		// When the shape names a base, a clone of the base's bag is used, so this shape's
		// attributes override inherited values without changing the base; a missing base, a base
		// that is not an ExportBase, or one with no properties leaves the bag empty.
		if (Utilities2.HasText(shape.GetBaseName()))
		{
			TitledItem element = importer.ElementFactoryProperty().GetElement(shape.GetBaseName(), BookmarkStart.b("", 7));
			ExportBase baseShape = element as ExportBase;
			if (baseShape != null && baseShape.GetProperties() != null)
			{
				properties = (ShapePropertyBag)baseShape.GetProperties().Clone();
			}
		}
		// These hold values until the walk ends; null means the attribute was absent, and the
		// arrow sizes start empty so ApplyArrowSize skips them.
		string stroked = null;
		string strokeRef = null;
		string startArrowSize = "";
		string endArrowSize = "";
		string fillRef = null;
		string fillType = null;
		// Stays None unless index 6 is read; it is written under key 913 only after the walk.
		WelriTec.ShapeVerticalAlignment verticalAlignment = WelriTec.ShapeVerticalAlignment.None;
		// Square is the default wrap style; index 3 replaces it when present.
		properties.SetAttr(4097, WelriTec.Documents.TextWrappingStyle.Square);
		// The three wrap options are read before the walk moves the reader, so index 3 can combine
		// them with the wrap value whatever order the attributes come in.
		string wrapOptionA = reader.GetAttribute(BookmarkStart.b("", 7), "");
		string wrapOptionB = reader.GetAttribute(BookmarkStart.b("", 7), "");
		string wrapOptionC = reader.GetAttribute(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		while (reader.MoveToNextAttribute())
		{
			// Short-circuit order matters: an attribute taken by the border, fill or spacing
			// reader never reaches the table below.
			if (DocumentImporter.ReadTextAttributes(reader, shape.GetBorders())
				|| DocumentImporter.ReadFillSettings(reader, shape.GetFill())
				|| DocumentImporter.ReadSpacingValues(reader, shape.GetSpacing()))
			{
				continue;
			}
			string attributeName = reader.AttributeName();
			if (attributeName == null)
			{
				continue;
			}
			// Built on first use and kept in a shared static field; its indexes 0 to 36 match the
			// case labels, and Dictionary.Add throws if two names repeat.
			if (ElementIndexTable.ShapeAttributeMap == null)
			{
				Dictionary<string, int> map = new Dictionary<string, int>(37);
				map.Add(BookmarkStart.b("", 7), 0);
				map.Add(BookmarkStart.b("", 7), 1);
				map.Add(BookmarkStart.b("", 7), 2);
				map.Add(BookmarkStart.b("", 7), 3);
				map.Add(BookmarkStart.b("", 7), 4);
				map.Add(BookmarkStart.b("", 7), 5);
				map.Add(BookmarkStart.b("", 7), 6);
				map.Add(BookmarkStart.b("", 7), 7);
				map.Add(BookmarkStart.b("", 7), 8);
				map.Add(BookmarkStart.b("", 7), 9);
				map.Add(BookmarkStart.b("", 7), 10);
				map.Add(BookmarkStart.b("", 7), 11);
				map.Add(BookmarkStart.b("", 7), 12);
				map.Add(BookmarkStart.b("", 7), 13);
				map.Add(BookmarkStart.b("", 7), 14);
				map.Add(BookmarkStart.b("", 7), 15);
				map.Add(BookmarkStart.b("", 7), 16);
				map.Add(BookmarkStart.b("", 7), 17);
				map.Add(BookmarkStart.b("", 7), 18);
				map.Add(BookmarkStart.b("", 7), 19);
				map.Add(BookmarkStart.b("", 7), 20);
				map.Add(BookmarkStart.b("", 7), 21);
				map.Add(BookmarkStart.b("", 7), 22);
				map.Add(BookmarkStart.b("", 7), 23);
				map.Add(BookmarkStart.b("", 7), 24);
				map.Add(BookmarkStart.b("", 7), 25);
				map.Add(BookmarkStart.b("", 7), 26);
				map.Add(BookmarkStart.b("", 7), 27);
				map.Add(BookmarkStart.b("", 7), 28);
				map.Add(BookmarkStart.b("", 7), 29);
				map.Add(BookmarkStart.b("", 7), 30);
				map.Add(BookmarkStart.b("", 7), 31);
				map.Add(BookmarkStart.b("", 7), 32);
				map.Add(BookmarkStart.b("", 7), 33);
				map.Add(BookmarkStart.b("", 7), 34);
				map.Add(BookmarkStart.b("", 7), 35);
				map.Add(BookmarkStart.b("", 7), 36);
				ElementIndexTable.ShapeAttributeMap = map;
			}
			int attributeIndex;
			// Names not in the table are ignored.
			if (!ElementIndexTable.ShapeAttributeMap.TryGetValue(attributeName, out attributeIndex))
			{
				continue;
			}
			string value = reader.AttributeValue();
			switch (attributeIndex)
			{
			// Both names write key 190: true only on an exact match with the literal, false for
			// any other value.
			case 0:
			case 1:
				properties.SetAttr(190, value == BookmarkStart.b("", 7));
				break;
			case 2:
			{
				// After the separators are removed or replaced, the value must split on single
				// spaces into at least four lengths, read as left, top, right, bottom; fewer parts
				// throws IndexOutOfRangeException, and doubled spaces yield empty parts.
				string insetText = value.Replace(BookmarkStart.b("", 7), "").Replace(BookmarkStart.b("", 7), "").Replace(BookmarkStart.b("", 7), "")
					.Replace(BookmarkStart.b("", 7), BookmarkStart.b("", 7))
					.Replace(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				char[] trimChars = new char[1]
				{
					' '
				};
				string trimmed = insetText.Trim(trimChars);
				char[] splitChars = new char[1]
				{
					' '
				};
				string[] insetParts = trimmed.Split(splitChars);
				shape.SetInsetLeft(DocumentFormatHelper.ParseLengthToPoints(insetParts[0]));
				shape.SetInsetTop(DocumentFormatHelper.ParseLengthToPoints(insetParts[1]));
				shape.SetInsetRight(DocumentFormatHelper.ParseLengthToPoints(insetParts[2]));
				shape.SetInsetBottom(DocumentFormatHelper.ParseLengthToPoints(insetParts[3]));
				break;
			}
			case 3:
				// One value sets both the wrap style, which also uses the three options, and the
				// wrap type.
				properties.SetAttr(4097, EnumConverter2.ToWrappingStyle(value, wrapOptionA, wrapOptionB, wrapOptionC));
				properties.SetAttr(4098, EnumConverter2.ToWrappingType(value));
				break;
			case 4:
				properties.SetAttr(911, EnumConverter2.ToHorizontalAlignment(value));
				break;
			case 5:
				properties.SetAttr(912, EnumConverter2.ToRelativeHorizontalPosition(value));
				break;
			case 6:
				verticalAlignment = EnumConverter2.ToVerticalAlignment(value);
				// Any 913 entry inherited from the base is dropped, so that only the decision
				// after the walk sets it.
				properties.Remove(913);
				break;
			case 7:
				properties.SetAttr(914, EnumConverter2.ToRelativeVerticalPosition(value));
				break;
			case 8:
				properties.SetAttr(459, DocumentFormatHelper.ParseLengthToTwipsValue(value));
				break;
			case 9:
				properties.SetAttr(448, DocumentFormatHelper.ParseHexColor(value));
				break;
			case 10:
				properties.SetAttr(449, DocumentFormatHelper.ParseLengthValue(value));
				break;
			case 11:
				properties.SetAttr(513, DocumentFormatHelper.ParseHexColor(value));
				break;
			case 12:
				// Values other than the two literals leave key 574 as it was, which may be
				// inherited.
				if (value == BookmarkStart.b("", 7))
				{
					properties.SetAttr(574, true);
				}
				else if (value == BookmarkStart.b("", 7))
				{
					properties.SetAttr(574, false);
				}
				break;
			case 13:
				properties.SetAttr(516, DocumentFormatHelper.ParseLengthValue(value));
				break;
			case 14:
				properties.SetAttr(517, DocumentFormatHelper.ParseLengthToTwipsValue(value));
				break;
			case 15:
				properties.SetAttr(518, DocumentFormatHelper.ParseLengthToTwipsValue(value));
				break;
			case 16:
				properties.SetAttr(954, value == BookmarkStart.b("", 7));
				break;
			case 17:
				// The raw value is kept for the dashing and border decisions after the walk.
				stroked = value;
				if (stroked == BookmarkStart.b("", 7))
				{
					properties.SetAttr(508, false);
				}
				else if (stroked == BookmarkStart.b("", 7))
				{
					properties.SetAttr(508, true);
				}
				break;
			case 18:
				strokeRef = DocumentFormatHelper.ReplaceUnderscoreCodes(value);
				break;
			case 19:
				EnumConverter2.ApplyStyle(importer, value, properties, true);
				break;
			case 20:
				EnumConverter2.ApplyStyle(importer, value, properties, false);
				break;
			case 21:
				// Index 21 fills key 385 only when it is still empty, while index 22 always
				// overwrites it, so 22 wins in either order; ApplyFill may overwrite both later.
				if (properties.GetAttr(385) == null)
				{
					properties.SetAttr(385, DocumentFormatHelper.ParseHexColor(value));
				}
				break;
			case 22:
				properties.SetAttr(385, DocumentFormatHelper.ParseHexColor(value));
				break;
			case 23:
				properties.SetAttr(647, DocumentFormatHelper.ParseHexColor(value));
				break;
			case 24:
				fillRef = value;
				break;
			case 25:
				fillType = value;
				break;
			case 26:
				// Indexes 26 and 27 both write key 386, so the later attribute wins, and ApplyFill
				// can still replace it with the fill's opacity.
				properties.SetAttr(386, DocumentFormatHelper.ParseComplementLength(value));
				break;
			case 27:
				properties.SetAttr(386, DocumentFormatHelper.ParseLengthValue(value));
				break;
			case 28:
				properties.SetAttr(265, DocumentFormatHelper.ParseHalfTwips(value));
				break;
			case 29:
				properties.SetAttr(264, DocumentFormatHelper.ParseCurveTwips(value));
				break;
			case 30:
				// The two literals set separate keys, 317 or 318; neither is cleared, and other
				// values change nothing.
				if (value == BookmarkStart.b("", 7))
				{
					properties.SetAttr(317, true);
				}
				else if (value == BookmarkStart.b("", 7))
				{
					properties.SetAttr(318, true);
				}
				break;
			case 31:
				startArrowSize = value;
				break;
			case 32:
				endArrowSize = value;
				break;
			case 33:
				// Any value other than the literal gives Square.
				if (value == BookmarkStart.b("", 7))
				{
					properties.SetAttr(133, WelriTec.TextBoxWrapMode.None);
				}
				else
				{
					properties.SetAttr(133, WelriTec.TextBoxWrapMode.Square);
				}
				break;
			}
		}
		object relativeVertical = properties.GetAttr(914);
		// Key 913 gets the collected alignment, None if index 6 was absent, unless the relative
		// vertical position is Line; in that case an inherited 913 survives only when index 6 did
		// not remove it.
		if (relativeVertical == null || (WelriTec.RelativeVerticalPosition)relativeVertical != WelriTec.RelativeVerticalPosition.Line)
		{
			properties.SetAttr(913, verticalAlignment);
		}
		// The result is used only when the referenced element is a StoredSettings; otherwise
		// dashing is computed from the stroked value alone.
		StoredSettings strokeSettings = importer.ElementFactoryProperty().GetElement(strokeRef, null, false, false) as StoredSettings;
		WelriTec.LineDashing dashing = EnumConverter2.ToLineDashing(stroked, strokeSettings);
		// Solid is not stored, so key 462 stays as inherited or absent.
		if (dashing != WelriTec.LineDashing.Solid)
		{
			properties.SetAttr(462, dashing);
		}
		// Line cap is Round for the specific literal, Flat for any other non-empty value, and
		// unset when the value is empty.
		if (strokeSettings != null)
		{
			if (strokeSettings.FirstValue == BookmarkStart.b("", 7))
			{
				properties.SetAttr(471, WelriTec.Core.DataStreamParser.Escher.LineCap.Round);
			}
			else if (Utilities2.HasText(strokeSettings.FirstValue))
			{
				properties.SetAttr(471, WelriTec.Core.DataStreamParser.Escher.LineCap.Flat);
			}
		}
		// Borders are forced on every side unless the stroked value equals the literal, and this
		// includes a stroked value that is null because the attribute was absent.
		ApplyBorders(properties, (FieldInfo2)shape, stroked != BookmarkStart.b("", 7));
		ApplyArrowSize(startArrowSize, properties, true);
		ApplyArrowSize(endArrowSize, properties, false);
		FillDefinition fill = importer.ElementFactoryProperty().GetElement(fillRef, null, false, false) as FillDefinition;
		ApplyFill(properties, fillType, fill);
		// An empty bag leaves the shape's existing properties untouched.
		if (properties.Count > 0)
		{
			shape.SetProperties(properties);
		}
	}

	/// <summary>
	/// A null type does nothing, one literal turns the fill off through key 443, and any other type
	/// turns it on and stores the computed fill type. Colors, opacities, focus and angle are copied
	/// only for the literal checked at the early return, when a definition was found, and only for
	/// fields with text.
	/// </summary>
	private static void ApplyFill(ShapePropertyBag properties, string fillType, FillDefinition fill)
	{
		if (fillType == null)
		{
			return;
		}
		if (fillType == BookmarkStart.b("", 1))
		{
			properties.SetAttr(443, false);
			return;
		}
		properties.SetAttr(443, true);
		properties.SetAttr(384, EnumConverter2.ToFillType(fillType, fill));
		if (fillType != BookmarkStart.b("", 1) || fill == null)
		{
			return;
		}
		if (Utilities2.HasText(fill.Color()))
		{
			properties.SetAttr(385, DocumentFormatHelper.ParseHexColor(fill.Color()));
		}
		if (Utilities2.HasText(fill.SecondColor()))
		{
			properties.SetAttr(387, DocumentFormatHelper.ParseHexColor(fill.SecondColor()));
		}
		if (Utilities2.HasText(fill.Opacity()))
		{
			properties.SetAttr(386, DocumentFormatHelper.ParseLengthValue(fill.Opacity()));
		}
		if (Utilities2.HasText(fill.SecondOpacity()))
		{
			properties.SetAttr(388, DocumentFormatHelper.ParseLengthValue(fill.SecondOpacity()));
		}
		if (Utilities2.HasText(fill.FocusPosition()))
		{
			properties.SetAttr(397, DocumentFormatHelper.ParsePercentTwips(fill.FocusPosition()));
		}
		if (Utilities2.HasText(fill.FocusSize()))
		{
			properties.SetAttr(398, DocumentFormatHelper.ParsePercentTwips(fill.FocusSize()));
		}
		if (Utilities2.HasText(fill.Angle()))
		{
			// The parsed angle is divided by 10, so a parsed 450 stores 45.
			properties.SetAttr(395, DocumentFormatHelper.ParseTwipsValue(fill.Angle()) / 10);
		}
		if (fill.Focus() == BookmarkStart.b("", 1))
		{
			properties.SetAttr(396, -1);
		}
		if (fill.Focus() == BookmarkStart.b("", 1))
		{
			properties.SetAttr(396, 100);
		}
	}

	/// <summary>
	/// The length is converted to twips, and only six exact sizes are recognised; any other size
	/// sets nothing. Start arrows use keys 466 and 464, end arrows 468 and 465. 140 and 245 give
	/// Narrow, 210 and 315 Medium, and 350 and 420 Wide; the last of each pair also sets the Open
	/// arrow type, so 315 gives Open with Medium.
	/// </summary>
	private static void ApplyArrowSize(string value, ShapePropertyBag properties, bool isStart)
	{
		if (!Utilities2.HasText(value))
		{
			return;
		}
		int size = DocumentFormatHelper.ParseLengthToTwips(value);
		int widthKey = isStart ? 466 : 468;
		int typeKey = isStart ? 464 : 465;
		switch (size)
		{
		case 140:
			properties.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Narrow);
			break;
		case 210:
			properties.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Medium);
			break;
		case 245:
			properties.SetAttr(typeKey, WelriTec.Fields.Shape.ArrowType.Open);
			properties.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Narrow);
			break;
		case 315:
			properties.SetAttr(typeKey, WelriTec.Fields.Shape.ArrowType.Open);
			properties.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Medium);
			break;
		case 350:
			properties.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Wide);
			break;
		case 420:
			properties.SetAttr(typeKey, WelriTec.Fields.Shape.ArrowType.Open);
			properties.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Wide);
			break;
		}
	}

	/// <summary>
	/// Each side is written when its source border exists with a style other than None, when force
	/// is true, or when its spacing is non-zero. With force set, all four sides are written even
	/// when the source border is null, and the null is passed on to BorderMapper.Map with that
	/// side's spacing.
	/// </summary>
	private static void ApplyBorders(ShapePropertyBag properties, FieldInfo2 source, bool force)
	{
		CellBorderSource borders = source.GetBorders();
		BorderSet spacing = source.GetSpacing();
		source.GetFill();
		if ((borders.GetTop() != null && borders.GetTop().GetStyle() != WelriTec.Documents.BorderStyle.None) || force || spacing.GetTopSpace() != 0d)
		{
			BorderApplier.Apply(properties.GetBorders().Top, BorderMapper.Map(borders.GetTop(), spacing.GetTopSpace(), 0));
		}
		if ((borders.GetBottom() != null && borders.GetBottom().GetStyle() != WelriTec.Documents.BorderStyle.None) || force || spacing.GetBottomSpace() != 0d)
		{
			BorderApplier.Apply(properties.GetBorders().Bottom, BorderMapper.Map(borders.GetBottom(), spacing.GetBottomSpace(), 0));
		}
		if ((borders.GetLeft() != null && borders.GetLeft().GetStyle() != WelriTec.Documents.BorderStyle.None) || force || spacing.GetLeftSpace() != 0d)
		{
			BorderApplier.Apply(properties.GetBorders().Left, BorderMapper.Map(borders.GetLeft(), spacing.GetLeftSpace(), 0));
		}
		if ((borders.GetRight() != null && borders.GetRight().GetStyle() != WelriTec.Documents.BorderStyle.None) || force || spacing.GetRightSpace() != 0d)
		{
			BorderApplier.Apply(properties.GetBorders().Right, BorderMapper.Map(borders.GetRight(), spacing.GetRightSpace(), 0));
		}
	}
}
