/// <summary>
/// Creates connector shapes between a starting point and an ending point.
/// </summary>
internal class ConnectorFactory
{
	#region Internal methods

	/// <summary>
	/// Creates a straight connector shape.
	/// </summary>
	/// <param name="startPoint">Starting position.</param>
	/// <param name="endPoint">Ending position.</param>
	/// <param name="lineWidth">Width of the line.</param>
	/// <param name="style">Style of the line.</param>
	/// <returns>Returns the connector shape.</returns>
	internal static ConnectorShape CreateConnector(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, float lineWidth, ConnectorStyle style)
	{
		// The width becomes part of the path options; no rectangle is built, so the line is drawn
		// from the two points alone.
		return CreateConnectorWithOptions(startPoint, endPoint, new ConnectorPathOptions(style, lineWidth));
	}

	/// <summary>
	/// Creates a straight connector shape.
	/// </summary>
	/// <param name="startPoint">Starting position.</param>
	/// <param name="endPoint">Ending position.</param>
	/// <param name="penStyle">Path options of the shape.</param>
	/// <returns>Returns the connector shape.</returns>
	internal static ConnectorShape CreateConnectorWithOptions(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, ConnectorPathOptions penStyle)
	{
		// The shape is created from the two points first and the options applied afterwards.
		ConnectorShape p2dBuilder = ConnectorShape.ᜁ(startPoint, endPoint);
		p2dBuilder.ᜀ(penStyle);
		return p2dBuilder;
	}

	/// <summary>
	/// Creates a straight connector shape whose starting end carries a zigzag cap.
	/// </summary>
	/// <param name="startPoint">Starting position.</param>
	/// <param name="endPoint">Ending position.</param>
	/// <param name="lineWidth">Width of the line.</param>
	/// <param name="style">Style of the line.</param>
	/// <param name="isVertical">Flag indicating whether connector is a vertical line.</param>
	/// <returns>Returns the connector shape.</returns>
	internal static ConnectorShape CreateCapConnector(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, float lineWidth, ConnectorStyle style, bool isVertical)
	{
		ConnectorShape p2dBuilder = new ConnectorShape(new ConnectorPathOptions(style));
		// For a vertical connector this is the X difference, otherwise the Y difference; a
		// negative value gives a zigzag with no steps beyond the first point pair.
		float length = triangleAngle(startPoint, endPoint, isVertical);
		((IShapeContainer)p2dBuilder).ᜁ(buildArrowPath(startPoint, length, lineWidth, isVertical));
		// The line is widened by 1.5 so it overlaps the zigzag cap; for a width of 2 the rectangle
		// is 3.5 thick.
		innerRender(p2dBuilder, startPoint, length, lineWidth + 1.5F, isVertical);
		return p2dBuilder;
	}

	/// <summary>
	/// Creates a straight connector shape with two zigzag paths placed beside the starting point.
	/// </summary>
	/// <param name="startPoint">Starting position.</param>
	/// <param name="endPoint">Ending position.</param>
	/// <param name="lineWidth">Width of the line.</param>
	/// <param name="style">Style of the line.</param>
	/// <param name="isVertical">Flag indicating whether connector is a vertical line.</param>
	/// <returns>Returns the connector shape.</returns>
	internal static ConnectorShape CreateForkedConnector(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, float lineWidth, ConnectorStyle style, bool isVertical)
	{
		System.Drawing.PointF firstCenter;
		System.Drawing.PointF secondCenter;

		ConnectorShape p2dBuilder = new ConnectorShape(new ConnectorPathOptions(style));

		float length = triangleAngle(startPoint, endPoint, isVertical);
		if (isVertical == true)
		{
			// Each zigzag is half the line width and sits a quarter width off the start point, so
			// the two halves together span the full width without overlapping.
			firstCenter = new System.Drawing.PointF(startPoint.X, startPoint.Y - (lineWidth * 0.25F));
			secondCenter = new System.Drawing.PointF(startPoint.X, startPoint.Y + (lineWidth * 0.25F));
		}
		else
		{
			firstCenter = new System.Drawing.PointF(startPoint.X - (lineWidth * 0.25F), startPoint.Y);
			secondCenter = new System.Drawing.PointF(startPoint.X + (lineWidth * 0.25F), startPoint.Y);
		}

		((IShapeContainer)p2dBuilder).ᜁ(buildArrowPath(firstCenter, length, lineWidth * 0.5F, isVertical));
		((IShapeContainer)p2dBuilder).ᜁ(buildArrowPath(secondCenter, length, lineWidth * 0.5F, isVertical));
		// Added after both zigzags so the line rectangle comes last in the shape.
		innerRender(p2dBuilder, startPoint, length, lineWidth + 1.5F, isVertical);
		return p2dBuilder;
	}

	/// <summary>
	/// Creates a straight connector shape accompanied by a wave path.
	/// </summary>
	/// <param name="startPoint">Starting position.</param>
	/// <param name="endPoint">Ending position.</param>
	/// <param name="lineWidth">Width of the line.</param>
	/// <param name="style">Style of the line.</param>
	/// <param name="isVertical">Flag indicating whether connector is a vertical line.</param>
	/// <returns>Returns the connector shape.</returns>
	internal static ConnectorShape CreateWaveConnector(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, float lineWidth, ConnectorStyle style, bool isVertical)
	{
		System.Drawing.PointF origin;

		ConnectorShape p2dBuilder = new ConnectorShape(new ConnectorPathOptions(style));
		// The wave swings 3 units beyond the line width; for a width of 1 the wave height is 4.
		float waveHeight = lineWidth + 3F;

		if (isVertical == true)
		{
			// The wave starts one wave height to the left and half a height below the start point.
			origin = new System.Drawing.PointF(startPoint.X - waveHeight, startPoint.Y + (waveHeight / 2F));
		}
		else
		{
			origin = new System.Drawing.PointF(startPoint.X + (waveHeight / 2F), startPoint.Y - waveHeight);
		}

		PolylinePath wavePath = new PolylinePath();
		((IShapeContainer)p2dBuilder).ᜁ(wavePath);

		float length = triangleAngle(startPoint, endPoint, isVertical);
		// The wave runs one wave height past each end of the line, so for a length of 10 and
		// height 4 it covers 18 units.
		float totalLength = length + (waveHeight * 2F);
		// Two points per unit of length plus the origin; 18 units gives 37 points, and this count,
		// not the segment widths, decides where the wave stops.
		int pointsCount = (int)(totalLength * 2F) + 1;
		float[] pairs = new float[pointsCount * 2];
		pairs[0] = origin.X;
		pairs[1] = origin.Y;
		int segmentCounter = 0;

		if (isVertical == true)
		{
			float low = origin.X;
			float high = low + waveHeight;
			// Bit 1 of the index picks the side, so points go low, low, high, high; the position
			// only advances on odd indices, giving flat runs joined by steps.
			for (int i = 0; i < pointsCount - 1; i++)
			{
				if ((i & 2) != 2)
				{
					if ((i & 1) == 1)
					{
						low += nextSegmentWidth(ref segmentCounter);
						// The opposite edge is kept one wave height away so both sides move
						// together.
						high = low + waveHeight;
					}
					pairs[(i << 1) + 2] = low;
					pairs[(i << 1) + 3] = startPoint.Y + (waveHeight / 2F);
				}
				else
				{
					if ((i & 1) == 1)
					{
						high += nextSegmentWidth(ref segmentCounter);
						low = high - waveHeight;
					}
					pairs[(i << 1) + 2] = high;
					pairs[(i << 1) + 3] = startPoint.Y - (waveHeight / 2F);
				}
			}
		}
		else
		{
			float low = origin.Y;
			float high = low + waveHeight;
			for (int i = 0; i < pointsCount - 1; i++)
			{
				if ((i & 2) != 2)
				{
					if ((i & 1) == 1)
					{
						low += nextSegmentWidth(ref segmentCounter);
						high = low + waveHeight;
					}
					pairs[(i << 1) + 2] = startPoint.X + (waveHeight / 2F);
					pairs[(i << 1) + 3] = low;
				}
				else
				{
					if ((i & 1) == 1)
					{
						high += nextSegmentWidth(ref segmentCounter);
						low = high - waveHeight;
					}
					pairs[(i << 1) + 2] = startPoint.X - (waveHeight / 2F);
					pairs[(i << 1) + 3] = high;
				}
			}
		}

		// The points are attached only after the array is filled, because the collection is built
		// from it.
		PointCollection wavePoints = new PointCollection(pairs);
		((IShapeContainer)wavePath).ᜁ(wavePoints);
		// The wave connector uses the plain line width, unlike the zigzag connectors, which add
		// 1.5.
		innerRender(p2dBuilder, startPoint, length, lineWidth, isVertical);
		return p2dBuilder;
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Builds a zigzag path starting at the given center.
	/// </summary>
	/// <param name="center">Center position.</param>
	/// <param name="sideLength">Length covered by the path.</param>
	/// <param name="lineWidth">Width of one zigzag step.</param>
	/// <param name="isVertical">Flag indicating whether the path runs horizontally from the center.</param>
	/// <returns>Returns the path.</returns>
	private static PolylinePath buildArrowPath(System.Drawing.PointF center, float sideLength, float lineWidth, bool isVertical)
	{
		PolylinePath path2 = new PolylinePath();
		// One point per step of the path's length plus two, so a length of 10 with width 2 gives 7
		// points including the center.
		int arrowNum = (int)(sideLength / lineWidth) + 2;
		float[] pairs = new float[arrowNum * 2];
		pairs[0] = center.X;
		pairs[1] = center.Y;

		if (isVertical)
		{
			for (int i = 0; i < arrowNum - 1; i++)
			{
				pairs[(i << 1) + 2] = (center.X + (i * lineWidth)) + (lineWidth / 2F);
				// The step index decides which side of the center each point falls on, alternating
				// the zigzag.
				pairs[(i << 1) + 3] = sprḚ.ᜀ(i) ? center.Y + (lineWidth / 2F) : center.Y - (lineWidth / 2F);
			}
		}
		else
		{
			for (int i = 0; i < arrowNum - 1; i++)
			{
				pairs[(i << 1) + 2] = sprḚ.ᜀ(i) ? center.X + (lineWidth / 2F) : center.X - (lineWidth / 2F);
				pairs[(i << 1) + 3] = (center.Y + (i * lineWidth)) + (lineWidth / 2F);
			}
		}

		PointCollection shape = new PointCollection(pairs);
		((IShapeContainer)path2).ᜁ(shape);
		return path2;
	}

	/// <summary>
	/// Advances the segment counter and returns the width of the next wave segment.
	/// </summary>
	/// <param name="counter">Segment counter.</param>
	/// <returns>Returns the width of the next segment.</returns>
	private static float nextSegmentWidth(ref int counter)
	{
		// The counter gives a wide step of 2.25 on the 5th segment and then on the 6th, where it
		// resets, so the pattern repeats every six segments: four steps of 0.75 then two of 2.25.
		counter = counter + 1;
		if (counter % 5 == 0)
		{
			return 2.25f;
		}
		if (counter % 6 == 0)
		{
			counter = 0;
			return 2.25f;
		}
		return 0.75f;
	}

	/// <summary>
	/// Adds the straight line of the connector.
	/// </summary>
	/// <param name="p2dBuilder">Connector shape.</param>
	/// <param name="startPoint">Starting position.</param>
	/// <param name="leftAngle">Length of the line.</param>
	/// <param name="lineWidth">Width of the line.</param>
	/// <param name="isVertical">Whether the object is a vertical connector.</param>
	private static void innerRender(ConnectorShape p2dBuilder, System.Drawing.PointF startPoint, float leftAngle, float lineWidth, bool isVertical)
	{
		System.Drawing.RectangleF lineRectangle;

		if (isVertical == true)
		{
			// A vertical connector lies along X here: the rectangle is centred on the start Y and
			// is as wide as the length.
			lineRectangle = new System.Drawing.RectangleF(startPoint.X, startPoint.Y - (lineWidth / 2.0F), 
				leftAngle,lineWidth);
		}
		else
		{
			// Otherwise the rectangle is centred on the start X and extends down by the length.
			lineRectangle = new System.Drawing.RectangleF(startPoint.X - (lineWidth / 2.0F), startPoint.Y, 
				lineWidth,leftAngle);
		}
		p2dBuilder.ᜀ(ConnectorShape.ᜂ(lineRectangle));
	}

	/// <summary>
	/// Calculates the distance between startPoint and endPoint along the connector's direction.
	/// </summary>
	/// <param name="startPoint">The starting position.</param>
	/// <param name="endPoint">The ending position.</param>
	/// <param name="isVertical">Whether the object is a vertical connector.</param>
	/// <returns>Returns the difference of the X coordinates for a vertical connector, otherwise of the Y coordinates.</returns>
	private static float triangleAngle(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, bool isVertical)
	{
		if (isVertical)
		{
			return endPoint.X - startPoint.X;
		}
		else
		{
			return endPoint.Y - startPoint.Y;
		}
	}

	#endregion
}
