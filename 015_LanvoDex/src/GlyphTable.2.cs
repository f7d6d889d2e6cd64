/// <summary>
/// Reads TrueType glyf outlines into GlyphState objects and writes glyphs back out as glyf records
/// for a subset table. Reading starts from the loca offsets: ReadGlyph fills in metrics and bounds,
/// then hands off either to ReadSimpleGlyph, which decodes flags and delta coordinates and turns
/// quadratic points into move, line, cubic and close segments, or to ReadCompositeGlyph, which
/// reads each component recursively. WriteGlyph turns a glyph back into bytes, appends them to
/// glyphData and records their position in glyphIndices under a key built from the source header
/// and glyph index. That position becomes the glyph's new index, and SerializeTable concatenates
/// glyphData in the same order when the table is a subset.
/// </summary>
internal class GlyphTable : FontTableBase
{
	private struct ContourHolder
	{
		private Contour contour;

		public ContourHolder(Contour contour)
		{
			this.contour = contour;
		}
	}

	/// <summary>
	/// Bit values of a simple glyph's per-point flags; ReadSimpleGlyph tests them through the
	/// matching literals (2, 4, 8, 0x10, 0x20) instead of these names.
	/// </summary>
	[System.Flags]
	private enum OutlineFlagsEnum : byte
	{
		OnCurve = 0x1,
		XShortVector = 0x2,
		YShortVector = 0x4,
		Repeat = 0x8,
		PositiveXShortVector = 0x10,
		PositiveYShortVector = 0x20
	}

	/// <summary>
	/// Bit values of a composite component's flags; CollectGlyphRanges and ReadCompositeGlyph test
	/// them with the matching literals, e.g. 0x20 for MORE_COMPONENTS and 1 for word-sized
	/// arguments.
	/// </summary>
	[System.Flags]
	private enum ComponentFlagsEnum : ushort
	{
		ARG_1_AND_2_ARE_WORDS = (ushort)0x1U,
		ARGS_ARE_XY_VALUES = (ushort)0x2U,
		ROUND_XY_TO_GRID = (ushort)0x4U,
		WE_HAVE_A_SCALE = (ushort)0x8U,
		MORE_COMPONENTS = (ushort)0x20U,
		WE_HAVE_AN_X_AND_Y_SCALE = (ushort)0x40U,
		WE_HAVE_A_TWO_BY_TWO = (ushort)0x80U,
		WE_HAVE_INSTRUCTIONS = (ushort)0x100U,
		USE_MY_METRICS = (ushort)0x200U,
		OVERLAP_COMPOUND = (ushort)0x400U
	}

	/// <summary>
	/// Points of one contour in the order WriteGlyph emits them; the inherited CollectionBase
	/// storage is not used, points go to the private list.
	/// </summary>
	private class Contour : System.Collections.CollectionBase
	{
		public void AppendPoint(GlyphPoint point)
		{
			points.Add(point);
		}

		public int PointCount
		{
			get
			{
				return points.Count;
			}
		}

		public GlyphPoint this[int index]
		{
			get
			{
				return points[index];
			}
		}

		private System.Collections.Generic.List<GlyphPoint> points = new System.Collections.Generic.List<GlyphPoint>();
	}

	/// <summary>
	/// deltaX and deltaY are relative to the point emitted just before, even when that point
	/// belongs to the previous contour, which is how glyf stores coordinates.
	/// </summary>
	private struct GlyphPoint
	{
		public byte flags;

		public int deltaX;

		public int deltaY;
	}

	public const string TableTag = "glyf";

	public const string AlternateTableTag = "glyf";

	/// <summary>
	/// Serialized glyph records in write order; the position of a record in this list is the index
	/// stored for it in glyphIndices.
	/// </summary>
	private System.Collections.ArrayList glyphData = new System.Collections.ArrayList();

	/// <summary>
	/// Receives each glyph that WriteGlyph did not find in the cache.
	/// </summary>
	private System.Collections.ArrayList processedGlyphs = new System.Collections.ArrayList();

	/// <summary>
	/// Maps a GetCacheKey string to the boxed ushort position of that glyph's bytes in glyphData.
	/// </summary>
	private System.Collections.Hashtable glyphIndices = new System.Collections.Hashtable();

	public GlyphTable(IMapContext context)
		: base(context)
	{
	}

	public GlyphTable(FontReader reader, uint offset, uint length, uint checksum)
		: base(reader, offset, length, checksum)
	{
	}

	public virtual bool HasGlyph(int glyphIndex)
	{
		// Valid indices run from 0 to GlyphCount - 1 of the maximum profile; negative values are
		// rejected.
		return glyphIndex >= 0 && glyphIndex < Font.MaximumProfile.GlyphCount;
	}

	public virtual GlyphState GetGlyph(int glyphIndex)
	{
		return LoadGlyph(glyphIndex);
	}

	/// <summary>
	/// Adds the direct component indices of a composite glyph to glyphs, skipping duplicates;
	/// components of nested composites are not followed here, and simple or empty glyphs add
	/// nothing.
	/// </summary>
	public void CollectGlyphRanges(int glyphIndex, GlyphIndexList glyphs)
	{
		using (BigEndianReader reader = new BigEndianReader(FontFile.Handle.Engine))
		{
			uint start = Font.IndexToLocation.Table.GetOffset(glyphIndex);
			uint end = Font.IndexToLocation.Table.GetOffset(glyphIndex + 1);
			// Equal loca offsets mean the glyph has no outline data.
			if (System.Math.Abs((long)(end - start)) <= 0L)
			{
				return;
			}
			reader.Seek(TableOffset + start);
			short contourCount = reader.ReadInt16();
			// A non-negative contour count marks a simple glyph, which has no components.
			if (contourCount >= 0)
			{
				return;
			}
			// Skips the four 16-bit bounding box values to reach the first component record.
			reader.Seek(reader.Position + 8);
			ushort flags;
			do
			{
				flags = reader.ReadUInt16();
				FontKey key = new FontKey(reader.ReadUInt16());
				if (!glyphs.Contains(key))
				{
					glyphs.Add(key);
				}
				// Without MORE_COMPONENTS this was the last record, so the argument and transform
				// bytes do not need to be skipped.
				if ((flags & 0x20) == 0)
				{
					return;
				}
				// Byte count after the index: arguments are two words (4) or two bytes (2), plus 2
				// for one scale, 4 for x and y scales or 8 for a 2x2 matrix; for example flags
				// 0x21 skip 4 bytes.
				int skip;
				if ((flags & 1) != 0)
				{
					skip = 4;
				}
				else
				{
					skip = 2;
				}
				if ((flags & 8) != 0)
				{
					skip += 2;
				}
				else if ((flags & 0x40) != 0)
				{
					skip += 4;
				}
				if ((flags & 0x80) != 0)
				{
					skip += 8;
				}
				reader.Seek(reader.Position + skip);
			}
			while ((flags & 0x20) != 0);
		}
	}

	/// <summary>
	/// Wraps ReadGlyph so that a glyph running past the end of the stream becomes an empty glyph
	/// marked ParsedWithErrors with a warning, instead of an exception; the font's rank is copied
	/// onto the result in both cases.
	/// </summary>
	private GlyphState LoadGlyph(int glyphIndex)
	{
		using (BigEndianReader reader = new BigEndianReader(FontFile.Handle.Engine))
		{
			GlyphState glyph;
			try
			{
				ReadGlyph(reader, glyphIndex, out glyph, 0);
				glyph.Rank = (int)Font.Info.Rank;
			}
			catch (System.IO.EndOfStreamException ex)
			{
				ParseWarnings.Add(string.Format(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String("IOOAguOCg+WjkOOHtueTs+WJvuiDmuiAt+iBq+S9themnuWmh+eukeaMnOS4niDnjajnv6vnrKwge1Igp7Hjg4fmsYPpqLzovK7mrKwg6LOC6ZqC5Hic6JmZ44Ok5YW0IOOHmHs1feOKgjQijKs=")), glyphIndex, ex.ToString()));
				glyph = new GlyphState();
				glyph.Rank = (int)Font.Info.Rank;
				glyph.State = LanvoDex.General.Paper.Font.Common.GliphStateEnum.ParsedWithErrors;
			}
			return glyph;
		}
	}

	/// <summary>
	/// Fills metrics and bounds for one glyph and dispatches on the contour count; depth counts
	/// composite nesting so ReadCompositeGlyph can stop recursing.
	/// </summary>
	private void ReadGlyph(BigEndianReader reader, int glyphIndex, out GlyphState glyph, int depth)
	{
		uint start = Font.IndexToLocation.Table.GetOffset(glyphIndex);
		uint end = Font.IndexToLocation.Table.GetOffset(glyphIndex + 1);
		double minX = 0.0;
		double minY = 0.0;
		double spacing = 0.0;
		double offset = 0.0;
		GlyphBounds bounds = new GlyphBounds();
		// With one metric entry, every glyph takes the advance of entry 0 and the first left side
		// bearing; glyphs past the last entry take the header's default advance and a bearing from
		// the trailing bearing array, e.g. with 10 entries glyph 12 uses LeftSideBearings[2].
		if (Font.HorizontalMetrics.Metrics.Count == 1)
		{
			spacing = Font.HorizontalMetrics.Metrics[0].AdvanceWidth;
			minX = Font.HorizontalMetrics.LeftSideBearings[0];
		}
		else if (glyphIndex > Font.HorizontalMetrics.Metrics.Count - 1)
		{
			spacing = Font.HorizontalHeader.DefaultAdvance;
			minX = Font.HorizontalMetrics.LeftSideBearings[glyphIndex - Font.HorizontalMetrics.Metrics.Count];
		}
		else
		{
			spacing = Font.HorizontalMetrics.Metrics[glyphIndex].AdvanceWidth;
			minX = Font.HorizontalMetrics.Metrics[glyphIndex].LeftSideBearing;
		}
		// An empty glyph keeps default bounds and gets a source with a zero-length payload, so
		// GetCacheKey still produces a key for it.
		if (System.Math.Abs((long)(end - start)) <= 0L)
		{
			glyph = new GlyphState();
			glyph.Source = new GlyphState.GlyphSource(FontFile, new FontKey(glyphIndex), new byte[0]);
		}
		else
		{
			reader.Seek(TableOffset + start);
			short contourCount = reader.ReadInt16();
			short xMin = reader.ReadFWord();
			short yMin = reader.ReadFWord();
			short xMax = reader.ReadFWord();
			short yMax = reader.ReadFWord();
			bounds = new GlyphBounds();
			bounds.XMin = xMin;
			bounds.XMax = xMax;
			bounds.YMin = yMin;
			bounds.YMax = yMax;
			// The glyph's vertical offset is taken from yMin, while MinY stays 0.
			offset = yMin;
			if (contourCount <= -1)
			{
				CompositeGlyph composite = new CompositeGlyph();
				glyph = composite;
				ReadCompositeGlyph(reader, glyphIndex, depth, composite);
			}
			else
			{
				glyph = new GlyphState();
				ReadSimpleGlyph(reader, glyphIndex, glyph, start, contourCount);
			}
		}
		glyph.MinX = minX;
		glyph.MinY = minY;
		glyph.Spacing = spacing;
		glyph.Offset = offset;
		glyph.Bounds = bounds;
	}

	/// <summary>
	/// Decodes one simple glyph from the reader positioned just after the bounding box, appends its
	/// outline to glyph.Items.Segments and stores the raw record bytes as the glyph's source
	/// payload; a contour count of 0 adds nothing and leaves Source unset.
	/// </summary>
	private void ReadSimpleGlyph(BigEndianReader reader, int glyphIndex, GlyphState glyph, uint glyphOffset, short contourCount)
	{
		if (contourCount == 0)
		{
			return;
		}
		ushort[] endPoints = new ushort[contourCount];
		for (int i = 0; i < contourCount; i++)
		{
			endPoints[i] = reader.ReadUInt16();
		}
		// The hinting instructions are read only to move past them to the flags.
		ushort instructionLength = reader.ReadUInt16();
		byte[] instructions = new byte[instructionLength];
		for (int i = 0; i < instructionLength; i++)
		{
			instructions[i] = reader.ReadByte();
		}
		// The point count is the largest contour end index plus one, e.g. end points {3, 7} give 8
		// points.
		int pointCount = 0;
		foreach (ushort endPoint in endPoints)
		{
			if (pointCount < endPoint)
			{
				pointCount = endPoint;
			}
		}
		pointCount++;
		byte[] flags = new byte[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			byte flag = reader.ReadByte();
			flags[i] = flag;
			// A repeat flag is followed by a count of extra copies, e.g. flag 0x09 then 3 fills
			// four points; copies never run past the last point.
			if ((flag & 8) != 0)
			{
				int repeat = reader.ReadByte();
				for (int n = 0; n < repeat && i + 1 < pointCount; n++)
				{
					i++;
					flags[i] = flag;
				}
			}
		}
		short[] deltaX = new short[pointCount];
		double[] xs = new double[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			// A short x vector is one unsigned byte whose sign comes from bit 0x10 (clear means
			// negative); otherwise bit 0x10 means the same x as before (delta 0) and clear means a
			// signed 16-bit delta.
			if ((flags[i] & 2) != 0)
			{
				if ((flags[i] & 0x10) == 0)
				{
					deltaX[i] = (short)(-reader.ReadByte());
				}
				else
				{
					deltaX[i] = reader.ReadByte();
				}
			}
			else if ((flags[i] & 0x10) == 0)
			{
				deltaX[i] = reader.ReadInt16();
			}
			else
			{
				deltaX[i] = 0;
			}
			// Absolute coordinates are the running sum of the deltas, e.g. deltas 10, -4, 6 give x
			// values 10, 6, 12.
			if (i != 0)
			{
				xs[i] = deltaX[i] + xs[i - 1];
			}
			else
			{
				xs[i] = deltaX[i];
			}
		}
		short[] deltaY = new short[pointCount];
		double[] ys = new double[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			// Same decoding as for x, using bits 4 and 0x20.
			if ((flags[i] & 4) != 0)
			{
				if ((flags[i] & 0x20) == 0)
				{
					deltaY[i] = (short)(-reader.ReadByte());
				}
				else
				{
					deltaY[i] = reader.ReadByte();
				}
			}
			else if ((flags[i] & 0x20) == 0)
			{
				deltaY[i] = reader.ReadInt16();
			}
			else
			{
				deltaY[i] = 0;
			}
			if (i != 0)
			{
				ys[i] = deltaY[i] + ys[i - 1];
			}
			else
			{
				ys[i] = deltaY[i];
			}
		}
		// Only the on-curve bit is kept, so later tests see 1 for on-curve and 0 for off-curve.
		for (int i = 0; i < pointCount; i++)
		{
			flags[i] &= 1;
		}
		// contourEnd holds the end index of the previous contour, so each contour starts at
		// contourEnd + 1.
		int contourEnd = -1;
		for (int contour = 0; contour < endPoints.Length; contour++)
		{
			double startX = 0.0;
			double startY = 0.0;
			bool started = false;
			int point = contourEnd + 1;
			while (point <= endPoints[contour])
			{
				if (point == contourEnd + 1 && !started)
				{
					// When the first point is off-curve and the last is on-curve, the contour
					// starts at the last point; point is stepped back so the increment below
					// revisits the first point as a curve control.
					if ((flags[point] & 1) == 0 && (flags[endPoints[contour]] & 1) != 0)
					{
						startX = xs[endPoints[contour]];
						startY = ys[endPoints[contour]];
						glyph.Items.Segments.Add(new ArcSegment2(startX, startY));
						point--;
					}
					else
					{
						startX = xs[point];
						startY = ys[point];
						glyph.Items.Segments.Add(new ArcSegment2(startX, startY));
					}
					started = true;
				}
				else if ((flags[point] & 1) != 0)
				{
					glyph.Items.Segments.Add(new LinearSegment(xs[point], ys[point]));
				}
				else
				{
					// A run of off-curve points is scanned up to the next on-curve point; before
					// is the on-curve point the run starts from (the contour's last point when the
					// run begins the contour) and next is the on-curve point it ends at, wrapping
					// to the contour's first point.
					int previous = point - 1;
					int before = previous == contourEnd ? endPoints[contour] : previous;
					int offCount = 0;
					while (point != endPoints[contour] + 1 && (flags[point] & 1) == 0)
					{
						point++;
						offCount++;
					}
					int next = point == endPoints[contour] + 1 ? contourEnd + 1 : point;
					switch (offCount)
					{
					case 0:
						glyph.Items.Segments.Add(new LinearSegment(xs[next], ys[next]));
						break;
					// One control point Q between P0 and P2 is raised to a cubic with controls (P0
					// + 2Q) / 3 and (2Q + P2) / 3; for P0 (0,0), Q (3,3), P2 (6,0) the controls
					// are (2,2) and (4,2).
					case 1:
						glyph.Items.Segments.Add(new CubicCurveSegment((xs[before] + 2.0 * xs[previous + 1]) / 3.0, (ys[before] + 2.0 * ys[previous + 1]) / 3.0, (2.0 * xs[previous + 1] + xs[next]) / 3.0, (2.0 * ys[previous + 1] + ys[next]) / 3.0, xs[next], ys[next]));
						break;
					// Two control points q1, q2 become one cubic from before to next, with
					// controls (4*q1 - P0) / 3 and (4*q2 - P3) / 3.
					case 2:
						glyph.Items.Segments.Add(new CubicCurveSegment((-xs[before] + 4.0 * xs[previous + 1]) / 3.0, (-ys[before] + 4.0 * ys[previous + 1]) / 3.0, (4.0 * xs[previous + 2] - xs[next]) / 3.0, (4.0 * ys[previous + 2] - ys[next]) / 3.0, xs[next], ys[next]));
						break;
					// Three control points are split at the implied on-curve midpoints between
					// neighbouring controls, and each quadratic piece is raised to a cubic; for
					// the piece from (q1+q2)/2 through q2 to (q2+q3)/2 the controls work out to
					// (q1 + 5*q2) / 6 and (5*q2 + q3) / 6.
					case 3:
						glyph.Items.Segments.Add(new CubicCurveSegment((xs[before] + 2.0 * xs[previous + 1]) / 3.0, (ys[before] + 2.0 * ys[previous + 1]) / 3.0, (5.0 * xs[previous + 1] + xs[previous + 2]) / 6.0, (5.0 * ys[previous + 1] + ys[previous + 2]) / 6.0, (xs[previous + 1] + xs[previous + 2]) / 2.0, (ys[previous + 1] + ys[previous + 2]) / 2.0));
						glyph.Items.Segments.Add(new CubicCurveSegment((xs[previous + 1] + 5.0 * xs[previous + 2]) / 6.0, (ys[previous + 1] + 5.0 * ys[previous + 2]) / 6.0, (5.0 * xs[previous + 2] + xs[previous + 3]) / 6.0, (5.0 * ys[previous + 2] + ys[previous + 3]) / 6.0, (xs[previous + 3] + xs[previous + 2]) / 2.0, (ys[previous + 3] + ys[previous + 2]) / 2.0));
						glyph.Items.Segments.Add(new CubicCurveSegment((xs[previous + 2] + 5.0 * xs[previous + 3]) / 6.0, (ys[previous + 2] + 5.0 * ys[previous + 3]) / 6.0, (2.0 * xs[previous + 3] + xs[next]) / 3.0, (2.0 * ys[previous + 3] + ys[next]) / 3.0, xs[next], ys[next]));
						break;
					// Longer runs use the same midpoint split as three points: a first piece from
					// before, one middle piece for each inner control, and a last piece ending at
					// next.
					default:
					{
						int last = previous + offCount;
						glyph.Items.Segments.Add(new CubicCurveSegment((xs[before] + 2.0 * xs[previous + 1]) / 3.0, (ys[before] + 2.0 * ys[previous + 1]) / 3.0, (5.0 * xs[previous + 1] + xs[previous + 2]) / 6.0, (5.0 * ys[previous + 1] + ys[previous + 2]) / 6.0, (xs[previous + 1] + xs[previous + 2]) / 2.0, (ys[previous + 1] + ys[previous + 2]) / 2.0));
						for (int k = previous + 2; k <= last - 1; k++)
						{
							glyph.Items.Segments.Add(new CubicCurveSegment((xs[k - 1] + 5.0 * xs[k]) / 6.0, (ys[k - 1] + 5.0 * ys[k]) / 6.0, (5.0 * xs[k] + xs[k + 1]) / 6.0, (5.0 * ys[k] + ys[k + 1]) / 6.0, (xs[k] + xs[k + 1]) / 2.0, (ys[k] + ys[k + 1]) / 2.0));
						}
						glyph.Items.Segments.Add(new CubicCurveSegment((xs[last - 1] + 5.0 * xs[last]) / 6.0, (ys[last - 1] + 5.0 * ys[last]) / 6.0, (2.0 * xs[last] + xs[next]) / 3.0, (2.0 * ys[last] + ys[next]) / 3.0, xs[next], ys[next]));
						break;
					}
					}
				}
				// After a curve, point is on the on-curve end point the curve already reached, so
				// this increment moves past it.
				point++;
			}
			contourEnd = endPoints[contour];
			// Each contour is closed back to its starting coordinates.
			glyph.Items.Segments.Add(new CloseSegment(startX, startY));
		}
		// The payload spans from the start of the glyph record to the end of the y coordinates,
		// re-read from the stream after the outline has been decoded.
		uint end = (uint)reader.Position;
		reader.Seek(TableOffset + glyphOffset);
		byte[] payload = reader.ReadBytes((int)(end - (TableOffset + glyphOffset)));
		glyph.Source = new GlyphState.GlyphSource(FontFile, new FontKey(glyphIndex), payload);
	}

	/// <summary>
	/// Glyphs with an empty source have no key and are never reported as cached.
	/// </summary>
	internal bool IsCached(GlyphState glyph)
	{
		if (glyph.Source != GlyphState.GlyphSource.Empty)
		{
			string text = GetCacheKey(glyph);
			return glyphIndices.ContainsKey(text);
		}
		return false;
	}

	/// <summary>
	/// Precondition: the glyph must already have been written through WriteGlyph; otherwise the
	/// lookup returns null and unboxing it to ushort throws.
	/// </summary>
	public ushort GetGlyphIndex(GlyphState glyph)
	{
		string key = GetCacheKey(glyph);
		return (ushort)glyphIndices[key];
	}

	/// <summary>
	/// Reads component records until one lacks MORE_COMPONENTS; each component is read through
	/// ReadGlyph at depth + 1 and stored with its transform, and nesting deeper than 50 levels is
	/// not read.
	/// </summary>
	private void ReadCompositeGlyph(BigEndianReader reader, int glyphIndex, int depth, CompositeGlyph composite)
	{
		ushort flags;
		do
		{
			flags = reader.ReadUInt16();
			ushort componentIndex = reader.ReadUInt16();
			AffineTransform transform = new AffineTransform();
			int argument1;
			int argument2;
			// Bit 1 selects signed 16-bit arguments; otherwise they are signed bytes.
			if ((flags & 1) != 0)
			{
				argument1 = reader.ReadInt16();
				argument2 = reader.ReadInt16();
			}
			else
			{
				argument1 = reader.ReadSByte();
				argument2 = reader.ReadSByte();
			}
			// The scale is read as 2.14 fixed values: one value for both axes (bit 8), separate x
			// and y values (0x40), or a full 2x2 matrix (0x80).
			if ((flags & 8) != 0)
			{
				transform.M11 = reader.ReadF2Dot14();
				transform.M22 = transform.M11;
			}
			else if ((flags & 0x40) != 0)
			{
				transform.M11 = reader.ReadF2Dot14();
				transform.M22 = reader.ReadF2Dot14();
			}
			else if ((flags & 0x80) != 0)
			{
				transform.M11 = reader.ReadF2Dot14();
				transform.M12 = reader.ReadF2Dot14();
				transform.M21 = reader.ReadF2Dot14();
				transform.M22 = reader.ReadF2Dot14();
			}
			transform.OffsetX = System.Math.Max(System.Math.Abs(transform.M11), System.Math.Abs(transform.M12));
			transform.OffsetY = System.Math.Max(System.Math.Abs(transform.M21), System.Math.Abs(transform.M22));
			if (System.Math.Abs(System.Math.Abs(transform.M11) - System.Math.Abs(transform.M21)) <= 0.0)
			{
				transform.OffsetX = 2.0 * transform.OffsetX;
			}
			if (System.Math.Abs(System.Math.Abs(transform.M21) - System.Math.Abs(transform.M22)) <= 0.0)
			{
				transform.OffsetY = 2.0 * transform.OffsetY;
			}
			// Only when the arguments are x/y values are they multiplied into the offsets derived
			// above.
			if ((flags & 2) != 0)
			{
				transform.OffsetX = transform.OffsetX * argument1;
				transform.OffsetY = transform.OffsetY * argument2;
			}
			// ReadGlyph seeks to the component's own record, so the position is saved and restored
			// to continue with the next component record.
			long position = reader.Position;
			if (depth < 50)
			{
				GlyphState component;
				ReadGlyph(reader, componentIndex, out component, depth + 1);
				composite.Components.Add(new GlyphComponent(component, transform));
			}
			reader.Seek(position);
		}
		while ((flags & 0x20) != 0);
		// The instructions that follow the last component are read, but they are not stored on the
		// glyph.
		if ((flags & 0x100) != 0)
		{
			byte[] instructions = new byte[reader.ReadInt16()];
			for (int i = 0; i < instructions.Length; i++)
			{
				instructions[i] = reader.ReadByte();
			}
		}
		// A composite's source has no payload, so WriteGlyph never copies bytes for it and always
		// rebuilds it from its components.
		composite.Source = new GlyphState.GlyphSource(FontFile, new FontKey(glyphIndex), null);
	}

	/// <summary>
	/// Produces the glyf record for a glyph, appends it to glyphData and maps its key to the new
	/// position; a glyph whose key is already mapped gets its earlier bytes back and nothing is
	/// added.
	/// </summary>
	public void WriteGlyph(GlyphState glyph, out byte[] data)
	{
		string key = GetCacheKey(glyph);
		if (key != null && glyphIndices.ContainsKey(key))
		{
			ushort index = (ushort)glyphIndices[key];
			data = (byte[])glyphData[index];
			return;
		}
		System.Collections.ArrayList contours = new System.Collections.ArrayList();
		Contour contour = null;
		int lastX = 0;
		int lastY = 0;
		processedGlyphs.Add(glyph);
		// A simple glyph read from this same font header is emitted as its original payload bytes
		// without being re-encoded.
		if (!(glyph is CompositeGlyph) && FontFile.Header != null && glyph.Source != GlyphState.GlyphSource.Empty && object.ReferenceEquals(FontFile.Header, glyph.Source.Header))
		{
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				using (BigEndianWriter writer = new BigEndianWriter(memoryStream))
				{
					data = glyph.Source.Payload;
					writer.Write(data);
				}
			}
		}
		else if (glyph is CompositeGlyph)
		{
			CompositeGlyph composite = (CompositeGlyph)glyph;
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				using (BigEndianWriter writer = new BigEndianWriter(memoryStream))
				{
					writer.Write((short)(-1));
					writer.Write((short)glyph.Bounds.XMin);
					writer.Write((short)glyph.Bounds.YMin);
					writer.Write((short)glyph.Bounds.XMax);
					writer.Write((short)glyph.Bounds.YMax);
					// Each component is written with word arguments, x/y offsets and a 2x2 matrix,
					// and MORE_COMPONENTS is set on all but the last.
					for (int i = 0; i < composite.Components.Count; i++)
					{
						GlyphComponent component = composite.Components[i];
						ushort flags = 0;
						flags |= 0x1;
						flags |= 0x80;
						flags |= 0x2;
						if (i < composite.Components.Count - 1)
						{
							flags |= 0x20;
						}
						writer.WriteUInt16(flags);
						// Component glyphs must be written before the composite, because their new
						// indices are looked up in glyphIndices.
						string componentKey = GetCacheKey(composite.Components[i].Glyph);
						ushort componentIndex = (ushort)glyphIndices[componentKey];
						writer.WriteUInt16(componentIndex);
						int offsetX = (int)component.Transform.OffsetX;
						int offsetY = (int)component.Transform.OffsetY;
						writer.Write((short)offsetX);
						writer.Write((short)offsetY);
						writer.Write(component.Transform.M11);
						writer.Write(component.Transform.M12);
						writer.Write(component.Transform.M21);
						writer.Write(component.Transform.M22);
					}
				}
				memoryStream.Close();
				data = memoryStream.ToArray();
			}
		}
		else
		{
			// Segments are turned back into contour points: a CloseSegment ends the current
			// contour, and the next segment starts a new one.
			foreach (IPathSegment segment in glyph.Items.Segments)
			{
				if (segment is CloseSegment)
				{
					contour = null;
					continue;
				}
				if (contour == null)
				{
					contour = new Contour();
					contours.Add(contour);
				}
				ArcSegment2 start = segment as ArcSegment2;
				if (start != null)
				{
					AddPoint(contour, (int)start.X, (int)start.Y, 1, ref lastX, ref lastY);
					continue;
				}
				LinearSegment line = segment as LinearSegment;
				if (line != null)
				{
					AddPoint(contour, (int)line.X, (int)line.Y, 1, ref lastX, ref lastY);
					continue;
				}
				CubicCurveSegment curve = segment as CubicCurveSegment;
				// Each cubic becomes two off-curve points plus its on-curve end, with each control
				// weighted 3:1 toward its neighbouring end point, e.g. from (0,0) with first
				// control (2,2) the first off-curve point is (1,1) after truncation.
				if (curve != null)
				{
					int x = lastX;
					int y = lastY;
					AddPoint(contour, (int)((curve.Control1X * 3.0 + x) / 4.0), (int)((curve.Control1Y * 3.0 + y) / 4.0), 0, ref lastX, ref lastY);
					AddPoint(contour, (int)((curve.Control2X * 3.0 + curve.EndX) / 4.0), (int)((curve.Control2Y * 3.0 + curve.EndY) / 4.0), 0, ref lastX, ref lastY);
					AddPoint(contour, (int)curve.EndX, (int)curve.EndY, 1, ref lastX, ref lastY);
				}
			}
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				using (BigEndianWriter writer = new BigEndianWriter(memoryStream))
				{
					// A glyph without contours is written as zero bytes.
					if (contours.Count > 0)
					{
						writer.Write((short)contours.Count);
						writer.Write((short)glyph.Bounds.XMin);
						writer.Write((short)glyph.Bounds.YMin);
						writer.Write((short)glyph.Bounds.XMax);
						writer.Write((short)glyph.Bounds.YMax);
						// End point indices are cumulative across contours, e.g. contours of 4 and
						// 3 points store 3 and 6.
						int endPoint = 0;
						foreach (Contour item in contours)
						{
							endPoint += item.PointCount;
							writer.WriteUInt16((ushort)(endPoint - 1));
						}
						// Instruction length 0, so the rebuilt glyph has no hinting.
						writer.WriteUInt16((ushort)0);
						foreach (Contour item in contours)
						{
							for (int i = 0; i < item.PointCount; i++)
							{
								GlyphPoint point = item[i];
								// Flags keep only the on-curve bit, so every coordinate below must
								// be written as a full 16-bit delta.
								writer.Write(point.flags);
							}
						}
						foreach (Contour item in contours)
						{
							for (int i = 0; i < item.PointCount; i++)
							{
								GlyphPoint point = item[i];
								writer.Write((short)point.deltaX);
							}
						}
						foreach (Contour item in contours)
						{
							for (int i = 0; i < item.PointCount; i++)
							{
								GlyphPoint point = item[i];
								writer.Write((short)point.deltaY);
							}
						}
					}
				}
				memoryStream.Close();
				data = memoryStream.ToArray();
			}
		}
		glyphData.Add(data);
		if (key != null)
		{
			glyphIndices[key] = (ushort)(glyphData.Count - 1);
		}
	}

	/// <summary>
	/// Builds the key from the source header's hash code and the glyph's index in that font, so the
	/// same glyph index from different fonts maps to different entries; an empty source gives null,
	/// and such glyphs are never cached.
	/// </summary>
	private static string GetCacheKey(GlyphState glyph)
	{
		if (glyph.Source != GlyphState.GlyphSource.Empty)
		{
			int hashCode = glyph.Source.Header.GetHashCode();
			int engineGlyphIndex = ((FontKey)glyph.Source.Table).GlyphIndex;
			return string.Format(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String("U3skWHs5fQ==")), hashCode, engineGlyphIndex);
		}
		return null;
	}

	/// <summary>
	/// Appends a point as deltas from the previous point, then moves lastX and lastY to it so the
	/// next point is relative to this one.
	/// </summary>
	private void AddPoint(Contour contour, int x, int y, byte flag, ref int lastX, ref int lastY)
	{
		GlyphPoint point = default(GlyphPoint);
		point.flags = (byte)(point.flags | flag);
		point.deltaX = x - lastX;
		point.deltaY = y - lastY;
		contour.AppendPoint(point);
		lastX = x;
		lastY = y;
	}

	internal override void SerializeTable(out byte[] data, out uint length, out uint checksum)
	{
		// A subset table is the concatenation of glyphData in write order; any other table is
		// serialized by the base class.
		if (IsSubset)
		{
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				using (BigEndianWriter writer = new BigEndianWriter(memoryStream, true))
				{
					foreach (byte[] value in glyphData)
					{
						writer.Write(value);
					}
					SerializeTable(writer, memoryStream, out data, out length, out checksum);
				}
			}
			return;
		}
		base.SerializeTable(out data, out length, out checksum);
	}
}
