/*
 * Samples horizontal scanlines across a rectangle of an image and splits each row into alternating
 * runs of pixels below and above a threshold. It snaps those runs to whole multiples of ᜉ in
 * groups of 17, then rebuilds each row as a bit list framed by fixed start and stop run patterns.
 * The rows are trimmed toward a common width and marked into a di matrix. Null comes back when ᜂ()
 * is not positive, the height or ᜉ is not positive, no row is kept, or row ᜄ() values differ by a
 * ratio above 1.5.
 */
using System;
using System.Drawing;

internal partial class spr៑
{
	/// <summary>
	/// Only topLeft, topRight.X and bottomLeft.Y are read, so the scan covers columns topLeft.X to
	/// topRight.X and rows topLeft.Y to bottomLeft.Y, both inclusive.
	/// </summary>
	private di ᜀ(sprᤠ image, Point topLeft, Point bottomLeft, Point topRight)
	{
		if (ᜂ() <= 0)
		{
			return null;
		}
		Point start = topLeft;
		Point end = new Point(topRight.X, bottomLeft.Y);
		int height = end.Y - start.Y;
		if (height <= 0)
		{
			return null;
		}
		float moduleWidth = ᜉ;
		if (moduleWidth <= 0f)
		{
			return null;
		}
		// Starts half a step of ᜊ below the top; e.g. top 100 and ᜊ of 3.4 gives 101.7, truncated
		// to row 101.
		int firstRow = (int)(start.Y + ᜊ / 2f);
		int lastRow = end.Y;
		// With ᜊ of 3.4 this is 0.4 per row; once rowError passes 1 the sampled row moves down
		// one.
		float rowFraction = Math.Abs((int)ᜊ - ᜊ);
		float rowError = 0f;
		int startX = start.X;
		int endX = end.X;
		int threshold = image.ᜀ();
		ia rows = new ia();
		sprᤸ previousRuns = new sprᤸ();
		for (float y = firstRow; y <= lastRow; y += ᜊ)
		{
			int row = (int)y;
			bool dark = true;
			sprᤸ runs = new sprᤸ();
			if (rowError > 1f)
			{
				row++;
				rowError--;
			}
			if (row > lastRow)
			{
				break;
			}
			for (int x = startX; x <= endX; x++)
			{
				int pixel = image.ᜀ(x, row);
				if (runs.Count == 0)
				{
					// The first pixel sets the colour of run 0, and later runs alternate from it,
					// while the bit rebuild always treats even runs as 1.
					dark = pixel < threshold;
					runs.Add(1);
				}
				else if (pixel < threshold == dark)
				{
					runs.ᜂ(runs.Count - 1, runs.ᜀ(runs.Count - 1) + 1);
				}
				else
				{
					runs.Add(1);
					dark = !dark;
				}
			}
			rowError += rowFraction;
			// With ᜉ of at least 2, one-pixel runs are folded away: at either end they merge into
			// their neighbour, in the middle they take a pixel from the next run.
			if (ᜉ >= 2f)
			{
				for (int i = 0; i < runs.Count; i++)
				{
					int run = runs.ᜀ(i);
					if (run > 1)
					{
						continue;
					}
					if (i == 0)
					{
						runs.ᜂ(i + 1, runs.ᜀ(i + 1) + run);
						runs.RemoveAt(i);
						i--;
					}
					else if (i == runs.Count - 1)
					{
						runs.ᜂ(i - 1, runs.ᜀ(i - 1) + run);
						runs.RemoveAt(i);
						i--;
					}
					else
					{
						runs.ᜂ(i, runs.ᜀ(i) + 1);
						runs.ᜂ(i + 1, runs.ᜀ(i + 1) - 1);
					}
				}
			}
			// Rows for which runs.ᜀ(previousRuns) is true add nothing.
			if (runs.ᜀ(previousRuns))
			{
				continue;
			}
			previousRuns = new sprᤸ(runs.ᜂ());
			sprᤸ remaining = runs.ᜁ();
			// The start pattern sums to 17 and the stop pattern to 18, and they replace the
			// scanned edges.
			sprᤸ startPattern = new sprᤸ(new int[] { 8, 1, 1, 1, 1, 1, 1, 3 });
			sprᤸ stopPattern = new sprᤸ(new int[] { 7, 1, 1, 3, 1, 1, 1, 2, 1 });
			ia codewords = new ia();
			remaining = remaining.ᜁ(8, remaining.ᜄ() - 10);
			while (remaining.ᜄ() > 0)
			{
				sprᤸ codeword = remaining.ᜁ(0, 7);
				if (codeword == null)
				{
					remaining.Clear();
					continue;
				}
				int next = 8;
				// Keeps adding runs while the group, plus two pixels of slack, is under 17 times
				// ᜉ.
				while (codeword.ᜅ() + 2 < ᜉ * 17f && next < remaining.Count)
				{
					codeword.Add(remaining.ᜀ(next));
					next++;
				}
				// On an overshoot above half of ᜉ, the group is cut at exactly 17 times ᜉ and the
				// excess goes back into remaining, whole or in two parts depending on the parity
				// of the count.
				if (codeword.ᜅ() > ᜉ * 17f + ᜉ / 2f)
				{
					int taken = 0;
					sprᤸ trimmed = new sprᤸ();
					while (trimmed.ᜅ() < ᜉ * 17f)
					{
						trimmed.Add(codeword.ᜀ(taken));
						taken++;
					}
					int excess = trimmed.ᜅ() - (int)(ᜉ * 17f);
					trimmed.ᜂ(trimmed.Count - 1, trimmed.ᜀ(trimmed.Count - 1) - excess);
					if (excess > ᜉ / 2f)
					{
						int count = 1;
						int total = excess;
						for (int k = taken; k < remaining.Count; k++)
						{
							total += remaining.ᜀ(k);
							count++;
							if (total >= ᜉ * 17f)
							{
								if (count % 2 == 0)
								{
									remaining.Insert(taken, excess);
								}
								else
								{
									int first = (int)(excess - ᜉ);
									int second = excess - first;
									if (second > 0)
									{
										remaining.Insert(taken, second);
									}
									if (first > 0)
									{
										remaining.Insert(taken, first);
									}
								}
								break;
							}
						}
					}
					else
					{
						remaining.ᜂ(taken, remaining.ᜀ(taken) + excess);
					}
					codeword.Clear();
					foreach (int part in trimmed)
					{
						codeword.Add(part);
					}
				}
				sprᜳ widths = new sprᜳ();
				foreach (int part in codeword)
				{
					widths.Add((float)part);
				}
				for (int j = 0; j < widths.Count; j++)
				{
					float width = widths.ᜀ(j);
					// Rounds each width to whole modules and carries the remainder into the next
					// run; the last run is forced so the codeword sums to 17, but never below 1.
					float modules = width / ᜉ;
					int whole = (int)modules;
					float fraction = modules - whole;
					if (Math.Abs(fraction) <= 0.01)
					{
						widths.ᜀ(j, (float)whole);
					}
					else if (j >= widths.Count - 1)
					{
						widths.ᜀ(j, (float)(whole > 0 ? whole : 1));
						while ((widths.ᜅ() > 17f) && (widths.ᜀ(widths.Count - 1) > 1f))
						{
							widths.ᜀ(widths.Count - 1, widths.ᜀ(widths.Count - 1) - 1f);
						}
						while (widths.ᜅ() < 17f)
						{
							widths.ᜀ(widths.Count - 1, widths.ᜀ(widths.Count - 1) + 1f);
						}
					}
					else if (fraction < 0.5)
					{
						// E.g. ᜉ of 3 and a 7-pixel run: 2.33 becomes 2 and 1 pixel moves to the
						// next run, whereas 8 pixels rounds to 3 and borrows 1.
						widths.ᜀ(j, (float)(whole > 0 ? whole : 1));
						widths.ᜀ(j + 1, widths.ᜀ(j + 1) + fraction * ᜉ);
					}
					else
					{
						widths.ᜀ(j, (float)(whole + 1));
						widths.ᜀ(j + 1, widths.ᜀ(j + 1) - (1f - fraction) * ᜉ);
					}
				}
				sprᤸ rounded = new sprᤸ();
				foreach (float value in widths)
				{
					rounded.Add((int)value);
				}
				codewords.Add(rounded);
				remaining.RemoveRange(0, widths.Count);
			}
			runs.Clear();
			runs.AddRange(startPattern.ᜂ());
			foreach (sprᤸ codewordRuns in codewords)
			{
				runs.AddRange(codewordRuns.ᜂ());
			}
			runs.AddRange(stopPattern.ᜂ());
			sprᤸ bits = new sprᤸ();
			for (int m = 0; m < runs.Count; m++)
			{
				// Each run expands into that many bits, 1 for even runs and 0 for odd.
				int bit = m % 2 == 0 ? 1 : 0;
				for (int n = 0; n < runs.ᜀ(m); n++)
				{
					bits.Add(bit);
				}
			}
			rows.Add(bits);
		}
		for (int r = 0; r < rows.Count; r++)
		{
			// The 17 and 18 are the start and stop widths; a remainder of 1 to 7 is trimmed off,
			// e.g. 55 bits leaves 20, so 3 are dropped.
			int extra = rows.ᜀ(r).Count - 17 - 18;
			if (extra % 17 != 0)
			{
				while ((rows.ᜀ(r).Count - 17 - 18) % 17 != 0 && (rows.ᜀ(r).Count - 17 - 18) % 17 < 8)
				{
					rows.ᜀ(r).RemoveAt(rows.ᜀ(r).Count - 1);
				}
			}
		}
		int minLength = int.MaxValue;
		int maxLength = int.MinValue;
		for (int s = 0; s < rows.Count; s++)
		{
			if (maxLength < rows.ᜀ(s).ᜄ())
			{
				maxLength = rows.ᜀ(s).ᜄ();
			}
			if (minLength > rows.ᜀ(s).ᜄ())
			{
				minLength = rows.ᜀ(s).ᜄ();
			}
		}
		if ((float)maxLength / (float)minLength > 1.5f)
		{
			return null;
		}
		if (maxLength <= 0 || rows.Count <= 0)
		{
			return null;
		}
		// Rows shorter than maxLength leave their trailing columns untouched.
		di matrix = new di(maxLength, rows.Count);
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			for (int column = 0; column < rows.ᜀ(rowIndex).ᜄ() && column < maxLength; column++)
			{
				if (rows.ᜀ(rowIndex).ᜀ(column) == 1)
				{
					matrix.ᜀ(rowIndex, column);
				}
			}
		}
		return matrix;
	}
}
