/*
 * Collects a shape's stroke and fill attributes, passed as numeric id and value pairs, and stores
 * each as a formatted string for later output. ApplyAttribute must receive every attribute before
 * WriteShape or WriteFormatting runs, because those methods only write the stored fields.
 * WriteFormatting writes the stroked, line colour, weight and inset-pen values. WriteShape writes
 * the remaining values, plus a name or image reference, inside a block opened by writer.ᜊ and
 * closed by writer.ᜐ. strokeAttributeCount decides whether WriteShape writes anything at all.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeAttributeWriter
{
	private readonly BookmarkWriter writer;

	private readonly sprṤ context;

	private readonly ShapeBase shape;

	/// <summary>
	/// The number of applied ids that feed WriteShape. The JoinStyle setter can also raise it.
	/// </summary>
	private int strokeAttributeCount;

	private byte[] imageData;

	private string name;

	private string lineColor;

	private string opacity;

	private string backColor;

	private string fillType;

	private string imageTitle;

	private string weight;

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

	private string insetPen;

	private string stroked;

	internal ShapeAttributeWriter(ShapeBase A_0, BookmarkWriter A_1, sprṤ A_2)
	{
		shape = A_0;
		writer = A_1;
		context = A_2;
	}

	internal void ApplyAttribute(int A_0, object A_1)
	{
		// Every id is counted first, and ids that WriteShape doesn't use are then subtracted. For
		// example, 448 ends at zero net, while 461 stays counted. Ids missing from the switch stay
		// counted.
		strokeAttributeCount++;
		switch (A_0)
		{
		case 448:
			lineColor = ColorFormatter.ᜁ((Color)A_1);
			strokeAttributeCount--;
			break;
		case 449:
			opacity = ValueFormatter.FormatObjectInt(A_1);
			break;
		case 450:
			backColor = ColorFormatter.ᜁ((Color)A_1);
			break;
		case 452:
			fillType = EnumConverter.ᜀ((LineFillType)A_1);
			break;
		case 454:
			imageTitle = (string)A_1;
			break;
		case 459:
			// A weight of zero or less leaves the earlier value unchanged.
			if ((int)A_1 > 0)
			{
				weight = ValueFormatter.FormatInt((int)A_1);
			}
			strokeAttributeCount--;
			break;
		case 461:
			lineStyle = EnumConverter.ᜀ((ShapeLineStyle)A_1);
			break;
		case 462:
			dashStyle = EnumConverter.ᜀ((LineDashing)A_1);
			break;
		case 464:
			startArrow = EnumConverter.ᜀ((ArrowType)A_1);
			break;
		case 465:
			endArrow = EnumConverter.ᜀ((ArrowType)A_1);
			break;
		case 466:
			startArrowWidth = EnumConverter.ᜀ((StrokeArrowWidth)A_1);
			break;
		case 467:
			startArrowLength = EnumConverter.ᜀ((StrokeArrowLength)A_1);
			break;
		case 468:
			endArrowWidth = EnumConverter.ᜀ((StrokeArrowWidth)A_1);
			break;
		case 469:
			endArrowLength = EnumConverter.ᜀ((StrokeArrowLength)A_1);
			break;
		case 470:
			joinStyle = EnumConverter.ᜀ((StrokeJoinStyle)A_1);
			break;
		case 471:
			endCap = EnumConverter.ᜀ((StrokeEndCap)A_1);
			break;
		case 505:
			insetPen = ValueFormatter.FormatBoolObject(A_1);
			strokeAttributeCount--;
			break;
		case 508:
			stroked = ValueFormatter.FormatBoolObject(A_1);
			strokeAttributeCount--;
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
			strokeAttributeCount--;
			break;
		// Image data is counted and later passed to ContextProvider.ᜀ through ImageData.
		case 4110:
			imageData = (byte[])A_1;
			break;
		}
	}

	internal void WriteFormatting()
	{
		writer.ᜃ(BookmarkStart.b("", 12), stroked);
		writer.ᜃ(BookmarkStart.b("", 12), lineColor);
		writer.ᜃ(BookmarkStart.b("", 12), weight);
		writer.ᜃ(BookmarkStart.b("", 12), insetPen);
	}

	internal void WriteShape()
	{
		// With nothing counted, no output is written, not even the block start.
		if (strokeAttributeCount <= 0)
		{
			return;
		}
		writer.ᜊ(BookmarkStart.b("", 14));
		// When ContextProvider.ᜁ returns null, the stored name is written. Otherwise a value
		// computed from the image data and the shape is written.
		if ((context as ContextProvider).ᜁ() == null)
		{
			writer.ᜃ(context.ᜂ(), name);
		}
		else
		{
			writer.ᜃ(context.ᜂ(), (context as ContextProvider).ᜀ(ImageData, shape as ShapeObject));
		}
		// The title is written when it is set or when the name is non-empty.
		if (imageTitle != null || !string.IsNullOrEmpty(name))
		{
			writer.ᜇ(BookmarkStart.b("", 14), imageTitle);
		}
		writer.ᜃ(BookmarkStart.b("", 14), joinStyle);
		writer.ᜃ(BookmarkStart.b("", 14), dashStyle);
		writer.ᜃ(BookmarkStart.b("", 14), lineStyle);
		writer.ᜃ(BookmarkStart.b("", 14), endCap);
		writer.ᜃ(BookmarkStart.b("", 14), startArrow);
		writer.ᜃ(BookmarkStart.b("", 14), startArrowWidth);
		writer.ᜃ(BookmarkStart.b("", 14), startArrowLength);
		writer.ᜃ(BookmarkStart.b("", 14), endArrow);
		writer.ᜃ(BookmarkStart.b("", 14), endArrowWidth);
		writer.ᜃ(BookmarkStart.b("", 14), endArrowLength);
		writer.ᜃ(BookmarkStart.b("", 14), opacity);
		writer.ᜃ(BookmarkStart.b("", 14), backColor);
		writer.ᜃ(BookmarkStart.b("", 14), fillType);
		writer.ᜐ();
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
			// Assigning an empty value while the current one is also empty adds one to the count,
			// so WriteShape will still write its block.
			if (string.IsNullOrEmpty(joinStyle) && string.IsNullOrEmpty(value))
			{
				strokeAttributeCount++;
			}
			joinStyle = value;
		}
	}
}
