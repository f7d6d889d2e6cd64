/*
 * Builds and serializes a container record for one drawing shape from a header, an optional bounds
 * block, two property lists, a metrics object and raw byte chunks taken from a shared
 * BorderSettings context. WriteShapes turns the context's shape list into two complex properties,
 * a point array under 49477 and a segment array under 49478, then WriteFill adds fill properties
 * to the same Palette list. ParseShapes reads those two properties back into ShapeBuilder objects.
 * MeasureLength gives the body length that WriteTo stores in the record's first eight bytes before
 * it writes the parts. The property lists, Metrics and Chunks are created lazily, and CopyFrom
 * copies another writer's parts into this one.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RasterCommandWriter
{
	/// <summary>
	/// Header is always created here from context.fny() with the fixed values 1025 and 2560, so it
	/// is non-null straight after construction.
	/// </summary>
	internal RasterCommandWriter(BorderSettings context, RecordBuilder options)
	{
		this.context = context;
		this.options = options;
		this.header = new FrameHeader(context.fny(), 1025, 2560);
	}

	internal BorderSettings Context
	{
		get
		{
			return this.context;
		}
	}

	/// <summary>
	/// Created on first read. Each entry is a byte array that WriteTo copies verbatim after the
	/// property lists and that MeasureLength counts byte for byte.
	/// </summary>
	internal ArrayList Chunks
	{
		get
		{
			if (this.chunks == null)
			{
				this.chunks = new ArrayList();
			}
			return this.chunks;
		}
	}

	/// <summary>
	/// Copies only the parts that exist in source; reading this.Palette and the other getters
	/// creates the target parts on demand. Chunk arrays are cloned one by one, so later edits to
	/// either writer's chunk bytes stay separate. If source has no chunks, or an empty list, this
	/// writer's chunk list is left as it was.
	/// </summary>
	internal void CopyFrom(RasterCommandWriter source)
	{
		if (source.palette != null)
		{
			this.Palette.whu(source.Palette);
		}
		if (source.secondaryPalette != null)
		{
			this.SecondaryPalette.whu(source.secondaryPalette);
		}
		if (source.metrics != null)
		{
			this.Metrics.zlm(source.Metrics);
		}
		if (source.header != null)
		{
			this.Header.whf(source.header);
		}
		if (source.chunks != null && source.chunks.Count > 0)
		{
			this.chunks = new ArrayList();
			foreach (object obj in source.chunks)
			{
				byte[] array = (byte[])obj;
				byte[] array2 = new byte[array.Length];
				Array.Copy(array, 0, array2, 0, array2.Length);
				this.chunks.Add(array2);
			}
		}
	}

	internal CommandList Palette
	{
		get
		{
			if (this.palette == null)
			{
				this.palette = new CommandList(this);
			}
			return this.palette;
		}
	}

	/// <summary>
	/// Unlike the SecondaryPalette getter, this never creates a list and returns null when none
	/// exists.
	/// </summary>
	internal CommandList GetSecondaryPalette()
	{
		return this.secondaryPalette;
	}

	internal void ClearSecondaryPalette()
	{
		// Once this field is null, MeasureLength and WriteTo skip the secondary list until
		// SecondaryPalette is read again.
		this.secondaryPalette = null;
	}

	internal CommandList SecondaryPalette
	{
		get
		{
			if (this.secondaryPalette == null)
			{
				this.secondaryPalette = new CommandList(this);
			}
			return this.secondaryPalette;
		}
	}

	internal RecordBuilder Options
	{
		get
		{
			return this.options;
		}
	}

	internal ShapeLimits Metrics
	{
		get
		{
			if (this.metrics == null)
			{
				this.metrics = new ShapeLimits(this);
			}
			return this.metrics;
		}
	}

	/// <summary>
	/// Passing null makes the next Metrics read create a fresh object owned by this writer.
	/// </summary>
	internal void SetMetrics(ShapeLimits value)
	{
		this.metrics = value;
	}

	internal FrameHeader Header
	{
		get
		{
			return this.header;
		}
	}

	internal int MeasureLength
	{
		// Each part adds its body size plus 8 for its own eight-byte record header. Example: with
		// Header.who() = 8, Palette.whx() = 30, fnl() true, fni() true, fmo() false and no chunks,
		// the result is (8+8)+(30+8)+24 = 78.
		get
		{
			int num = 0;
			if (this.header != null)
			{
				num += this.Header.who() + 8;
			}
			if (!this.context.fnl())
			{
				num += this.Metrics.zlo() + 8;
			}
			if (this.palette != null)
			{
				num += this.Palette.whx() + 8;
			}
			// The secondary list counts only when it holds entries, the same test WriteTo uses
			// before writing it.
			if (this.secondaryPalette != null && this.secondaryPalette.whv() > 0)
			{
				num += this.secondaryPalette.whx() + 8;
			}
			if (this.context.fni())
			{
				// 24 covers the eight-byte header and the 16-byte bounds body that WriteTo writes
				// when fni() is true.
				num += 24;
			}
			if (this.context.fmo())
			{
				num += 8;
			}
			if (this.chunks != null)
			{
				foreach (object obj in this.chunks)
				{
					byte[] array = (byte[])obj;
					num += array.Length;
				}
			}
			return num;
		}
	}

	/// <summary>
	/// Returns null when the segment property is missing. The point property is optional, but
	/// without it any line or curve segment finds no points.
	/// </summary>
	internal ArrayList ParseShapes()
	{
		ShapeSource vertecydaRel = this.Palette.why(49477);
		ShapeSource segmentSource = this.Palette.why(49478);
		if (segmentSource == null)
		{
			return null;
		}
		ArrayList shapes = new ArrayList();
		ArrayList points = new ArrayList();
		byte[] data;
		if (vertecydaRel != null)
		{
			data = (byte[])vertecydaRel.avln();
			int count = BitConverter.ToUInt16(data, 0);
			// When bytes 4 and 5 are 240 and 255, each point is two 16-bit values (4 bytes);
			// otherwise it is two 32-bit values (8 bytes). WriteShapes writes the same marker. The
			// count is read from the first two bytes.
			bool compact = data[4] == 240 && data[5] == 255;
			int offset = 6;
			for (int i = 0; i < count; i++)
			{
				if (compact)
				{
					points.Add(new Point(BitConverter.ToInt16(data, offset), BitConverter.ToInt16(data, offset + 2)));
					offset += 4;
				}
				else
				{
					points.Add(new Point(BitConverter.ToInt32(data, offset), BitConverter.ToInt32(data, offset + 4)));
					offset += 8;
				}
			}
		}
		// Segments are 2-byte words starting at offset 6, after a 6-byte header whose first two
		// bytes hold the count.
		data = (byte[])segmentSource.avln();
		int segmentCount = BitConverter.ToUInt16(data, 0);
		int position = 6;
		int pointIndex = 0;
		ShapeBuilder shape = new ShapeBuilder();
		for (int i = 0; i < segmentCount; i++, position += 2)
		{
			// The top three bits of a word's second byte select the kind. A word whose kind is
			// Invalid is skipped, but position still moves on by 2 through the loop increment.
			SegmentKind2 kind = AddressEncoder.aiuu((data[position + 1] & 224) >> 5);
			if (kind == SegmentKind2.Invalid)
			{
				continue;
			}
			// The low five bits of the second byte and the whole first byte form a 13-bit repeat
			// count. Example: bytes 3 and 32 give kind bits (32 & 224) >> 5 = 1 and repeat (0 <<
			// 8) + 3 = 3.
			int repeat = ((data[position + 1] & 31) << 8) + data[position];
			ElementCollection3 element;
			switch (kind)
			{
			case SegmentKind2.Line:
				// A line reuses the current point as its start and takes one new point as its end,
				// so pointIndex moves on by one. If fewer than two points remain, the shapes
				// collected so far are cleared and this inner loop stops.
				for (int j = 0; j < repeat; j++)
				{
					if (pointIndex + 1 > points.Count - 1)
					{
						shapes.Clear();
						break;
					}
					element = new ElementCollection3(SegmentKind2.Line);
					element.Items.Add(points[pointIndex++]);
					element.Items.Add(points[pointIndex]);
					shape.wje(element);
				}
				break;
			case SegmentKind2.Curve:
				// A curve takes the current point and the next three. pointIndex moves on by 3 and
				// rests on the end point, which the next segment reuses.
				for (int j = 0; j < repeat; j++)
				{
					if (pointIndex + 3 > points.Count - 1)
					{
						shapes.Clear();
						break;
					}
					element = new ElementCollection3(SegmentKind2.Curve);
					element.Items.Add(points[pointIndex++]);
					element.Items.Add(points[pointIndex++]);
					element.Items.Add(points[pointIndex++]);
					element.Items.Add(points[pointIndex]);
					shape.wje(element);
				}
				break;
			case SegmentKind2.Move:
				// A move uses the current point without advancing, so the following segment starts
				// from the same point.
				element = new ElementCollection3(SegmentKind2.Move);
				element.Items.Add(points[pointIndex]);
				shape.wje(element);
				break;
			case SegmentKind2.Close:
				element = new ElementCollection3(SegmentKind2.Close);
				shape.wje(element);
				break;
			case SegmentKind2.End:
				// End moves pointIndex past the shape's last point, stores the finished shape and
				// starts a new builder.
				element = new ElementCollection3(SegmentKind2.End);
				shape.wje(element);
				pointIndex++;
				shapes.Add(shape);
				shape = new ShapeBuilder();
				break;
			case SegmentKind2.Escape:
			{
				// The low five bits hold the escape code. WriteShapes writes second bytes 170 and
				// 171, whose low five bits are 10 and 11. Other codes change nothing.
				int escape = data[position + 1] & 31;
				if (escape == 10)
				{
					shape.wiy = ShapeFlag.NoFill;
					shape.wix = false;
				}
				else if (escape == 11)
				{
					shape.wiz = false;
					shape.wix = false;
				}
				break;
			}
			}
		}
		return shapes;
	}

	internal void WriteShapes()
	{
		// Shape properties are written only when fnz() is zero and the shape source has shapes.
		// WriteFill runs in every case.
		if ((int)this.context.fnz() == 0)
		{
			ShapeSource source = this.context.frb();
			ArrayList shapes = source.avmu();
			if (shapes != null && shapes.Count > 0)
			{
				source.avmx();
				this.Palette.whu(320, CommandType.Simple, 0);
				this.Palette.whu(321, CommandType.Simple, 0);
				this.Palette.whu(322, CommandType.Simple, (int)source.avms);
				this.Palette.whu(323, CommandType.Simple, (int)source.avmr);
				this.Palette.whu(324, CommandType.Simple, 4);
				// Each line adds its end point, each curve its three later points, and a move only
				// when it is a shape's first element. This relies on segments sharing endpoints,
				// as in ParseShapes.
				ArrayList points = new ArrayList();
				for (int i = 0; i < shapes.Count; i++)
				{
					ShapeBuilder shape = (ShapeBuilder)shapes[i];
					for (int j = 0; j < shape.wjd().Count; j++)
					{
						ElementCollection3 element = (ElementCollection3)shape.wjd()[j];
						switch (element.Sheet)
						{
						case SegmentKind2.Line:
							points.Add(element.Items[1]);
							break;
						case SegmentKind2.Curve:
							points.Add(element.Items[1]);
							points.Add(element.Items[2]);
							points.Add(element.Items[3]);
							break;
						case SegmentKind2.Move:
							if (j == 0)
							{
								points.Add(element.Items[0]);
							}
							break;
						}
					}
				}
				byte[] data;
				int offset;
				if (points.Count > 0)
				{
					// Layout: the count as 16 bits twice, then either the 240/255 marker with
					// 4-byte points or the element size 8 with 8-byte points. Example: 3 compact
					// points need 4*3+6 = 18 bytes. Only the low two bytes of each int are copied.
					data = new byte[(source.avmt ? 4 : 8) * points.Count + 6];
					Array.Copy(BitConverter.GetBytes(points.Count), 0, data, 0, 2);
					Array.Copy(BitConverter.GetBytes(points.Count), 0, data, 2, 2);
					if (source.avmt)
					{
						data[4] = 240;
						data[5] = 255;
					}
					else
					{
						Array.Copy(BitConverter.GetBytes(8), 0, data, 4, 2);
					}
					offset = 6;
					foreach (Point point in points)
					{
						if (source.avmt)
						{
							Array.Copy(BitConverter.GetBytes(point.X), 0, data, offset, 2);
							Array.Copy(BitConverter.GetBytes(point.Y), 0, data, offset + 2, 2);
							offset += 4;
						}
						else
						{
							Array.Copy(BitConverter.GetBytes(point.X), 0, data, offset, 4);
							Array.Copy(BitConverter.GetBytes(point.Y), 0, data, offset + 4, 4);
							offset += 8;
						}
					}
					this.Palette.whu(49477, CommandType.Complex, data);
				}
				// The body is avmw() bytes after a 6-byte header, and the count is avmw()/2 words.
				// The escape words written after a move go into the same buffer, so they fit only
				// if avmw() counts them.
				data = new byte[source.avmw() + 6];
				int segmentCount = source.avmw() / 2;
				Array.Copy(BitConverter.GetBytes(segmentCount), 0, data, 0, 2);
				Array.Copy(BitConverter.GetBytes(segmentCount), 0, data, 2, 2);
				Array.Copy(BitConverter.GetBytes(2), 0, data, 4, 2);
				offset = 6;
				for (int i = 0; i < shapes.Count; i++)
				{
					ShapeBuilder shape = (ShapeBuilder)shapes[i];
					for (int j = 0; j < shape.wjd().Count; j++)
					{
						ElementCollection3 element = (ElementCollection3)shape.wjd()[j];
						int count = 0;
						int type = AddressEncoder.aiuu(element.Sheet);
						switch (element.Sheet)
						{
						case SegmentKind2.Line:
						case SegmentKind2.Curve:
						case SegmentKind2.Close:
							count = 1;
							break;
						}
						// The kind code goes in the top three bits and the count in the low 13
						// bits; lines, curves and closes get 1, other kinds 0. Example: type 1
						// with count 1 gives 8193, stored as bytes 1 and 32.
						Array.Copy(BitConverter.GetBytes((type << 13) + count), 0, data, offset, 2);
						offset += 2;
						if (element.Sheet == SegmentKind2.Move)
						{
							if (shape.wiy == ShapeFlag.NoFill)
							{
								data[offset++] = 0;
								data[offset++] = 170;
							}
							if (!shape.wiz)
							{
								data[offset++] = 0;
								data[offset++] = 171;
							}
						}
					}
				}
				this.Palette.whu(49478, CommandType.Complex, data);
			}
		}
		this.WriteFill();
	}

	private void ResetFill()
	{
		// WriteFill calls this before any fill-specific property whenever a fill style exists.
		this.Palette.whu(384, 447);
		this.Palette.whu(385, CommandType.Simple, 134217793);
	}

	private void WriteFill()
	{
		// With no style, nothing is written. Otherwise the fill kind selects one branch, and each
		// branch writes through the FormatDecoder from context.fmg().
		CellFillStyle style = this.context.fmh();
		if (style == null)
		{
			return;
		}
		this.ResetFill();
		FormatDecoder writer = this.context.fmg();
		if (style.aksp() == FillKind.Automatic)
		{
			// Automatic fill writes a solid colour only when the context supplies one; otherwise
			// only the reset values remain.
			if (this.context.flu() != null && this.context.flu().ahmb != null)
			{
				writer.aodx(DrawOpcode.Solid);
				writer.aodz(this.context.flu().ahmb.ahmf.amzg(this.context.fne().fev()));
			}
			return;
		}
		if (style.aksp() == FillKind.None)
		{
			this.Palette.whu(447, CommandType.Simple, 1048576);
			return;
		}
		if (style.aksp() == FillKind.Solid)
		{
			writer.aodx(DrawOpcode.Solid);
			writer.aodz(style.aksq().atwa());
			writer.aodz(style.aksq().atwb());
			return;
		}
		if (style.aksp() == FillKind.Pattern)
		{
			// A pattern is written only when FormatDecoder.aodx maps it to bytes. Its last value
			// is 1 minus aamf().
			byte[] pattern = FormatDecoder.aodx(style.aksx().aalx());
			if (pattern != null)
			{
				writer.aodx(DrawOpcode.Pattern);
				writer.aoec(pattern);
				writer.aodz(style.aksx().aamb());
				writer.aodz(style.aksx().aame());
				writer.aodx(style.aksx().aaly());
				writer.aoeh(1.0 - style.aksx().aamf());
			}
			return;
		}
		if (style.aksp() == FillKind.Picture)
		{
			ShapeFill picture = style.aksw();
			// Stretch selects the Picture opcode and any other format selects Texture. Image bytes
			// are written only when a document is attached, but transparency is always written.
			if (picture.GetFormat() == FormatKind2.Stretch)
			{
				writer.aodx(DrawOpcode.Picture);
			}
			else
			{
				writer.aodx(DrawOpcode.Texture);
			}
			if (picture.GetDocument() != null)
			{
				writer.aoec(picture.GetDocument().nbv());
			}
			writer.aodz(picture.GetTransparency());
			return;
		}
		if (style.aksp() != FillKind.Gradient)
		{
			return;
		}
		GradientFill2 gradient = style.aksv();
		byte[] colors = null;
		if (gradient.iho() == LineCap2.Preset)
		{
			// The custom table has a 6-byte header (count twice, element size 8) and 8 bytes per
			// stop: R, G, B, an unset byte, then the position as 16.16 fixed point. Example:
			// Scale() 50 gives 0.5, so the fraction is 32768 and the whole part 0.
			if (gradient.ihp() == DashStyle2.Custom)
			{
				ColorStopList stops = gradient.ihd();
				colors = new byte[stops.Count * 8 + 6];
				Array.Copy(BitConverter.GetBytes((ushort)stops.Count), 0, colors, 0, 2);
				Array.Copy(BitConverter.GetBytes((ushort)stops.Count), 0, colors, 2, 2);
				colors[4] = 8;
				int offset = 6;
				for (int i = 0; i < stops.Count; i++)
				{
					ScalingOptions stop = stops.aamh(i);
					Color color = stop.colorSet.amzg(this.context.fne().fev());
					colors[offset] = color.R;
					colors[offset + 1] = color.G;
					colors[offset + 2] = color.B;
					int whole = (int)(stop.Scale() / 100.0);
					Array.Copy(BitConverter.GetBytes((ushort)((stop.Scale() / 100.0 - whole) * 65536.0)), 0, colors, offset + 4, 2);
					Array.Copy(BitConverter.GetBytes((ushort)whole), 0, colors, offset + 6, 2);
					offset += 8;
				}
			}
			else
			{
				// Other presets take a ready-made table from FormatDecoder.aodz. Non-preset
				// gradients write no table.
				colors = FormatDecoder.aodz(gradient.ihp());
			}
		}
		if (colors != null)
		{
			writer.aoeh(colors);
		}
		switch (gradient.ihr())
		{
		case FillOptions.FromCenter:
			writer.aodx(DrawOpcode.ShadeShape);
			break;
		case FillOptions.FromCorner:
			writer.aodx(DrawOpcode.ShadeCenter);
			break;
		default:
			writer.aodx(DrawOpcode.ShadeScale);
			break;
		}
		switch (gradient.iho())
		{
		case LineCap2.OneColor:
		case LineCap2.TwoColor:
			writer.aodz(gradient.ihm());
			break;
		}
		switch (gradient.iho())
		{
		case LineCap2.OneColor:
		{
			// Example: ihn() 0.25 encodes to {1, 128}, so the value is 268435456 + (128 << 16) +
			// (1 << 8) + 240 = 276824560.
			byte[] fraction = this.EncodeFraction(gradient.ihn());
			int value = 268435456 + (fraction[1] << 16) + (fraction[0] << 8) + 240;
			writer.aoef(value);
			break;
		}
		case LineCap2.TwoColor:
			writer.aodx(gradient.ihc());
			break;
		}
		switch (gradient.ihr())
		{
		case FillOptions.DiagonalUp:
			writer.aodz(-45f);
			break;
		case FillOptions.DiagonalDown:
			writer.aodz(-135f);
			break;
		case FillOptions.Vertical:
			writer.aodz(90f);
			break;
		}
		// The second value depends on ihq(), and unlisted ihq values write nothing. DiagonalUp
		// keys on 2, 3 and 4, and a preset Horizontal gradient swaps the results for 3 and 4
		// compared with the other branches.
		switch (gradient.ihr())
		{
		case FillOptions.DiagonalUp:
			switch (gradient.ihq())
			{
			case 2:
				writer.aodx(1f);
				break;
			case 3:
				writer.aodx(4.294967E+07f);
				break;
			case 4:
				writer.aodx(0.5f);
				break;
			}
			break;
		case FillOptions.FromCorner:
			writer.aodx(1f);
			break;
		case FillOptions.Horizontal:
			if (gradient.iho() == LineCap2.Preset)
			{
				switch (gradient.ihq())
				{
				case 1:
					writer.aodx(1f);
					break;
				case 3:
					writer.aodx(0.5f);
					break;
				case 4:
					writer.aodx(4.294967E+07f);
					break;
				}
			}
			else
			{
				switch (gradient.ihq())
				{
				case 1:
					writer.aodx(1f);
					break;
				case 3:
					writer.aodx(4.294967E+07f);
					break;
				case 4:
					writer.aodx(0.5f);
					break;
				}
			}
			break;
		default:
			switch (gradient.ihq())
			{
			case 1:
				writer.aodx(1f);
				break;
			case 3:
				writer.aodx(4.294967E+07f);
				break;
			case 4:
				writer.aodx(0.5f);
				break;
			}
			break;
		}
		// FromCenter writes 32768 to all four values. FromCorner writes 65536 to aoeh and aoeq
		// when ihq is 2 or 4, and to aoeo and aoes when ihq is 3 or 4.
		if (gradient.ihr() == FillOptions.FromCenter)
		{
			writer.aoeh(32768);
		}
		else if (gradient.ihr() == FillOptions.FromCorner && (gradient.ihq() == 2 || gradient.ihq() == 4))
		{
			writer.aoeh(65536);
		}
		if (gradient.ihr() == FillOptions.FromCenter)
		{
			writer.aoeo(32768);
		}
		else if (gradient.ihr() == FillOptions.FromCorner && (gradient.ihq() == 3 || gradient.ihq() == 4))
		{
			writer.aoeo(65536);
		}
		if (gradient.ihr() == FillOptions.FromCenter)
		{
			writer.aoeq(32768);
		}
		else if (gradient.ihr() == FillOptions.FromCorner && (gradient.ihq() == 2 || gradient.ihq() == 4))
		{
			writer.aoeq(65536);
		}
		if (gradient.ihr() == FillOptions.FromCenter)
		{
			writer.aoes(32768);
		}
		else if (gradient.ihr() == FillOptions.FromCorner && (gradient.ihq() == 3 || gradient.ihq() == 4))
		{
			writer.aoes(65536);
		}
		switch (gradient.iho())
		{
		case LineCap2.OneColor:
			writer.aodx(1073741835);
			break;
		case LineCap2.Preset:
			writer.aodx(0);
			break;
		case LineCap2.TwoColor:
			writer.aodx(1073741827);
			break;
		}
	}

	/// <summary>
	/// The first byte tells which half the value lies in, and the second scales its distance from
	/// the nearer end by 512. Examples: 0.25 gives {1, 128}, exactly 0.5 gives {1, 255}, and 0.75
	/// gives {2, 128}.
	/// </summary>
	private byte[] EncodeFraction(double value)
	{
		byte[] array = new byte[2];
		if (value < 0.5)
		{
			array[0] = 1;
			array[1] = (byte)(value * 512.0);
		}
		else if (value == 0.5)
		{
			array[0] = 1;
			array[1] = byte.MaxValue;
		}
		else
		{
			array[0] = 2;
			array[1] = (byte)((1.0 - value) * 512.0);
		}
		return array;
	}

	/// <summary>
	/// Writes the eight-byte container header and then the parts in order, returning the offset
	/// just past the last byte written. Bytes that are not set, such as offset+1, keep whatever the
	/// buffer already holds.
	/// </summary>
	internal int WriteTo(byte[] buffer, int offset, Rect bounds)
	{
		buffer[offset] = 15;
		buffer[offset + 2] = 4;
		buffer[offset + 3] = 240;
		// The stored length is MeasureLength and does not include these eight header bytes.
		Array.Copy(BitConverter.GetBytes(this.MeasureLength), 0, buffer, offset + 4, 4);
		offset += 8;
		ushort num = 0;
		if (this.context.fni())
		{
			buffer[offset] = 1;
			buffer[offset + 2] = 9;
			buffer[offset + 3] = 240;
			buffer[offset + 4] = 16;
			offset += 8;
			Array.Copy(BitConverter.GetBytes(bounds.Left), 0, buffer, offset, 4);
			Array.Copy(BitConverter.GetBytes(bounds.Right), 0, buffer, offset + 4, 4);
			Array.Copy(BitConverter.GetBytes(bounds.Top + bounds.Left), 0, buffer, offset + 8, 4);
			Array.Copy(BitConverter.GetBytes(bounds.acby + bounds.Right), 0, buffer, offset + 12, 4);
			offset += 16;
		}
		if (this.header != null)
		{
			// The low four bits of the header word are 2 and Header.whf() fills the bits above
			// them. Example: whf() = 5 gives 2 | 80 = 82.
			num = 2;
			num |= (ushort)(this.Header.whf() << 4);
			Array.Copy(BitConverter.GetBytes(num), 0, buffer, offset, 2);
			buffer[offset + 2] = 10;
			buffer[offset + 3] = 240;
			buffer[offset + 4] = 8;
			offset += 8;
			Array.Copy(BitConverter.GetBytes(this.Header.whg()), 0, buffer, offset, 4);
			Array.Copy(BitConverter.GetBytes(this.Header.whi()), 0, buffer, offset + 4, 4);
			offset += 8;
		}
		if (this.palette != null)
		{
			// The flag is false for the main list and true for the secondary list.
			offset += this.Palette.whu(this.context, buffer, offset, false);
		}
		if (this.secondaryPalette != null && this.secondaryPalette.whv() > 0)
		{
			offset += this.secondaryPalette.whu(this.context, buffer, offset, true);
		}
		if (this.chunks != null)
		{
			foreach (object obj in this.chunks)
			{
				byte[] array = (byte[])obj;
				Array.Copy(array, 0, buffer, offset, array.Length);
				offset += array.Length;
			}
		}
		return offset;
	}

	private BorderSettings context;

	private RecordBuilder options;

	private FrameHeader header;

	/// <summary>
	/// Null until Palette is first read; MeasureLength and WriteTo skip the list while it is null.
	/// </summary>
	private CommandList palette;

	private ShapeLimits metrics;

	private CommandList secondaryPalette;

	private ArrayList chunks;
}
