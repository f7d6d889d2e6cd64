/*
 * Reads and writes the TrueType glyf table. To read a glyph, its byte range is taken from its own
 * start offset and the next glyph's start offset. The sign of the header's contour count then
 * picks one of two paths: simple parsing, which turns quadratic points into move, line and
 * three-point curve segments, or composite parsing, which recurses into each component up to 50
 * levels deep. Metrics and header bounds are attached after either path. For writing, glyphs are
 * encoded into a list whose position becomes each glyph's new index, and a key map lets a repeated
 * glyph reuse its entry. The table body is that list concatenated, so components must be encoded
 * before the composites that refer to them.
 */
using System;

using System.IO;
using System.Collections;

/// <summary>
/// Table handler for the glyf tag, built on sprᤊ, that parses glyph outlines on demand and holds
/// the encoded glyphs for output.
/// </summary>
internal class sprᰫ: sprᤊ
{
    #region structs and enums

	[Flags]
	private enum ComponentFlagsEnum:ushort
	{
		/// <summary>
		/// Values follow the TrueType composite component flags; the reading code tests the same
		/// bits as the literals 1, 2, 8, 32, 64, 128 and 256.
		/// </summary>
		ARG_1_AND_2_ARE_WORDS=1,
		/* (Each) Set to 1 if the arguments are words, and 0 if they are bytes. */
	
		ARGS_ARE_XY_VALUES=2,
		/* (Each) Set to 1 if the arguments are xy values, and 0 if they are points. */

		ROUND_XY_TO_GRID=4,
		/* (Each) Set to 1 if xy values are to be rounded to the nearest grid line. Only values of 0 or 1 are permitted.*/
	
		WE_HAVE_A_SCALE=8,
		/* Indicates that a glyph is scaled. Scaling applies to both x and y values.*/
	
		MORE_COMPONENTS=32,
		/* Indicates at least one more glyph after this one.*/

		WE_HAVE_AN_X_AND_Y_SCALE=64,
		/* (Each) x direction will use a different scale from the y direction. */
	
		WE_HAVE_A_TWO_BY_TWO=128,
		/* Indicates that there is a 2 by 2 transformation that will be used to scale the glyph. */
	
		WE_HAVE_INSTRUCTIONS=256,
		/* Indicates that instructions for the glyph follow the last component.*/

		USE_MY_METRICS=512,
		/* Use metrics from this component for the compound glyph.*/

		OVERLAP_COMPOUND=1024
		/* Indicates that the components of this compound glyph overlap.*/
	}

	[Flags]
	private enum OutlineFlagsEnum:byte 
	{
		OnCurve=1,
		XShortVector=2,
		YShortVector=4,
		Repeat=8,
		PositiveXShortVector=16,
		PositiveYShortVector=32
	}

	// Точка контура: признак и смещения относительно предыдущей точки.
	private struct OutlinePoint
	{
		/// <summary>
		/// Only ever 1 (on curve) or 0 here, as set through AddPoint.
		/// </summary>
		public byte Flag;
		/// <summary>
		/// Offset from the previous point, which may be the last point of the previous contour,
		/// since deltas chain across contours.
		/// </summary>
		public int DeltaX;
		public int DeltaY;
	}

	/*	структура для хранения контура (списка координат и признаков координат) */
	private struct ContourPoints
	{
		private PointList _glifa;
		
		public ContourPoints(PointList tvv)
		{
			_glifa=tvv;
		}
	}

	// Для хранения списка кординат и признаков.
	private class PointList:CollectionBase
	{
		/// <summary>
		/// Points are kept in this generic list, and the Count and indexer below read from it
		/// rather than from the base collection.
		/// </summary>
		private System.Collections.Generic.List<OutlinePoint> glf=new System.Collections.Generic.List<OutlinePoint>();
		//Добавление координаты
		public void Add(OutlinePoint ss)
		{
			glf.Add(ss);
		}
		//Количество точек
		public new int Count
		{
			get
			{
				return glf.Count;
			}
		}

		//Доступ к координате
		public OutlinePoint this[int index]
		{
			get
			{
				return glf[index];
			}
		}
	}

	#endregion

	public const string jii = "glyf";
	public const string jij = "glyf";

	// закодированные данные глифов
	private ArrayList glyphDataList = new ArrayList();
	/// <summary>
	/// Every glyph that misses the cache in the encoding method is appended here.
	/// </summary>
	private ArrayList addedGlyphs = new ArrayList();
	// ключ глифа -> номер в glyphDataList
	private Hashtable glyphIndexByKey = new Hashtable();

	#region Constructor

    public sprᰫ(sprᴊ oploRed):base(oploRed)
	{
	}

    
    public sprᰫ(sprᧃ tableDir,uint offset,uint start,uint end):
		base(tableDir,offset,start,end)
	{
		
	}
    
    #endregion

    #region Public methods
	// проверка корректности глифа в позиции glyphIndex
	public virtual Boolean ᜀ(int glyphIndex)
	{
        // Valid indices run from 0 up to, but not including, the count returned by the chained
        // call, so a negative index or one equal to the count gives false.
        return glyphIndex >= 0 && glyphIndex < ᜤ().ᜇ().ᜁ();
	}

	/*	возвращает значения каждого глифа */
	public virtual sprᴤ ᜁ(int glyphIndex)
	{
		return this.LoadGlyph(glyphIndex);
	}

	// собрать индексы компонентов составного глифа
	public void ᜀ(int index, sprᴿ parentGlyph)
	{
		// Only collects indices; each component found is added to parentGlyph if it is not already
		// there, and no outline is built.
		using (bh stream = new bh(ᜥ().ᜀ().ᜁ()))
		{
			uint startPtOfContours = ᜤ().ᜏ().ᜀ().ᜀ(index);
			uint endPtOfContours   = ᜤ().ᜏ().ᜀ().ᜀ(index + 1);

			// Equal start offsets for this glyph and the next mean the glyph has no data.
			if (Math.Abs((long)(endPtOfContours - startPtOfContours)) <= 0L)		// Empty space, skip
				return;

			stream.ᜀ((long)(ᜨ() + startPtOfContours));
			short numberOfContours = stream.ᜎ();
			// A non-negative contour count means a simple glyph, which has no components to
			// collect.
			if (numberOfContours >= 0)	// простой глиф
				return;

			stream.ᜀ(stream.ᜊ() + 8L);	// пропустить габариты

			while (true)
			{
				ushort flags = stream.ᜄ();
				sprᣤ componentIndex = new sprᣤ(stream.ᜄ());
				if (!parentGlyph.ᜂ((fv)componentIndex))
				{
					parentGlyph.ᜄ(componentIndex);
				}

				// Bit 32 is MORE_COMPONENTS; without it this was the last component record.
				if ((flags & 32) == 0)
					return;

				// пропустить аргументы и преобразование
				int skip = ((flags & 1) == 0) ? 2 : 4;
				if ((flags & 8) != 0)
				{
					skip += 2;
				}
				else if ((flags & 64) != 0)
				{
					skip += 4;
				}
				if ((flags & 128) != 0)
				{
					skip += 8;
				}
				stream.ᜀ(stream.ᜊ() + skip);
			}
		}
	}

    /// <summary>
    /// A glyph whose data runs past the end of the stream is not thrown to the caller; the failure
    /// is logged with the glyph index and exception text, and an empty glyph marked
    /// ParsedWithErrors is returned instead.
    /// </summary>
    private sprᴤ LoadGlyph(int временно)
	{
		sprᴤ glyf;
		using(bh stream=new bh(ᜥ().ᜀ().ᜁ()))
		{
			try
			{
				ReadGlyph(stream,временно,out glyf,0);
				glyf.ᜀ((int)ᜤ().ᜁ().ᜌ());
			}
			catch (EndOfStreamException ex)
			{
				dm.ᜀ(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 11), временно, ex.ToString()));
				glyf = new sprᴤ();
				glyf.ᜀ((int)ᜤ().ᜁ().ᜌ());
				glyf.ᜀ(LanvoDex.General.Paper.Font.Common.GliphStateEnum.ParsedWithErrors);
			}
		}
		return glyf;
	}

	/// <summary>
	/// Builds the glyph at index номер and is re-entered from ReadCompositeGlyph with уровень
	/// raised by one for each nesting level. The stream position is left past the glyph's data, so
	/// callers that read further must restore it themselves.
	/// </summary>
	private void ReadGlyph(bh stream,int номер,out sprᴤ parentGlyph, int уровень)
	{
		uint startPtOfContours = ᜤ().ᜏ().ᜀ().ᜀ(номер);
		uint endPtOfContours   = ᜤ().ᜏ().ᜀ().ᜀ(номер + 1);
		double leftSideBearing = 0d;
		// Stays 0 on every path.
		double topSideBearing = 0d;
		double advanceWidth = 0d;
		double bottom = 0d;
		sprᾬ bounds = new sprᾬ();

		// метрики глифа
		if (ᜤ().ᜈ().ᜁ().ᜀ() == 1)
		{
			advanceWidth = ᜤ().ᜈ().ᜁ().ᜀ(0).ᜀ;
			leftSideBearing = ᜤ().ᜈ().ᜀ()[0];
		}
		else if (номер > ᜤ().ᜈ().ᜁ().ᜀ() - 1)
		{
			advanceWidth = ᜤ().ᜅ().ᜂ();
			leftSideBearing = ᜤ().ᜈ().ᜀ()[номер - ᜤ().ᜈ().ᜁ().ᜀ()];
		}
		else
		{
			advanceWidth = ᜤ().ᜈ().ᜁ().ᜀ(номер).ᜀ;
			leftSideBearing = ᜤ().ᜈ().ᜁ().ᜀ(номер).ᜁ;
		}

		if (Math.Abs((long)(endPtOfContours - startPtOfContours)) <= 0L)
		{
			// пустой глиф
			parentGlyph = new sprᴤ();
			// An empty glyph still gets an attached record with no bytes, so the cache key can be
			// built from its font and index.
			parentGlyph.ᜀ(new sprᴤ.hk(ᜥ(), new sprᣤ(номер), new byte[0]));
		}
		else
		{
			// определить смещение
			stream.ᜀ((long)(ᜨ() + startPtOfContours));
			//Считываем количество контуров.
			short numberOfContours = stream.ᜎ();
			short xMin = stream.ᜏ();
			short yMin = stream.ᜏ();
			short xMax = stream.ᜏ();
			short yMax = stream.ᜏ();

			bounds = new sprᾬ();
			bounds.ᜀ = xMin;
			bounds.ᜂ = xMax;
			bounds.ᜁ = yMin;
			bounds.ᜃ = yMax;
			bottom = yMin;

			// Any count from 0 upward is a simple glyph; -1 or below marks a composite.
			if (numberOfContours > -1)
			{
				parentGlyph = new sprᴤ();
				ReadSimpleGlyph(stream, номер, parentGlyph, startPtOfContours, numberOfContours);
			}
			else // составной глиф
			{
				nk compositeGlyph = new nk();
				parentGlyph = compositeGlyph;
				ReadCompositeGlyph(stream, номер, уровень, compositeGlyph);
			}
		}

		parentGlyph.ᜂ(leftSideBearing);
		parentGlyph.ᜁ(topSideBearing);
		parentGlyph.ᜀ(advanceWidth);
		parentGlyph.ᜃ(bottom);
		parentGlyph.ᜀ(bounds);
	}

	// прочитать простой глиф и построить его контуры
	private void ReadSimpleGlyph(bh stream, int glyphIndex, sprᴤ parentGlyph, uint glyphOffset, short numberOfContours)
	{
		// Zero contours leave the glyph with no outline and no raw bytes attached.
		if (numberOfContours == 0)
			return;

		// конечные точки контуров
		ushort[] endPoints = new ushort[numberOfContours];
		for (int i = 0; i < numberOfContours; i++)
		{
			endPoints[i] = stream.ᜄ();
		}

		// считать список инструкций
		ushort instructionsLength = stream.ᜄ();
		byte[] instructions = new byte[instructionsLength];
		for (int i = 0; i < instructionsLength; i++)
		{
			instructions[i] = stream.ᜇ();
		}

		// количество точек
		int pointCount = 0;
		foreach (ushort endPoint in endPoints)
		{
			if (pointCount < endPoint)
			{
				pointCount = endPoint;
			}
		}
		pointCount++;

		// признаки точек
		byte[] flags = new byte[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			byte flag = stream.ᜇ();
			flags[i] = flag;
			// Bit 8 (Repeat) is followed by a count byte, and the flag is copied into that many
			// following slots. Copying stops at the last point, so a count that runs past the
			// array is cut off.
			if ((flag & 8) != 0)
			{
				int repeat = stream.ᜇ();
				for (int n = 0; n < repeat && i + 1 < pointCount; n++)
				{
					i++;
					flags[i] = flag;
				}
			}
		}

		// х координаты
		short[] deltaX = new short[pointCount];
		double[] xs = new double[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			// Bit 2 means a one-byte magnitude, with bit 16 giving a positive sign. Without bit 2,
			// bit 16 means the coordinate is unchanged (delta 0), and otherwise a two-byte delta
			// follows.
			if ((flags[i] & 2) != 0)
			{
				if ((flags[i] & 16) != 0)
					deltaX[i] = stream.ᜇ();
				else
					deltaX[i] = (short)(-stream.ᜇ());
			}
			else
			{
				if ((flags[i] & 16) != 0)
					deltaX[i] = 0;
				else
					deltaX[i] = stream.ᜎ();
			}

			// Deltas accumulate into absolute positions; deltas 10, -3, 5 give x values 10, 7, 12.
			if (i != 0)
				xs[i] = deltaX[i] + xs[i - 1];
			else
				xs[i] = deltaX[i];
		}

		// у координаты
		short[] deltaY = new short[pointCount];
		double[] ys = new double[pointCount];
		for (int i = 0; i < pointCount; i++)
		{
			// Same decoding as for x, with bit 4 for a short value and bit 32 for the sign or for
			// an unchanged coordinate.
			if ((flags[i] & 4) != 0)
			{
				if ((flags[i] & 32) != 0)
					deltaY[i] = stream.ᜇ();
				else
					deltaY[i] = (short)(-stream.ᜇ());
			}
			else
			{
				if ((flags[i] & 32) != 0)
					deltaY[i] = 0;
				else
					deltaY[i] = stream.ᜎ();
			}

			if (i != 0)
				ys[i] = deltaY[i] + ys[i - 1];
			else
				ys[i] = deltaY[i];
		}

		// оставить только признак точки на кривой
		for (int i = 0; i < pointCount; i++)
		{
			flags[i] &= 1;
		}

		// lastEnd is the final point index of the previous contour, so each contour spans
		// lastEnd+1 through its own end index.
		int lastEnd = -1;
		for (int contour = 0; contour < endPoints.Length; contour++) // для каждого контура
		{
			int end = endPoints[contour];
			double startX = 0d;
			double startY = 0d;
			bool started = false;
			int k = lastEnd + 1;
			while (k <= end) // для каждой точки
			{
				if (k == lastEnd + 1 && !started)
				{
					// начало контура
					if ((flags[k] & 1) == 0 && (flags[end] & 1) != 0)
					{
						// первая точка вне кривой: начать с последней точки контура
						startX = xs[end];
						startY = ys[end];
						parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new sprᢖ(startX, startY));
						k--;
					}
					else
					{
						startX = xs[k];
						startY = ys[k];
						parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new sprᢖ(startX, startY));
					}
					started = true;
				}
				else if ((flags[k] & 1) != 0)
				{
					parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new sprᩂ(xs[k], ys[k]));
				}
				else
				{
					// квадратичные сегменты переводятся в кубические кривые Безье
					int prevOnCurve = k - 1;
					// The point before the run; at the contour's first point this wraps to the end
					// point.
					int previous = (prevOnCurve == lastEnd) ? end : prevOnCurve;
					// If the scan reaches the end of the contour without finding an on-curve
					// point, the run closes back to the contour's first point.
					int next = lastEnd + 1;
					int offCount = 0;
					while (k != end + 1)
					{
						if ((flags[k] & 1) != 0)
						{
							next = k;
							break;
						}
						k++;
						offCount++;
					}

					double nextX = xs[next];
					double nextY = ys[next];
					switch (offCount)
					{
						// With no off-curve points between, a straight segment to the next
						// on-curve point is emitted.
						case 0:
							parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new sprᩂ(nextX, nextY));
							break;
						// One off-curve point Q between P0 and P2 gives controls (P0+2Q)/3 and
						// (2Q+P2)/3; for P0=(0,0), Q=(3,3), P2=(6,0) that is (2,2), (4,2), ending
						// at (6,0).
						case 1:
							parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new hj(
								(xs[previous] + 2d * xs[prevOnCurve + 1]) / 3d, (ys[previous] + 2d * ys[prevOnCurve + 1]) / 3d,
								(2d * xs[prevOnCurve + 1] + xs[next]) / 3d, (2d * ys[prevOnCurve + 1] + ys[next]) / 3d,
								nextX, nextY));
							break;
						// Two consecutive off-curve points are turned into a single curve using
						// only their coordinates and the two on-curve neighbours.
						case 2:
							parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new hj(
								(-xs[previous] + 4d * xs[prevOnCurve + 1]) / 3d, (-ys[previous] + 4d * ys[prevOnCurve + 1]) / 3d,
								(4d * xs[prevOnCurve + 2] - xs[next]) / 3d, (4d * ys[prevOnCurve + 2] - ys[next]) / 3d,
								xs[next], ys[next]));
							break;
						// For three or more off-curve points, the implied on-curve midpoint
						// between each neighbouring pair splits the run into pieces. For a middle
						// piece around point c, the first control is ((c-1)+5c)/6, which is
						// (M0+2c)/3 with M0 being the midpoint of c-1 and c.
						case 3:
							parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new hj(
								(xs[previous] + 2d * xs[prevOnCurve + 1]) / 3d, (ys[previous] + 2d * ys[prevOnCurve + 1]) / 3d,
								(5d * xs[prevOnCurve + 1] + xs[prevOnCurve + 2]) / 6d, (5d * ys[prevOnCurve + 1] + ys[prevOnCurve + 2]) / 6d,
								(xs[prevOnCurve + 1] + xs[prevOnCurve + 2]) / 2d, (ys[prevOnCurve + 1] + ys[prevOnCurve + 2]) / 2d));
							parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new hj(
								(xs[prevOnCurve + 1] + 5d * xs[prevOnCurve + 2]) / 6d, (ys[prevOnCurve + 1] + 5d * ys[prevOnCurve + 2]) / 6d,
								(5d * xs[prevOnCurve + 2] + xs[prevOnCurve + 3]) / 6d, (5d * ys[prevOnCurve + 2] + ys[prevOnCurve + 3]) / 6d,
								(xs[prevOnCurve + 3] + xs[prevOnCurve + 2]) / 2d, (ys[prevOnCurve + 3] + ys[prevOnCurve + 2]) / 2d));
							parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new hj(
								(xs[prevOnCurve + 2] + 5d * xs[prevOnCurve + 3]) / 6d, (ys[prevOnCurve + 2] + 5d * ys[prevOnCurve + 3]) / 6d,
								(2d * xs[prevOnCurve + 3] + xs[next]) / 3d, (2d * ys[prevOnCurve + 3] + ys[next]) / 3d,
								nextX, nextY));
							break;
						default:
							int lastOff = prevOnCurve + offCount;
							parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new hj(
								(xs[previous] + 2d * xs[prevOnCurve + 1]) / 3d, (ys[previous] + 2d * ys[prevOnCurve + 1]) / 3d,
								(5d * xs[prevOnCurve + 1] + xs[prevOnCurve + 2]) / 6d, (5d * ys[prevOnCurve + 1] + ys[prevOnCurve + 2]) / 6d,
								(xs[prevOnCurve + 1] + xs[prevOnCurve + 2]) / 2d, (ys[prevOnCurve + 1] + ys[prevOnCurve + 2]) / 2d));
							for (int c = prevOnCurve + 2; c <= lastOff - 1; c++)
							{
								parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new hj(
									(xs[c - 1] + 5d * xs[c]) / 6d, (ys[c - 1] + 5d * ys[c]) / 6d,
									(5d * xs[c] + xs[c + 1]) / 6d, (5d * ys[c] + ys[c + 1]) / 6d,
									(xs[c] + xs[c + 1]) / 2d, (ys[c] + ys[c + 1]) / 2d));
							}
							parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new hj(
								(xs[lastOff - 1] + 5d * xs[lastOff]) / 6d, (ys[lastOff - 1] + 5d * ys[lastOff]) / 6d,
								(2d * xs[lastOff] + xs[next]) / 3d, (2d * ys[lastOff] + ys[next]) / 3d,
								nextX, nextY));
							break;
					}
				}
				// When the scan stopped at an on-curve point, that point already ended the emitted
				// curve, so this step moves past it.
				k++;
			}

			lastEnd = end;
			// замкнуть контур
			parentGlyph.ᜀ().ᜀ().ᜀ((sprᴮ)new sprᴃ(startX, startY));
		}

		// сохранить исходные байты глифа
		uint endPosition = (uint)stream.ᜊ();
		stream.ᜀ((long)(ᜨ() + glyphOffset));
		byte[] data = stream.ᜁ((int)(endPosition - (ᜨ() + glyphOffset)));
		parentGlyph.ᜀ(new sprᴤ.hk(ᜥ(), new sprᣤ(glyphIndex), data));
	}

	/*	считывает компоненты составного глифа */
	private void ReadCompositeGlyph(bh stream, int glyphIndex, int уровень, nk parentGlyph)
	{
		// Each pass reads one component: flags, glyph index, two arguments (bytes or words
		// depending on bit 1), then an optional scale for bit 8, 64 or 128.
		ushort flags;
		do
		{
			flags = stream.ᜄ();
			ushort componentIndex = stream.ᜄ();
			sprᯏ transform = new sprᯏ();
			int argument1;
			int argument2;

			if ((flags & 1) == 0)
			{
				argument1 = stream.ᜌ();
				argument2 = stream.ᜌ();
			}
			else
			{
				argument1 = stream.ᜎ();
				argument2 = stream.ᜎ();
			}

			if ((flags & 8) != 0)
			{
				transform.ᜀ(stream.ᜁ());
				transform.ᜅ(transform.ᜂ());
			}
			else if ((flags & 64) != 0)
			{
				transform.ᜀ(stream.ᜁ());
				transform.ᜅ(stream.ᜁ());
			}
			else if ((flags & 128) != 0)
			{
				transform.ᜀ(stream.ᜁ());
				transform.ᜂ(stream.ᜁ());
				transform.ᜁ(stream.ᜁ());
				transform.ᜅ(stream.ᜁ());
			}

			transform.ᜃ(Math.Max(Math.Abs(transform.ᜂ()), Math.Abs(transform.ᜄ())));
			transform.ᜄ(Math.Max(Math.Abs(transform.ᜃ()), Math.Abs(transform.ᜆ())));
			if (Math.Abs(Math.Abs(transform.ᜂ()) - Math.Abs(transform.ᜃ())) <= 0d)
			{
				transform.ᜃ(2d * transform.ᜀ());
			}
			if (Math.Abs(Math.Abs(transform.ᜃ()) - Math.Abs(transform.ᜆ())) <= 0d)
			{
				transform.ᜄ(2d * transform.ᜁ());
			}
			if ((flags & 2) != 0)
			{
				transform.ᜃ(transform.ᜀ() * argument1);
				transform.ᜄ(transform.ᜁ() * argument2);
			}

			// ReadGlyph seeks to the component's own data, so the position is saved and restored
			// to continue with the next component record.
			long position = stream.ᜊ();
			// Nesting deeper than 50 levels is not followed; the component record is still
			// consumed, but no child is added.
			if (уровень < 50)
			{
				sprᴤ childGlyph;
				ReadGlyph(stream, componentIndex, out childGlyph, уровень + 1);
				parentGlyph.ᜁ().ᜀ(new sprᤵ(childGlyph, transform));
			}
			stream.ᜀ(position);
		}
		while ((flags & 32) != 0);

		if ((flags & 256) != 0)
		{
			byte[] instructions = new byte[stream.ᜎ()];
			for (int i = 0; i < instructions.Length; i++)
			{
				instructions[i] = stream.ᜇ();
			}
		}

		// A null byte array is attached, so encoding rebuilds composites from their component list
		// rather than from source bytes.
		parentGlyph.ᜀ(new sprᴤ.hk(ᜥ(), new sprᣤ(glyphIndex), null));
	}

	/*	проверка содержится ли уже глиф в кеше */
	internal bool ᜂ(sprᴤ parentGlyph)
	{
		// A glyph whose attached record is the shared sprᴤ.hk.ᜃ has no key and is reported as not
		// cached.
		if (!ReferenceEquals(parentGlyph.ᜅ(), sprᴤ.hk.ᜃ))
		{
			string key = GetGlyphKey(parentGlyph);
			return glyphIndexByKey.ContainsKey(key);
		}
		return false;
	}

	/*	номер закешированного глифа */
	public ushort ᜁ(sprᴤ parentGlyph)
	{
		// The key must already be in the map; otherwise the unboxing cast of the missing entry
		// fails.
		string key = GetGlyphKey(parentGlyph);
		ushort index = (ushort)glyphIndexByKey[key];
		return index;
	}

	/*	закодировать глиф и закешировать его данные */
	public void ᜀ(sprᴤ parentGlyph, out byte[] storage)
	{
		string key = GetGlyphKey(parentGlyph);
		// On a cache hit the stored bytes are returned, and nothing is appended to either list.
		if (key != null && glyphIndexByKey.ContainsKey(key))
		{
			ushort storedIndex = (ushort)glyphIndexByKey[key];
			storage = (byte[])glyphDataList[storedIndex];
			return;
		}

		ArrayList contours = new ArrayList();
		PointList contour = null;
		int lastX = 0;
		int lastY = 0;
		addedGlyphs.Add(parentGlyph);

		// A non-composite glyph whose source font object is this table's own font object reuses
		// the bytes attached when it was parsed.
		if (!(parentGlyph is nk) && ᜥ().ᜂ() != null
			&& !ReferenceEquals(parentGlyph.ᜅ(), sprᴤ.hk.ᜃ)
			&& ReferenceEquals(ᜥ().ᜂ(), parentGlyph.ᜅ().ᜂ()))
		{
			// глиф из того же шрифта: взять исходные данные
			using (MemoryStream ms = new MemoryStream())
			{
				using (sprᥴ writer = new sprᥴ(ms))
				{
					storage = parentGlyph.ᜅ().ᜁ();
					writer.ᜀ(storage);
				}
			}
		}
		else if (parentGlyph is nk)
		{
			// составной глиф
			nk compositeGlyph = (nk)parentGlyph;
			using (MemoryStream ms = new MemoryStream())
			{
				using (sprᥴ writer = new sprᥴ(ms))
				{
					writer.ᜀ((short)(-1));
					writer.ᜀ((short)parentGlyph.ᜋ().ᜀ);
					writer.ᜀ((short)parentGlyph.ᜋ().ᜁ);
					writer.ᜀ((short)parentGlyph.ᜋ().ᜂ);
					writer.ᜀ((short)parentGlyph.ᜋ().ᜃ);

					for (int i = 0; i < compositeGlyph.ᜁ().Count; i++)
					{
						sprᤵ component = compositeGlyph.ᜁ().ᜀ(i);
						ushort flags = 0;
						// Flags 1|2|128 give 131, plus 32 for every component but the last (163).
						// Arguments are therefore always written as words, followed by a 2 by 2
						// matrix.
						flags |= (ushort)ComponentFlagsEnum.ARG_1_AND_2_ARE_WORDS;
						flags |= (ushort)ComponentFlagsEnum.WE_HAVE_A_TWO_BY_TWO;
						flags |= (ushort)ComponentFlagsEnum.ARGS_ARE_XY_VALUES;
						if (i < compositeGlyph.ᜁ().Count - 1)
						{
							flags |= (ushort)ComponentFlagsEnum.MORE_COMPONENTS;
						}
						writer.ᜁ(flags);

						// The component must have been encoded earlier through this method,
						// because its new index is taken from the key map.
						string componentKey = GetGlyphKey(compositeGlyph.ᜁ().ᜀ(i).ᜁ());
						ushort componentIndex = (ushort)glyphIndexByKey[componentKey];
						writer.ᜁ(componentIndex);

						int dx = (int)component.ᜀ().ᜀ();
						int dy = (int)component.ᜀ().ᜁ();
						writer.ᜀ((short)dx);
						writer.ᜀ((short)dy);
						writer.ᜀ(component.ᜀ().ᜂ());
						writer.ᜀ(component.ᜀ().ᜄ());
						writer.ᜀ(component.ᜀ().ᜃ());
						writer.ᜀ(component.ᜀ().ᜆ());
					}
				}
				ms.Close();
				storage = ms.ToArray();
			}
		}
		else
		{
			// простой глиф: перевести контуры в точки
			foreach (sprᴮ segment in parentGlyph.ᜀ().ᜀ())
			{
				if (segment is sprᴃ)
				{
					contour = null;
					continue;
				}

				if (contour == null)
				{
					contour = new PointList();
					contours.Add(contour);
				}

				sprᢖ moveTo;
				sprᩂ lineTo;
				hj curve;
				if ((moveTo = segment as sprᢖ) != null)
				{
					AddPoint(contour, (int)moveTo.ᜃ(), (int)moveTo.ᜂ(), 1, ref lastX, ref lastY);
				}
				else if ((lineTo = segment as sprᩂ) != null)
				{
					AddPoint(contour, (int)lineTo.ᜃ(), (int)lineTo.ᜂ(), 1, ref lastX, ref lastY);
				}
				else if ((curve = segment as hj) != null)
				{
					int fromX = lastX;
					int fromY = lastY;
					// Each curve becomes two off-curve points, each three quarters of the way from
					// an end point toward the neighbouring control, then an on-curve end point.
					// Values are truncated to int, so from (0,0) with controls (2,2) and (4,2) to
					// (6,0), the points are (1,1), (4,1) and (6,0).
					AddPoint(contour, (int)((curve.ᜈ() * 3d + fromX) / 4d), (int)((curve.ᜇ() * 3d + fromY) / 4d), 0, ref lastX, ref lastY);
					AddPoint(contour, (int)((curve.ᜅ() * 3d + curve.ᜆ()) / 4d), (int)((curve.ᜄ() * 3d + curve.ᜂ()) / 4d), 0, ref lastX, ref lastY);
					AddPoint(contour, (int)curve.ᜆ(), (int)curve.ᜂ(), 1, ref lastX, ref lastY);
				}
			}

			using (MemoryStream ms = new MemoryStream())
			{
				using (sprᥴ writer = new sprᥴ(ms))
				{
					// A glyph with no contours encodes to zero bytes.
					if (contours.Count > 0)
					{
						writer.ᜀ((short)contours.Count);
						writer.ᜀ((short)parentGlyph.ᜋ().ᜀ);
						writer.ᜀ((short)parentGlyph.ᜋ().ᜁ);
						writer.ᜀ((short)parentGlyph.ᜋ().ᜂ);
						writer.ᜀ((short)parentGlyph.ᜋ().ᜃ);

						// конечные точки контуров
						int pointCount = 0;
						foreach (PointList points in contours)
						{
							pointCount += points.Count;
							writer.ᜁ((ushort)(pointCount - 1));
						}

						// длина инструкций
						writer.ᜁ((ushort)0);

						// признаки точек
						foreach (PointList points in contours)
						{
							for (int i = 0; i < points.Count; i++)
							{
								OutlinePoint point = points[i];
								// Flags are only 0 or 1, with no short-vector or same bits, so
								// every delta below must be written as a full two-byte value.
								writer.ᜀ(point.Flag);
							}
						}

						// х координаты
						foreach (PointList points in contours)
						{
							for (int i = 0; i < points.Count; i++)
							{
								OutlinePoint point = points[i];
								writer.ᜀ((short)point.DeltaX);
							}
						}

						// у координаты
						foreach (PointList points in contours)
						{
							for (int i = 0; i < points.Count; i++)
							{
								OutlinePoint point = points[i];
								writer.ᜀ((short)point.DeltaY);
							}
						}
					}
				}
				ms.Close();
				storage = ms.ToArray();
			}
		}

		glyphDataList.Add(storage);
		if (key != null)
		{
			// The new position in glyphDataList is the glyph's index in the output, and later
			// identical keys map back to it.
			glyphIndexByKey[key] = (ushort)(glyphDataList.Count - 1);
		}
	}

	/*	ключ глифа для кеша */
	private static string GetGlyphKey(sprᴤ parentGlyph)
	{
		// The key combines the source font object's hash with the glyph index, so the same index
		// from two fonts gives two entries.
		if (!ReferenceEquals(parentGlyph.ᜅ(), sprᴤ.hk.ᜃ))
		{
			int fontHash = parentGlyph.ᜅ().ᜂ().GetHashCode();
			int index = ((sprᣤ)parentGlyph.ᜅ().ᜀ()).ᜂ();
			return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 15), fontHash, index);
		}
		return null;
	}

	/*	добавить точку со смещением относительно предыдущей */
	private void AddPoint(PointList points, int x, int y, byte flag, ref int lastX, ref int lastY)
	{
		OutlinePoint point = default(OutlinePoint);
		// The flag starts at 0, so the result is just the flag passed in.
		point.Flag = (byte)(point.Flag | flag);
		// Deltas are taken from the previous point added, even when it belongs to an earlier
		// contour or glyph; from (10,5) to (14,2) gives (4,-3).
		point.DeltaX = x - lastX;
		point.DeltaY = y - lastY;
		points.Add(point);
		lastX = x;
		lastY = y;
	}

	/*	данные таблицы из закешированных глифов */
	internal override void ᜀ(out byte[] tableData, out uint checkSum, out uint tableLength)
	{
		// When ᜣ() is false, the base class output is used and the encoded list is ignored.
		if (!ᜣ())
		{
			base.ᜀ(out tableData, out checkSum, out tableLength);
			return;
		}

		using (MemoryStream ms = new MemoryStream())
		{
			using (sprᥴ writer = new sprᥴ(ms, true))
			{
				// Glyphs are written in the order they were encoded, which matches the indices
				// stored in the key map.
				foreach (byte[] data in glyphDataList)
				{
					writer.ᜀ(data);
				}
				this.ᜀ(writer, ms, out tableData, out checkSum, out tableLength);
			}
		}
	}
    
    #endregion

}
