/*
 * Converts the attributes of one VML shape element, read through a VmlReader, into an AttributeSet
 * that is stored on a Bounds shape. ImportShape starts from a clone of the shape's named style
 * container when there is one, so the attributes it reads override inherited values. It then walks
 * every attribute: border, metric and border-width attributes go to VmlReader.TryReadAttribute,
 * and the rest are dispatched through a cached name-to-index table. Stroke, dash style, arrow
 * widths, fill and vertical alignment are only collected during the loop and resolved afterwards,
 * because they depend on other attributes or on style lookups. ApplyBorders, ApplyArrowWidth and
 * ApplyFill then add the derived entries in that order.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser.Escher;

/// <summary>
/// Holds only static members; the private constructor keeps it from being instantiated.
/// </summary>
internal class ShapeAttributeImporter
{
	private ShapeAttributeImporter(){}

	/// <summary>
	/// Writes inset geometry straight to the shape through its setters and puts every other
	/// recognised value into the attribute set, which is stored on the shape only at the end.
	/// </summary>
	internal static void ImportShape(VmlReader context, Bounds shape)
	{
		AttributeReader reader = context.GetAttributeReader();
		// Starts empty and is replaced by a clone of the style's container, so writes below go to
		// the clone and later attributes override inherited ones.
		AttributeSet attributes = new AttributeSet();
		if (StringHelper.HasValue(shape.GetStyleName()))
		{
			// The style only contributes when the lookup result is a Bounds with a non-null
			// Container; any other result leaves the set empty.
			FormatTarget style = context.GetStyles().Find(shape.GetStyleName(), ColumnCollection.DecodeString("棁漃牅熉氍", 17));
			Bounds styleShape = style as Bounds;
			if (styleShape != null && styleShape.Container() != null)
			{
				attributes = (AttributeSet)styleShape.Container().Clone();
			}
		}
		// These locals hold values that are resolved after the loop. The arrow widths default to
		// empty strings so that ApplyArrowWidth returns at once when no width was read.
		string strokeValue = null;
		string strokeStyleName = null;
		string startArrowWidth = "";
		string endArrowWidth = "";
		string fillStyleName = null;
		string fillType = null;
		ShapeVerticalAlignment verticalAlignment = ShapeVerticalAlignment.None;
		while (reader.MoveToNextAttribute())
		{
			// Any attribute that one of these three handlers accepts skips the name dispatch
			// below, so those handlers take precedence for every name they recognise.
			if (VmlReader.TryReadAttribute(reader, shape.GetBorders()) || VmlReader.TryReadAttribute(reader, shape.GetMetrics()) || VmlReader.TryReadAttribute(reader, shape.GetBorderWidths()))
			{
				continue;
			}
			string name = reader.GetName();
			if (name == null)
			{
				continue;
			}
			// The table is built on first use and cached in the shared LookupTables field; later
			// calls reuse it.
			if (LookupTables.ShapeAttributeIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(37);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅熉氍", 17), 0);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄爆水", 17), 1);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅犉氉", 17), 2);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄愆", 17), 3);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄愆氀", 17), 4);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄愆氁", 17), 5);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄犆愃", 17), 6);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄犆愀", 17), 7);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅环怍氈熅", 17), 8);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄犆愄", 17), 9);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄愆氂", 17), 10);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄爆水気", 17), 11);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅瀌樍", 17), 12);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅瀌樋", 17), 13);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅瀌樏", 17), 14);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄爆水漁", 17), 15);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅熉氍氉", 17), 16);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅熉氍氋", 17), 17);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄瀇態樎", 17), 18);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅熉氍氏", 17), 19);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅熉氍氌", 17), 20);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄氆昰唃", 17), 21);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄爆水気", 17), 22);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄爆水漁", 17), 23);
				dictionary.Add(ColumnCollection.DecodeString("椁漃牄爁样", 17), 24);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅爊氏", 17), 25);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄氆昰嚃暄", 17), 26);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄氆昰嚃暅", 17), 27);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅吆猈晍", 17), 28);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄愆氃猋", 17), 29);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅瀌樍漊", 17), 30);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄瀌樍漁", 17), 31);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄氆昰樼", 17), 32);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄氆昰樼猟", 17), 33);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牅爊氏猜", 17), 34);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄氆昰樼漭", 17), 35);
				dictionary.Add(ColumnCollection.DecodeString("棁漃牄葆猌", 17), 36);
				LookupTables.ShapeAttributeIndex = dictionary;
			}
			int index;
			// Names missing from the table are ignored.
			if (!LookupTables.ShapeAttributeIndex.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
			case 1:
				// Stores true only when the value equals the decoded literal; any other value
				// stores false.
				attributes.SetAttr(190, reader.GetValue() == ColumnCollection.DecodeString("噞瀀", 17));
				break;
			case 2:
				// Removes the decoded substrings and rewrites the others, so the remaining tokens
				// are separated by single spaces before splitting.
				string inset = reader.GetValue().Replace(ColumnCollection.DecodeString("棁漃牄犆愃", 17), "").Replace(ColumnCollection.DecodeString("棁漃牅爊氀", 17), "").Replace(ColumnCollection.DecodeString("棁漃牅犉氉", 17), "")
					.Replace(ColumnCollection.DecodeString("插漂漅渆", 17), ColumnCollection.DecodeString("棁漃牅犉攉", 17))
					.Replace(ColumnCollection.DecodeString("甆犆", 17), ColumnCollection.DecodeString("樍漀牅犉氉", 17));
				// Parts are taken as left, top, bottom, right. With fewer than four parts the
				// indexing throws, and a doubled space produces an empty part.
				string[] parts = inset.Trim(' ').Split(' ');
				shape.SetLeft(ValueConverter.ParseLengthValue(parts[0]));
				shape.SetTop(ValueConverter.ParseLengthValue(parts[1]));
				shape.SetBottom(ValueConverter.ParseLengthValue(parts[2]));
				shape.SetRight(ValueConverter.ParseLengthValue(parts[3]));
				break;
			case 3:
				// One value feeds two keys: the wrapping style and the wrapping side.
				attributes.SetAttr(4097, DocEnumMapper.ParseTextWrappingStyle(reader.GetValue()));
				attributes.SetAttr(4098, DocEnumMapper.ParseTextWrapping(reader.GetValue()));
				break;
			case 4:
				attributes.SetAttr(911, DocEnumMapper.ParseFrameHorizontalAlign(reader.GetValue()));
				break;
			case 5:
				attributes.SetAttr(912, DocEnumMapper.ParseRelativeHorizontalPosition(reader.GetValue()));
				break;
			case 6:
				// The alignment is held back until after the loop, and any inherited value is
				// removed so that it cannot survive unchecked.
				verticalAlignment = DocEnumMapper.ParseVerticalAlignment(reader.GetValue());
				attributes.Remove(913);
				break;
			case 7:
				attributes.SetAttr(914, DocEnumMapper.ParseRelativeVerticalPosition(reader.GetValue()));
				break;
			case 8:
				attributes.SetAttr(459, ValueConverter.ParseLengthAsTwips(reader.GetValue()));
				break;
			case 9:
				attributes.SetAttr(448, ValueConverter.ParseColorHex(reader.GetValue()));
				break;
			case 10:
				attributes.SetAttr(449, ValueConverter.ParseIntegerValue(reader.GetValue()));
				break;
			case 11:
				attributes.SetAttr(513, ValueConverter.ParseColorHex(reader.GetValue()));
				break;
			case 12:
				// Only the two recognised literals change key 574; any other value leaves an
				// inherited value in place.
				if (reader.GetValue() == ColumnCollection.DecodeString("噞瀀", 17))
				{
					attributes.SetAttr(574, true);
				}
				else if (reader.GetValue() == ColumnCollection.DecodeString("棁漃牅爊氏漁", 17))
				{
					attributes.SetAttr(574, false);
				}
				break;
			case 13:
				attributes.SetAttr(516, ValueConverter.ParseIntegerValue(reader.GetValue()));
				break;
			case 14:
				attributes.SetAttr(517, ValueConverter.ParseLengthAsTwips(reader.GetValue()));
				break;
			case 15:
				attributes.SetAttr(518, ValueConverter.ParseLengthAsTwips(reader.GetValue()));
				break;
			case 16:
				attributes.SetAttr(954, reader.GetValue() == ColumnCollection.DecodeString("噞瀀", 17));
				break;
			case 17:
				// The raw stroke value is kept for the dashing and border decisions after the
				// loop.
				strokeValue = reader.GetValue();
				if (strokeValue == ColumnCollection.DecodeString("棁漃牅爊氏漁", 17))
				{
					attributes.SetAttr(508, false);
				}
				else if (strokeValue == ColumnCollection.DecodeString("噞瀀", 17))
				{
					attributes.SetAttr(508, true);
				}
				break;
			case 18:
				// The sanitised name is used after the loop to find a DashSpec among the styles.
				strokeStyleName = ValueConverter.SanitizeIdentifier(reader.GetValue());
				break;
			case 19:
				// The same helper handles both line ends; the flag selects the start end (true) or
				// the end end (false).
				DocEnumMapper.ApplyArrowStyle(context, reader.GetValue(), attributes, true);
				break;
			case 20:
				DocEnumMapper.ApplyArrowStyle(context, reader.GetValue(), attributes, false);
				break;
			case 21:
				// This case fills key 385 only when nothing has set it yet, whether an inherited
				// style or case 22 earlier in the loop. Case 22 always overwrites it, so the order
				// of the attributes decides which colour wins.
				if (attributes.GetAttr(385) == null)
				{
					attributes.SetAttr(385, ValueConverter.ParseColorHex(reader.GetValue()));
				}
				break;
			case 22:
				attributes.SetAttr(385, ValueConverter.ParseColorHex(reader.GetValue()));
				break;
			case 23:
				attributes.SetAttr(647, ValueConverter.ParseColorHex(reader.GetValue()));
				break;
			case 24:
				fillStyleName = reader.GetValue();
				break;
			case 25:
				fillType = reader.GetValue();
				break;
			case 26:
				// Cases 26 and 27 both write key 386, so the one read last wins, and ApplyFill may
				// overwrite it again from the fill style.
				attributes.SetAttr(386, ValueConverter.ParsePercentage(reader.GetValue()));
				break;
			case 27:
				attributes.SetAttr(386, ValueConverter.ParseIntegerValue(reader.GetValue()));
				break;
			case 28:
				attributes.SetAttr(265, ValueConverter.ParsePercentToTwips(reader.GetValue()));
				break;
			case 29:
				attributes.SetAttr(264, ValueConverter.ParseNormalPercent(reader.GetValue()));
				break;
			case 30:
				// Each recognised literal sets its own flag; any other value sets neither.
				if (reader.GetValue() == ColumnCollection.DecodeString("棁漃牅熉氍漁", 17))
				{
					attributes.SetAttr(317, true);
				}
				else if (reader.GetValue() == ColumnCollection.DecodeString("棁漃牅瀌樍漊渁", 17))
				{
					attributes.SetAttr(318, true);
				}
				break;
			case 31:
				// Arrow widths are only recorded here. They are converted by ApplyArrowWidth after
				// the loop.
				startArrowWidth = reader.GetValue();
				break;
			case 32:
				endArrowWidth = reader.GetValue();
				break;
			case 33:
				// A value equal to the decoded literal disables wrapping; every other value
				// selects square wrapping.
				if (reader.GetValue() == ColumnCollection.DecodeString("棁漃牄爆水気", 17))
				{
					attributes.SetAttr(133, TextBoxWrapMode.None);
				}
				else
				{
					attributes.SetAttr(133, TextBoxWrapMode.Square);
				}
				break;
			}
		}
		// Key 913 receives the collected alignment, or None when none was read, unless the
		// relative vertical position is Line. For example, if a style supplies 913, no alignment
		// attribute is read and 914 is Line, the inherited 913 is kept.
		object relativeVertical = attributes.GetAttr(914);
		if (relativeVertical == null || (RelativeVerticalPosition)relativeVertical != RelativeVerticalPosition.Line)
		{
			attributes.SetAttr(913, verticalAlignment);
		}
		// The "as" cast turns a style of any other type into null, and ParseLineDashing then
		// receives no dash spec.
		DashSpec dash = context.GetStyles().Find(strokeStyleName, null, false, false) as DashSpec;
		LineDashing dashing = DocEnumMapper.ParseLineDashing(strokeValue, dash);
		// Solid dashing leaves key 462 unset.
		if (dashing != LineDashing.Solid)
		{
			attributes.SetAttr(462, dashing);
		}
		if (dash != null)
		{
			// The decoded literal maps to a round cap, any other non-empty end cap maps to flat,
			// and an empty one leaves key 471 unset.
			if (dash.GetEndCap() == ColumnCollection.DecodeString("棁漃牅爊氀", 17))
			{
				attributes.SetAttr(471, LineCap.Round);
			}
			else if (StringHelper.HasValue(dash.GetEndCap()))
			{
				attributes.SetAttr(471, LineCap.Flat);
			}
		}
		// The shape is treated as stroked unless its stroke value equals the decoded literal,
		// which includes the case where no stroke attribute was read. The explicit cast throws if
		// the shape is not a ListItemElement.
		ApplyBorders(attributes, (ListItemElement)shape, strokeValue != ColumnCollection.DecodeString("棁漃牅爊氏漁", 17));
		ApplyArrowWidth(startArrowWidth, attributes, true);
		ApplyArrowWidth(endArrowWidth, attributes, false);
		// As with the dash style, a fill style of another type becomes null.
		FillSource fill = context.GetStyles().Find(fillStyleName, null, false, false) as FillSource;
		ApplyFill(attributes, fillType, fill);
		// An empty set leaves the shape's existing attributes untouched.
		if (attributes.Count > 0)
		{
			shape.SetAttributes(attributes);
		}
	}

	/// <summary>
	/// A null fill type adds nothing. One decoded literal turns filling off. Any other type turns
	/// filling on and records the parsed fill type. Colours, opacities, focus and angle are copied
	/// only for one specific type, and only when a fill style was found.
	/// </summary>
	private static void ApplyFill(AttributeSet attributes, string fillType, FillSource fill)
	{
		if (fillType == null)
		{
			return;
		}
		if (fillType == ColumnCollection.DecodeString("棁漃牅爊氏漁", 17))
		{
			attributes.SetAttr(443, false);
			return;
		}
		attributes.SetAttr(443, true);
		attributes.SetAttr(384, DocEnumMapper.ParseFillType(fillType, fill));
		if (fillType != ColumnCollection.DecodeString("棁漃牅熉氍漁", 17) || fill == null)
		{
			return;
		}
		if (StringHelper.HasValue(fill.GetColor()))
		{
			// This overwrites any colour that the loop stored under key 385.
			attributes.SetAttr(385, ValueConverter.ParseColorHex(fill.GetColor()));
		}
		if (StringHelper.HasValue(fill.GetColor2()))
		{
			attributes.SetAttr(387, ValueConverter.ParseColorHex(fill.GetColor2()));
		}
		if (StringHelper.HasValue(fill.GetOpacity()))
		{
			attributes.SetAttr(386, ValueConverter.ParseIntegerValue(fill.GetOpacity()));
		}
		if (StringHelper.HasValue(fill.GetOpacity2()))
		{
			attributes.SetAttr(388, ValueConverter.ParseIntegerValue(fill.GetOpacity2()));
		}
		if (StringHelper.HasValue(fill.GetFocusPosition()))
		{
			attributes.SetAttr(397, ValueConverter.ParsePercentValue(fill.GetFocusPosition()));
		}
		if (StringHelper.HasValue(fill.GetFocusSize()))
		{
			attributes.SetAttr(398, ValueConverter.ParsePercentValue(fill.GetFocusSize()));
		}
		if (StringHelper.HasValue(fill.GetAngle()))
		{
			// The parsed angle is divided by 10, so a parsed 450 is stored as 45.
			attributes.SetAttr(395, ValueConverter.ParseTwipsFromString(fill.GetAngle()) / 10);
		}
		// The two focus literals map to -1 and 100; any other focus leaves key 396 unset.
		if (fill.GetFocus() == ColumnCollection.DecodeString("棁漃牅瀌樍漊渁", 17))
		{
			attributes.SetAttr(396, -1);
		}
		if (fill.GetFocus() == ColumnCollection.DecodeString("棁漃牅爊氀", 17))
		{
			attributes.SetAttr(396, 100);
		}
	}

	/// <summary>
	/// The width is converted to twips and matched exactly. For example, 210 sets only a medium
	/// width, while 315 also marks the arrow as open. A value outside the six listed ones sets
	/// nothing.
	/// </summary>
	private static void ApplyArrowWidth(string value, AttributeSet attributes, bool isStart)
	{
		if (!StringHelper.HasValue(value))
		{
			return;
		}
		int width = ValueConverter.ParseLengthToTwips(value);
		// Start and end arrows use separate width and type keys.
		int widthKey = isStart ? 466 : 468;
		int typeKey = isStart ? 464 : 465;
		switch (width)
		{
		case 140:
			attributes.SetAttr(widthKey, StrokeArrowWidth.Narrow);
			break;
		case 210:
			attributes.SetAttr(widthKey, StrokeArrowWidth.Medium);
			break;
		case 245:
			attributes.SetAttr(typeKey, WelriTec.Fields.Shape.ArrowType.Open);
			attributes.SetAttr(widthKey, StrokeArrowWidth.Narrow);
			break;
		case 315:
			attributes.SetAttr(typeKey, WelriTec.Fields.Shape.ArrowType.Open);
			attributes.SetAttr(widthKey, StrokeArrowWidth.Medium);
			break;
		case 350:
			attributes.SetAttr(widthKey, StrokeArrowWidth.Wide);
			break;
		case 420:
			attributes.SetAttr(typeKey, WelriTec.Fields.Shape.ArrowType.Open);
			attributes.SetAttr(widthKey, StrokeArrowWidth.Wide);
			break;
		}
	}

	/// <summary>
	/// A border line is written for a side when that side has a border with a style other than
	/// None, when the shape is stroked, or when the side's width is non-zero. The four margin keys
	/// are always written from the metrics, converted from twips to points.
	/// </summary>
	private static void ApplyBorders(AttributeSet attributes, ListItemElement element, bool stroked)
	{
		BorderSet borders = element.GetBorders();
		ArrowSize widths = element.GetBorderWidths();
		ShapeMetrics metrics = element.GetMetrics();
		if ((borders.GetLeft() != null && borders.GetLeft().GetStyle() != WelriTec.Documents.BorderStyle.None) || stroked || widths.GetLeft() != 0.0)
		{
			attributes.SetAttr(4106, BorderLine.Create(borders.GetLeft(), widths.GetLeft(), 0));
		}
		attributes.SetAttr(901, ValueConverter.ConvertTwipsToPoints(metrics.GetHorizontal().GetLeft()));
		if ((borders.GetRight() != null && borders.GetRight().GetStyle() != WelriTec.Documents.BorderStyle.None) || stroked || widths.GetRight() != 0.0)
		{
			attributes.SetAttr(4108, BorderLine.Create(borders.GetRight(), widths.GetRight(), 0));
		}
		attributes.SetAttr(903, ValueConverter.ConvertTwipsToPoints(metrics.GetHorizontal().GetRight()));
		if ((borders.GetTop() != null && borders.GetTop().GetStyle() != WelriTec.Documents.BorderStyle.None) || stroked || widths.GetTop() != 0.0)
		{
			attributes.SetAttr(4107, BorderLine.Create(borders.GetTop(), widths.GetTop(), 0));
		}
		attributes.SetAttr(900, ValueConverter.ConvertTwipsToPoints(metrics.GetVertical().GetTop()));
		if ((borders.GetBottom() != null && borders.GetBottom().GetStyle() != WelriTec.Documents.BorderStyle.None) || stroked || widths.GetBottom() != 0.0)
		{
			attributes.SetAttr(4109, BorderLine.Create(borders.GetBottom(), widths.GetBottom(), 0));
		}
		attributes.SetAttr(902, ValueConverter.ConvertTwipsToPoints(metrics.GetVertical().GetBottom()));
	}
}
