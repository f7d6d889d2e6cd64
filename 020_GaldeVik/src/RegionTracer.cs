/// <summary>
/// Turns a set of traced points into a byte sequence and a run-length profile of that sequence.
/// ComputeRegion reads one value per point from Projection and caches the list in ResultRegion.
/// ComputeRow builds on that list and caches its result in CurrentRow, keyed by the threshold kept
/// in Filter.
/// </summary>
internal class RegionTracer : ShapeElement
	{
		internal RegionTracer(int x, int y, int width, int height, sprᤠ context, ScanOptions2 options)
			: this(x, y, width, height, context, options, null)
		{
		}

		internal RegionTracer(int x, int y, int width, int height, sprᤠ context, ScanOptions2 options, Border border)
			: base(x, y, width, height, context, options, border)
		{
		}

		internal RegionTracer(IPointEnumerator points, sprᤠ context)
			: base(points, context)
		{
		}

		internal override ByteSource ComputeRegion()
		{
            // The list is cached after the first call, so later changes to the points are not
            // picked up while ResultRegion stays set.
            if (this.ResultRegion != null)
            {
                return this.ResultRegion;
            }
            SimpleByteList list = new SimpleByteList();
            this.Enumerator.Reset();
            while (this.Enumerator.MoveNext())
            {
                System.Drawing.Point point = this.Enumerator.ᜀ();
                list.Add(this.Projection.ᜀ(point.X, point.Y));
            }
            this.ResultRegion = new ArrayByteSource(list.ToByteArray());
            return this.ResultRegion;
		}

		/// <summary>
		/// Splits the region into runs with the same IsLess outcome and records a length per run.
		/// Example: outcomes true, true, false, false, false, true give run indices 0, 0, 1, 1, 1,
		/// 2 and lengths 2, 3, 1. With an empty region only entry 0 is written, as 0.
		/// </summary>
		internal override sprᤸ ComputeRow(int threshold)
		{
			// The cache is reused only for the same threshold; a different threshold rebuilds the
			// runs and overwrites the cache.
			if (this.CurrentRow != null && this.Filter == threshold)
			{
				return this.CurrentRow;
			}
			this.Filter = threshold;
			sprᤸ row = new sprᤸ(System.Math.Max(this.Projection.ᜋ().Height, this.Projection.ᜋ().Width));
			row.ᜂ(0, 0);
			int runIndex = 0;
			bool state = true;
			ByteSource region = this.ComputeRegion();
			LessThanComparer matcher = new LessThanComparer();
			if (region.Count() > 0)
			{
				// Seeding state from the first value makes the first run start at index 0 instead
				// of opening an empty run.
				state = matcher.IsLess(region.ᜀ(0), threshold);
			}
			for (int i = 0; i < region.Count(); i++)
			{
				if (matcher.IsLess(region.ᜀ(i), threshold) != state)
				{
					state = !state;
					runIndex = runIndex + 1;
					row.ᜂ(runIndex, 0);
				}
				row.ᜂ(runIndex, row.ᜀ(runIndex) + 1);
			}
			this.CurrentRow = row;
			return this.CurrentRow;
		}
	}
