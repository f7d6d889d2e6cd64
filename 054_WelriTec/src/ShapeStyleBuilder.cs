/*
 * Turns a shape's property table into a single style declaration. Build resets the state, and
 * CollectProperties walks the shape's properties into a ShapeStyleState, counting how many are
 * worth writing. WriteStyle then emits the state through a StyleWriter taken from the shared
 * ShapeWriterContext. During collection, dashed strokes and fills are registered with the context;
 * their ids come from the context's counters or from the stroke collection's size, so successive
 * shapes advance shared numbering. Collection must finish before writing, since WriteStyle reads
 * the values it left in the state.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeStyleBuilder
{
	/// <summary>
	/// Replaced with a fresh instance on every Build, so no values leak from one shape to the next.
	/// </summary>
	private ShapeStyleState state;

	/// <summary>
	/// Shared across shapes: supplies the style writer, output settings, stroke and fill
	/// collections and their counters.
	/// </summary>
	private readonly ShapeWriterContext context;

	internal ShapeStyleBuilder(ShapeWriterContext context)
	{
		this.context = context;
	}

	/// <summary>
	/// Lets a caller inject a prepared state and call WriteStyle directly, skipping collection.
	/// </summary>
	internal ShapeStyleState State
	{
		get
		{
			return this.state;
		}
		set
		{
			this.state = value;
		}
	}

	/// <summary>
	/// Runs the pipeline in its required order: reset, collect, write. Whether positioning is
	/// written depends on the shape's IsInline flag.
	/// </summary>
	internal void Build(ShapeBase shape)
	{
		this.state = new ShapeStyleState();
		this.CollectProperties(shape);
		this.WriteStyle(shape.IsInline);
	}

	/// <summary>
	/// Writes nothing when the collected PropertyCount is zero or below. Otherwise it brackets
	/// every entry between Begin and End, in a fixed order.
	/// </summary>
	internal void WriteStyle(bool isInline)
	{
		int key = 14;
		if (this.state.PropertyCount <= 0)
		{
			return;
		}
		StyleWriter writer = this.context.CreateStyleWriter();
		writer.Begin(BookmarkStart.Decode("", key));
		writer.Add(BookmarkStart.Decode("", key), this.state.StartArrowSize);
		writer.Add(BookmarkStart.Decode("", key), this.state.EndArrowSize);
		writer.Add(BookmarkStart.Decode("", key), this.state.StartArrow);
		writer.Add(BookmarkStart.Decode("", key), this.state.EndArrow);
		writer.Add(BookmarkStart.Decode("", key), this.state.LineStyle);
		writer.Add(BookmarkStart.Decode("", key), this.state.DashStyleId);
		writer.Add(BookmarkStart.Decode("", key), this.state.LineWidth);
		writer.Add(BookmarkStart.Decode("", key), this.state.LineColor);
		writer.Add(BookmarkStart.Decode("", key), this.state.LineOpacity);
		// The fill type is emitted only when the shape is filled; otherwise a decoded constant
		// takes its place.
		writer.Add(BookmarkStart.Decode("", key), this.state.Filled ? this.state.FillType : BookmarkStart.Decode("", key));
		writer.Add(BookmarkStart.Decode("", key), this.state.FillId);
		writer.Add(BookmarkStart.Decode("", key), this.state.ShadowColor);
		writer.Add(BookmarkStart.Decode("", key), this.state.ShadowOn);
		writer.Add(BookmarkStart.Decode("", key), this.state.ShadowOpacity);
		writer.Add(BookmarkStart.Decode("", key), this.state.ShadowOffsetX);
		writer.Add(BookmarkStart.Decode("", key), this.state.ShadowOffsetY);
		// Fill opacity and colors are written only when the fill type differs from a decoded
		// constant. Compact settings drop the percent form of opacity, and fill colors also
		// require Filled.
		if (this.state.FillType != BookmarkStart.Decode("", key))
		{
			writer.Add(BookmarkStart.Decode("", key), this.state.FillOpacity);
			if (!this.context.GetSettings().IsCompact())
			{
				writer.Add(BookmarkStart.Decode("", key), this.state.FillOpacityPercent);
			}
			if (this.state.Filled)
			{
				writer.Add(BookmarkStart.Decode("", key), this.state.FillColor);
				writer.Add(BookmarkStart.Decode("", key), this.state.BackgroundColor);
			}
		}
		writer.Add(BookmarkStart.Decode("", key), this.state.ExtrusionColor);
		writer.Add(BookmarkStart.Decode("", key), this.state.Brightness);
		writer.Add(BookmarkStart.Decode("", key), this.state.Contrast);
		writer.Add(BookmarkStart.Decode("", key), this.state.PictureEffect);
		// The four sides write their own entries between the picture settings and the positioning
		// block.
		this.state.Sides.WriteTo(writer);
		// Positions and their reference frames are written only for floating shapes, since inline
		// shapes flow with the text.
		if (!isInline)
		{
			writer.Add(BookmarkStart.Decode("", key), this.state.HorizontalPosition);
			writer.Add(BookmarkStart.Decode("", key), this.state.HorizontalRelativeTo);
			writer.Add(BookmarkStart.Decode("", key), this.state.VerticalPosition);
			writer.Add(BookmarkStart.Decode("", key), this.state.VerticalRelativeTo);
		}
		writer.Add(BookmarkStart.Decode("", key), this.state.Crop);
		writer.Add(BookmarkStart.Decode("", key), this.state.Anchor);
		writer.Add(BookmarkStart.Decode("", key), this.state.ZOrder);
		writer.Add(BookmarkStart.Decode("", key), this.state.LayoutInCell);
		writer.Add(BookmarkStart.Decode("", key), this.state.AllowOverlap);
		writer.Add(BookmarkStart.Decode("", key), this.state.Visibility);
		writer.Add(BookmarkStart.Decode("", key), this.state.WrapStyle);
		writer.Add(BookmarkStart.Decode("", key), this.state.TextRotated ? BookmarkStart.Decode("", key) : BookmarkStart.Decode("", key));
		writer.Add(BookmarkStart.Decode("", key), this.state.TextRotated ? BookmarkStart.Decode("", key) : BookmarkStart.Decode("", key));
		writer.End(BookmarkStart.Decode("", key));
	}

	/// <summary>
	/// Seeds defaults, then visits every property by index. Each non-null value raises
	/// PropertyCount, and cases that contribute nothing lower it again. For example, with entries
	/// {id 256 = value, id 999 = value, id 258 = null}, the null is skipped, 256 stays counted and
	/// 999 falls to default and is subtracted, leaving 1. It then derives the sides, arrows,
	/// cropping, positions and fill from the gathered values.
	/// </summary>
	private void CollectProperties(ShapeBase shape)
	{
		int key = 0;
		// Text boxes and word art get a preset wrap style, except when they are groups.
		if (shape.IsTextBox() || shape.IsWordArt)
		{
			if (!shape.IsGroup)
			{
				this.state.WrapStyle = BookmarkStart.Decode("", key);
			}
		}
		this.state.HorizontalRelativeTo = BookmarkStart.Decode("", key);
		this.state.VerticalRelativeTo = BookmarkStart.Decode("", key);
		ShapeProperties properties = shape.ShapePr;
		FillDefinition fill = new FillDefinition();
		// Created only when property 462 holds a non-solid dash. Later it is registered, and only
		// when the shape uses shared styles.
		StrokeDefinition stroke = null;
		StrokeArrowWidth startArrowWidth = StrokeArrowWidth.Medium;
		StrokeArrowWidth endArrowWidth = StrokeArrowWidth.Medium;
		string endCap = null;
		ShapeObject shapeObject = shape as ShapeObject;
		// Shapes that are not ShapeObject count as filled. Property 443 can still override this
		// during the loop.
		this.state.Filled = shapeObject != null ? shapeObject.Filled : true;
		bool isLinearShade = false;
		// A stroke counts only for a stroked ShapeObject without image bytes. In every other case
		// the line style and all four side styles are preset.
		bool hasStroke = shapeObject != null && shapeObject.Stroked && !shapeObject.HasImageBytes;
		int fillFocus = 0;
		bool hasFillFocus = false;
		int fillAngle = 0;
		if (!hasStroke)
		{
			this.state.LineStyle = BookmarkStart.Decode("", key);
			this.state.Sides.Top.BorderStyle = BookmarkStart.Decode("", key);
			this.state.Sides.Bottom.BorderStyle = BookmarkStart.Decode("", key);
			this.state.Sides.Left.BorderStyle = BookmarkStart.Decode("", key);
			this.state.Sides.Right.BorderStyle = BookmarkStart.Decode("", key);
		}
		// When an inline shape needs a dummy and property 508 is true, the line style is preset
		// before the loop runs. Case 508 then compares against it.
		if (shape.IsNeedDummyWhenInline && (bool)properties.GetProperty(508))
		{
			this.state.LineStyle = BookmarkStart.Decode("", key);
		}
		// This is the default when the table has no id 4097 entry, and it feeds ApplyWrapping near
		// the end.
		this.state.WrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
		for (int i = 0; i < properties.Count; i++)
		{
			int propertyId = properties.GetKey(i);
			object value = properties.GetValueAt(i);
			if (value == null)
			{
				continue;
			}
			this.state.PropertyCount++;
			// Ids follow the shape property table. Each case converts the raw value through
			// CssUnits, EscherUnits or VmlConverter before storing it.
			switch (propertyId)
			{
			case 133:
			{
				// Only the None and Square wrap modes change the wrap style. Other modes stay
				// counted but leave it as it was.
				TextBoxWrapMode wrapMode = (TextBoxWrapMode)value;
				if (wrapMode == TextBoxWrapMode.None)
				{
					this.state.WrapStyle = BookmarkStart.Decode("", key);
				}
				if (wrapMode == TextBoxWrapMode.Square)
				{
					this.state.WrapStyle = BookmarkStart.Decode("", key);
				}
				break;
			}
			case 190:
				this.state.TextRotated = (bool)value;
				break;
			case 256:
				this.state.CropTop = EscherUnits.FixedToDouble((int)value);
				break;
			case 257:
				this.state.CropBottom = EscherUnits.FixedToDouble((int)value);
				break;
			case 258:
				this.state.CropLeft = EscherUnits.FixedToDouble((int)value);
				break;
			case 259:
				this.state.CropRight = EscherUnits.FixedToDouble((int)value);
				break;
			case 264:
				this.state.Contrast = CssUnits.ToContrast((int)value);
				break;
			case 265:
				this.state.Brightness = CssUnits.ToBrightness((int)value);
				break;
			case 317:
				// A false flag is not counted. A true flag sets a picture effect, and ids 317 and
				// 318 each supply their own decoded value.
				if (!(bool)value)
				{
					this.state.PropertyCount--;
				}
				else
				{
					this.state.PictureEffect = BookmarkStart.Decode("", key);
				}
				break;
			case 318:
				if (!(bool)value)
				{
					this.state.PropertyCount--;
				}
				else
				{
					this.state.PictureEffect = BookmarkStart.Decode("", key);
				}
				break;
			case 384:
				this.state.FillType = VmlConverter.ToFillStyle((FillType)value);
				fill.SetFillType(VmlConverter.ToFillType((FillType)value));
				break;
			case 385:
				this.state.BackgroundColor = CssUnits.ToColor((System.Drawing.Color)value);
				// The background color also becomes the fill color and the fill definition's
				// primary color. The three stay in step until WriteFill swaps the definition's
				// colors.
				this.state.FillColor = this.state.BackgroundColor;
				fill.SetColor(this.state.BackgroundColor);
				break;
			case 386:
				this.state.FillOpacity = CssUnits.ToFraction((int)value);
				this.state.FillOpacityPercent = CssUnits.ToOpacityPercent((int)value);
				fill.SetOpacity(this.state.FillOpacity);
				break;
			case 387:
				fill.SetColor2(CssUnits.ToColor((System.Drawing.Color)value));
				break;
			case 388:
				fill.SetOpacity2(CssUnits.ToFraction((int)value));
				break;
			case 395:
				fillAngle = (int)value;
				fill.SetAngle(CssUnits.ToPoints(fillAngle));
				break;
			case 396:
				fillFocus = (int)value;
				hasFillFocus = true;
				break;
			case 397:
				fill.SetFocusLeft(CssUnits.ToFocus((int)value));
				break;
			case 398:
				fill.SetFocusTop(CssUnits.ToFocus((int)value));
				break;
			case 412:
				// Linear shading is recognised only when the value equals exactly this number. The
				// flag is passed on to AdjustColor through WriteFill.
				isLinearShade = (int)value == 1073741835;
				break;
			case 443:
				this.state.Filled = (bool)value;
				break;
			case 448:
			{
				System.Drawing.Color lineColor = (System.Drawing.Color)value;
				// An empty or transparent line color is replaced with black before conversion, so
				// a line is never written in those colors.
				if (lineColor.IsEmpty || lineColor == System.Drawing.Color.Transparent)
				{
					lineColor = System.Drawing.Color.Black;
				}
				this.state.LineColor = CssUnits.ToColor(lineColor);
				break;
			}
			case 449:
				this.state.LineOpacity = CssUnits.ToFraction((int)value);
				break;
			case 459:
				this.state.LineWidth = CssUnits.ToLength((int)value);
				break;
			case 462:
			{
				LineDashing dashing = (LineDashing)value;
				if (dashing != LineDashing.Solid)
				{
					int strokeId;
					// With shared styles, the id is the stroke collection's current size, so a
					// collection of 3 gives id 3. Without them, the context's stroke counter is
					// read and advanced, so 5 gives id 5 and leaves 6.
					if (ShapeWriterContext.UsesSharedStyles(shape))
					{
						strokeId = this.context.GetStrokes().GetCount();
					}
					else
					{
						strokeId = this.context.GetStrokeCounter();
						this.context.SetStrokeCounter(this.context.GetStrokeCounter() + 1);
					}
					stroke = VmlConverter.CreateStroke(shape, strokeId);
					this.state.DashStyleId = stroke.GetId();
					this.state.LineStyle = BookmarkStart.Decode("", key);
				}
				break;
			}
			case 464:
				this.state.StartArrow = this.context.GetArrowStyle(properties, (ArrowType)value, true);
				break;
			case 465:
				this.state.EndArrow = this.context.GetArrowStyle(properties, (ArrowType)value, false);
				break;
			case 466:
				startArrowWidth = (StrokeArrowWidth)value;
				break;
			case 468:
				endArrowWidth = (StrokeArrowWidth)value;
				break;
			case 471:
				// Reads property 471 back from the table rather than from value. Round caps map to
				// one decoded string, and every other cap maps to the other.
				endCap = (WelriTec.Core.DataStreamParser.Escher.LineCap)properties.GetValue(471) == WelriTec.Core.DataStreamParser.Escher.LineCap.Round ? BookmarkStart.Decode("", key) : BookmarkStart.Decode("", key);
				break;
			case 508:
				// The flag reshapes the line style only when the current style differs from a
				// decoded constant. Otherwise the entry is taken back out of the count.
				if (this.state.LineStyle != BookmarkStart.Decode("", key))
				{
					this.state.LineStyle = (bool)value ? BookmarkStart.Decode("", key) : BookmarkStart.Decode("", key);
				}
				else
				{
					this.state.PropertyCount--;
				}
				break;
			case 513:
				this.state.ShadowColor = CssUnits.ToColor((System.Drawing.Color)value);
				break;
			case 516:
				this.state.ShadowOpacity = CssUnits.ToFraction((int)value);
				break;
			case 517:
				this.state.ShadowOffsetX = CssUnits.ToLength((int)value);
				break;
			case 518:
				this.state.ShadowOffsetY = CssUnits.ToLength((int)value);
				break;
			case 574:
				this.state.ShadowOn = (bool)value ? BookmarkStart.Decode("", key) : BookmarkStart.Decode("", key);
				break;
			case 647:
				this.state.ExtrusionColor = CssUnits.ToColor((System.Drawing.Color)value);
				break;
			case 900:
				this.SetWrapDistance(this.state.Sides.Left, value);
				break;
			case 901:
				this.SetWrapDistance(this.state.Sides.Top, value);
				break;
			case 902:
				this.SetWrapDistance(this.state.Sides.Right, value);
				break;
			case 903:
				this.SetWrapDistance(this.state.Sides.Bottom, value);
				break;
			case 911:
				this.state.HorizontalPosition = VmlConverter.ToCss((HorizontalPosition)value);
				break;
			case 912:
				this.state.HorizontalRelativeTo = VmlConverter.ToCss((RelativeHorizontalPosition)value);
				break;
			case 913:
			{
				ShapeVerticalAlignment verticalAlignment = (ShapeVerticalAlignment)value;
				this.state.VerticalPosition = VmlConverter.ToCss(verticalAlignment);
				break;
			}
			case 914:
				this.state.VerticalRelativeTo = VmlConverter.ToCss((RelativeVerticalPosition)value);
				break;
			case 954:
				this.state.LayoutInCell = (bool)value ? BookmarkStart.Decode("", key) : BookmarkStart.Decode("", key);
				break;
			case 4097:
				this.state.WrappingStyle = (WelriTec.Documents.TextWrappingStyle)value;
				break;
			case 4098:
				this.state.WrappingType = (WelriTec.Documents.TextWrappingType)value;
				break;
			case 4106:
				// Border objects from ids 4106 to 4109 are kept for the sides but never counted,
				// since they are not written directly.
				this.state.Sides.Top.Border = (WelriTec.Formatting.Border)value;
				this.state.PropertyCount--;
				break;
			case 4107:
				this.state.Sides.Left.Border = (WelriTec.Formatting.Border)value;
				this.state.PropertyCount--;
				break;
			case 4108:
				this.state.Sides.Bottom.Border = (WelriTec.Formatting.Border)value;
				this.state.PropertyCount--;
				break;
			case 4109:
				this.state.Sides.Right.Border = (WelriTec.Formatting.Border)value;
				this.state.PropertyCount--;
				break;
			// Ids without a case add nothing to the output, so their earlier increment is undone.
			default:
				this.state.PropertyCount--;
				break;
			}
		}
		// A filled shape without text in its fill or background color receives decoded default
		// colors.
		if (this.state.Filled)
		{
			if (!StringHelper.HasText(this.state.FillColor))
			{
				this.state.FillColor = BookmarkStart.Decode("", key);
			}
			if (!StringHelper.HasText(this.state.BackgroundColor))
			{
				this.state.BackgroundColor = BookmarkStart.Decode("", key);
			}
		}
		// Borders found on the sides add one to the count, so a shape with only borders is still
		// written.
		if (this.state.Sides.HasBorders(hasStroke, false))
		{
			this.state.PropertyCount++;
		}
		// Must follow the loop, because it reads the collected line color, width and style.
		FormatTextBoxSides(this.state, properties, shape);
		// When the line style equals a decoded constant, each side whose style is null or equals a
		// decoded value gets a replacement.
		if (this.state.LineStyle == BookmarkStart.Decode("", key))
		{
			if (this.state.Sides.Top.BorderStyle == null || this.state.Sides.Top.BorderStyle == BookmarkStart.Decode("", key))
			{
				this.state.Sides.Top.BorderStyle = BookmarkStart.Decode("", key);
			}
			if (this.state.Sides.Bottom.BorderStyle == null || this.state.Sides.Bottom.BorderStyle == BookmarkStart.Decode("", key))
			{
				this.state.Sides.Bottom.BorderStyle = BookmarkStart.Decode("", key);
			}
			if (this.state.Sides.Left.BorderStyle == null || this.state.Sides.Left.BorderStyle == BookmarkStart.Decode("", key))
			{
				this.state.Sides.Left.BorderStyle = BookmarkStart.Decode("", key);
			}
			if (this.state.Sides.Right.BorderStyle == null || this.state.Sides.Right.BorderStyle == BookmarkStart.Decode("", key))
			{
				this.state.Sides.Right.BorderStyle = BookmarkStart.Decode("", key);
			}
		}
		// Arrow sizes are derived only for arrow ends that produced style text. They use the
		// widths gathered from ids 466 and 468.
		if (StringHelper.HasText(this.state.StartArrow))
		{
			this.state.StartArrowSize = GetArrowSize(properties, startArrowWidth, true);
		}
		if (StringHelper.HasText(this.state.EndArrow))
		{
			this.state.EndArrowSize = GetArrowSize(properties, endArrowWidth, false);
		}
		// The stroke is added only if no stroke with the same id is already in the collection,
		// which prevents duplicates.
		if (stroke != null && ShapeWriterContext.UsesSharedStyles(shape))
		{
			stroke.SetEndCap(endCap);
			if (this.context.GetStrokes().Find(stroke.GetId(), null, false, false) == null)
			{
				this.context.GetStrokes().Add(stroke, false, false);
			}
		}
		this.AddCropping(shape);
		if (this.state.VerticalPosition == null || this.state.VerticalRelativeTo == BookmarkStart.Decode("", key))
		{
			this.state.VerticalPosition = BookmarkStart.Decode("", key);
			if (this.state.VerticalPosition == null)
			{
				this.state.PropertyCount++;
			}
		}
		if (this.state.VerticalPosition == BookmarkStart.Decode("", key))
		{
			if (!StringHelper.HasText(this.state.VerticalRelativeTo))
			{
				this.state.VerticalRelativeTo = BookmarkStart.Decode("", key);
			}
		}
		// A missing horizontal position receives a decoded default, which counts as one more
		// property.
		if (this.state.HorizontalPosition == null)
		{
			this.state.HorizontalPosition = BookmarkStart.Decode("", key);
			this.state.PropertyCount++;
		}
		// Runs after positions are settled so it can adjust them with the chosen wrapping style.
		VmlConverter.ApplyWrapping(this.state.WrappingStyle, this.state);
		if (this.state.ZOrder != null)
		{
			this.state.PropertyCount++;
		}
		if (this.state.Anchor == null)
		{
			this.state.Anchor = BookmarkStart.Decode("", key);
			this.state.PropertyCount++;
		}
		// Comes last because it needs the fill type, angle, focus and shading flag gathered above.
		this.WriteFill(fill, fillAngle, fillFocus, hasFillFocus, isLinearShade);
	}

	/// <summary>
	/// Builds each side's style from the collected line color and width. Where those are null, it
	/// falls back to that side's border color and width in the properties. Padding comes from the
	/// text box's internal margins.
	/// </summary>
	private static void FormatTextBoxSides(ShapeStyleState state, ShapeProperties properties, ShapeBase shape)
	{
		int key = 12;
		state.Sides.Top.BorderStyle = string.Format(BookmarkStart.Decode("", key), state.LineColor ?? CssUnits.ToColor(properties.GetBorders().Top.Color), state.LineWidth ?? CssUnits.ToPoints((double)properties.GetBorders().Top.LineWidth), state.LineStyle);
		state.Sides.Bottom.BorderStyle = string.Format(BookmarkStart.Decode("", key), state.LineColor ?? CssUnits.ToColor(properties.GetBorders().Bottom.Color), state.LineWidth ?? CssUnits.ToPoints((double)properties.GetBorders().Bottom.LineWidth), state.LineStyle);
		state.Sides.Left.BorderStyle = string.Format(BookmarkStart.Decode("", key), state.LineColor ?? CssUnits.ToColor(properties.GetBorders().Left.Color), state.LineWidth ?? CssUnits.ToPoints((double)properties.GetBorders().Left.LineWidth), state.LineStyle);
		state.Sides.Right.BorderStyle = string.Format(BookmarkStart.Decode("", key), state.LineColor ?? CssUnits.ToColor(properties.GetBorders().Right.Color), state.LineWidth ?? CssUnits.ToPoints((double)properties.GetBorders().Right.LineWidth), state.LineStyle);
		state.Sides.Top.Padding = CssUnits.ToPoints((double)shape.TextBoxInernalMarginTop);
		state.Sides.Bottom.Padding = CssUnits.ToPoints((double)shape.TextBoxInernalMarginBottom);
		state.Sides.Left.Padding = CssUnits.ToPoints((double)shape.TextBoxInernalMarginLeft);
		state.Sides.Right.Padding = CssUnits.ToPoints((double)shape.TextBoxInernalMarginRight);
	}

	/// <summary>
	/// Works only when the fill type equals a decoded constant. It names the fill from the shared
	/// counter: a counter of 3 is passed to Numbering.ToText(3) and formatted, and the counter
	/// becomes 4. It then registers the fill and records its id in the state.
	/// </summary>
	private void WriteFill(FillDefinition fill, int angle, int focus, bool hasFocus, bool isLinearShade)
	{
		int key = 6;
		if (this.state.FillType != BookmarkStart.Decode("", key))
		{
			return;
		}
		fill.SetId(string.Format(BookmarkStart.Decode("", key), Numbering.ToText(this.context.GetFillCounter())));
		this.context.SetFillCounter(this.context.GetFillCounter() + 1);
		this.state.FillId = fill.GetId();
		this.context.GetFills().Add(fill, false, false);
		// Swaps the two colors for a matching fill type when focus is positive or exactly -100.
		if (fill.GetFillType() == BookmarkStart.Decode("", key) && (focus > 0 || focus == -100))
		{
			string color = fill.GetColor();
			fill.SetColor(fill.GetColor2());
			fill.SetColor2(color);
		}
		if (fill.GetFillType() == BookmarkStart.Decode("", key))
		{
			// The type changes whenever focus is not a multiple of 100. For example, 50 changes
			// it, while 0, 100 and -100 do not, because -100 % 100 is 0 in C#.
			if (focus % 100 != 0)
			{
				fill.SetFillType(BookmarkStart.Decode("", key));
			}
			// With focus in the range 0 to 99, and either a non-negative angle or no focus entry
			// at all, both colors and opacities swap. For example, focus 50 with angle 0 swaps
			// them.
			if (focus >= 0 && focus < 100 && (angle >= 0 || !hasFocus))
			{
				string color = fill.GetColor();
				fill.SetColor(fill.GetColor2());
				fill.SetColor2(color);
				string opacity = fill.GetOpacity();
				fill.SetOpacity(fill.GetOpacity2());
				fill.SetOpacity2(opacity);
			}
		}
		// Runs for every fill that passes the type check, after any swaps have been made.
		fill.SetColor(AdjustColor(fill.GetColor(), isLinearShade));
		fill.SetColor2(AdjustColor(fill.GetColor2(), isLinearShade));
	}

	/// <summary>
	/// Only one decoded color string is replaced, by one of two values depending on isLinearShade.
	/// Any other color is returned unchanged.
	/// </summary>
	private static string AdjustColor(string color, bool isLinearShade)
	{
		int key = 19;
		if (color == BookmarkStart.Decode("", key))
		{
			return isLinearShade ? BookmarkStart.Decode("", key) : BookmarkStart.Decode("", key);
		}
		return color;
	}

	/// <summary>
	/// Crops only top-level ShapeObject instances that have a nonzero crop edge, image bytes and a
	/// valid image size.
	/// </summary>
	private void AddCropping(ShapeBase shape)
	{
		int key = 8;
		if (!shape.IsTopLevel)
		{
			return;
		}
		if (!(shape is ShapeObject))
		{
			return;
		}
		ShapeObject shapeObject = (ShapeObject)shape;
		if (this.state.CropLeft == 0d && this.state.CropRight == 0d && this.state.CropTop == 0d && this.state.CropBottom == 0d)
		{
			return;
		}
		if (!shapeObject.HasImageBytes)
		{
			return;
		}
		ImageSize size = new ImageSize((int)shapeObject.ImageData.Size.Width, (int)shapeObject.ImageData.Size.Height);
		if (!size.IsValid)
		{
			return;
		}
		// Each fraction is scaled by the matching pixel dimension before conversion. For example,
		// CropTop 0.1 on an image 200 pixels high gives 20. The order is top, right, bottom, left.
		this.state.Crop = string.Format(BookmarkStart.Decode("", key), new object[4]
		{
			CssUnits.ToPoints(this.state.CropTop * size.HeightPixels),
			CssUnits.ToPoints(this.state.CropRight * size.WidthPixels),
			CssUnits.ToPoints(this.state.CropBottom * size.HeightPixels),
			CssUnits.ToPoints(this.state.CropLeft * size.WidthPixels)
		});
		this.state.PropertyCount++;
	}

	/// <summary>
	/// A zero distance is dropped from the count and leaves the side untouched. Any other value is
	/// converted from EMU to points, then to CSS text.
	/// </summary>
	private void SetWrapDistance(TextBoxSide side, object value)
	{
		int distance = (int)value;
		if (distance == 0)
		{
			this.state.PropertyCount--;
			return;
		}
		side.WrapDistance = CssUnits.ToPoints(EscherUnits.EmuToPoints(distance));
	}

	/// <summary>
	/// Returns null when the arrow property for that end (464 for the start, 465 for the end) is
	/// absent. Otherwise it picks a value pair for wide, medium or any other width.
	/// </summary>
	private static string GetArrowSize(ShapeProperties properties, StrokeArrowWidth width, bool isStart)
	{
		int key = 4;
		int propertyId = isStart ? 464 : 465;
		if (!properties.HasValue(propertyId))
		{
			return null;
		}
		ArrowType arrow = (ArrowType)properties.GetValue(propertyId);
		if (width == StrokeArrowWidth.Wide)
		{
			return FormatArrow(arrow, BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
		}
		if (width == StrokeArrowWidth.Medium)
		{
			return FormatArrow(arrow, BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
		}
		return FormatArrow(arrow, BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
	}

	/// <summary>
	/// Open arrows take the first value, and every other arrow type takes the second.
	/// </summary>
	private static string FormatArrow(ArrowType arrow, string openValue, string otherValue)
	{
		int key = 6;
		string value = arrow == ArrowType.Open ? openValue : otherValue;
		return string.Format(BookmarkStart.Decode("", key), value);
	}
}
