/*
 * Reads TrueType glyph outlines from the table bytes and writes glyph records back out for a
 * rebuilt table. GetGlyph parses a glyph's header and metrics, then either decodes simple contours
 * into line and cubic curve segments or follows composite components recursively. WriteGlyphData
 * goes the other way: it reuses stored raw bytes, re-encodes components, or turns segments back
 * into delta-coded points. It caches each result in glyphDataList under a key, and GetTableData
 * concatenates that list in write order.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

internal class GlyfTable : FontTable
{
	public const string TableTag = "glyf";

	/// <summary>
	/// Encoded glyph byte arrays in the order they were produced; a glyph's position here is the
	/// index that glyphIndexMap stores for it.
	/// </summary>
	private ArrayList glyphDataList = new ArrayList();

	private ArrayList writtenGlyphs = new ArrayList();

	/// <summary>
	/// Maps the key from GetGlyphKey ("hash,index") to the boxed ushort position of the glyph's
	/// bytes in glyphDataList.
	/// </summary>
	private Hashtable glyphIndexMap = new Hashtable();

	public const string GlyfTagAlias = "glyf";

	public GlyfTable(PdfContext context)
		: base(context)
	{
	}

	public GlyfTable(FontProgram font, uint checkSum, uint offset, uint length)
		: base(font, checkSum, offset, length)
	{
	}

	public virtual bool IsGlyphIndexInRange(int glyphIndex)
	{
		// Valid indexes run from 0 up to, but not including, the count returned by amay().
		return glyphIndex >= 0 && glyphIndex < idk().aseh().amay();
	}

	public virtual Glyph2 GetGlyph(int glyphIndex)
	{
		return LoadGlyph(glyphIndex);
	}

	/// <summary>
	/// Collects the component glyph ids of a composite glyph without parsing their outlines or
	/// recursing into them. Empty glyphs and simple glyphs (contour count zero or more) add
	/// nothing.
	/// </summary>
	public void ReadCompositeComponents(int glyphIndex, ComponentList components)
	{
		using (DataReader reader = new DataReader(idl().tmz().aeax()))
		{
			uint start = idk().asei().__nbdd2d3af3a5a1213497d4f1f().aclz(glyphIndex);
			uint end = idk().asei().__nbdd2d3af3a5a1213497d4f1f().aclz(glyphIndex + 1);
			if (end == start)
			{
				return;
			}
			reader.ieb((long)(ido() + start));
			short contourCount = reader.iek();
			if (contourCount >= 0)
			{
				return;
			}
			// Skips the four 16-bit bounding-box values that follow the contour count.
			reader.ieb(reader.idy() + 8L);
			while (true)
			{
				ComponentFlagsEnum flags = (ComponentFlagsEnum)reader.ien();
				GlyphId componentId = new GlyphId(reader.ien());
				// A component id that is already in the list is not added again.
				if (!components.agjz(componentId))
				{
					components.Add(componentId);
				}
				if ((flags & ComponentFlagsEnum.MORE_COMPONENTS) == 0)
				{
					break;
				}
				// Each step skips the two arguments plus any transform that follows. For example,
				// word arguments with a single scale give 4 + 2 = 6 bytes, and byte arguments with
				// a two-by-two matrix give 2 + 8 = 10.
				int skip = (flags & ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) == 0 ? 2 : 4;
				if ((flags & ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
				{
					skip += 2;
				}
				else if ((flags & ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
				{
					skip += 4;
				}
				if ((flags & ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
				{
					skip += 8;
				}
				reader.ieb(reader.idy() + skip);
			}
		}
	}

	/// <summary>
	/// Any EndOfStreamException from a truncated glyph is reported. The caller then gets an empty
	/// glyph marked ParsedWithErrors instead of the exception.
	/// </summary>
	private Glyph2 LoadGlyph(int glyphIndex)
	{
		Glyph2 glyph;
		using (DataReader reader = new DataReader(idl().tmz().aeax()))
		{
			try
			{
				ReadGlyph(reader, glyphIndex, out glyph, 0);
				glyph.tqc((int)idk().asef().amck());
			}
			catch (EndOfStreamException ex)
			{
				ErrorReporter.kzd(string.Format("Parsing glyph {0} exception: {1}", glyphIndex, ex.ToString()));
				glyph = new Glyph2();
				glyph.tqc((int)idk().asef().amck());
				glyph.tqc(LanvoDex.General.Paper.Font.Common.GliphStateEnum.ParsedWithErrors);
			}
		}
		return glyph;
	}

	/// <summary>
	/// Fills glyph with metrics, bounding box and outline for glyphIndex. The glyph's byte range
	/// runs from the offset for glyphIndex to the offset for glyphIndex + 1, so equal offsets mean
	/// an empty glyph. depth counts composite nesting levels, starting at 0.
	/// </summary>
	private void ReadGlyph(DataReader reader, int glyphIndex, out Glyph2 glyph, int depth)
	{
		uint start = idk().asei().__nbdd2d3af3a5a1213497d4f1f().aclz(glyphIndex);
		uint end = idk().asei().__nbdd2d3af3a5a1213497d4f1f().aclz(glyphIndex + 1);
		double sideBearing = 0d;
		double offset = 0d;
		double advance = 0d;
		double bottom = 0d;
		BoundingBox box = new BoundingBox();
		// Chooses the advance and side bearing. With exactly one metric entry, entry 0 and the
		// first extra side bearing are used. An index past the last entry takes its advance from
		// asel() and its side bearing from the extra array; with 3 entries, glyph 5 reads
		// ajyw()[2]. Any other index reads its own entry.
		if (idk().asem().ajyv().ajzf() == 1)
		{
			advance = idk().asem().ajyv().ajzf(0).ajzb;
			sideBearing = idk().asem().ajyw()[0];
		}
		else if (glyphIndex > idk().asem().ajyv().ajzf() - 1)
		{
			advance = idk().asel().agiy();
			sideBearing = idk().asem().ajyw()[glyphIndex - idk().asem().ajyv().ajzf()];
		}
		else
		{
			advance = idk().asem().ajyv().ajzf(glyphIndex).ajzb;
			sideBearing = idk().asem().ajyv().ajzf(glyphIndex).ajzd;
		}
		if (end == start)
		{
			glyph = new Glyph2();
			glyph.tqc(new Glyph2.GlyphRecord(idl(), new GlyphId(glyphIndex), new byte[0]));
		}
		else
		{
			reader.ieb((long)(ido() + start));
			short contourCount = reader.iek();
			short xMin = reader.iei();
			short yMin = reader.iei();
			short xMax = reader.iei();
			short yMax = reader.iei();
			box = new BoundingBox();
			box.Left = xMin;
			box.Right = xMax;
			box.Bottom = yMin;
			box.Top = yMax;
			bottom = yMin;
			// A negative contour count marks a composite glyph. Its parts are read into a
			// SimpleGlyph, and depth is passed on so that nesting can be capped.
			if (contourCount <= -1)
			{
				SimpleGlyph composite = new SimpleGlyph();
				glyph = composite;
				ReadCompositeGlyph(reader, glyphIndex, depth, composite);
			}
			else
			{
				glyph = new Glyph2();
				ReadSimpleGlyph(reader, glyphIndex, glyph, start, contourCount);
			}
		}
		glyph.tqe(sideBearing);
		glyph.tqh(offset);
		glyph.tqc(advance);
		glyph.tqi(bottom);
		glyph.tqc(box);
	}

	/// <summary>
	/// Decodes a simple glyph starting just after its bounding box. It reads the contour end
	/// indexes, instructions, flags and delta-coded coordinates, and then adds segments to the
	/// outline. glyphOffset is used afterwards to copy the glyph's raw bytes.
	/// </summary>
	private void ReadSimpleGlyph(DataReader reader, int glyphIndex, Glyph2 glyph, uint glyphOffset, short contourCount)
	{
		if (contourCount == 0)
		{
			return;
		}
		ushort[] endPoints = new ushort[contourCount];
		for (int k = 0; k < contourCount; k++)
		{
			endPoints[k] = reader.ien();
		}
		ushort instructionLength = reader.ien();
		byte[] instructions = new byte[instructionLength];
		for (int k = 0; k < instructionLength; k++)
		{
			instructions[k] = reader.iem();
		}
		// The point count is the largest contour end index plus one; end indexes 3 and 9 give 10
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
		for (int k = 0; k < pointCount; k++)
		{
			byte flag = reader.iem();
			flags[k] = flag;
			// A Repeat flag is followed by a count byte, and the same flag is copied to that many
			// following points. The copying stops at the last point so that it cannot write past
			// the array.
			if ((flag & (byte)OutlineFlagsEnum.Repeat) != 0)
			{
				int repeatCount = reader.iem();
				for (int n = 0; n < repeatCount && k + 1 < pointCount; n++)
				{
					k++;
					flags[k] = flag;
				}
			}
		}
		short[] xDeltas = new short[pointCount];
		double[] xs = new double[pointCount];
		for (int k = 0; k < pointCount; k++)
		{
			OutlineFlagsEnum pointFlags = (OutlineFlagsEnum)flags[k];
			// With the short bit clear, the Positive bit means the delta is zero (same as before),
			// and otherwise a signed 16-bit delta follows. With the short bit set, one unsigned
			// byte follows and the Positive bit gives its sign. Each absolute coordinate is the
			// running sum of the deltas.
			if ((pointFlags & OutlineFlagsEnum.XShortVector) == 0)
			{
				xDeltas[k] = (pointFlags & OutlineFlagsEnum.PositiveXShortVector) == 0 ? reader.iek() : (short)0;
			}
			else
			{
				xDeltas[k] = (pointFlags & OutlineFlagsEnum.PositiveXShortVector) == 0 ? (short)(-reader.iem()) : reader.iem();
			}
			xs[k] = k != 0 ? xDeltas[k] + xs[k - 1] : xDeltas[k];
		}
		short[] yDeltas = new short[pointCount];
		double[] ys = new double[pointCount];
		for (int k = 0; k < pointCount; k++)
		{
			OutlineFlagsEnum pointFlags = (OutlineFlagsEnum)flags[k];
			if ((pointFlags & OutlineFlagsEnum.YShortVector) == 0)
			{
				yDeltas[k] = (pointFlags & OutlineFlagsEnum.PositiveYShortVector) == 0 ? reader.iek() : (short)0;
			}
			else
			{
				yDeltas[k] = (pointFlags & OutlineFlagsEnum.PositiveYShortVector) == 0 ? (short)(-reader.iem()) : reader.iem();
			}
			ys[k] = k != 0 ? yDeltas[k] + ys[k - 1] : yDeltas[k];
		}
		// Only the on-curve bit is kept, because contour walking tests nothing else.
		for (int k = 0; k < pointCount; k++)
		{
			flags[k] &= (byte)OutlineFlagsEnum.OnCurve;
		}
		int lastEnd = -1;
		for (int contour = 0; contour < endPoints.Length; contour++)
		{
			int contourEnd = endPoints[contour];
			double startX = 0d;
			double startY = 0d;
			bool started = false;
			int point = lastEnd + 1;
			while (point <= contourEnd)
			{
				// Each contour opens with a move to its first point. If that point is off-curve
				// and the last point is on-curve, the move goes to the last point and point is
				// stepped back. After the increment, the first point is then walked again as an
				// ordinary off-curve point.
				if (point == lastEnd + 1 && !started)
				{
					int first = point;
					if ((flags[point] & (byte)OutlineFlagsEnum.OnCurve) == 0 && (flags[contourEnd] & (byte)OutlineFlagsEnum.OnCurve) != 0)
					{
						first = contourEnd;
						point--;
					}
					startX = xs[first];
					startY = ys[first];
					glyph.tqc().tnk().xwb(new LineSegment(startX, startY));
					started = true;
					point++;
					continue;
				}
				if ((flags[point] & (byte)OutlineFlagsEnum.OnCurve) != 0)
				{
					glyph.tqc().tnk().xwb(new ImageNode(xs[point], ys[point]));
					point++;
					continue;
				}
				// A run of off-curve points lies between from, the previous point (or the contour
				// end when the run opens the contour), and to, the next on-curve point (or the
				// contour's first point when the run reaches the end). Since point starts
				// off-curve here, offCurveCount is at least 1.
				int previous = point - 1;
				int from = previous == lastEnd ? contourEnd : previous;
				int to;
				int offCurveCount = 0;
				while (true)
				{
					if (point == contourEnd + 1)
					{
						to = lastEnd + 1;
						break;
					}
					if ((flags[point] & (byte)OutlineFlagsEnum.OnCurve) != 0)
					{
						to = point;
						break;
					}
					point++;
					offCurveCount++;
				}
				switch (offCurveCount)
				{
				case 0:
					glyph.tqc().tnk().xwb(new ImageNode(xs[to], ys[to]));
					break;
				// One off-curve point q is converted from a quadratic to a cubic with controls
				// (from + 2q)/3 and (2q + to)/3. For example, from x=0, q x=30 and to x=60 give
				// controls at x=20 and x=40.
				case 1:
					glyph.tqc().tnk().xwb(new CurveSegment((xs[from] + 2d * xs[previous + 1]) / 3d, (ys[from] + 2d * ys[previous + 1]) / 3d, (2d * xs[previous + 1] + xs[to]) / 3d, (2d * ys[previous + 1] + ys[to]) / 3d, xs[to], ys[to]));
					break;
				case 2:
					glyph.tqc().tnk().xwb(new CurveSegment((-xs[from] + 4d * xs[previous + 1]) / 3d, (-ys[from] + 4d * ys[previous + 1]) / 3d, (4d * xs[previous + 2] - xs[to]) / 3d, (4d * ys[previous + 2] - ys[to]) / 3d, xs[to], ys[to]));
					break;
				// Consecutive off-curve points have an implied on-curve midpoint between them, so
				// each off-curve point becomes its own cubic. With neighbouring off-curve points a
				// and b around q, the controls (a + 5q)/6 and (5q + b)/6 come from applying (m +
				// 2q)/3 with m at the midpoints.
				case 3:
					glyph.tqc().tnk().xwb(new CurveSegment((xs[from] + 2d * xs[previous + 1]) / 3d, (ys[from] + 2d * ys[previous + 1]) / 3d, (5d * xs[previous + 1] + xs[previous + 2]) / 6d, (5d * ys[previous + 1] + ys[previous + 2]) / 6d, (xs[previous + 1] + xs[previous + 2]) / 2d, (ys[previous + 1] + ys[previous + 2]) / 2d));
					glyph.tqc().tnk().xwb(new CurveSegment((xs[previous + 1] + 5d * xs[previous + 2]) / 6d, (ys[previous + 1] + 5d * ys[previous + 2]) / 6d, (5d * xs[previous + 2] + xs[previous + 3]) / 6d, (5d * ys[previous + 2] + ys[previous + 3]) / 6d, (xs[previous + 3] + xs[previous + 2]) / 2d, (ys[previous + 3] + ys[previous + 2]) / 2d));
					glyph.tqc().tnk().xwb(new CurveSegment((xs[previous + 2] + 5d * xs[previous + 3]) / 6d, (ys[previous + 2] + 5d * ys[previous + 3]) / 6d, (2d * xs[previous + 3] + xs[to]) / 3d, (2d * ys[previous + 3] + ys[to]) / 3d, xs[to], ys[to]));
					break;
				default:
				{
					int lastOffCurve = previous + offCurveCount;
					glyph.tqc().tnk().xwb(new CurveSegment((xs[from] + 2d * xs[previous + 1]) / 3d, (ys[from] + 2d * ys[previous + 1]) / 3d, (5d * xs[previous + 1] + xs[previous + 2]) / 6d, (5d * ys[previous + 1] + ys[previous + 2]) / 6d, (xs[previous + 1] + xs[previous + 2]) / 2d, (ys[previous + 1] + ys[previous + 2]) / 2d));
					for (int k = previous + 2; k <= lastOffCurve - 1; k++)
					{
						glyph.tqc().tnk().xwb(new CurveSegment((xs[k - 1] + 5d * xs[k]) / 6d, (ys[k - 1] + 5d * ys[k]) / 6d, (5d * xs[k] + xs[k + 1]) / 6d, (5d * ys[k] + ys[k + 1]) / 6d, (xs[k] + xs[k + 1]) / 2d, (ys[k] + ys[k + 1]) / 2d));
					}
					glyph.tqc().tnk().xwb(new CurveSegment((xs[lastOffCurve - 1] + 5d * xs[lastOffCurve]) / 6d, (ys[lastOffCurve - 1] + 5d * ys[lastOffCurve]) / 6d, (2d * xs[lastOffCurve] + xs[to]) / 3d, (2d * ys[lastOffCurve] + ys[to]) / 3d, xs[to], ys[to]));
					break;
				}
				}
				// Steps past the on-curve point that ended the run, because it was already emitted
				// as the curve's end point.
				point++;
			}
			lastEnd = contourEnd;
			glyph.tqc().tnk().xwb(new ClosePathSegment(startX, startY));
		}
		// The raw glyph bytes run from the glyph's start to where coordinate reading stopped, and
		// they are stored so that WriteGlyphData can reuse them unchanged.
		uint end = (uint)reader.idy();
		reader.ieb((long)(ido() + glyphOffset));
		byte[] data = reader.iee((int)(end - (ido() + glyphOffset)));
		glyph.tqc(new Glyph2.GlyphRecord(idl(), new GlyphId(glyphIndex), data));
	}

	internal bool ContainsGlyphKey(Glyph2 glyph)
	{
		if (ReferenceEquals(glyph.tqb(), Glyph2.GlyphRecord.tqq))
		{
			return false;
		}
		string key = GetGlyphKey(glyph);
		return glyphIndexMap.ContainsKey(key);
	}

	/// <summary>
	/// The key must already be present, for example as checked by ContainsGlyphKey; otherwise
	/// unboxing the missing entry to ushort throws.
	/// </summary>
	public ushort GetGlyphIndex(Glyph2 glyph)
	{
		string key = GetGlyphKey(glyph);
		ushort result = (ushort)glyphIndexMap[key];
		return result;
	}

	/// <summary>
	/// Reads each component record: its flags, glyph index, two arguments (signed bytes or 16-bit
	/// words) and an optional scale, x and y scale, or 2x2 matrix, read with iee().
	/// </summary>
	private void ReadCompositeGlyph(DataReader reader, int glyphIndex, int depth, SimpleGlyph glyph)
	{
		ComponentFlagsEnum flags;
		do
		{
			flags = (ComponentFlagsEnum)reader.ien();
			ushort componentIndex = reader.ien();
			GlyphPointBox transform = new GlyphPointBox();
			int argument1;
			int argument2;
			if ((flags & ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS) == 0)
			{
				argument1 = reader.iej();
				argument2 = reader.iej();
			}
			else
			{
				argument1 = reader.iek();
				argument2 = reader.iek();
			}
			if ((flags & ComponentFlagsEnum.WE_HAVE_A_SCALE) != 0)
			{
				transform.tpb(reader.iee());
				transform.tpg(transform.tpa());
			}
			else if ((flags & ComponentFlagsEnum.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
			{
				transform.tpb(reader.iee());
				transform.tpg(reader.iee());
			}
			else if ((flags & ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO) != 0)
			{
				transform.tpb(reader.iee());
				transform.tpa(reader.iee());
				transform.tpe(reader.iee());
				transform.tpg(reader.iee());
			}
			transform.tpd(Math.Max(Math.Abs(transform.tpa()), Math.Abs(transform.tpc())));
			transform.tpc(Math.Max(Math.Abs(transform.tpd()), Math.Abs(transform.tpf())));
			if (Math.Abs(Math.Abs(transform.tpa()) - Math.Abs(transform.tpd())) <= 0d)
			{
				transform.tpd(2d * transform.tpb());
			}
			if (Math.Abs(Math.Abs(transform.tpd()) - Math.Abs(transform.tpf())) <= 0d)
			{
				transform.tpc(2d * transform.tpe());
			}
			if ((flags & ComponentFlagsEnum.ARGS_ARE_XY_VALUES) != 0)
			{
				transform.tpd(transform.tpb() * argument1);
				transform.tpc(transform.tpe() * argument2);
			}
			// The recursive read moves the reader to the component's own data, so the position is
			// saved and restored before the next record. Recursion stops at depth 50 and skips
			// component indexes that are out of range.
			long position = reader.idy();
			if (depth < 50 && IsGlyphIndexInRange(componentIndex))
			{
				Glyph2 component;
				ReadGlyph(reader, componentIndex, out component, depth + 1);
				glyph.aecj().amfk(new ComponentReference(component, transform));
			}
			reader.ieb(position);
		}
		while ((flags & ComponentFlagsEnum.MORE_COMPONENTS) != 0);
		// Any instructions after the last component are read only to consume them. The record is
		// given null data, so writing the glyph re-encodes it from its components.
		if ((flags & ComponentFlagsEnum.WE_HAVE_INSTRUCTIONS) != 0)
		{
			byte[] instructions = new byte[reader.iek()];
			for (int k = 0; k < instructions.Length; k++)
			{
				instructions[k] = reader.iem();
			}
		}
		glyph.tqc(new Glyph2.GlyphRecord(idl(), new GlyphId(glyphIndex), null));
	}

	/// <summary>
	/// Returns bytes for one glyph and appends them to the table. A glyph whose key was already
	/// written gets its cached bytes back and nothing new is appended.
	/// </summary>
	public void WriteGlyphData(Glyph2 glyph, out byte[] data)
	{
		string key = GetGlyphKey(glyph);
		if (key != null && glyphIndexMap.ContainsKey(key))
		{
			ushort index = (ushort)glyphIndexMap[key];
			data = (byte[])glyphDataList[index];
			return;
		}
		ArrayList contours = new ArrayList();
		Contour contour = null;
		int lastX = 0;
		int lastY = 0;
		writtenGlyphs.Add(glyph);
		// A glyph that is not a SimpleGlyph and has a real record reuses the raw bytes captured
		// when it was read, as long as tnb() is set.
		if (!(glyph is SimpleGlyph) && idl().tnb() != null && !ReferenceEquals(glyph.tqb(), Glyph2.GlyphRecord.tqq))
		{
			using (MemoryStream stream = new MemoryStream())
			{
				FontWriter writer = new FontWriter(stream);
				data = glyph.tqb().tqt();
				writer.kye(data);
			}
		}
		else if (glyph is SimpleGlyph)
		{
			SimpleGlyph composite = (SimpleGlyph)glyph;
			using (MemoryStream stream = new MemoryStream())
			{
				FontWriter writer = new FontWriter(stream);
				// Writes a composite header: a contour count of -1 and the bounding box. Each
				// component uses word arguments, xy offsets and a 2x2 matrix. MORE_COMPONENTS is
				// set on every component except the last.
				writer.kye((short)(-1));
				writer.kye((short)glyph.tql().Left);
				writer.kye((short)glyph.tql().Bottom);
				writer.kye((short)glyph.tql().Right);
				writer.kye((short)glyph.tql().Top);
				for (int k = 0; k < composite.aecj().Count; k++)
				{
					ComponentReference component = composite.aecj().amfk(k);
					ComponentFlagsEnum componentFlags = 0;
					componentFlags |= ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS;
					componentFlags |= ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO;
					componentFlags |= ComponentFlagsEnum.ARGS_ARE_XY_VALUES;
					if (k < composite.aecj().Count - 1)
					{
						componentFlags |= ComponentFlagsEnum.MORE_COMPONENTS;
					}
					writer.kyc((ushort)componentFlags);
					string componentKey = GetGlyphKey(component.igh());
					// Component indexes come from glyphIndexMap, so every component must already
					// have been written by an earlier call.
					ushort componentIndex = (ushort)glyphIndexMap[componentKey];
					writer.kyc(componentIndex);
					int offsetX = (int)component.igi().tpb();
					int offsetY = (int)component.igi().tpe();
					writer.kye((short)offsetX);
					writer.kye((short)offsetY);
					writer.kye(component.igi().tpa());
					writer.kye(component.igi().tpc());
					writer.kye(component.igi().tpd());
					writer.kye(component.igi().tpf());
				}
				data = stream.ToArray();
			}
		}
		else
		{
			// Rebuilds contour points from the outline. Lines and nodes become on-curve points. A
			// close segment ends the current contour. Each cubic becomes two off-curve points,
			// each placed three quarters toward a curve coordinate and one quarter toward its
			// neighbouring end, followed by the cubic's end point as an on-curve point.
			foreach (Element2 element in glyph.tqc().tnk())
			{
				if (element is ClosePathSegment)
				{
					contour = null;
					continue;
				}
				if (contour == null)
				{
					contour = new Contour();
					contours.Add(contour);
				}
				LineSegment line = element as LineSegment;
				if (line != null)
				{
					AppendPoint(contour, (int)line.qmc(), (int)line.qme(), 1, ref lastX, ref lastY);
					continue;
				}
				ImageNode node = element as ImageNode;
				if (node != null)
				{
					AppendPoint(contour, (int)node.asfd(), (int)node.asff(), 1, ref lastX, ref lastY);
					continue;
				}
				CurveSegment curve = element as CurveSegment;
				if (curve != null)
				{
					int startX = lastX;
					int startY = lastY;
					AppendPoint(contour, (int)((curve.tns() * 3d + startX) / 4d), (int)((curve.tnu() * 3d + startY) / 4d), 0, ref lastX, ref lastY);
					AppendPoint(contour, (int)((curve.tnw() * 3d + curve.tnz()) / 4d), (int)((curve.tnt() * 3d + curve.toa()) / 4d), 0, ref lastX, ref lastY);
					AppendPoint(contour, (int)curve.tnz(), (int)curve.toa(), 1, ref lastX, ref lastY);
				}
			}
			using (MemoryStream stream = new MemoryStream())
			{
				FontWriter writer = new FontWriter(stream);
				if (contours.Count > 0)
				{
					writer.kye((short)contours.Count);
					writer.kye((short)glyph.tql().Left);
					writer.kye((short)glyph.tql().Bottom);
					writer.kye((short)glyph.tql().Right);
					writer.kye((short)glyph.tql().Top);
					// Contour end indexes are cumulative point counts minus one; contours of 4 and
					// 3 points give 3 and 6.
					int pointTotal = 0;
					foreach (Contour item in contours)
					{
						pointTotal += item.PointCount();
						writer.kyc((ushort)(pointTotal - 1));
					}
					// No instructions are written. Flags get one byte per point without repeat
					// compression, and because the short bits stay clear, every delta is written
					// as a 16-bit value. A glyph with no contours produces zero bytes.
					writer.kyc((ushort)0);
					foreach (Contour item in contours)
					{
						for (int k = 0; k < item.PointCount(); k++)
						{
							writer.kye(item.GetPoint(k).Flags);
						}
					}
					foreach (Contour item in contours)
					{
						for (int k = 0; k < item.PointCount(); k++)
						{
							writer.kye((short)item.GetPoint(k).DeltaX);
						}
					}
					foreach (Contour item in contours)
					{
						for (int k = 0; k < item.PointCount(); k++)
						{
							writer.kye((short)item.GetPoint(k).DeltaY);
						}
					}
				}
				data = stream.ToArray();
			}
		}
		// The glyph's index in the map is its position in the list. Glyphs without a key are
		// appended on every call and never reused.
		glyphDataList.Add(data);
		if (key != null)
		{
			glyphIndexMap[key] = (ushort)(glyphDataList.Count - 1);
		}
	}

	/// <summary>
	/// The key pairs the hash of the record's tqr() with its glyph index. Glyphs that hold the
	/// shared tqq record have no key.
	/// </summary>
	private static string GetGlyphKey(Glyph2 glyph)
	{
		if (ReferenceEquals(glyph.tqb(), Glyph2.GlyphRecord.tqq))
		{
			return null;
		}
		int hashCode = glyph.tqb().tqr().GetHashCode();
		int index = ((GlyphId)glyph.tqb().tqs()).aecd();
		return string.Format("{0},{1}", hashCode, index);
	}

	/// <summary>
	/// Stores the point as its offset from the previous point and then moves the reference point.
	/// For example, a previous point (100, 50) and new point (130, 40) give a delta of (30, -10).
	/// The reference carries over across contours.
	/// </summary>
	private void AppendPoint(Contour contour, int x, int y, byte flags, ref int lastX, ref int lastY)
	{
		ContourPoint point = default(ContourPoint);
		point.Flags = (byte)(point.Flags | flags);
		point.DeltaX = x - lastX;
		point.DeltaY = y - lastY;
		contour.AddPoint(point);
		lastX = x;
		lastY = y;
	}

	/// <summary>
	/// When idm() is false, the table's existing data is returned by the base class. Otherwise, the
	/// glyph byte arrays are written back to back in the order they were added, and idn derives the
	/// data, checksum and length.
	/// </summary>
	internal override void GetTableData(out byte[] data, out uint checkSum, out uint length)
	{
		if (!idm())
		{
			base.GetTableData(out data, out checkSum, out length);
			return;
		}
		using (MemoryStream memoryStream = new MemoryStream())
		{
			FontWriter writer = new FontWriter(memoryStream, true);
			foreach (byte[] item in glyphDataList)
			{
				writer.kye(item);
			}
			idn(writer, memoryStream, out data, out checkSum, out length);
		}
	}

	private struct ContourHolder
	{
		private Contour contour;

		public ContourHolder(Contour contour)
		{
			this.contour = contour;
		}
	}

	/// <summary>
	/// Points are kept in the class's own list rather than in the CollectionBase storage, so only
	/// AddPoint, PointCount and GetPoint reach them.
	/// </summary>
	private class Contour : CollectionBase
	{
		private List<ContourPoint> points = new List<ContourPoint>();

		public void AddPoint(ContourPoint point)
		{
			points.Add(point);
		}

		public int PointCount()
		{
			return points.Count;
		}

		public ContourPoint GetPoint(int index)
		{
			return points[index];
		}
	}

	private struct ContourPoint
	{
		public byte Flags;

		public int DeltaX;

		public int DeltaY;
	}

	/// <summary>
	/// Bit values of the TrueType composite glyph component flags.
	/// </summary>
	[Flags]
	private enum ComponentFlagsEnum : ushort
	{
		ARG_1_AND_2_ARE_WORDS = 1,
		ARGS_ARE_XY_VALUES = 2,
		ROUND_XY_TO_GRID = 4,
		WE_HAVE_A_SCALE = 8,
		MORE_COMPONENTS = 32,
		WE_HAVE_AN_X_AND_Y_SCALE = 64,
		WE_HAVE_A_TWO_BY_TWO = 128,
		WE_HAVE_INSTRUCTIONS = 256,
		USE_MY_METRICS = 512,
		OVERLAP_COMPOUND = 1024
	}

	/// <summary>
	/// Bit values of the TrueType simple glyph point flags. The Positive bits double as "same as
	/// previous" when the matching short bit is clear.
	/// </summary>
	[Flags]
	private enum OutlineFlagsEnum : byte
	{
		OnCurve = 1,
		XShortVector = 2,
		YShortVector = 4,
		Repeat = 8,
		PositiveXShortVector = 16,
		PositiveYShortVector = 32
	}
}
