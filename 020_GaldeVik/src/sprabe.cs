/*
 * Turns a cropped region of a bar code image into one module matrix. It first finds white
 * separator columns across the region and uses them to cut the region into codeword columns. For
 * each column it locates module edges by comparing vertical pixel profiles, measures vertical runs
 * at each module centre, and cleans those runs. It then picks a row height, snaps the runs to
 * whole rows and fills a per-column matrix. The row height and row count found in the first column
 * are stored on the instance and checked against every later column. Finally the start pattern,
 * all column matrices and the stop pattern are laid side by side into the result.
 */
using System;
using System.Drawing;
using GaldeVik.WebUI;

internal partial class spr៑
{
	private di ReadModuleMatrix(sprᤠ image, System.Drawing.Point topLeft, System.Drawing.Point bottomRight, float moduleWidth)
	{
		// A zero or negative height returns null before any pixel is read.
		int height = bottomRight.Y - topLeft.Y;
		if (height <= 0)
		{
			return null;
		}
		int threshold = image.ᜀ();

		// collect the white separator columns between the codeword columns
		sprᤸ gaps = new sprᤸ();
		for (int x = topLeft.X; x <= bottomRight.X; x++)
		{
			fs scanner = new fs(x, topLeft.Y, x, bottomRight.Y, image, (sprᝯ)null);
			sprᤸ runs = scanner.ᜀ(threshold);
			for (int i = 0; i < runs.Count; i++)
			{
				// Runs shorter than ᜊ - 2 are merged into the previous run, or into the next one
				// when they come first, so a merge never changes the total length; i-- re-examines
				// the merged slot.
				if (runs.ᜀ(i) < ᜊ - 2f)
				{
					if (i > 0)
					{
						runs.ᜂ(i - 1, runs.ᜀ(i - 1) + runs.ᜀ(i));
						runs.RemoveAt(i);
						i--;
					}
					else if (i < runs.Count - 1)
					{
						runs.ᜂ(i + 1, runs.ᜀ(i + 1) + runs.ᜀ(i));
						runs.RemoveAt(i);
						i--;
					}
				}
			}
			// An x only counts as a gap when a single run remains and its top pixel is above the
			// threshold, which the code treats as white; neighbouring gap columns extend the last
			// entry, so each entry ends up holding the rightmost x of its white stretch.
			if (runs.Count == 1 && image.ᜀ(x, topLeft.Y) > threshold)
			{
				if (gaps.ᜄ() == 0)
				{
					gaps.Add(x);
				}
				else if (x - 1 == gaps.ᜀ(gaps.ᜄ() - 1))
				{
					gaps.ᜂ(gaps.ᜄ() - 1, gaps.ᜀ(gaps.ᜄ() - 1) + 1);
				}
				else
				{
					gaps.Add(x);
				}
			}
		}

		// drop the gaps inside the start and stop patterns
		for (int i = 0; i < 3; i++)
		{
			gaps.RemoveAt(0);
		}
		for (int i = 0; i < 4; i++)
		{
			gaps.RemoveAt(gaps.ᜄ() - 1);
		}
		for (int i = 1; i < gaps.Count; i++)
		{
			// Gaps closer than 16 module widths to the previous kept gap are dropped; with
			// moduleWidth 3, anything under 48 pixels apart is removed.
			if (moduleWidth * 17f - moduleWidth > gaps.ᜀ(i) - gaps.ᜀ(i - 1))
			{
				gaps.RemoveAt(i);
				i--;
			}
		}

		Rectangle[] columns = new Rectangle[gaps.Count - 1];
		for (int i = 0; i < gaps.Count - 1; i++)
		{
			// Each column starts one pixel after a gap's right edge and ends at the next gap's
			// right edge.
			int left = gaps.ᜀ(i) + 1;
			columns[i] = new Rectangle(left, topLeft.Y, gaps.ᜀ(i + 1) - left, bottomRight.Y - topLeft.Y);
		}

		dh columnMatrices = new dh();
		for (int column = 0; column < columns.Length; column++)
		{
			float roundedWidth;
			// Math.Round is at most 0.5 away, so this branch only runs at an exact .5; otherwise
			// step truncates, so 3.7 gives step 3.
			if (Math.Abs(moduleWidth - (int)Math.Round((double)moduleWidth)) >= 0.5)
			{
				roundedWidth = moduleWidth + 1f;
			}
			else
			{
				roundedWidth = moduleWidth;
			}
			int step = (int)roundedWidth;
			Rectangle area = columns[column];

			// find the module edges by comparing vertical pixel profiles
			sprᤸ edges = new sprᤸ();
			edges.Add(area.X);
			int current = area.X;
			while (current < area.X + area.Width)
			{
				sprᤸ reference = new sprᤸ();
				for (int y = topLeft.Y; y <= bottomRight.Y; y++)
				{
					// The reference profile is sampled half a step into the current module, and
					// white pixels map to 0.
					reference.Add(image.ᜀ(current + step / 2, y) > threshold ? 0 : 1);
				}
				int offset = 0;
				int limit = bottomRight.X - current + step;
				int next = 0;
				while (offset < limit)
				{
					sprᤸ candidate = new sprᤸ();
					for (int y = topLeft.Y; y <= bottomRight.Y; y++)
					{
						candidate.Add(image.ᜀ(current + step + offset, y) > threshold ? 0 : 1);
					}
					int differences = 0;
					for (int i = 0; i < reference.ᜄ(); i++)
					{
						if (reference.ᜀ(i) != candidate.ᜀ(i))
						{
							differences++;
						}
					}
					// The first candidate x that differs from the reference in more than five rows
					// becomes the next edge; if none does, next stays 0 and the check below
					// returns null.
					if (differences > 5)
					{
						next = current + step + offset;
						break;
					}
					if (reference.ᜄ() != candidate.ᜄ())
					{
						next = current + step + offset + 1;
						break;
					}
					offset++;
				}
				if (next > area.X + area.Width)
				{
					break;
				}
				edges.Add(next);
				if (next <= current)
				{
					return null;
				}
				current = next;
			}
			edges.Add(area.X + area.Width);

			// For a nearly whole module width, a span longer than step is split into step-sized
			// pieces, so with step 3, edges 10 and 19 gain 13 and 16.
			if (Math.Abs(moduleWidth - step) < 0.1f)
			{
				for (int i = 0; i < edges.Count - 1; i++)
				{
					int span = edges.ᜀ(i + 1) - edges.ᜀ(i);
					int k = 1;
					while (span > step)
					{
						edges.Insert(i + k, edges.ᜀ(i) + k * step);
						span -= step;
						k++;
					}
				}
			}

			// Each pass removes at most one later duplicate of edges[i].
			for (int i = 0; i < edges.Count; i++)
			{
				for (int j = i + 1; j < edges.Count; j++)
				{
					if (edges.ᜀ(j) == edges.ᜀ(i))
					{
						edges.RemoveAt(j);
						break;
					}
				}
			}

			sprᤸ centers = new sprᤸ();
			for (int i = 0; i < edges.Count - 1; i++)
			{
				centers.Add((edges.ᜀ(i + 1) + edges.ᜀ(i)) / 2);
			}

			// measure the vertical runs in the middle of every module
			ia columnRuns = new ia();
			sprᤸ firstIsBlack = new sprᤸ();
			for (int i = 0; i < centers.Count; i++)
			{
				int centerX = centers.ᜀ(i);
				fs centerScanner = new fs(centerX, topLeft.Y, centerX, bottomRight.Y, image, (sprᝯ)null);
				sprᤸ centerRuns = centerScanner.ᜀ(threshold);
				for (int r = 0; r < centerRuns.ᜄ(); r++)
				{
					int run = centerRuns.ᜀ(r);
					// Runs of one or two pixels are dropped without merging.
					if (run == 1 || run == 2)
					{
						centerRuns.RemoveAt(r);
						r--;
						continue;
					}
					// In later columns, an interior run of exactly ᜊ/2 is merged into the
					// neighbour with the smaller remainder only when the rounded multiples of ᜊ in
					// the other runs total less than ᜂ(); otherwise it is kept.
					if (column > 0 && r != 0 && r != centerRuns.ᜄ() - 1 && run == ᜊ / 2f)
					{
						int total = 0;
						for (int j = 0; j < centerRuns.ᜄ() - 1; j++)
						{
							if (j == r)
							{
								continue;
							}
							int count = (int)(centerRuns.ᜀ(j) / ᜊ);
							float rest = centerRuns.ᜀ(j) % ᜊ;
							if (rest >= ᜊ / 2f)
							{
								count++;
							}
							total += count;
						}
						if (total < ᜂ())
						{
							int before = (int)(centerRuns.ᜀ(r - 1) % ᜊ);
							int after = (int)(centerRuns.ᜀ(r + 1) % ᜊ);
							if (before <= after)
							{
								centerRuns.ᜂ(r + 1, centerRuns.ᜀ(r + 1) + run);
							}
							else
							{
								centerRuns.ᜂ(r - 1, centerRuns.ᜀ(r - 1) + run);
							}
							centerRuns.RemoveAt(r);
							r--;
							continue;
						}
					}
					// A first or last run of about ᜊ/2 is always removed, but it is added to its
					// neighbour only when the rounded total of the other runs is below ᜂ().
					if (column > 0 && (r == 0 || r == centerRuns.ᜄ() - 1) && Math.Abs(run - ᜊ / 2f) <= 0.01f)
					{
						if (r == 0)
						{
							int total = 0;
							for (int j = 1; j < centerRuns.ᜄ() - 1; j++)
							{
								int count = (int)(centerRuns.ᜀ(j) / ᜊ);
								int rest = (int)(centerRuns.ᜀ(j) % ᜊ);
								if (rest >= ᜊ / 2f)
								{
									count++;
								}
								total += count;
							}
							if (total < ᜂ())
							{
								centerRuns.ᜂ(r + 1, centerRuns.ᜀ(r + 1) + run);
							}
							centerRuns.RemoveAt(r);
							r--;
						}
						else
						{
							int total = 0;
							for (int j = 0; j < centerRuns.ᜄ() - 2; j++)
							{
								int count = (int)(centerRuns.ᜀ(j) / ᜊ);
								int rest = (int)(centerRuns.ᜀ(j) % ᜊ);
								if (rest >= ᜊ / 2f)
								{
									count++;
								}
								total += count;
							}
							if (total < ᜂ())
							{
								centerRuns.ᜂ(r - 1, centerRuns.ᜀ(r - 1) + run);
							}
							centerRuns.RemoveAt(r);
							r--;
						}
					}
				}
				columnRuns.Add(centerRuns);
				// The colour of the first run is taken two pixels below the top edge.
				firstIsBlack.Add(image.ᜀ(centerX, topLeft.Y + 2) > threshold ? 0 : 1);
			}

			// estimate the row height from the typical run length
			sprᤸ typical = new sprᤸ();
			foreach (sprᤸ runList in columnRuns)
			{
				typical.Add(runList.ᜃ());
			}
			int middle = typical.ᜃ();
			int lower = middle - 1;
			int upper = middle + 1;
			// Candidates below five are replaced by 4, 5 and 6.
			if (middle <= 4)
			{
				lower = 4;
				middle = 5;
				upper = 6;
			}
			int errorMiddle = 0;
			int errorLower = 0;
			int errorUpper = 0;
			foreach (sprᤸ runList in columnRuns)
			{
				foreach (int value in runList)
				{
					// Each candidate is scored by the distance of each run to the nearest
					// multiple; with candidates 5, 6 and 7, a run of 12 scores 2, 0 and 2.
					int remMiddle = value % middle;
					errorMiddle += Math.Min(remMiddle, middle - remMiddle);
					int remLower = value % lower;
					errorLower += Math.Min(remLower, lower - remLower);
					int remUpper = value % upper;
					errorUpper += Math.Min(remUpper, upper - remUpper);
				}
			}
			int rowHeight = 0;
			int best = Math.Min(Math.Min(errorMiddle, errorLower), errorUpper);
			// On ties, later checks win, so upper beats lower and lower beats middle.
			if (best == errorMiddle)
			{
				rowHeight = middle;
			}
			if (best == errorLower)
			{
				rowHeight = lower;
			}
			if (best == errorUpper)
			{
				rowHeight = upper;
			}
			// Rows round to nearest: height 61 with row height 6 gives 10, height 64 gives 11.
			int rowCount = height / rowHeight;
			int remainder = height % rowHeight;
			if (remainder >= rowHeight / 2)
			{
				rowCount++;
			}
			if (column == 0)
			{
				// Only the first column sets ᜊ and calls this.ᜀ; every later column must produce a
				// row count equal to ᜂ() or sprᤩ is thrown.
				ᜊ = rowHeight;
				int rows = height / rowHeight;
				int rowRemainder = height % rowHeight;
				if (rowRemainder >= rowHeight / 2)
				{
					rows++;
				}
				this.ᜀ(rows);
			}
			if (column > 0 && rowCount != ᜂ())
			{
				throw new sprᤩ(BarCodeHtmlHelper.b("", 7));
			}

			// snap the runs to whole rows
			for (int m = 0; m < columnRuns.Count; m++)
			{
				sprᤸ runList = columnRuns.ᜀ(m);
				for (int i = 0; i < runList.Count; i++)
				{
					int value = runList.ᜀ(i);
					int deviation = value % rowHeight;
					deviation = Math.Min(deviation, rowHeight - deviation);
					// Runs within two pixels of a multiple stay as they are; longer runs are
					// trimmed by the deviation, so 15 with row height 6 becomes 12.
					if (deviation <= 2)
					{
						continue;
					}
					if (value >= rowHeight)
					{
						runList.ᜂ(i, value - deviation);
						continue;
					}
					if (i == 0)
					{
						// A short run is merged with a neighbour only when their sum lies at most
						// two pixels above a multiple; the next neighbour is tried before the
						// previous one.
						if ((value + runList.ᜀ(i + 1)) % rowHeight <= 2)
						{
							runList.ᜂ(i, runList.ᜀ(i) + runList.ᜀ(i + 1));
							runList.RemoveAt(i + 1);
							i--;
						}
					}
					else if (i == runList.Count - 1)
					{
						if ((value + runList.ᜀ(i - 1)) % rowHeight <= 2)
						{
							runList.ᜂ(i - 1, runList.ᜀ(i - 1) + runList.ᜀ(i));
							runList.RemoveAt(i);
							i--;
						}
					}
					else
					{
						int withNext = value + runList.ᜀ(i + 1);
						int withPrevious = value + runList.ᜀ(i - 1);
						if (withNext % rowHeight <= 2)
						{
							runList.ᜂ(i, runList.ᜀ(i) + runList.ᜀ(i + 1));
							runList.RemoveAt(i + 1);
							i--;
						}
						else if (withPrevious % rowHeight <= 2)
						{
							runList.ᜂ(i - 1, runList.ᜀ(i - 1) + runList.ᜀ(i));
							runList.RemoveAt(i);
							i--;
						}
					}
				}
			}

			// fill the module matrix of this column
			di matrix = new di(columnRuns.Count, rowCount);
			for (int m = 0; m < columnRuns.Count; m++)
			{
				int black = firstIsBlack.ᜀ(m);
				int row = 0;
				sprᤸ runList = columnRuns.ᜀ(m);
				for (int i = 0; i < runList.Count; i++)
				{
					int value = runList.ᜀ(i);
					int modules = value / rowHeight;
					if (value % rowHeight >= rowHeight / 2)
					{
						modules++;
					}
					// Module counts are clipped so a column never writes past ᜂ() rows, and
					// colours alternate from the sampled first colour.
					if (row + modules > ᜂ())
					{
						modules -= row + modules - ᜂ();
					}
					for (int k = 0; k < modules; k++)
					{
						matrix.ᜀ(row, m, black == 1);
						row++;
					}
					black = black == 1 ? 0 : 1;
				}
			}
			columnMatrices.Add(matrix);
		}

		// assemble start pattern, codeword columns and stop pattern
		string startPattern = BarCodeHtmlHelper.b("", 7);
		string stopPattern = BarCodeHtmlHelper.b("", 7);
		int startWidth = 0;
		int stopWidth = 0;
		foreach (char ch in startPattern)
		{
			// Each pattern character is read as a digit giving a width in modules.
			startWidth += ch - '0';
		}
		foreach (char ch in stopPattern)
		{
			stopWidth += ch - '0';
		}

		// Each codeword column takes 17 modules between the start and stop widths.
		di result = new di(columnMatrices.Count * 17 + startWidth + stopWidth, ᜂ());
		int position = 0;
		for (int i = 0; i < startPattern.Length; i++)
		{
			int barWidth = startPattern[i] - '0';
			// Even-index digits are written with result.ᜀ over every row, and odd-index digits
			// only advance position.
			if (i % 2 == 0)
			{
				for (int row = 0; row < ᜂ(); row++)
				{
					for (int k = 0; k < barWidth; k++)
					{
						result.ᜀ(row, position + k);
					}
				}
			}
			position += barWidth;
		}
		foreach (di columnMatrix in columnMatrices)
		{
			for (int row = 0; row < columnMatrix.ᜂ(); row++)
			{
				for (int col = 0; col < columnMatrix.ᜁ(); col++)
				{
					if (columnMatrix.ᜁ(row, col))
					{
						result.ᜀ(row, position + col);
					}
				}
			}
			position += 17;
		}
		for (int i = 0; i < stopPattern.Length; i++)
		{
			int barWidth = stopPattern[i] - '0';
			if (i % 2 == 0)
			{
				for (int row = 0; row < ᜂ(); row++)
				{
					for (int k = 0; k < barWidth; k++)
					{
						result.ᜀ(row, position + k);
					}
				}
			}
			position += barWidth;
		}
		return result;
	}
}
