/*
 * Collects a shape's line and fill properties one id at a time, converting each value to its text
 * form, then writes them out in two passes. ApplyProperty stores the value and keeps pendingCount,
 * the number of applied properties meant for the element written by WriteProperties. Ids whose
 * values go to WriteBookmarks, and ids that are accepted but dropped, are counted and then
 * uncounted. WriteBookmarks emits the four values that bypass the count, and WriteProperties emits
 * one element with the rest, or nothing when the count is not positive.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeStyleWriter
{
	private readonly BookmarkWriter2 writer;

	private readonly ShapeExportContext context;

	private readonly ShapeBase shape;

	/// <summary>
	/// Raised for each ApplyProperty call and lowered again for ids that the element does not use;
	/// for example, ids 448 then 449 leave it at 1, while 448 then 508 leave it at 0.
	/// </summary>
	private int pendingCount;

	private byte[] imageData;

	private string name;

	private string color;

	private string weight;

	private string secondaryColor;

	private string fillType;

	private string title;

	private string limitValue;

	private string lineStyle;

	private string dashStyle;

	private string startArrow;

	private string endArrow;

	private string startArrowWidth;

	private string startArrowLength;

	private string endArrowWidth;

	private string endArrowLength;

	private string joinStyle;

	private string endCap;

	private string secondaryOpacity;

	private string opacity;

	internal ShapeStyleWriter(ShapeBase shape, BookmarkWriter2 writer, ShapeExportContext context)
	{
		this.shape = shape;
		this.writer = writer;
		this.context = context;
	}

	internal void ApplyProperty(int propertyId, object value)
	{
		// Counted first so that each case only has to undo it; an id that matches no case stays
		// counted.
		pendingCount++;
		switch (propertyId)
		{
		case 448:
			color = ColorConverter.ToHexString((System.Drawing.Color)value);
			pendingCount--;
			break;
		case 449:
			weight = CoordinateFormatter.FormatLength(value);
			break;
		case 450:
			secondaryColor = ColorConverter.ToHexString((System.Drawing.Color)value);
			break;
		case 452:
			fillType = EditAsConverter.ToVmlString((LineFillType)value);
			break;
		case 454:
			title = (string)value;
			break;
		case 459:
			// A value of zero or below leaves limitValue unset, but the id is uncounted either
			// way.
			if ((int)value > 0)
			{
				limitValue = CoordinateFormatter.FormatInteger((int)value);
			}
			pendingCount--;
			break;
		case 461:
			lineStyle = EditAsConverter.ToVmlString((ShapeLineStyle)value);
			break;
		case 462:
			dashStyle = EditAsConverter.ToVmlString((LineDashing)value);
			break;
		case 464:
			startArrow = EditAsConverter.ToVmlString((ArrowType)value);
			break;
		case 465:
			endArrow = EditAsConverter.ToVmlString((ArrowType)value);
			break;
		case 466:
			startArrowWidth = EditAsConverter.ToVmlString((StrokeArrowWidth)value);
			break;
		case 467:
			startArrowLength = EditAsConverter.ToVmlString((StrokeArrowLength)value);
			break;
		case 468:
			endArrowWidth = EditAsConverter.ToVmlString((StrokeArrowWidth)value);
			break;
		case 469:
			endArrowLength = EditAsConverter.ToVmlString((StrokeArrowLength)value);
			break;
		case 470:
			joinStyle = EditAsConverter.ToVmlString((StrokeJoinStyle)value);
			break;
		case 471:
			endCap = EditAsConverter.ToVmlString((StrokeEndCap)value);
			break;
		case 505:
			secondaryOpacity = CoordinateFormatter.FormatFraction(value);
			pendingCount--;
			break;
		case 508:
			opacity = CoordinateFormatter.FormatFraction(value);
			pendingCount--;
			break;
		case 4110:
			imageData = (byte[])value;
			break;
		// These ids are accepted and discarded without changing any field.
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

	/// <summary>
	/// Writes the values that ApplyProperty kept out of pendingCount, so these four attributes do
	/// not depend on whether WriteProperties writes its element.
	/// </summary>
	internal void WriteBookmarks()
	{
		writer.WriteAttribute(BookmarkStart.GetString(null, 2), opacity);
		writer.WriteAttribute(BookmarkStart.GetString(null, 2), color);
		writer.WriteAttribute(BookmarkStart.GetString(null, 2), limitValue);
		writer.WriteAttribute(BookmarkStart.GetString(null, 2), secondaryOpacity);
	}

	internal void WriteProperties()
	{
		// Nothing is written when every applied property was uncounted or none was applied.
		if (pendingCount <= 0)
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.GetString(null, 14));
		// When the export options are absent, the stored Name is written as is; otherwise the
		// exporter receives the image bytes from id 4110 together with the shape, and its result
		// is written instead.
		EmbeddedObjectExporter exporter = context as EmbeddedObjectExporter;
		if (exporter.Options == null)
		{
			writer.WriteAttribute(context.PictureExtension, name);
		}
		else
		{
			writer.WriteAttribute(context.PictureExtension, exporter.AddShapeImage(ImageData, shape as ShapeObject));
		}
		// Title is written as a required attribute when a title was applied or a name exists, even
		// if title itself is null.
		if (title != null || !string.IsNullOrEmpty(name))
		{
			writer.WriteRequiredAttribute(BookmarkStart.GetString(null, 14), title);
		}
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), joinStyle);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), dashStyle);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), lineStyle);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), endCap);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), startArrow);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), startArrowWidth);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), startArrowLength);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), endArrow);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), endArrowWidth);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), endArrowLength);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), weight);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), secondaryColor);
		writer.WriteAttribute(BookmarkStart.GetString(null, 14), fillType);
		writer.WriteEndElement();
	}

	internal byte[] ImageData
	{
		get
		{
			return imageData;
		}
	}

	internal string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	internal string JoinStyle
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
