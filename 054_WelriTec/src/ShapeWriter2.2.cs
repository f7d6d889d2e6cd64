using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System.Drawing;

internal class ShapeWriter2
{
	private readonly ContentWriter writer;

	private readonly ShapeContext2 context;

	private readonly ShapeBase shape;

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

	internal ShapeWriter2(ShapeBase shape, ContentWriter writer, ShapeContext2 context)
	{
		this.shape = shape;
		this.writer = writer;
		this.context = context;
	}

	internal void ApplyAttribute(int propertyId, object value)
	{
		pendingCount++;
		switch (propertyId)
		{
		case 448:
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
			lineType = EnumFormatter.aeuu((WrapKind)value);
			break;
		case 454:
			lineImageName = (string)value;
			break;
		case 459:
			if ((int)value > 0)
			{
				lineWidth = PropertyFormatter.FormatStyleReference((int)value);
			}
			pendingCount--;
			break;
		case 461:
			lineStyle = EnumFormatter.aeuu((ShapeLineStyle)value);
			break;
		case 462:
			lineDashing = EnumFormatter.aeuu((LineDashing)value);
			break;
		case 464:
			startArrowhead = EnumFormatter.aeuu((AnchorKind2)value);
			break;
		case 465:
			endArrowhead = EnumFormatter.aeuu((AnchorKind2)value);
			break;
		case 466:
			startArrowWidth = EnumFormatter.aeuu((AttrSize)value);
			break;
		case 467:
			startArrowLength = EnumFormatter.aeuu((AttrFlag)value);
			break;
		case 468:
			endArrowWidth = EnumFormatter.aeuu((AttrSize)value);
			break;
		case 469:
			endArrowLength = EnumFormatter.aeuu((AttrFlag)value);
			break;
		case 470:
			joinStyle = EnumFormatter.aeuu((ShadowKind)value);
			break;
		case 471:
			endCapStyle = EnumFormatter.aeuu((ArrowKind)value);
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
		writer.WriteStringValue("", strokeOnFlag);
		writer.WriteStringValue("", lineColor);
		writer.WriteStringValue("", lineWidth);
		writer.WriteStringValue("", insetPenFlag);
	}

	internal void WriteAllProperties()
	{
		if (pendingCount <= 0)
		{
			return;
		}
		writer.jha("");
		if ((context as DocumentImageExporter).Renderer == null)
		{
			writer.WriteStringValue(context.ImageUriPrefix, shapeName);
		}
		else
		{
			writer.WriteStringValue(context.ImageUriPrefix, (context as DocumentImageExporter).RenderShapeImage(ImageBytes, shape as ShapeObject));
		}
		if (lineImageName != null || !string.IsNullOrEmpty(shapeName))
		{
			writer.jhf("", lineImageName);
		}
		writer.WriteStringValue("", joinStyle);
		writer.WriteStringValue("", lineDashing);
		writer.WriteStringValue("", lineStyle);
		writer.WriteStringValue("", endCapStyle);
		writer.WriteStringValue("", startArrowhead);
		writer.WriteStringValue("", startArrowWidth);
		writer.WriteStringValue("", startArrowLength);
		writer.WriteStringValue("", endArrowhead);
		writer.WriteStringValue("", endArrowWidth);
		writer.WriteStringValue("", endArrowLength);
		writer.WriteStringValue("", lineOpacity);
		writer.WriteStringValue("", lineBackColor);
		writer.WriteStringValue("", lineType);
		writer.jhb();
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
