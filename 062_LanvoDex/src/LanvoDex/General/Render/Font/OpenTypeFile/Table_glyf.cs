// The 'glyf' table as the render TrueTypeFont walks it: a glyph's header (contour count and bounds, found
// through 'loca'), a simple glyph's contour ends and its point deltas with the on-curve flag (the caller adds
// the deltas up), and a composite glyph's components as a chain (glyph index, placement matrix, next).
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_glyf : OTTable
	{
		internal Table_glyf(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
		}

		/// <summary>Header of a glyph, or null for a glyph with no outline (or out of range).</summary>
		internal header GetGlyphHeader(uint glyphIndex, OTFont font)
		{
			Table_loca loca = font.GetTable(OpenTypeFileTags.loca) as Table_loca;
			Table_head head = font.GetTable(OpenTypeFileTags.head) as Table_head;
			if (loca == null || head == null)
				return null;
			int offset, length;
			if (!loca.GetGlyphRange(glyphIndex, head.indexToLocFormat, out offset, out length))
				return null;
			if (length < 10 || offset + length > Length)
				return null;
			return new header(this, offset, length);
		}

		internal class header
		{
			private readonly Table_glyf table;
			private readonly int offset;
			private readonly int length;
			internal short numberOfContours;
			internal short xMin;
			internal short yMin;
			internal short xMax;
			internal short yMax;

			internal header(Table_glyf table, int offset, int length)
			{
				this.table = table;
				this.offset = offset;
				this.length = length;
				numberOfContours = table.GetShort(offset);
				xMin = table.GetShort(offset + 2);
				yMin = table.GetShort(offset + 4);
				xMax = table.GetShort(offset + 6);
				yMax = table.GetShort(offset + 8);
			}

			internal SimpleGlyph GetSimpleGlyph()
			{
				if (numberOfContours <= 0)
					return null;
				return new SimpleGlyph(table, offset + 10, offset + length, numberOfContours);
			}

			internal CompositeGlyph GetCompositeGlyph()
			{
				if (numberOfContours >= 0)
					return null;
				return CompositeGlyph.Read(table, offset + 10, offset + length);
			}
		}

		internal class SimpleGlyph
		{
			internal struct Coordinate
			{
				internal short x;
				internal short y;
				internal bool bOnCurve;
			}

			private const byte OnCurve = 1;
			private const byte XShort = 2;
			private const byte YShort = 4;
			private const byte Repeat = 8;
			private const byte XSameOrPositive = 16;
			private const byte YSameOrPositive = 32;

			private readonly int[] endPtsOfContours;
			private readonly Coordinate[] coordinates;

			internal SimpleGlyph(Table_glyf table, int start, int end, int contourCount)
			{
				endPtsOfContours = new int[contourCount];
				int pos = start;
				for (int i = 0; i < contourCount; i++, pos += 2)
					endPtsOfContours[i] = table.GetUShort(pos);
				int pointCount = contourCount > 0 ? endPtsOfContours[contourCount - 1] + 1 : 0;
				int instructionLength = table.GetUShort(pos);
				pos += 2 + instructionLength;

				byte[] flags = new byte[pointCount];
				for (int i = 0; i < pointCount && pos < end; )
				{
					byte flag = table.GetByte(pos++);
					flags[i++] = flag;
					if ((flag & Repeat) != 0)
					{
						int count = table.GetByte(pos++);
						for (; count > 0 && i < pointCount; count--)
							flags[i++] = flag;
					}
				}

				coordinates = new Coordinate[pointCount];
				for (int i = 0; i < pointCount; i++)
				{
					byte flag = flags[i];
					if ((flag & XShort) != 0)
					{
						int dx = table.GetByte(pos++);
						coordinates[i].x = (short)((flag & XSameOrPositive) != 0 ? dx : -dx);
					}
					else if ((flag & XSameOrPositive) == 0)
					{
						coordinates[i].x = table.GetShort(pos);
						pos += 2;
					}
					coordinates[i].bOnCurve = (flag & OnCurve) != 0;
				}
				for (int i = 0; i < pointCount; i++)
				{
					byte flag = flags[i];
					if ((flag & YShort) != 0)
					{
						int dy = table.GetByte(pos++);
						coordinates[i].y = (short)((flag & YSameOrPositive) != 0 ? dy : -dy);
					}
					else if ((flag & YSameOrPositive) == 0)
					{
						coordinates[i].y = table.GetShort(pos);
						pos += 2;
					}
				}
			}

			internal int[] GetEndPtOfContours()
			{
				return (int[])endPtsOfContours.Clone();
			}

			/// <summary>Each point as its delta from the one before (the first from the origin).</summary>
			internal Coordinate[] GetDecodedRelativeCoordinates()
			{
				return (Coordinate[])coordinates.Clone();
			}
		}

		internal class CompositeGlyph
		{
			private const ushort ArgsAreWords = 1;
			private const ushort ArgsAreXYValues = 2;
			private const ushort HaveScale = 8;
			private const ushort MoreComponents = 32;
			private const ushort HaveXYScale = 64;
			private const ushort HaveTwoByTwo = 128;

			internal ushort glyphIndex;
			internal Matrix Maxtrix;
			private CompositeGlyph next;

			internal CompositeGlyph GetNextCompositeGlyph()
			{
				return next;
			}

			internal static CompositeGlyph Read(Table_glyf table, int pos, int end)
			{
				List<CompositeGlyph> parts = new List<CompositeGlyph>();
				ushort flags;
				do
				{
					if (pos + 4 > end)
						break;
					flags = table.GetUShort(pos);
					CompositeGlyph part = new CompositeGlyph();
					part.glyphIndex = table.GetUShort(pos + 2);
					pos += 4;
					float arg1, arg2;
					if ((flags & ArgsAreWords) != 0)
					{
						arg1 = table.GetShort(pos);
						arg2 = table.GetShort(pos + 2);
						pos += 4;
					}
					else
					{
						arg1 = (sbyte)table.GetByte(pos);
						arg2 = (sbyte)table.GetByte(pos + 1);
						pos += 2;
					}
					if ((flags & ArgsAreXYValues) == 0)
					{
						// point numbers to match, not offsets: placed at the origin
						arg1 = 0;
						arg2 = 0;
					}
					float a = 1, b = 0, c = 0, d = 1;
					if ((flags & HaveScale) != 0)
					{
						a = d = F2Dot14(table.GetShort(pos));
						pos += 2;
					}
					else if ((flags & HaveXYScale) != 0)
					{
						a = F2Dot14(table.GetShort(pos));
						d = F2Dot14(table.GetShort(pos + 2));
						pos += 4;
					}
					else if ((flags & HaveTwoByTwo) != 0)
					{
						a = F2Dot14(table.GetShort(pos));
						b = F2Dot14(table.GetShort(pos + 2));
						c = F2Dot14(table.GetShort(pos + 4));
						d = F2Dot14(table.GetShort(pos + 6));
						pos += 8;
					}
					part.Maxtrix = new Matrix(a, b, c, d, arg1, arg2);
					parts.Add(part);
				}
				while ((flags & MoreComponents) != 0);

				for (int i = 0; i < parts.Count - 1; i++)
					parts[i].next = parts[i + 1];
				return parts.Count > 0 ? parts[0] : null;
			}

			private static float F2Dot14(short value)
			{
				return value / 16384f;
			}
		}
	}
}
