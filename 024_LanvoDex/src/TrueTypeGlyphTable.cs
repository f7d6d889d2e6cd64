/*
 * Parses and writes the TrueType glyph outline table. On the read side, GetGlyph seeks to a
 * glyph's byte range using per-glyph start offsets (entry index and index+1), reads the contour
 * count and bounding box, and turns simple glyphs into path segments or composite glyphs into
 * components parsed recursively; it also attaches horizontal metrics. On the write side,
 * EncodeGlyph turns each outline into table bytes, either reusing the source bytes or re-encoding
 * the segments, and caches them by a source-and-glyph key. ExportTable then concatenates the
 * cached bytes in insertion order, so a glyph's cache index is its position in the new table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// Each reader created here reads from a new BinaryStateReader and seeks relative to iss(). The
/// encode cache in the fields below persists across calls.
/// </summary>
internal class TrueTypeGlyphTable : FontTableBase
{
	#region Fields

	// Tables
	public const string Name = "glyf";
	/// <summary>
	/// Same value as Name.
	/// </summary>
	public const string GlyfTableName = "glyf";

	// glyph store
	private ArrayList m_glyphs = new ArrayList();
	/// <summary>
	/// Every glyph that misses the cache in EncodeGlyph is appended here, in call order.
	/// </summary>
	private ArrayList m_originalGlyphs = new ArrayList();
	/// <summary>
	/// Maps a GetGlyphKey string to the ushort position of that glyph's bytes in m_glyphs.
	/// </summary>
	private Hashtable m_glyphAdded = new Hashtable();

	#endregion

	#region Constructor
	public TrueTypeGlyphTable(DocumentContext2 ff) : base(ff)
	{
	}

	/// <summary>
	/// Offset, length and checksum are passed unchanged to the base class.
	/// </summary>
	public TrueTypeGlyphTable(FontTableSource reader, uint iOffset, uint iLength, uint checkSum) :
		base(reader, iOffset, iLength, checkSum)
	{

	}
	#endregion

	/// <summary>
	/// Returns whether the glyph index is in range.
	/// </summary>
	public virtual bool IsGlyphIndexValid(int glyphIndex)
	{
		// Upper bound is exclusive: with a count of 10, indices 0 through 9 pass.
		return glyphIndex >= 0 && glyphIndex < isn().aovx().ajlo();
	}

	public virtual GlyphOutline GetGlyph(int index)
	{
		return GenerateStateFromTable(index);
	}

	/// <summary>
	/// Adds the component glyph indices of a composite glyph to the list, skipping ones already
	/// present. Empty and simple glyphs return without touching it.
	/// </summary>
	public void CollectGlyphPoints(int index, GlyphPointList glyphs)
	{
		using (BinaryStateReader reader = new BinaryStateReader(iso().tep().acmo()))
		{
			uint offset1 = isn().aovy().__nbdd2d3af3a5a1213497d4f1f().abcm(index);
			uint offset2 = isn().aovy().__nbdd2d3af3a5a1213497d4f1f().abcm(index + 1);
			// Equal consecutive offsets mean the glyph has no data.
			if (Math.Abs((long)(offset2 - offset1)) <= 0L)
			{
				return;
			}

			reader.ite((long)(iss() + offset1));
			short numberOfContours = reader.itm();
			// Zero or more contours is a simple glyph, which has no components.
			if (numberOfContours >= 0)
			{
				return;
			}

			// Skip the bounding box
			reader.ite(reader.itb() + 8L);

			while (true)
			{
				ushort flags = reader.itq();
				GlyphIndex component = new GlyphIndex(reader.itq());
				if (!glyphs.aemm((GlyphFilter)component))
				{
					glyphs.Add(component);
				}

				if ((flags & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) == 0)
				{
					break;
				}

				// Argument bytes follow the index: two bytes or two words. The scale fields then
				// add 2, 4 or 8 bytes. For example, words plus a single scale skip 4 + 2 = 6
				// bytes, which lands on the next flags word.
				int skip = (flags & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) == 0 ? 2 : 4;
				if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
				{
					skip += 2;
				}
				else if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
				{
					skip += 4;
				}
				// Checked separately from the two scale options, so a two-by-two adds its 8 bytes
				// on top of either one.
				if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
				{
					skip += 8;
				}
				reader.ite(reader.itb() + skip);
			}
		}
	}

	/// <summary>
	/// Any EndOfStreamException while reading yields an empty outline marked ParsedWithErrors
	/// instead of propagating. The index is only logged.
	/// </summary>
	private GlyphOutline GenerateStateFromTable(int index)
	{
		GlyphOutline state;
		using (BinaryStateReader reader = new BinaryStateReader(iso().tep().acmo()))
		{
			try
			{
				ReadGlyf(reader, index, out state, 0);
				state.thq((int)isn().aovv().ajna());
			}
			catch (EndOfStreamException esea)
			{
				DiagnosticLog.lkq(String.Format("Parsing error in glyph {0} GLYF. The exception {1} occurred.", index, esea.ToString()));
				state = new GlyphOutline();
				state.thq((int)isn().aovv().ajna());
				state.thq(GliphStateEnum.ParsedWithErrors);
			}
		}
		return state;
	}

	#region Read

	/// <summary>
	/// Recursive worker shared with ReadCompositeGlyph. It picks metrics, seeks to the glyph,
	/// dispatches on the contour count, and then stamps metrics and the bounding box on whatever
	/// outline was built. The recursion argument counts composite nesting depth.
	/// </summary>
	private void ReadGlyf(BinaryStateReader reader, int index, out GlyphOutline state, int recursion)
	{
		uint offset1 = isn().aovy().__nbdd2d3af3a5a1213497d4f1f().abcm(index);
		uint offset2 = isn().aovy().__nbdd2d3af3a5a1213497d4f1f().abcm(index + 1);
		double leftSideBearing = 0d;
		double offsetY = 0d;
		double advanceWidth = 0d;
		double yMinimum = 0d;
		GlyphHeader bb = new GlyphHeader();

		// With a single metrics entry, that entry's width and the first value of the second array
		// are used for every glyph.
		if (isn().aowc().ahqe().ahqn() == 1)
		{
			advanceWidth = isn().aowc().ahqe().ahqn(0).ahqi;
			leftSideBearing = isn().aowc().ahqf()[0];
		}
		else if (index > isn().aowc().ahqe().ahqn() - 1)
		{
			// Indices past the entry count read the second array at index minus count. With 100
			// entries, index 105 reads element 5.
			advanceWidth = isn().aowb().aeln();
			leftSideBearing = isn().aowc().ahqf()[index - isn().aowc().ahqe().ahqn()];
		}
		else
		{
			advanceWidth = isn().aowc().ahqe().ahqn(index).ahqi;
			leftSideBearing = isn().aowc().ahqe().ahqn(index).ahql;
		}

		// Empty glyph: an outline with a zero-length blob and no segments. The bounding box stays
		// default and yMinimum stays 0.
		if (Math.Abs((long)(offset2 - offset1)) <= 0L)
		{
			state = new GlyphOutline();
			state.thq(new GlyphOutline.GlyphBlob(iso(), new GlyphIndex(index), new byte[0]));
		}
		else
		{
			reader.ite((long)(iss() + offset1));
			short numberOfContours = reader.itm();
			short xmin = reader.itk();
			short ymin = reader.itk();
			short xmax = reader.itk();
			short ymax = reader.itk();

			bb = new GlyphHeader();
			bb.lkr = xmin;
			bb.lkt = xmax;
			bb.lks = ymin;
			bb.lku = ymax;
			yMinimum = ymin;

			// A negative contour count marks a composite glyph.
			if (numberOfContours <= -1)
			{
				CompositeGlyph composite = new CompositeGlyph();
				state = composite;
				ReadCompositeGlyph(reader, index, recursion, composite);
			}
			else
			{
				state = new GlyphOutline();
				ReadSimpleGlyph(reader, index, state, offset1, numberOfContours);
			}
		}

		// Applied on every path, including empty glyphs. The offsetY passed here is always 0.
		state.thr(leftSideBearing);
		state.thq(offsetY);
		state.thw(advanceWidth);
		state.thx(yMinimum);
		state.thw(bb);
	}

	/// <summary>
	/// Reads end points, skips instructions, expands flags, and accumulates coordinates. Each
	/// contour is then emitted as a move, lines and cubic curves, and finally the raw glyph bytes
	/// are stored as the outline's blob.
	/// </summary>
	private void ReadSimpleGlyph(BinaryStateReader reader, int index, GlyphOutline state, uint glyphOffset, short numberOfContours)
	{
		const byte onCurve = (byte)OutlineFlagsEnum.OnCurve;

		// Returns before any blob is set, so a zero-contour glyph keeps whatever blob GlyphOutline
		// starts with.
		if (numberOfContours == 0)
		{
			return;
		}

		ushort[] endPts = new ushort[(int)numberOfContours];
		for (int contour = 0; contour < numberOfContours; contour++)
		{
			endPts[contour] = reader.itq();
		}

		// Instruction bytes are read only to move the stream to the flags array.
		ushort bytecodeLength = reader.itq();
		byte[] glyphInst = new byte[(int)bytecodeLength];
		for (int ndx = 0; ndx < bytecodeLength; ndx++)
		{
			glyphInst[ndx] = reader.itp();
		}

		// The point count is the largest end point plus one. For example, end points {3, 7} give 8
		// points.
		int pointCount = 0;
		foreach (ushort endPt in endPts)
		{
			if (pointCount < endPt)
			{
				pointCount = endPt;
			}
		}
		pointCount++;

		// Flags, with repeat counts
		byte[] flags = new byte[pointCount];
		for (int ndx = 0; ndx < pointCount; ndx++)
		{
			byte flag = reader.itp();
			flags[ndx] = flag;
			// A repeat flag is followed by a count byte. The same flag is copied to that many
			// following points, but never past the array end.
			if ((flag & (byte)OutlineFlagsEnum.Repeat) != 0)
			{
				int repeatCount = reader.itp();
				for (int repeat = 0; repeat < repeatCount && ndx + 1 < pointCount; repeat++)
				{
					ndx++;
					flags[ndx] = flag;
				}
			}
		}

		// x-coordinates
		short[] xDeltas = new short[pointCount];
		double[] xCoords = new double[pointCount];
		for (int ndx = 0; ndx < pointCount; ndx++)
		{
			// Short vector: one unsigned byte whose sign comes from the positive bit. Long vector
			// with that bit set: delta 0 (same as the previous point). Otherwise: a signed 16-bit
			// delta.
			if ((flags[ndx] & (byte)OutlineFlagsEnum.XShortVector) != 0)
			{
				if ((flags[ndx] & (byte)OutlineFlagsEnum.PositiveXShortVector) != 0)
				{
					xDeltas[ndx] = reader.itp();
				}
				else
				{
					xDeltas[ndx] = (short)(-reader.itp());
				}
			}
			else if ((flags[ndx] & (byte)OutlineFlagsEnum.PositiveXShortVector) != 0)
			{
				xDeltas[ndx] = 0;
			}
			else
			{
				xDeltas[ndx] = reader.itm();
			}

			// Coordinates are running sums of deltas. Deltas 10, -3 and 0 give x values 10, 7 and
			// 7.
			if (ndx != 0)
			{
				xCoords[ndx] = xDeltas[ndx] + xCoords[ndx - 1];
			}
			else
			{
				xCoords[ndx] = xDeltas[ndx];
			}
		}

		// y-coordinates
		short[] yDeltas = new short[pointCount];
		double[] yCoords = new double[pointCount];
		for (int ndx = 0; ndx < pointCount; ndx++)
		{
			if ((flags[ndx] & (byte)OutlineFlagsEnum.YShortVector) != 0)
			{
				if ((flags[ndx] & (byte)OutlineFlagsEnum.PositiveYShortVector) != 0)
				{
					yDeltas[ndx] = reader.itp();
				}
				else
				{
					yDeltas[ndx] = (short)(-reader.itp());
				}
			}
			else if ((flags[ndx] & (byte)OutlineFlagsEnum.PositiveYShortVector) != 0)
			{
				yDeltas[ndx] = 0;
			}
			else
			{
				yDeltas[ndx] = reader.itm();
			}

			if (ndx != 0)
			{
				yCoords[ndx] = yDeltas[ndx] + yCoords[ndx - 1];
			}
			else
			{
				yCoords[ndx] = yDeltas[ndx];
			}
		}

		// From here on only the on-curve bit matters.
		for (int ndx = 0; ndx < pointCount; ndx++)
		{
			flags[ndx] &= onCurve;
		}

		// lastEnd holds the previous contour's last index, so each contour spans lastEnd+1 through
		// its own end point.
		int lastEnd = -1;
		for (int contour = 0; contour < endPts.Length; contour++)
		{
			double startX = 0d;
			double startY = 0d;
			bool started = false;
			int point = lastEnd + 1;
			while (point <= endPts[contour])
			{
				if (point == lastEnd + 1 && !started)
				{
					if ((flags[point] & onCurve) == 0 && (flags[endPts[contour]] & onCurve) != 0)
					{
						// Contour starts off-curve: begin at its last point and revisit the first one
						startX = xCoords[endPts[contour]];
						startY = yCoords[endPts[contour]];
						state.thq().tfa().xat(new Block(startX, startY));
						// The decrement cancels the increment at the loop bottom. The first point
						// is therefore visited again with started set and handled by the off-curve
						// branch, with the last point as its start.
						point--;
					}
					else
					{
						startX = xCoords[point];
						startY = yCoords[point];
						state.thq().tfa().xat(new Block(startX, startY));
					}
					started = true;
				}
				else if ((flags[point] & onCurve) != 0)
				{
					state.thq().tfa().xat(new LineSegment2(xCoords[point], yCoords[point]));
				}
				else
				{
					int previous = point - 1;
					// When the off-curve run begins right at the contour start, the curve comes
					// from the contour's last point.
					int fromPoint = previous == lastEnd ? endPts[contour] : previous;
					int toPoint;
					int offCurveCount = 0;
					// Advances over consecutive off-curve points. Running past the contour end
					// wraps the target to the contour's first point.
					while (true)
					{
						if (point == endPts[contour] + 1)
						{
							toPoint = lastEnd + 1;
							break;
						}
						if ((flags[point] & onCurve) != 0)
						{
							toPoint = point;
							break;
						}
						point++;
						offCurveCount++;
					}

					// Converts the off-curve run into cubic segments. One control point Q from P0
					// to P2 becomes controls (P0+2Q)/3 and (2Q+P2)/3. For example, P0 (0,0), Q
					// (3,3) and P2 (6,0) give (2,2), (4,2) and end (6,0).
					switch (offCurveCount)
					{
						case 0:
							state.thq().tfa().xat(new LineSegment2(xCoords[toPoint], yCoords[toPoint]));
							break;
						case 1:
							state.thq().tfa().xat(new BoxMetrics(
								(xCoords[fromPoint] + 2d * xCoords[previous + 1]) / 3d, (yCoords[fromPoint] + 2d * yCoords[previous + 1]) / 3d,
								(2d * xCoords[previous + 1] + xCoords[toPoint]) / 3d, (2d * yCoords[previous + 1] + yCoords[toPoint]) / 3d,
								xCoords[toPoint], yCoords[toPoint]));
							break;
						// Two off-curve points produce a single cubic to toPoint, using fromPoint
						// and both control points.
						case 2:
							state.thq().tfa().xat(new BoxMetrics(
								(-xCoords[fromPoint] + 4d * xCoords[previous + 1]) / 3d, (-yCoords[fromPoint] + 4d * yCoords[previous + 1]) / 3d,
								(4d * xCoords[previous + 2] - xCoords[toPoint]) / 3d, (4d * yCoords[previous + 2] - yCoords[toPoint]) / 3d,
								xCoords[toPoint], yCoords[toPoint]));
							break;
						// Three or more off-curve points are split at midpoints of neighbouring
						// control points. Each piece ends on such a midpoint, except the last,
						// which ends at toPoint.
						case 3:
							state.thq().tfa().xat(new BoxMetrics(
								(xCoords[fromPoint] + 2d * xCoords[previous + 1]) / 3d, (yCoords[fromPoint] + 2d * yCoords[previous + 1]) / 3d,
								(5d * xCoords[previous + 1] + xCoords[previous + 2]) / 6d, (5d * yCoords[previous + 1] + yCoords[previous + 2]) / 6d,
								(xCoords[previous + 1] + xCoords[previous + 2]) / 2d, (yCoords[previous + 1] + yCoords[previous + 2]) / 2d));
							state.thq().tfa().xat(new BoxMetrics(
								(xCoords[previous + 1] + 5d * xCoords[previous + 2]) / 6d, (yCoords[previous + 1] + 5d * yCoords[previous + 2]) / 6d,
								(5d * xCoords[previous + 2] + xCoords[previous + 3]) / 6d, (5d * yCoords[previous + 2] + yCoords[previous + 3]) / 6d,
								(xCoords[previous + 3] + xCoords[previous + 2]) / 2d, (yCoords[previous + 3] + yCoords[previous + 2]) / 2d));
							state.thq().tfa().xat(new BoxMetrics(
								(xCoords[previous + 2] + 5d * xCoords[previous + 3]) / 6d, (yCoords[previous + 2] + 5d * yCoords[previous + 3]) / 6d,
								(2d * xCoords[previous + 3] + xCoords[toPoint]) / 3d, (2d * yCoords[previous + 3] + yCoords[toPoint]) / 3d,
								xCoords[toPoint], yCoords[toPoint]));
							break;
						default:
							int lastOffCurve = previous + offCurveCount;
							state.thq().tfa().xat(new BoxMetrics(
								(xCoords[fromPoint] + 2d * xCoords[previous + 1]) / 3d, (yCoords[fromPoint] + 2d * yCoords[previous + 1]) / 3d,
								(5d * xCoords[previous + 1] + xCoords[previous + 2]) / 6d, (5d * yCoords[previous + 1] + yCoords[previous + 2]) / 6d,
								(xCoords[previous + 1] + xCoords[previous + 2]) / 2d, (yCoords[previous + 1] + yCoords[previous + 2]) / 2d));
							// Middle pieces run from each control point to the midpoint with the
							// next. Four off-curve points give one first piece, two middle pieces
							// and one last piece.
							for (int control = previous + 2; control <= lastOffCurve - 1; control++)
							{
								state.thq().tfa().xat(new BoxMetrics(
									(xCoords[control - 1] + 5d * xCoords[control]) / 6d, (yCoords[control - 1] + 5d * yCoords[control]) / 6d,
									(5d * xCoords[control] + xCoords[control + 1]) / 6d, (5d * yCoords[control] + yCoords[control + 1]) / 6d,
									(xCoords[control] + xCoords[control + 1]) / 2d, (yCoords[control] + yCoords[control + 1]) / 2d));
							}
							state.thq().tfa().xat(new BoxMetrics(
								(xCoords[lastOffCurve - 1] + 5d * xCoords[lastOffCurve]) / 6d, (yCoords[lastOffCurve - 1] + 5d * yCoords[lastOffCurve]) / 6d,
								(2d * xCoords[lastOffCurve] + xCoords[toPoint]) / 3d, (2d * yCoords[lastOffCurve] + yCoords[toPoint]) / 3d,
								xCoords[toPoint], yCoords[toPoint]));
							break;
					}
				}
				point++;
			}
			lastEnd = endPts[contour];
			// Every contour ends with a close back to the point it started at.
			state.thq().tfa().xat(new ClosePathSegment(startX, startY));
		}

		// The blob holds the bytes from the glyph's start to where parsing stopped, which is after
		// the last y delta.
		uint glyphEnd = (uint)reader.itb();
		reader.ite((long)(iss() + glyphOffset));
		byte[] glyphData = reader.ite((int)(glyphEnd - (iss() + glyphOffset)));
		state.thq(new GlyphOutline.GlyphBlob(iso(), new GlyphIndex(index), glyphData));
	}

	/// <summary>
	/// Reads component records until one lacks MORE_COMPONENTS. Each valid component is parsed with
	/// ReadGlyf into a GlyphComponent with its transform. The composite's own blob carries no
	/// bytes.
	/// </summary>
	private void ReadCompositeGlyph(BinaryStateReader reader, int index, int recursion, CompositeGlyph composite)
	{
		ushort flags;
		do
		{
			flags = reader.itq();
			ushort glyphIndex = reader.itq();
			PointMetrics metrics = new PointMetrics();
			int argument1;
			int argument2;

			// Component arguments are either two 16-bit words or two byte-sized values.
			if ((flags & (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) != 0)
			{
				argument1 = reader.itm();
				argument2 = reader.itm();
			}
			else
			{
				argument1 = reader.ite();
				argument2 = reader.ite();
			}

			// The three scale forms are mutually exclusive here. Only the first flag found in this
			// order is read.
			if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
			{
				metrics.tgo(reader.itl());
				metrics.tgn(metrics.tgn());
			}
			else if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
			{
				metrics.tgo(reader.itl());
				metrics.tgn(reader.itl());
			}
			else if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
			{
				metrics.tgo(reader.itl());
				metrics.tgq(reader.itl());
				metrics.tgp(reader.itl());
				metrics.tgn(reader.itl());
			}

			metrics.tgr(Math.Max(Math.Abs(metrics.tgn()), Math.Abs(metrics.tgp())));
			metrics.tgu(Math.Max(Math.Abs(metrics.tgo()), Math.Abs(metrics.tgr())));
			if (Math.Abs(Math.Abs(metrics.tgn()) - Math.Abs(metrics.tgo())) <= 0d)
			{
				metrics.tgr(2d * metrics.tgs());
			}
			if (Math.Abs(Math.Abs(metrics.tgo()) - Math.Abs(metrics.tgr())) <= 0d)
			{
				metrics.tgu(2d * metrics.tgu());
			}
			if ((flags & (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES) != 0)
			{
				metrics.tgr(metrics.tgs() * argument1);
				metrics.tgu(metrics.tgu() * argument2);
			}

			// Save current stream position
			long streamPosition = reader.itb();

			// Nesting is capped at 50 levels. Components with out-of-range indices are dropped,
			// but their record bytes have already been consumed.
			if (recursion < 50 && IsGlyphIndexValid((int)glyphIndex))
			{
				// Parse sub glyph
				GlyphOutline component;
				ReadGlyf(reader, (int)glyphIndex, out component, recursion + 1);
				composite.acob().ajqa(new GlyphComponent(component, metrics));
			}

			// Restore stream position
			reader.ite(streamPosition);
		}
		while ((flags & (ushort)ComponentFlagsEnum.MORE_COMPONENTS) != 0);

		// Trailing instructions are read past only when the last component's flags ask for them.
		if ((flags & (ushort)ComponentFlagsEnum.WE_HAVE_INSTRUCTIONS) != 0)
		{
			byte[] glyphInst = new byte[(int)reader.itq()];
			for (int ndx = 0; ndx < glyphInst.Length; ndx++)
			{
				glyphInst[ndx] = reader.itp();
			}
		}

		composite.thq(new GlyphOutline.GlyphBlob(iso(), new GlyphIndex(index), null));
	}

	#endregion

	/// <summary>
	/// Glyphs carrying the tie blob never count as cached, because they have no key.
	/// </summary>
	internal bool HasCachedGlyph(GlyphOutline glyph)
	{
		if (ReferenceEquals(glyph.thp(), GlyphOutline.GlyphBlob.tie))
		{
			return false;
		}
		string key = GetGlyphKey(glyph);
		return m_glyphAdded.ContainsKey(key);
	}

	/// <summary>
	/// Call only for glyphs already encoded. A missing key makes the unboxing cast throw.
	/// </summary>
	public ushort GetCacheIndex(GlyphOutline glyph)
	{
		string key = GetGlyphKey(glyph);
		ushort cacheIndex = (ushort)m_glyphAdded[key];
		return cacheIndex;
	}

	#region Write

	/// <summary>
	/// A cache hit returns the stored bytes and appends nothing. A miss produces bytes in one of
	/// three ways, stores them, and records the key's index. A composite's components must already
	/// be encoded, because their indices are looked up in m_glyphAdded.
	/// </summary>
	public void EncodeGlyph(GlyphOutline glyph, out byte[] glyphData)
	{
		string key = GetGlyphKey(glyph);
		if (key != null && m_glyphAdded.ContainsKey(key))
		{
			ushort cacheIndex = (ushort)m_glyphAdded[key];
			glyphData = (byte[])m_glyphs[(int)cacheIndex];
			return;
		}

		ArrayList contours = new ArrayList();
		ContourList contour = null;
		int lastX = 0;
		int lastY = 0;
		m_originalGlyphs.Add(glyph);

		// A simple glyph with a real source blob is copied as is, when iso().ter() is set.
		if (!(glyph is CompositeGlyph) && iso().ter() != null && !ReferenceEquals(glyph.thp(), GlyphOutline.GlyphBlob.tie))
		{
			glyphData = glyph.thp().tih();
		}
		else if (!(glyph is CompositeGlyph))
		{
			// Each close segment ends the current contour. The next drawing segment starts a new
			// one.
			foreach (Element2 segment in glyph.thq().tfa())
			{
				if (segment is ClosePathSegment)
				{
					contour = null;
					continue;
				}

				if (contour == null)
				{
					contour = new ContourList();
					contours.Add(contour);
				}

				Block moveTo = segment as Block;
				if (moveTo != null)
				{
					AppendPoint(contour, (int)moveTo.qjx(), (int)moveTo.qjz(), (byte)OutlineFlagsEnum.OnCurve, ref lastX, ref lastY);
					continue;
				}

				LineSegment2 line = segment as LineSegment2;
				if (line != null)
				{
					AppendPoint(contour, (int)line.aowt(), (int)line.aowv(), (byte)OutlineFlagsEnum.OnCurve, ref lastX, ref lastY);
					continue;
				}

				BoxMetrics curve = segment as BoxMetrics;
				if (curve != null)
				{
					int startX = lastX;
					int startY = lastY;
					// A cubic segment becomes two off-curve points and its on-curve end. Each
					// control is weighted three to one against its neighbour and divided by 4, and
					// the result is truncated to int.
					AppendPoint(contour, (int)((curve.tfi() * 3d + startX) / 4d), (int)((curve.tfk() * 3d + startY) / 4d), 0, ref lastX, ref lastY);
					AppendPoint(contour, (int)((curve.tfm() * 3d + curve.tfo()) / 4d), (int)((curve.tfj() * 3d + curve.tfp()) / 4d), 0, ref lastX, ref lastY);
					AppendPoint(contour, (int)curve.tfo(), (int)curve.tfp(), (byte)OutlineFlagsEnum.OnCurve, ref lastX, ref lastY);
				}
			}

			using (MemoryStream ms = new MemoryStream())
			{
				BinaryStateWriter writer = new BinaryStateWriter(ms);
				// A glyph with no contours encodes as zero bytes.
				if (contours.Count > 0)
				{
					writer.ljr((short)contours.Count);
					writer.ljr((short)glyph.thz().lkr);
					writer.ljr((short)glyph.thz().lks);
					writer.ljr((short)glyph.thz().lkt);
					writer.ljr((short)glyph.thz().lku);

					// End points of the contours
					int pointTotal = 0;
					foreach (ContourList item in contours)
					{
						pointTotal += item.PointCount;
						writer.ljr((ushort)(pointTotal - 1));
					}

					// No instructions
					writer.ljr((ushort)0);

					// Every point gets its own flag byte and two 16-bit deltas. No repeat counts
					// or short vectors are written.
					foreach (ContourList item in contours)
					{
						for (int ndx = 0; ndx < item.PointCount; ndx++)
						{
							GlyphPoint point = item[ndx];
							writer.ljr(point.Flags);
						}
					}

					foreach (ContourList item in contours)
					{
						for (int ndx = 0; ndx < item.PointCount; ndx++)
						{
							GlyphPoint point = item[ndx];
							writer.ljr((short)point.DeltaX);
						}
					}

					foreach (ContourList item in contours)
					{
						for (int ndx = 0; ndx < item.PointCount; ndx++)
						{
							GlyphPoint point = item[ndx];
							writer.ljr((short)point.DeltaY);
						}
					}
				}
				glyphData = ms.ToArray();
			}
		}
		else
		{
			CompositeGlyph composite = (CompositeGlyph)glyph;
			using (MemoryStream ms = new MemoryStream())
			{
				BinaryStateWriter writer = new BinaryStateWriter(ms);
				// A contour count of -1 marks the record as composite.
				writer.ljr((short)(-1));
				writer.ljr((short)glyph.thz().lkr);
				writer.ljr((short)glyph.thz().lks);
				writer.ljr((short)glyph.thz().lkt);
				writer.ljr((short)glyph.thz().lku);

				for (int ndx = 0; ndx < composite.acob().Count; ndx++)
				{
					GlyphComponent component = composite.acob().ajqa(ndx);
					ushort flags = 0;
					// Every component is written with word arguments, x/y offsets and a two-by-two
					// transform. Only the last one omits MORE_COMPONENTS.
					flags |= (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS;
					flags |= (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO;
					flags |= (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES;
					if (ndx < composite.acob().Count - 1)
					{
						flags |= (ushort)ComponentFlagsEnum.MORE_COMPONENTS;
					}
					writer.ljr(flags);

					string componentKey = GetGlyphKey(composite.acob().ajqa(ndx).ivk());
					ushort componentIndex = (ushort)m_glyphAdded[componentKey];
					writer.ljr(componentIndex);

					int offsetX = (int)component.ivl().tgs();
					int offsetY = (int)component.ivl().tgu();
					writer.ljr((short)offsetX);
					writer.ljr((short)offsetY);
					writer.ljp(component.ivl().tgn());
					writer.ljp(component.ivl().tgp());
					writer.ljp(component.ivl().tgo());
					writer.ljp(component.ivl().tgr());
				}
				glyphData = ms.ToArray();
			}
		}

		// The new bytes take the next index, and that index becomes the key's cache value. Null
		// keys are stored but never cached, so such glyphs are appended again on each call.
		m_glyphs.Add(glyphData);
		if (key != null)
		{
			m_glyphAdded[key] = (ushort)(m_glyphs.Count - 1);
		}
	}

	/// <summary>
	/// Combines the hash of the blob's source with its glyph id, so the same glyph from two sources
	/// gets two keys. The tie blob gives null.
	/// </summary>
	private static string GetGlyphKey(GlyphOutline glyph)
	{
		if (ReferenceEquals(glyph.thp(), GlyphOutline.GlyphBlob.tie))
		{
			return null;
		}
		int sourceHash = glyph.thp().tif().GetHashCode();
		int glyphId = ((GlyphIndex)glyph.thp().tig()).acnu();
		return string.Format(PdfNamedAction.b("", 3), sourceHash, glyphId);
	}

	/// <summary>
	/// Deltas are relative to the previous appended point, even across contours. With lastX 100 and
	/// x 130, DeltaX is 30.
	/// </summary>
	private void AppendPoint(ContourList contour, int x, int y, byte flags, ref int lastX, ref int lastY)
	{
		GlyphPoint point = default(GlyphPoint);
		point.Flags |= flags;
		point.DeltaX = x - lastX;
		point.DeltaY = y - lastY;
		contour.AddPoint(point);
		lastX = x;
		lastY = y;
	}

	#endregion

	/// <summary>
	/// When isq() is true, the cached glyph bytes are written back to back in m_glyphs order.
	/// Otherwise the base class exports the table unchanged.
	/// </summary>
	internal override void ExportTable(out byte[] _source, out uint streamOffset, out uint checksum)
	{
		if (isq())
		{
			MemoryStream ms = new MemoryStream();

			try
			{
				BinaryStateWriter writer = new BinaryStateWriter(ms, true);

				foreach (byte[] src in m_glyphs)
				{
					writer.ljp(src);
				}

				isr(writer, ms, out _source, out streamOffset, out checksum);
			}
			finally
			{
				ms.Dispose();
			}
		}
		else
		{
			base.isr(out _source, out streamOffset, out checksum);
		}
	}

	#region Contours

	private struct ContourHandle
	{
		private ContourList m_contour;

		public ContourHandle(ContourList contour)
		{
			m_contour = contour;
		}
	}

	/// <summary>
	/// Represent a glyf path used for write a subset of the source glyf.
	/// </summary>
	private class ContourList : CollectionBase
	{
		#region Api
		public void AddPoint(GlyphPoint point)
		{
			m_points.Add(point);
		}

		public int PointCount
		{
			get { return m_points.Count; }
		}

		public GlyphPoint this[int index]
		{
			get { return m_points[index]; }
		}
		#endregion

		private List<GlyphPoint> m_points = new List<GlyphPoint>();
	}

	/// <summary>
	/// Flags and coordinates relative to the previous point, as written to the table.
	/// </summary>
	private struct GlyphPoint
	{
		public byte Flags;
		public int DeltaX;
		public int DeltaY;
	}

	#endregion

	#region OutlineFlags
	/// <summary>
	/// Per-point flag bits of a simple glyph. When the matching short-vector bit is clear, a
	/// positive bit means the delta is 0.
	/// </summary>
	[Flags]
	private enum OutlineFlagsEnum : byte
	{
		OnCurve = 0x1,
		XShortVector = 2,
		YShortVector = 4,
		Repeat = 8,
		PositiveXShortVector = 0x10,
		PositiveYShortVector = 0x20
	}
	#endregion

	#region ComponentFlags
	/// <summary>
	/// ROUND_XY_TO_GRID, USE_MY_METRICS and OVERLAP_COMPOUND are never tested in this class.
	/// </summary>
	[Flags]
	private enum ComponentFlagsEnum : ushort
	{
		ARG_1_AND_2_ARE_WORDS = 1, /* If set, the arguments are words; otherwise, */ 
								  /* they are bytes. */ 
		ARGS_ARE_XY_VALUES = 2, /* If set, the arguments are xy values; otherwise, */ 
								/* they are points. */ 
		ROUND_XY_TO_GRID = 4, /* For the xy values if the preceding is true. */ 
		WE_HAVE_A_SCALE = 8, /* Sthis indicates that there is a simple scale for the component. */ 
							/* Otherwise, scale = 1.0. */ 
		MORE_COMPONENTS = 32, /* Indicates that at least one more glyph follows this one. */ 
		WE_HAVE_AN_X_AND_Y_SCALE = 64, /* The x direction will use a different scale from the y direction. */ 
		WE_HAVE_A_TWO_BY_TWO = 128, /* There is a 2 by 2 transformation that will be used to scale the */ 
									/* component. */ 
		WE_HAVE_INSTRUCTIONS = 256, /* Following the last component are instructions for the composite */ 
									/* character. */ 
		USE_MY_METRICS = 512, /* If set, this forces the aw and lsb (and rsb) for the composite to be */ 
							  /* equal to those from this original glyph. */ 
							  /* This works for hinted and unhinted characters. */ 
		OVERLAP_COMPOUND = 1024 /* Used by Apple in GX fonts. */ 
	}
	#endregion
}
