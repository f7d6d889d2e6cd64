/*
 * Gathers a shape's line and fill settings one property id at a time and later writes them out
 * through a FieldValueWriter. SetAttribute converts each incoming value to text and stores it,
 * while attributeCount tracks which stored settings count toward Write. Write emits its group only
 * when that count is positive. WriteStrokeAttributes separately writes the four values that
 * SetAttribute takes back out of the count. SetAttribute and SetImageSource calls must come before
 * the writes for their values to appear.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

/// <summary>
/// Collecting information related to Shape
/// </summary>
internal class ShapeStyleWriter
{
	#region Fields

	private readonly FieldValueWriter writer;
	private readonly sprṪ context;
	private readonly ShapeBase shape;

	/// <summary>
	/// Raised on every SetAttribute call and lowered again for ids that must not make Write emit;
	/// Write returns early at zero or below.
	/// </summary>
	private int attributeCount;
	private byte[] pictureData;

	/// <summary>
	/// Each holds the text form of one setting and stays null until its id arrives; a repeated id
	/// replaces it.
	/// </summary>
	private string
		imageSource,
		strokeColor,
		opacity,
		fillColor,
		fillType,
		imageName,
		weight,
		lineStyle,
		dashStyle,
		startArrow,
		endArrow,
		startArrowWidth,
		startArrowLength,
		endArrowWidth,
		endArrowLength,
		joinStyle,
		endCap,
		lineFlag,
		stroked;
	#endregion

	#region Constructors

	internal ShapeStyleWriter(ShapeBase shape, FieldValueWriter writer, sprṪ context)
	{
		this.shape = shape; this.writer = writer;
		this.context = context;
	}
	#endregion

	#region Methods

	/// <summary>
	/// Stores a line property of the shape.
	/// </summary>
	/// <param name="propertyId"></param>
	/// <param name="value"></param>
	internal void SetAttribute(int propertyId, object value)
	{
		// Counting first and undoing it in excluded cases means unknown ids, which reach default,
		// still count: ids 449 then 448 leave the count at 1, while 448 alone leaves 0 and Write
		// writes nothing.
		attributeCount++;
		switch (propertyId)
		{
			case 448:
				strokeColor = ColorFormatter.ᜁ((System.Drawing.Color)value);
				attributeCount--;
				break;

			case 449:
				opacity = DocumentValueCodec.FormatIntObject(value);
				break;

			case 450:
				fillColor = ColorFormatter.ᜁ((System.Drawing.Color)value);
				break;

			case 452:
				fillType = EditAsConverter.ᜀ((WelriTec.Fields.Shape.LineFillType)value);
				break;

			case 454:
				imageName = (string)value;
				break;

			case 459:
				// Only a positive weight is kept, so 0 or less leaves any earlier weight in place;
				// neither counts.
				if ((int)value > 0)
					weight = DocumentValueCodec.FormatIntAsColor((int)value);
				attributeCount--;
				break;

			case 461:
				lineStyle = EditAsConverter.ᜀ((WelriTec.Documents.ShapeLineStyle)value);
				break;

			case 462:
				dashStyle = EditAsConverter.ᜀ((WelriTec.LineDashing)value);
				break;

			case 464:
				startArrow = EditAsConverter.ᜀ((WelriTec.Fields.Shape.ArrowType)value);
				break;

			case 465:
				endArrow = EditAsConverter.ᜀ((WelriTec.Fields.Shape.ArrowType)value);
				break;

			case 466:
				startArrowWidth = EditAsConverter.ᜀ((WelriTec.StrokeArrowWidth)value);
				break;

			case 467:
				startArrowLength = EditAsConverter.ᜀ((WelriTec.StrokeArrowLength)value);
				break;

			case 468:
				endArrowWidth = EditAsConverter.ᜀ((WelriTec.StrokeArrowWidth)value);
				break;

			case 469:
				endArrowLength = EditAsConverter.ᜀ((WelriTec.StrokeArrowLength)value);
				break;

			case 470:
				joinStyle = EditAsConverter.ᜀ((WelriTec.StrokeJoinStyle)value);
				break;

			case 471:
				endCap = EditAsConverter.ᜀ((WelriTec.StrokeEndCap)value);
				break;

			case 505:
				lineFlag = DocumentValueCodec.FormatNullableBool(value);
				attributeCount--;
				break;

			case 508:
				stroked = DocumentValueCodec.FormatNullableBool(value);
				attributeCount--;
				break;

			// These ids are accepted but stored nowhere and do not count toward Write.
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
				pictureData = (byte[])value;
				break;

			default:
				break;
		}
	}


	/// <summary>
	/// Writes the stroke attributes of the shape.
	/// </summary>
	internal void WriteStrokeAttributes()
	{
		// Every key here comes from the same argument 8; this method ignores attributeCount and
		// writes these four values whenever called.
		int outputProperty = 8;
		writer.WriteNonEmptyText(BookmarkStart.b("", outputProperty), stroked);
		writer.WriteNonEmptyText(BookmarkStart.b("", outputProperty), strokeColor);
		writer.WriteNonEmptyText(BookmarkStart.b("", outputProperty), weight);
		writer.WriteNonEmptyText(BookmarkStart.b("", outputProperty), lineFlag);
	}


	/// <summary>
	/// Input collected Borders properties
	/// </summary>
	internal void Write()
	{
		// With nothing counted, not even the opening ᜊ call is made.
		if (attributeCount <= 0)
			return;

		writer.ᜊ(BookmarkStart.b("", 11));

		// context must be a DocumentPackage, since a failed as cast gives null and the call throws
		// NullReferenceException; when ᜁ is non-null, the value built from the picture bytes and
		// shape replaces imageSource.
		if ((context as DocumentPackage).ᜁ() != null)
			writer.WriteNonEmptyText(context.Title(), (context as DocumentPackage).ᜀ(PictureData(), shape as ShapeObject));
		else
			writer.WriteNonEmptyText(context.Title(), imageSource);

		// In the second case the name is written even if imageName itself is null.
		if (imageName != null || !string.IsNullOrEmpty(imageSource))
			writer.ᜇ(BookmarkStart.b("", 11), imageName);

		writer.WriteNonEmptyText(BookmarkStart.b("", 11), joinStyle);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), dashStyle);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), lineStyle);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), endCap);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), startArrow);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), startArrowWidth);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), startArrowLength);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), endArrow);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), endArrowWidth);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), endArrowLength);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), opacity);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), fillColor);
		writer.WriteNonEmptyText(BookmarkStart.b("", 11), fillType);

		writer.ᜐ();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal byte[] PictureData()
	{
		return pictureData;
	}

	#region Properties
	[global::System.Runtime.CompilerServices.SpecialName]
	internal string ImageSource()
	{
		return imageSource;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void SetImageSource(string value)
	{
		imageSource = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal string JoinStyle()
	{
		return joinStyle;
	}

	/// <summary>
	/// The count rises only when both the current and the new value are null or empty; any
	/// non-empty old or new value leaves it unchanged.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal void SetJoinStyle(string value)
	{
		if (string.IsNullOrEmpty(joinStyle) && string.IsNullOrEmpty(value))
		{
			attributeCount++;
		}
		joinStyle = value;
	}
	#endregion
	#endregion
}
