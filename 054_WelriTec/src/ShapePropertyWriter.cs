/*
 * Collects a shape's drawing attributes, each keyed by a numeric property id, converts them to
 * strings as they arrive, and later writes them to an AttributeSink. ApplyAttribute fills the
 * fields and keeps attributeCount up to date. WriteShapeProperties checks that count before
 * opening its block with jhn and closing it with jho, while WriteLayoutProperties writes four
 * other values with no such check. SetShapeName and SetShapeType adjust the stored name and type,
 * and the type setter can also raise the count, so attributes, name and type must be set before
 * either write method runs.
 */
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;

internal class ShapePropertyWriter {
	private readonly AttributeSink sink;
	private readonly IItemLabelProvider labelProvider;
	private readonly ShapeBase shape;
	/// <summary>
	/// Net count of applied attributes that call for the shape block: each ApplyAttribute call adds
	/// one and the layout or ignored ids take it back, so 448 nets 0, 449 nets 1, and an id that no
	/// case lists, such as 999, also nets 1.
	/// </summary>
	private int attributeCount;
	private byte[] imageBytes;
	private string shapeName;
	private string lineColor;
	private string opacity;
	private string backColor;
	private string placement;
	private string imageSource;
	private string lineWidth;
	private string lineStyle;
	private string dashStyle;
	private string startArrow;
	private string endArrow;
	private string startArrowWidth;
	private string startArrowLength;
	private string endArrowWidth;
	private string endArrowLength;
	private string shapeType;
	private string endCap;
	private string secondaryValue;
	private string primaryValue;

	internal ShapePropertyWriter(ShapeBase shape, AttributeSink sink, IItemLabelProvider labelProvider) {
		this.shape = shape;
		this.sink = sink;
		this.labelProvider = labelProvider;
	}

	/// <summary>
	/// value must have the exact type that its case casts or unboxes to, such as a boxed int for
	/// 459; any other type throws InvalidCastException.
	/// </summary>
	internal void ApplyAttribute(int propertyId, object value) {
		attributeCount++;
		switch (propertyId) {
		case 448:
			lineColor = ColorConverter2.ryo((Color)value);
			attributeCount--;
			break;
		case 449:
			opacity = ValueFormatter.rxw(value);
			break;
		case 450:
			backColor = ColorConverter2.ryo((Color)value);
			break;
		case 452:
			placement = EnumConverter2.aevu((Placement)value);
			break;
		case 454:
			imageSource = (string)value;
			break;
		case 459:
			// A zero or negative width is not recorded, leaving lineWidth as it was, or null if it
			// was never set.
			if ((int)value > 0) {
				lineWidth = ValueFormatter.rxt((int)value);
			}
			attributeCount--;
			break;
		case 461:
			lineStyle = EnumConverter2.aevu((ShapeLineStyle)value);
			break;
		case 462:
			dashStyle = EnumConverter2.aevu((LineDashing)value);
			break;
		case 464:
			startArrow = EnumConverter2.aevu((LineStyle2)value);
			break;
		case 465:
			endArrow = EnumConverter2.aevu((LineStyle2)value);
			break;
		case 466:
			startArrowWidth = EnumConverter2.aevu((ColumnKind)value);
			break;
		case 467:
			startArrowLength = EnumConverter2.aevu((Trigger)value);
			break;
		case 468:
			endArrowWidth = EnumConverter2.aevu((ColumnKind)value);
			break;
		case 469:
			endArrowLength = EnumConverter2.aevu((Trigger)value);
			break;
		case 470:
			shapeType = EnumConverter2.aevu((Align)value);
			break;
		case 471:
			endCap = EnumConverter2.aevu((EffectType)value);
			break;
		case 505:
			secondaryValue = ValueFormatter.rxv(value);
			attributeCount--;
			break;
		case 508:
			primaryValue = ValueFormatter.rxv(value);
			attributeCount--;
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
			attributeCount--;
			break;
		case 4110:
			// The array is kept by reference and exposed through ImageBytes for the provider's
			// label call.
			imageBytes = (byte[])value;
			break;
		}
	}

	/// <summary>
	/// Writes four values under Field.ajm in this order regardless of attributeCount, passing null
	/// for any value that was never set.
	/// </summary>
	internal void WriteLayoutProperties() {
		sink.pvq(Field.ajm, primaryValue);
		sink.pvq(Field.ajm, lineColor);
		sink.pvq(Field.ajm, lineWidth);
		sink.pvq(Field.ajm, secondaryValue);
	}

	internal void WriteShapeProperties() {
		// Returns before jhn, so no block is opened when nothing was counted.
		if (attributeCount <= 0) {
			return;
		}

		sink.jhn(Field.ajm);
		// labelProvider must be a ShapeDataProvider here; otherwise the as-cast yields null and
		// the next call throws NullReferenceException.
		ShapeDataProvider provider = labelProvider as ShapeDataProvider;
		// With no jio() result the title value is the stored name; otherwise jip builds it from
		// the image bytes and the shape as a ShapeObject, which is null if the shape is not one.
		if (provider.jio() == null) {
			sink.pvq(labelProvider.GetTitle(), shapeName);
		} else {
			sink.pvq(labelProvider.GetTitle(), provider.jip(ImageBytes, shape as ShapeObject));
		}

		// The source is written when it exists or when the name is non-empty, so a named shape
		// without a source passes null.
		if (imageSource != null || !string.IsNullOrEmpty(shapeName)) {
			sink.jhs(Field.ajn, imageSource);
		}

		// The remaining values follow in a fixed order, then jho closes the block opened above.
		sink.pvq(Field.ajm, shapeType);
		sink.pvq(Field.ajm, dashStyle);
		sink.pvq(Field.ajm, lineStyle);
		sink.pvq(Field.ajm, endCap);
		sink.pvq(Field.ajm, startArrow);
		sink.pvq(Field.ajm, startArrowWidth);
		sink.pvq(Field.ajm, startArrowLength);
		sink.pvq(Field.ajm, endArrow);
		sink.pvq(Field.ajm, endArrowWidth);
		sink.pvq(Field.ajm, endArrowLength);
		sink.pvq(Field.ajm, opacity);
		sink.pvq(Field.ajm, backColor);
		sink.pvq(Field.ajm, placement);
		sink.jho();
	}

	internal byte[] ImageBytes {
		get {
			return imageBytes;
		}
	}

	internal string ShapeName {
		get {
			return shapeName;
		}
	}

	/// <summary>
	/// Does not touch attributeCount; the name is read only during WriteShapeProperties.
	/// </summary>
	internal void SetShapeName(string value) {
		shapeName = value;
	}

	internal string ShapeType {
		get {
			return shapeType;
		}
	}

	/// <summary>
	/// Adds one to attributeCount whenever both the old and new type are empty, so
	/// SetShapeType(null) on a fresh writer makes WriteShapeProperties emit its block even with no
	/// counted attributes, and each such repeat call adds another.
	/// </summary>
	internal void SetShapeType(string value) {
		if (string.IsNullOrEmpty(shapeType) && string.IsNullOrEmpty(value)) {
			attributeCount++;
		}

		shapeType = value;
	}
}
