/*
 * Gathers the line settings of one shape and writes them as RTF text through a Utf8RtfWriter.
 * ApplyAttribute is called once per property id; it formats each value into a string field and
 * keeps pendingCount, which counts only attributes other than stroke-on, colour, width and inset
 * pen. WriteMainProperties writes those four values. WriteAllProperties writes the rest, together
 * with the picture entry, only when pendingCount is above zero. All ApplyAttribute calls and any
 * ShapeName or Description assignment must therefore come before the writes.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System.Drawing;

internal class ShapeWriter2
{
	private readonly Utf8RtfWriter writer;

	private readonly IPicturePartContext context;

	private readonly ShapeBase shape;

	/// <summary>
	/// Number of applied attributes that call for the block written by WriteAllProperties. Ids with
	/// no case still count, but the ids that are ignored do not.
	/// </summary>
	private int pendingCount;

	private byte[] imageBytes;

	private string shapeName;

	private string lineColor;

	private string lineOpacity;

	private string lineBackColor;

	private string lineType;

	private string lineImageName;

	private string lineWidth;

	private string lineStyle;

	private string lineDashing;

	private string startArrowhead;

	private string endArrowhead;

	private string startArrowWidth;

	private string startArrowLength;

	private string endArrowWidth;

	private string endArrowLength;

	private string joinStyle;

	private string endCapStyle;

	private string insetPenFlag;

	private string strokeOnFlag;

	internal ShapeWriter2(ShapeBase shape, Utf8RtfWriter writer, IPicturePartContext context)
	{
		this.shape = shape;
		this.writer = writer;
		this.context = context;
	}

	internal void ApplyAttribute(int propertyId, object value)
	{
		// The count goes up first and is undone for ids that WriteMainProperties covers or that
		// are ignored. For example, applying ids 449, 448 and 4121 leaves the count at 1.
		pendingCount++;
		switch (propertyId)
		{
		case 448:
			// Each value is unboxed or cast to the exact type its id expects, so a value of
			// another type throws InvalidCastException.
			lineColor = ColorParser.FormatColor((Color)value);
			pendingCount--;
			break;
		case 449:
			lineOpacity = PropertyFormatter.FormatNullableInt(value);
			break;
		case 450:
			lineBackColor = ColorParser.FormatColor((Color)value);
			break;
		case 452:
			lineType = ShapeEnumConverter.LineFillTypeToName((WelriTec.Fields.Shape.LineFillType)value);
			break;
		case 454:
			lineImageName = (string)value;
			break;
		case 459:
			// A width of zero or less leaves lineWidth as it was and does not count.
			if ((int)value > 0)
			{
				lineWidth = PropertyFormatter.FormatStyleReference((int)value);
			}
			pendingCount--;
			break;
		case 461:
			lineStyle = ShapeEnumConverter.ShapeLineStyleToName((ShapeLineStyle)value);
			break;
		case 462:
			lineDashing = ShapeEnumConverter.LineDashingToName((LineDashing)value);
			break;
		case 464:
			startArrowhead = ShapeEnumConverter.ArrowTypeToName((WelriTec.Fields.Shape.ArrowType)value);
			break;
		case 465:
			endArrowhead = ShapeEnumConverter.ArrowTypeToName((WelriTec.Fields.Shape.ArrowType)value);
			break;
		case 466:
			startArrowWidth = ShapeEnumConverter.StrokeArrowWidthToName((StrokeArrowWidth)value);
			break;
		case 467:
			startArrowLength = ShapeEnumConverter.StrokeArrowLengthToName((StrokeArrowLength)value);
			break;
		case 468:
			endArrowWidth = ShapeEnumConverter.StrokeArrowWidthToName((StrokeArrowWidth)value);
			break;
		case 469:
			endArrowLength = ShapeEnumConverter.StrokeArrowLengthToName((StrokeArrowLength)value);
			break;
		case 470:
			joinStyle = ShapeEnumConverter.StrokeJoinStyleToName((StrokeJoinStyle)value);
			break;
		case 471:
			endCapStyle = ShapeEnumConverter.StrokeEndCapToName((StrokeEndCap)value);
			break;
		case 505:
			insetPenFlag = PropertyFormatter.FormatNullableBool(value);
			pendingCount--;
			break;
		case 508:
			strokeOnFlag = PropertyFormatter.FormatNullableBool(value);
			pendingCount--;
			break;
		case 4110:
			// The image bytes count as pending and are later handed to AddShapeImage through
			// ImageBytes.
			imageBytes = (byte[])value;
			break;
		case 451:
		case 455:
		case 456:
		case 457:
		case 458:
		case 460:
		case 463:
		case 473:
		case 474:
		case 475:
		case 477:
		case 478:
		case 479:
		case 481:
		case 482:
		case 503:
		case 504:
		case 506:
		case 507:
		case 509:
		case 510:
		case 511:
		case 4121:
			pendingCount--;
			break;
		}
	}

	internal void WriteMainProperties()
	{
		// Writes the four values that ApplyAttribute leaves out of pendingCount, whatever the
		// count is.
		writer.WriteNonEmptyText("", strokeOnFlag);
		writer.WriteNonEmptyText("", lineColor);
		writer.WriteNonEmptyText("", lineWidth);
		writer.WriteNonEmptyText("", insetPenFlag);
	}

	internal void WriteAllProperties()
	{
		// Nothing is written when only uncounted ids were applied, for example just colour and
		// width.
		if (pendingCount <= 0)
		{
			return;
		}
		writer.WriteText("");
		// context must be an EmbeddedObjectExporter here, because the as cast otherwise gives null
		// before Options is read. Without Options the stored shapeName is written; with it, the
		// name returned by AddShapeImage for the image bytes and this shape is written.
		if ((context as EmbeddedObjectExporter).Options == null)
		{
			writer.WriteNonEmptyText(context.PictureExtension, shapeName);
		}
		else
		{
			writer.WriteNonEmptyText(context.PictureExtension, (context as EmbeddedObjectExporter).AddShapeImage(ImageBytes, shape as ShapeObject));
		}
		// The image name attribute is written when a name was applied or a shape name was set,
		// even if lineImageName itself is null.
		if (lineImageName != null || !string.IsNullOrEmpty(shapeName))
		{
			writer.WriteAttribute("", lineImageName);
		}
		writer.WriteNonEmptyText("", joinStyle);
		writer.WriteNonEmptyText("", lineDashing);
		writer.WriteNonEmptyText("", lineStyle);
		writer.WriteNonEmptyText("", endCapStyle);
		writer.WriteNonEmptyText("", startArrowhead);
		writer.WriteNonEmptyText("", startArrowWidth);
		writer.WriteNonEmptyText("", startArrowLength);
		writer.WriteNonEmptyText("", endArrowhead);
		writer.WriteNonEmptyText("", endArrowWidth);
		writer.WriteNonEmptyText("", endArrowLength);
		writer.WriteNonEmptyText("", lineOpacity);
		writer.WriteNonEmptyText("", lineBackColor);
		writer.WriteNonEmptyText("", lineType);
		writer.EndLine();
	}

	internal byte[] ImageBytes
	{
		get
		{
			return imageBytes;
		}
	}

	internal string ShapeName
	{
		get
		{
			return shapeName;
		}
		set
		{
			shapeName = value;
		}
	}

	/// <summary>
	/// Reads and writes the joinStyle field. Setting an empty value while joinStyle is also empty
	/// adds one to pendingCount, so WriteAllProperties then writes even when no counted attribute
	/// was applied.
	/// </summary>
	internal string Description
	{
		get
		{
			return joinStyle;
		}
		set
		{
			if (string.IsNullOrEmpty(joinStyle) && string.IsNullOrEmpty(value))
			{
				pendingCount++;
			}
			joinStyle = value;
		}
	}
}
