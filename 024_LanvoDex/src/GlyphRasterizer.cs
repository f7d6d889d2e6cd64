/// <summary>
/// Turns a glyph outline whose points are in 1/64-pixel units into anti-aliased coverage and hands
/// each covered pixel to the Surface. BeginRender checks the request, sets ClipBounds and calls
/// ClipSpan. ClipSpan clips the outline's pixel box and then works through horizontal bands. For
/// each band, FlushOutline walks the outline through the four Callbacks delegates (MoveTo, AddLine,
/// AddQuad, AddCubic); these flatten curves into lines and gather area and cover per pixel cell
/// into SpanTable, using the shared pen state (CurrentX/Y, StartX/Y, CoverSum/CoverTotal,
/// HasPendingSpan). A band whose walk returns nonzero is halved and retried. Otherwise
/// RenderScanlines turns the sorted cells into runs of equal coverage and EmitScanline writes them
/// pixel by pixel.
/// </summary>
internal class GlyphRasterizer : IByteSource {
	public System.Collections.SortedList SpanTable;
	public int MaxCellCount;
	public int CellCount;
	public long MinX;
	public long MaxX;
	public long MinY;
	public long MaxY;
	public int CoverSum;
	public int CoverTotal;
	public int HasPendingSpan;
	public int StartX;
	public int StartY;
	public int Scanline;
	public int ClipState;
	public long CurrentX;
	public long CurrentY;
	public long CurrentY256;
	public CurvePoint[] BezierPoints;
	public int[] BezierLevels;
	public GlyphOutline Outline;
	public IClipRegion Surface;
	private GlyphMetrics2 target;
	public ClipLimits ClipBounds;
	public ScanlineSpan[] Scanlines;
	public int ScanlineCount;
	public OutputSink Output;
	public object UserData;
	public int ScanlineY;
	public int FlattenTolerance;
	public int RecursionCount;
	public int CellSize;
	public int HalfCellSize;
	public int PendingFlags;
	public int ClipFlags;
	public int Mode;
	public long Epoch;
	public int FillRule;
	public int Winding;
	public int Depth;
	public int Offset;
	public byte[] Buffer;
	public long OriginX;
	public long OriginY;
	public long Extent;
	public int Stride;
	public int[] Deltas;
	public ushort Format;
	public byte[] Pattern;
	public byte[] Mask;
	public long LeftBound;
	public long TopBound;
	public long RightBound;
	public long BottomBound;
	public ushort Alpha;
	public bool IsVisible;
	public bool IsDirty;
	public long GlyphWidth;
	public long GlyphHeight;
	public short OffsetX;
	public short OffsetY;
	public short Advance;
	public Hinter HintingState;
	public PositionChangedHandler Fill;
	public PositionChangedHandler Stroke;
	public GradientPaint Gradient;
	public byte Opacity;
	public bool IsCached;
	private EdgeBucket[] edgeBuckets;
	private LevelBucket[] levelBuckets;
	public int BandCount;
	public int[] CoverageTable;
	public RenderCallbacks Callbacks;

	public GlyphRasterizer() {
		SpanTable = new System.Collections.SortedList(new SpanComparer());
		MaxCellCount = 1024;
		FlattenTolerance = 128;
		BezierPoints = new CurvePoint[97];
		for (int i = 0; i < 97; i++) {
			BezierPoints[i] = new CurvePoint();
		}
		BezierLevels = new int[32];
		Scanlines = new ScanlineSpan[32];
		edgeBuckets = new EdgeBucket[97];
		levelBuckets = new LevelBucket[16];
		CoverageTable = new int[256];
		Callbacks = default(RenderCallbacks);
		Callbacks.aapq = new ClipCallback(MoveTo);
		Callbacks.aapr = new LineCallback(AddLine);
		Callbacks.aaps = new CurveCallback(AddQuad);
		Callbacks.aapt = new EndCallback(AddCubic);
	}

	public int ClipSpan() {
		// Explicit stack of pending bands; each entry holds a bottom row (odu) and an exclusive
		// top row (odv). Each split halves a band's height, so the stack stays shallow.
		LevelBucket[] bands = new LevelBucket[40];
		int top = 0;
		ComputeBounds();
		ClipLimits clip = ClipBounds;
		// The outline's pixel box lies entirely outside the clip, so there is nothing to draw and
		// the result is success (0).
		if (MaxX <= clip.amxo || MinX >= clip.amxq || MaxY <= clip.amxp || MinY >= clip.amxr) {
			return 0;
		}
		if (MinX < clip.amxo) {
			MinX = clip.amxo;
		}
		if (MinY < clip.amxp) {
			MinY = clip.amxp;
		}
		if (MaxX > clip.amxq) {
			MaxX = clip.amxq;
		}
		if (MaxY > clip.amxr) {
			MaxY = clip.amxr;
		}
		// CellSize and HalfCellSize are the flatness thresholds used by SubdivideQuad and
		// SubdivideCubic. They grow with the glyph: for example, MaxX = 100 and MaxY = 20 give
		// shift 1, so CellSize is 64 and HalfCellSize is 32. Any extent above 120 gives 128 and
		// 64.
		CellSize = 32;
		HalfCellSize = 16;
		int shift = 0;
		if (MaxX > 24L || MaxY > 24L) {
			shift++;
		}
		if (MaxX > 120L || MaxY > 120L) {
			shift++;
		}
		CellSize <<= shift;
		HalfCellSize <<= shift;
		RecursionCount = 0;
		bands[0].odu = MinY;
		bands[0].odv = MaxY;
		while (top >= 0) {
			CellCount = 0;
			SpanTable.Clear();
			HasPendingSpan = 1;
			MinY = bands[top].odu;
			MaxY = bands[top].odv;
			// Cells are rebuilt from scratch for each band: the count, the table and the pending
			// flag are reset, and MinY/MaxY are narrowed to the band so that UpdateCell drops rows
			// outside it.
			if (FlushOutline() != 0) {
				long bottom = bands[top].odu;
				long upper = bands[top].odv;
				long middle = bottom + (upper - bottom >> 1);
				// A band that is one row high cannot be split. For example, bottom 10 and upper 11
				// give middle 10, and the method gives up with 1.
				if (middle == bottom) {
					return 1;
				}
				// Splits of tall bands are counted. More than 8 of them halve FlattenTolerance,
				// down to a floor of 16. The change is kept in the field, so later renders split
				// at smaller heights.
				if (upper - bottom >= FlattenTolerance) {
					RecursionCount++;
				}
				// The lower half goes on top of the stack and is rendered next. The upper half
				// stays in the slot below and is popped afterwards.
				bands[top + 1].odu = bottom;
				bands[top + 1].odv = middle;
				bands[top].odu = middle;
				bands[top].odv = upper;
				top++;
			} else {
				RenderScanlines(Surface);
				top--;
			}
		}
		if (RecursionCount > 8 && FlattenTolerance > 16) {
			FlattenTolerance /= 2;
		}
		return 0;
	}

	/// <summary>
	/// Return codes: 20 for a missing or inconsistent outline, -1 when bit 2 of wlq is clear and
	/// there is no surface, 0 for an empty outline, otherwise the result of ClipSpan.
	/// </summary>
	public int BeginRender(GlyphRequest request) {
		GlyphOutline outline = (GlyphOutline)request.wlp;
		IClipRegion surface = request.wln;
		if (surface != null) {
			request.wln.__n5feceb66ffc86f38d952786c(request.wlo.rga, request.wlo.rgb, request.wlo.rgd, request.wlo.rgc);
		}
		if (outline == null) {
			return 20;
		}
		if (outline.aapx == 0 || outline.aapw <= 0) {
			return 0;
		}
		if (outline.aaqa == null || outline.aapy == null) {
			return 20;
		}
		// The point count aapx must be exactly one more than the last entry of aaqa. A mismatch is
		// rejected before any point is read.
		if (outline.aapx != outline.aaqa[outline.aapw - 1] + 1) {
			return 20;
		}
		if ((request.wlq & 2) == 0 && surface == null) {
			return -1;
		}
		target = request.wlo;
		Outline = outline;
		ClipBounds = new ClipLimits();
		// Clip choice: with bit 2 clear the clip is the target's box from 0 to rgd and rgc; with
		// bit 2 set and bit 4 clear it is the signed 16-bit range; with both bits set it is the
		// limits supplied in wls.
		if ((request.wlq & 2) == 0) {
			ClipBounds.amxo = 0L;
			ClipBounds.amxp = 0L;
			ClipBounds.amxq = request.wlo.rgd;
			ClipBounds.amxr = request.wlo.rgc;
		} else if ((request.wlq & 4) == 0) {
			ClipBounds.amxo = -32768L;
			ClipBounds.amxp = -32768L;
			ClipBounds.amxq = 32767L;
			ClipBounds.amxr = 32767L;
		} else {
			ClipBounds = request.wls;
		}
		CellCount = 0;
		HasPendingSpan = 1;
		if (surface != null) {
			Surface = surface;
		}
		if ((request.wlq & 2) != 0) {
			UserData = request.wlr;
		}
		return ClipSpan();
	}

	/// <summary>
	/// Computes the outline's integer pixel box. The minimum is floored and the maximum is rounded
	/// up.
	/// </summary>
	public void ComputeBounds() {
		int count = Outline.aapx;
		if (count <= 0) {
			MinX = MaxX = 0L;
			MinY = MaxY = 0L;
			return;
		}
		MinX = MaxX = Outline.aapy[0].asza;
		MinY = MaxY = Outline.aapy[0].aszb;
		for (int i = 1; i < count; i++) {
			long x = Outline.aapy[i].asza;
			long y = Outline.aapy[i].aszb;
			if (x < MinX) {
				MinX = x;
			}
			if (x > MaxX) {
				MaxX = x;
			}
			if (y < MinY) {
				MinY = y;
			}
			if (y > MaxY) {
				MaxY = y;
			}
		}
		// Converts 1/64 units to pixels. For example, x from 70 to 200 gives MinX = 70>>6 = 1 and
		// MaxX = 263>>6 = 4. The arithmetic shift also floors negative values.
		MinX >>= 6;
		MinY >>= 6;
		MaxX = MaxX + 63L >> 6;
		MaxY = MaxY + 63L >> 6;
	}

	/// <summary>
	/// The callbacks leave the last cell open, so it has to be committed after the walk or its
	/// coverage would be lost.
	/// </summary>
	public int FlushOutline() {
		int result = Outline.aaqc(Callbacks, this);
		AddCell();
		return result;
	}

	/// <summary>
	/// Commits the open cell unless it lies outside the band (HasPendingSpan set) or gathered
	/// nothing. Stored coordinates are relative to MinX and MinY.
	/// </summary>
	public void AddCell() {
		if (HasPendingSpan != 0 || (CoverSum | CoverTotal) == 0) {
			return;
		}
		SpanCell cell = new SpanCell();
		cell.odw = (int)(StartX - MinX);
		cell.odx = (int)(StartY - MinY);
		cell.odz = CoverSum;
		cell.ody = CoverTotal;
		CellCount++;
		SpanTable.Add(cell, cell);
	}

	/// <summary>
	/// Sweeps the cells in table order. The running cover carries across each row, so pixels
	/// between two cells get the full accumulated cover. Cells with the same row and column are
	/// merged first.
	/// </summary>
	public void RenderScanlines(IClipRegion region) {
		if (CellCount == 0) {
			return;
		}
		int index = 0;
		int count = CellCount;
		int cover = 0;
		ScanlineY = -1;
		ScanlineCount = 0;
		while (index < count) {
			SpanCell cell = (SpanCell)SpanTable.GetByIndex(index);
			int y = cell.odx;
			int x = cell.odw;
			int area = cell.odz;
			cover += cell.ody;
			index++;
			while (index < count) {
				SpanCell next = (SpanCell)SpanTable.GetByIndex(index);
				if (next.odx != cell.odx || next.odw != cell.odw) {
					break;
				}
				area += next.odz;
				cover += next.ody;
				index++;
			}
			// A partly covered cell contributes cover*512 - area. For a full-height vertical edge
			// at sub-x 128: cover = 256, area = (128+128)*256 = 65536, so 131072 - 65536 = 65536,
			// which EmitSpan shifts down to 128, half coverage.
			if (area != 0 && x >= 0) {
				EmitSpan(x, y, cover * 512L - area, 1);
				x++;
			}
			// Cells clamped to MinX-1 come out at x = -1. They feed cover but no pixel is emitted
			// for them.
			if (x < 0) {
				x = 0;
			}
			if (index < count && cell.odx == ((SpanCell)SpanTable.GetByIndex(index)).odx) {
				int nextX = ((SpanCell)SpanTable.GetByIndex(index)).odw;
				if (nextX > x) {
					EmitSpan(x, y, cover * 512L, nextX - x);
				}
			} else {
				// After the last cell of a row, any cover left over fills to the right edge of the
				// box. The cover is then reset for the next row.
				if (cover != 0 && x < MaxX - MinX) {
					EmitSpan(x, y, cover * 512L, (int)(MaxX - x - MinX));
				}
				cover = 0;
			}
		}
		if (ScanlineCount > 0) {
			EmitScanline(ScanlineY, ScanlineCount, Scanlines);
		}
	}

	/// <summary>
	/// Area arrives at twice 256 × 256 scale, so &gt;&gt;9 gives 0..256 per pixel.
	/// </summary>
	public void EmitSpan(int x, int y, long area, int length) {
		int coverage = (int)(area >> 9);
		if (coverage < 0) {
			coverage = -coverage;
		}
		// With bit 2 of aaqb clear, the magnitude is clamped to 255. With it set, coverage folds
		// modulo 512: 384 becomes 128, and 512 becomes 0, so regions covered twice come out empty.
		if ((Outline.aaqb & 2) == 0) {
			if (coverage >= 256) {
				coverage = 255;
			}
		} else {
			coverage &= 511;
			if (coverage > 256) {
				coverage = 512 - coverage;
			} else if (coverage == 256) {
				coverage = 255;
			}
		}
		y += (int)MinY;
		x += (int)MinX;
		if (coverage == 0) {
			return;
		}
		int count = ScanlineCount;
		int index = count - 1;
		// Extends the previous span when this one touches it on the same row with the same
		// coverage, instead of starting a new span.
		if (count > 0 && ScanlineY == y && Scanlines[index].aaph + Scanlines[index].aapi == x && Scanlines[index].aapj == coverage) {
			Scanlines[index].aapi = (ushort)(Scanlines[index].aapi + length);
			return;
		}
		// The buffer holds 32 spans. It is flushed when the row changes or when it is full.
		if (ScanlineY != y || count >= 32) {
			if (count > 0) {
				EmitScanline(ScanlineY, count, Scanlines);
			}
			ScanlineCount = 0;
			ScanlineY = y;
			index = 0;
		} else {
			index++;
		}
		Scanlines[index].aaph = (short)x;
		Scanlines[index].aapi = (ushort)length;
		Scanlines[index].aapj = (byte)coverage;
		ScanlineCount++;
	}

	/// <summary>
	/// Shifting by 2 turns 1/64 units into 1/256 subpixels. Shifting by 8 then gives the pixel
	/// cell.
	/// </summary>
	public int MoveTo(CurvePoint point, object user) {
		AddCell();
		long x = point.asza << 2;
		long y = point.aszb << 2;
		CurrentX = x;
		CurrentY = y;
		StartPath((int)(CurrentX >> 8), (int)(CurrentY >> 8));
		return 0;
	}

	public void StartPath(int ex, int ey) {
		// Everything left of the box collapses into column MinX-1, so its cover still reaches the
		// row sweep.
		if (ex < MinX) {
			ex = (int)(MinX - 1L);
		}
		CoverSum = 0;
		CoverTotal = 0;
		StartX = ex;
		StartY = ey;
		// CurrentY256 is the subpixel y at the bottom of the current cell row. DrawLine measures
		// fractions from it.
		CurrentY256 = StartY << 8;
		HasPendingSpan = 0;
		UpdateCell(ex, ey);
	}

	public void UpdateCell(int ex, int ey) {
		// Cells outside the band rows or to the right of the box are not stored. HasPendingSpan
		// makes AddCell skip them until the pen re-enters.
		bool outside = ey < MinY || ey >= MaxY || ex > MaxX;
		if (outside) {
			AddCell();
			HasPendingSpan = 1;
			CoverSum = 0;
			CoverTotal = 0;
		} else {
			if (ex < MinX) {
				ex = (int)(MinX - 1L);
			}
			if (ex != StartX || ey != StartY) {
				AddCell();
				CoverSum = 0;
				CoverTotal = 0;
			}
			HasPendingSpan = 0;
		}
		StartX = ex;
		StartY = ey;
	}

	public int AddLine(CurvePoint point, object user) {
		DrawLine(point.asza << 2, point.aszb << 2);
		return 0;
	}

	/// <summary>
	/// Splits a line at each pixel-row boundary and gives each piece to AccumulateLine. Lines
	/// wholly outside the band only move the pen.
	/// </summary>
	public void DrawLine(long toX, long toY) {
		int ey1 = (int)(CurrentY256 >> 8);
		int ey2 = (int)(toY >> 8);
		int fy1 = (int)(CurrentY - CurrentY256);
		int fy2 = (int)(toY - (ey2 << 8));
		long dx = toX - CurrentX;
		long dy = toY - CurrentY;
		int low = ey1;
		int high = ey2;
		if (ey1 > ey2) {
			low = ey2;
			high = ey1;
		}
		if (low < MaxY && high >= MinY) {
			if (ey1 == ey2) {
				AccumulateLine(ey1, CurrentX, fy1, toX, fy2);
			} else {
				long p;
				long first;
				int incr;
				if (dy >= 0L) {
					// Finds the x where the line crosses the first row boundary. From (0,64) to
					// (256,576): dx = 256, dy = 512, fy1 = 64, so p = 192*256 = 49152 and delta =
					// 96, giving x = 96 at y = 256.
					p = (256L - fy1) * dx;
					first = 256L;
					incr = 1;
				} else {
					p = fy1 * dx;
					first = 0L;
					incr = -1;
					dy = -dy;
				}
				int delta = (int)(p / dy);
				int mod = (int)(p % dy);
				// Floors the division for negative dx, so the remainder stays in [0, dy).
				if (mod < 0) {
					delta--;
					mod += (int)dy;
				}
				long x = CurrentX + delta;
				AccumulateLine(ey1, CurrentX, fy1, x, (int)first);
				ey1 += incr;
				UpdateCell((int)(x >> 8), ey1);
				if (ey1 != ey2) {
					// Each further row advances x by lift plus a carry taken from the remainder,
					// stepping in integers with no drift. In the example, lift = 65536/512 = 128
					// and rem = 0.
					p = 256L * dx;
					int lift = (int)(p / dy);
					int rem = (int)(p % dy);
					if (rem < 0) {
						lift--;
						rem += (int)dy;
					}
					// Biasing mod by -dy makes the test mod >= 0 signal that a carry into delta is
					// due.
					mod -= (int)dy;
					while (ey1 != ey2) {
						delta = lift;
						mod += rem;
						if (mod >= 0) {
							mod -= (int)dy;
							delta++;
						}
						long x2 = x + delta;
						AccumulateLine(ey1, x, (int)(256L - first), x2, (int)first);
						x = x2;
						ey1 += incr;
						UpdateCell((int)(x >> 8), ey1);
					}
				}
				AccumulateLine(ey1, x, (int)(256L - first), toX, fy2);
			}
		}
		CurrentX = toX;
		CurrentY = toY;
		CurrentY256 = ey2 << 8;
	}

	/// <summary>
	/// Works within one row ey, adding twice the trapezoid area to CoverSum and the signed height
	/// to CoverTotal for each column crossed.
	/// </summary>
	public void AccumulateLine(int ey, long x1, int y1, long x2, int y2) {
		long dx = x2 - x1;
		int ex1 = (int)(x1 >> 8);
		int ex2 = (int)(x2 >> 8);
		int fx1 = (int)(x1 - (ex1 << 8));
		int fx2 = (int)(x2 - (ex2 << 8));
		// A horizontal piece adds no coverage; it only moves the current cell to the end column.
		if (y1 == y2) {
			UpdateCell(ex2, ey);
			return;
		}
		int delta;
		if (ex1 == ex2) {
			delta = y2 - y1;
			// The piece stays in one column: the area is (fx1+fx2)*delta, twice the mean x times
			// the height.
			CoverSum += (fx1 + fx2) * delta;
			CoverTotal += delta;
			return;
		}
		long p;
		long first;
		int incr;
		if (dx >= 0L) {
			p = (256L - fx1) * (y2 - y1);
			first = 256L;
			incr = 1;
		} else {
			p = fx1 * (y2 - y1);
			first = 0L;
			incr = -1;
			dx = -dx;
		}
		delta = (int)(p / dx);
		int mod = (int)(p % dx);
		if (mod < 0) {
			delta--;
			mod += (int)dx;
		}
		CoverSum += (int)(fx1 + first) * delta;
		CoverTotal += delta;
		ex1 += incr;
		UpdateCell(ex1, ey);
		y1 += delta;
		if (ex1 != ex2) {
			// y1 has already been advanced by delta, so this is 256 times the whole height change.
			// lift is then the y change per full column.
			p = 256L * (y2 - y1 + delta);
			int lift = (int)(p / dx);
			int rem = (int)(p % dx);
			if (rem < 0) {
				lift--;
				rem += (int)dx;
			}
			mod -= (int)dx;
			while (ex1 != ex2) {
				delta = lift;
				mod += rem;
				if (mod >= 0) {
					mod -= (int)dx;
					delta++;
				}
				// A column crossed from edge to edge has fx1+fx2 = 0+256, so it adds 256 per unit
				// of height.
				CoverSum += 256 * delta;
				CoverTotal += delta;
				y1 += delta;
				ex1 += incr;
				UpdateCell(ex1, ey);
			}
		}
		delta = y2 - y1;
		CoverSum += (int)(fx2 + 256L - first) * delta;
		CoverTotal += delta;
	}

	public int AddQuad(CurvePoint control, CurvePoint to, object user) {
		SubdivideQuad(control, to);
		return 0;
	}

	public void SubdivideQuad(CurvePoint control, CurvePoint to) {
		// Second difference of the quadratic in 1/64 units (start + end - 2·control), taken as the
		// larger of x and y, measures how far it bends from a line.
		long dx = (CurrentX >> 2) + to.asza - (control.asza << 1);
		if (dx < 0L) {
			dx = -dx;
		}
		long dy = (CurrentY >> 2) + to.aszb - (control.aszb << 1);
		if (dy < 0L) {
			dy = -dy;
		}
		if (dx < dy) {
			dx = dy;
		}
		int level = 1;
		// Each halving of the curve divides the bend by 4, so every shift by 2 adds a level. For
		// example, a bend of 1000 with CellSize 32 gives 31 → 7 → 1 → 0, so level 4.
		dx /= CellSize;
		while (dx > 0L) {
			dx >>= 2;
			level++;
		}
		// Caps the depth at 32 so the 97-point stack and the 32-entry level array cannot overflow.
		int maxLevel = System.Math.Min(BezierLevels.Length, (BezierPoints.Length - 5) / 2 + 1);
		if (level > maxLevel) {
			level = maxLevel;
		}
		// Flat enough: two lines through the curve's midpoint at t = ½, which is (p0 + 2p1 +
		// p2)/4.
		if (level <= 1) {
			long toX = to.asza << 2;
			long toY = to.aszb << 2;
			long midX = (CurrentX + toX + 2L * (control.asza << 2)) / 4L;
			long midY = (CurrentY + toY + 2L * (control.aszb << 2)) / 4L;
			DrawLine(midX, midY);
			DrawLine(toX, toY);
			return;
		}
		CurvePoint[] arc = BezierPoints;
		int[] levels = BezierLevels;
		int index = 0;
		int top = 0;
		levels[0] = level;
		// The stack holds points in reverse, end first, then control, with the start at the
		// highest index.
		arc[index].asza = to.asza << 2;
		arc[index].aszb = to.aszb << 2;
		arc[index + 1].asza = control.asza << 2;
		arc[index + 1].aszb = control.aszb << 2;
		arc[index + 2].asza = CurrentX;
		arc[index + 2].aszb = CurrentY;
		while (top >= 0) {
			level = levels[top];
			if (level > 1) {
				long min, max, y;
				min = max = arc[index].aszb;
				y = arc[index + 1].aszb;
				if (y < min) {
					min = y;
				}
				if (y > max) {
					max = y;
				}
				y = arc[index + 2].aszb;
				if (y < min) {
					min = y;
				}
				if (y > max) {
					max = y;
				}
				// Only sub-curves that reach the band are split further. The others are drawn at
				// once as two lines.
				if ((int)(min >> 8) < MaxY && (int)(max >> 8) >= MinY) {
					SplitCurveAt(arc, index);
					// After a split, the upper three slots hold the half starting at the pen, so
					// drawing continues in path order.
					index += 2;
					top++;
					levels[top] = levels[top - 1] = level - 1;
					continue;
				}
			}
			long endX = arc[index].asza;
			long endY = arc[index].aszb;
			long middleX = (CurrentX + endX + 2L * arc[index + 1].asza) / 4L;
			long middleY = (CurrentY + endY + 2L * arc[index + 1].aszb) / 4L;
			DrawLine(middleX, middleY);
			DrawLine(endX, endY);
			top--;
			index -= 2;
		}
	}

	/// <summary>
	/// Same split as SplitCurveAt with start 0.
	/// </summary>
	public void SplitCurve(CurvePoint[] arc) {
		long a, b;
		arc[4].asza = arc[2].asza;
		b = arc[1].asza;
		a = arc[3].asza = (arc[2].asza + b) / 2L;
		b = arc[1].asza = (arc[0].asza + b) / 2L;
		arc[2].asza = (a + b) / 2L;
		arc[4].aszb = arc[2].aszb;
		b = arc[1].aszb;
		a = arc[3].aszb = (arc[2].aszb + b) / 2L;
		b = arc[1].aszb = (arc[0].aszb + b) / 2L;
		arc[2].aszb = (a + b) / 2L;
	}

	/// <summary>
	/// Splits the quadratic at index start in half at t = ½. Afterwards start..start+2 is the end
	/// half and start+2..start+4 is the start half, sharing the midpoint.
	/// </summary>
	public void SplitCurveAt(CurvePoint[] arc, int start) {
		long a, b;
		arc[start + 4].asza = arc[start + 2].asza;
		b = arc[start + 1].asza;
		a = arc[start + 3].asza = (arc[start + 2].asza + b) / 2L;
		b = arc[start + 1].asza = (arc[start].asza + b) / 2L;
		arc[start + 2].asza = (a + b) / 2L;
		arc[start + 4].aszb = arc[start + 2].aszb;
		b = arc[start + 1].aszb;
		a = arc[start + 3].aszb = (arc[start + 2].aszb + b) / 2L;
		b = arc[start + 1].aszb = (arc[start].aszb + b) / 2L;
		arc[start + 2].aszb = (a + b) / 2L;
	}

	public int AddCubic(CurvePoint control1, CurvePoint control2, CurvePoint to, object user) {
		SubdivideCubic(control1, control2, to);
		return 0;
	}

	public void SubdivideCubic(CurvePoint control1, CurvePoint control2, CurvePoint to) {
		// Two bend measures are taken: da from the first control point, scaled by HalfCellSize,
		// and db from both control points, scaled by CellSize. The loop runs until both reach
		// zero.
		long dx = (CurrentX >> 2) + to.asza - (control1.asza << 1);
		if (dx < 0L) {
			dx = -dx;
		}
		long dy = (CurrentY >> 2) + to.aszb - (control1.aszb << 1);
		if (dy < 0L) {
			dy = -dy;
		}
		if (dx < dy) {
			dx = dy;
		}
		long da = dx;
		dx = (CurrentX >> 2) + to.asza - 3L * (control1.asza + control2.asza);
		if (dx < 0L) {
			dx = -dx;
		}
		dy = (CurrentY >> 2) + to.aszb - 3L * (control1.aszb + control2.aszb);
		if (dy < 0L) {
			dy = -dy;
		}
		if (dx < dy) {
			dx = dy;
		}
		long db = dx;
		int level = 1;
		da /= HalfCellSize;
		db /= CellSize;
		while (da > 0L || db > 0L) {
			da >>= 2;
			db >>= 3;
			level++;
		}
		// (97-7)/3+1 = 31, so cubic depth is capped at 31 levels.
		int maxLevel = System.Math.Min(BezierLevels.Length, (BezierPoints.Length - 7) / 3 + 1);
		if (level > maxLevel) {
			level = maxLevel;
		}
		if (level <= 1) {
			long toX = to.asza << 2;
			long toY = to.aszb << 2;
			// Midpoint of the cubic at t = ½, which is (p0 + 3p1 + 3p2 + p3)/8.
			long midX = (CurrentX + toX + 3L * (control1.asza + control2.asza << 2)) / 8L;
			long midY = (CurrentY + toY + 3L * (control1.aszb + control2.aszb << 2)) / 8L;
			DrawLine(midX, midY);
			DrawLine(toX, toY);
			return;
		}
		CurvePoint[] arc = BezierPoints;
		arc[0].asza = to.asza << 2;
		arc[0].aszb = to.aszb << 2;
		arc[1].asza = control2.asza << 2;
		arc[1].aszb = control2.aszb << 2;
		arc[2].asza = control1.asza << 2;
		arc[2].aszb = control1.aszb << 2;
		arc[3].asza = CurrentX;
		arc[3].aszb = CurrentY;
		int[] levels = BezierLevels;
		int top = 0;
		int index = 0;
		levels[0] = level;
		while (top >= 0) {
			level = levels[top];
			if (level > 1) {
				long min, max, y;
				min = max = arc[index].aszb;
				y = arc[index + 1].aszb;
				if (y < min) {
					min = y;
				}
				if (y > max) {
					max = y;
				}
				y = arc[index + 2].aszb;
				if (y < min) {
					min = y;
				}
				if (y > max) {
					max = y;
				}
				y = arc[index + 3].aszb;
				if (y < min) {
					min = y;
				}
				if (y > max) {
					max = y;
				}
				if ((int)(min >> 8) < MaxY && (int)(max >> 8) >= MinY) {
					SubdivideCurveAt(arc, index);
					index += 3;
					top++;
					levels[top] = levels[top - 1] = level - 1;
					continue;
				}
			}
			long endX = arc[index].asza;
			long endY = arc[index].aszb;
			long middleX = (CurrentX + endX + 3L * (arc[index + 1].asza + arc[index + 2].asza)) / 8L;
			long middleY = (CurrentY + endY + 3L * (arc[index + 1].aszb + arc[index + 2].aszb)) / 8L;
			DrawLine(middleX, middleY);
			DrawLine(endX, endY);
			top--;
			index -= 3;
		}
	}

	/// <summary>
	/// Same split as SubdivideCurveAt with start 0.
	/// </summary>
	public void SubdivideCurve(CurvePoint[] arc) {
		long a, b, c, d;
		arc[6].asza = arc[3].asza;
		c = arc[1].asza;
		d = arc[2].asza;
		arc[1].asza = a = (arc[0].asza + c) / 2L;
		arc[5].asza = b = (arc[3].asza + d) / 2L;
		c = (c + d) / 2L;
		arc[2].asza = a = (a + c) / 2L;
		arc[4].asza = b = (b + c) / 2L;
		arc[3].asza = (a + b) / 2L;
		arc[6].aszb = arc[3].aszb;
		c = arc[1].aszb;
		d = arc[2].aszb;
		arc[1].aszb = a = (arc[0].aszb + c) / 2L;
		arc[5].aszb = b = (arc[3].aszb + d) / 2L;
		c = (c + d) / 2L;
		arc[2].aszb = a = (a + c) / 2L;
		arc[4].aszb = b = (b + c) / 2L;
		arc[3].aszb = (a + b) / 2L;
	}

	/// <summary>
	/// Splits the cubic at t = ½. start..start+3 becomes the end half and start+3..start+6 the
	/// start half.
	/// </summary>
	public void SubdivideCurveAt(CurvePoint[] arc, int start) {
		long a, b, c, d;
		arc[start + 6].asza = arc[start + 3].asza;
		c = arc[start + 1].asza;
		d = arc[start + 2].asza;
		arc[start + 1].asza = a = (arc[start].asza + c) / 2L;
		arc[start + 5].asza = b = (arc[start + 3].asza + d) / 2L;
		c = (c + d) / 2L;
		arc[start + 2].asza = a = (a + c) / 2L;
		arc[start + 4].asza = b = (b + c) / 2L;
		arc[start + 3].asza = (a + b) / 2L;
		arc[start + 6].aszb = arc[start + 3].aszb;
		c = arc[start + 1].aszb;
		d = arc[start + 2].aszb;
		arc[start + 1].aszb = a = (arc[start].aszb + c) / 2L;
		arc[start + 5].aszb = b = (arc[start + 3].aszb + d) / 2L;
		c = (c + d) / 2L;
		arc[start + 2].aszb = a = (a + c) / 2L;
		arc[start + 4].aszb = b = (b + c) / 2L;
		arc[start + 3].aszb = (a + b) / 2L;
	}

	/// <summary>
	/// Spans with zero coverage are skipped. Every other pixel of a span is passed to Surface one
	/// at a time.
	/// </summary>
	public void EmitScanline(int y, int count, ScanlineSpan[] spans) {
		int index = 0;
		while (count > 0) {
			byte coverage = spans[index].aapj;
			if (coverage != 0) {
				for (int i = 0; i < spans[index].aapi; i++) {
					Surface.__n5feceb66ffc86f38d952786c(spans[index].aaph + i, y, (int)coverage);
				}
			}
			count--;
			index++;
		}
	}
}
