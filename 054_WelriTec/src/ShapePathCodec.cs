using WelriTec.Documents;

/// <summary>
/// Specifies the shape path.
/// </summary>
internal class ShapePathCodec
{
#region Fields

	/// <summary>
	/// Specifies the arc segment kind.
	/// </summary>
	private const int ArcSegmentKind = 5;

	/// <summary>
	/// Specifies the curve segment kind.
	/// </summary>
	private const int CurveSegmentKind = 6;

#endregion

#region Constructors

	/// <summary>
	/// Prevents a default instance of the <see cref="ShapePathCodec"/> class from being created.
	/// </summary>
	private ShapePathCodec()
	{
	}

#endregion

#region Methods

	/// <summary>
	/// Applies the shape path.
	/// </summary>
	/// <param name="properties">The shape.</param>
	internal static void BuildPathAttributes(ShapeAttributes properties)
	{
		var pathType = Tier.LinesClosed;
		var obj = properties.GetAttr(0x144);
		if (obj != null)
		{
			// The path kind is consumed, so it is always removed once it has been read, even when
			// no segments are built.
			pathType = (Tier)obj;
			properties.Remove(0x144);
		}
		// Get the vertices
		var array = (AttributePair[])properties.GetAttr(0x145);
		// A path needs vertices, so with none stored the attributes are left as they are, apart
		// from removing the path kind.
		if ((array == null) || (array.Length == 0))
		{
			return;
		}
		var elements = (ScoreCalculator[])properties.GetAttr(0x146);
		// Do not update if any segment was found
		if ((elements != null) && (elements.Length > 0))
		{
			return;
		}
		// Get the ShapeType
		var shapeType = (ShapeType)properties.GetAttr(0x103B);
		// An arc ignores the path kind and copies the segments of a default arc shape.
		if (shapeType == ShapeType.Arc)
		{
			// Get the default arc path
			elements = GetArcPath();
		}
		else
		{
			switch (pathType)
			{
			case Tier.Lines: // Path = Lines
				{
					elements = CreateLinePath(array);
					break;
				}
			case Tier.LinesClosed: // Path = closed Lines
				{
					elements = new ScoreCalculator[4];
					elements[0] = new ScoreCalculator(CharacterCode2.MoveTo, 0);
					// A single LineTo entry covers every vertex after the first. Five vertices
					// give a count of 4.
					elements[1] = new ScoreCalculator(CharacterCode2.LineTo, array.Length - 1);
					elements[2] = new ScoreCalculator(CharacterCode2.Close, 1);
					elements[3] = new ScoreCalculator(CharacterCode2.End, 0);
					break;
				}
			case Tier.Curves: // Path = Curves
				{
					elements = new ScoreCalculator[3];
					elements[0] = new ScoreCalculator(CharacterCode2.MoveTo, 0);
					// The first vertex is the start point and each curve uses three more. Seven
					// vertices give (7-1)/3 = 2 curves, and leftover vertices are dropped.
					var curvesCount = (array.Length - 1) / 3;
					elements[1] = new ScoreCalculator(CharacterCode2.CurveTo, curvesCount);
					elements[2] = new ScoreCalculator(CharacterCode2.End, 0);
					break;
				}
			case Tier.CurvesClosed: // Path = closed Curves
				{
					elements = new ScoreCalculator[4];
					elements[0] = new ScoreCalculator(CharacterCode2.MoveTo, 0);
					var curvesCount = (array.Length - 1) / 3;
					elements[1] = new ScoreCalculator(CharacterCode2.CurveTo, curvesCount);
					elements[2] = new ScoreCalculator(CharacterCode2.Close, 1);
					elements[3] = new ScoreCalculator(CharacterCode2.End, 0);
					break;
				}
			default:
				{
					elements = CreateLinePath(array);
					break;
				}
			}
		}
		// Update shape segments
		properties.SetAttr(0x146, elements);
	}

	/// <summary>
	/// Retrieves the arc ShapePath.
	/// </summary>
	/// <returns>The ShapePath of arc.</returns>
	private static ScoreCalculator[] GetArcPath()
	{
		var arcShape = ShapeLookup.GetShapeDescriptor(ShapeType.Arc);
		return (ScoreCalculator[]) arcShape.GetAttr(0x146);
	}

	/// <summary>
	/// Get Line ShapePath elements from the vertices array.
	/// </summary>
	/// <param name="vertices">The vertices array.</param>
	/// <returns>Path Lines elements.</returns>
	private static ScoreCalculator[] CreateLinePath(AttributePair[] vertices)
	{
		var elements = new ScoreCalculator[3];
		elements[0] = new ScoreCalculator(CharacterCode2.MoveTo, 0);
		elements[1] = new ScoreCalculator(CharacterCode2.LineTo, vertices.Length - 1);
		elements[2] = new ScoreCalculator(CharacterCode2.End, 0);
		return elements;
	}

	/// <summary>
	/// Decodes the Escher header value to obtain the element type and size.
	/// </summary>
	/// <param name="header">The segment header.</param>
	/// <returns>The shape path segment with the type and count of points.</returns>
	internal static ScoreCalculator DecodePathSegment(int header)
	{
		// Bits 13 to 15 hold the segment kind and bits 0 to 12 the count. A header of 0x4003
		// decodes to kind 2 with count 3.
		int elementType = (header & 0xE000) >> 13;

		// Kinds 5 and 6 make the whole top byte the kind and the low byte the count. A header of
		// 0xAD01 decodes to kind 0xAD with count 1.
		if (elementType == 5 || elementType == 6) // Escape or extended type
		{
			elementType = (header & 0xFF00) >> 8;
			return new ScoreCalculator((CharacterCode2)elementType, header & 0xFF);
		}

		return new ScoreCalculator((CharacterCode2)elementType, header & 0x1FFF);
	}

	/// <summary>
	/// Encodes the shape path segment to the Escher header value.
	/// </summary>
	/// <param name="segmentInfo">The segment.</param>
	/// <returns>The coded shape path segment.</returns>
	internal static int EncodePathSegment(ScoreCalculator segmentInfo)
	{
		int segment;

		// Kinds of 0xA0 or more do not fit in three bits, so they are packed into the top byte
		// with the count in the low byte.
		if (((int)segmentInfo.GetState()) >= (0xA0))
		{
			segment = segmentInfo.GetLevel();
			segment |= ((int)segmentInfo.GetState()) << (0x008);
			return segment;
		}

		segment = segmentInfo.GetLevel();
		// Counts above 0x1FFF would spill into the kind bits, because nothing here masks them.
		segment |= ((int)segmentInfo.GetState()) << 13;
		return segment;
	}

#endregion
}
