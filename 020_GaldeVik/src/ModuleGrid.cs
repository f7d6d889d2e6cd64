/*
 * Traces short path segments through the zero cells of a Grid. LoadFrom copies the cells and runs
 * BuildPaths, which scans the columns and grows paths from a stack of anchors. TryExtendPath
 * advances each path one neighbouring cell at a time and marks the cells it takes, so later scans
 * skip them. The default constructor leaves Paths unset, so PathSet needs LoadFrom first.
 */
using System;
using System.Collections;
using System.Drawing;

class ModuleGrid
{
	private const int VisitedMark = 100;

	protected byte[,] Pixels;
	protected int Width;
	protected int Height;
	/// <summary>
	/// Indexed [x, y]: -1 for a non-zero pixel, 0 for a free cell, VisitedMark once a path takes
	/// it.
	/// </summary>
	protected sbyte[,] Marks;
	protected ShapeList Paths;

	public ModuleGrid()
	{
	}

	public ModuleGrid(Grid vGrid)
	{
		LoadFrom(vGrid);
	}

	//Insieme dei percorsi trovati
	public ShapeList PathSet
	{
		get
		{
			return (ShapeList)Paths.Clone();
		}
	}

	public void LoadFrom(Grid vGrid)
	{
		Width = vGrid.Width;
		Height = vGrid.Height;
		Pixels = (byte[,])vGrid.Cells.Clone();
		BuildPaths();
	}

	protected int CountReachable(Point vPoint)
	{
		return CountReachable(vPoint, null);
	}

	//Conta le celle libere attorno al punto, aggiungendole alla lista se presente
	protected int CountReachable(Point vPoint, ArrayList vFound)
	{
		int count = 0;
		// The 3x3 window is clipped at the grid edges and includes the point itself; at (0,0) only
		// four cells are checked.
		int minX = (vPoint.X == 0) ? 0 : -1;
		int maxX = (vPoint.X == Width - 1) ? 0 : 1;
		int minY = (vPoint.Y == 0) ? 0 : -1;
		int maxY = (vPoint.Y == Height - 1) ? 0 : 1;

		for (int dy = minY; dy <= maxY; dy++)
		{
			for (int dx = minX; dx <= maxX; dx++)
			{
				int y = vPoint.Y + dy;
				int x = vPoint.X + dx;
				if (Marks[x, y] == 0)
				{
					count++;
					if (vFound != null)
					{
						vFound.Add(new Point(x, y));
					}
				}
			}
		}
		return count;
	}

	//Vero se attorno al punto esiste almeno una cella libera
	protected bool IsBoundaryCell(Point vPoint)
	{
		int minX = (vPoint.X == 0) ? 0 : -1;
		int maxX = (vPoint.X == Width - 1) ? 0 : 1;
		int minY = (vPoint.Y == 0) ? 0 : -1;
		int maxY = (vPoint.Y == Height - 1) ? 0 : 1;

		for (int dy = minY; dy <= maxY; dy++)
		{
			for (int dx = minX; dx <= maxX; dx++)
			{
				if (Marks[vPoint.X + dx, vPoint.Y + dy] == 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	protected bool TryExtendPath(AnchoredPoint vStart, AnchoredPoint vCurrent, ArrayList vPath, out bool vDeadEnd)
	{
		ArrayList candidates = new ArrayList();
		ArrayList scores = new ArrayList();
		vDeadEnd = false;

		if (CountReachable(vCurrent.Position, candidates) <= 0)
		{
			// With no free cell left the path cannot grow, and BuildPaths then does not push the
			// end node.
			vDeadEnd = true;
			return false;
		}

		foreach (Point candidate in candidates)
		{
			LineVector line = new LineVector(vStart.Position, candidate);
			PointScore candidateScore = new PointScore(candidate);
			double total = 0d;
			ArrayList projections = GeometryUtils.AbsoluteProjections2(vPath, line);
			foreach (double projection in projections)
			{
				total += projection;
			}
			// A candidate's score is the mean projection of the path so far on the line from the
			// start to that candidate; the lowest score wins.
			candidateScore.Score = total / projections.Count;
			scores.Add(candidateScore);
		}

		if (scores.Count <= 0)
		{
			return false;
		}

		PointScore best = (PointScore)scores[0];
		foreach (PointScore score in scores)
		{
			if (score.Score < best.Score)
			{
				best = score;
			}
		}

		double weighted = best.Score * GeometryUtils.Distance(vStart.Position, best.Location);
		// Scaling by the distance from the start makes the same deviation cost more farther out;
		// above 1 the path ends here without a dead end.
		if (1d < weighted)
		{
			return false;
		}

		Point previous = vCurrent.Position;
		vCurrent.Position = best.Location;
		vPath.Add(vCurrent.Position);
		Marks[vCurrent.Position.X, vCurrent.Position.Y] = VisitedMark;

		// Beyond 1.5 cells from the start, the other candidates no farther from the previous cell
		// than this step are marked too, so no path can take them later.
		if (1.5 < GeometryUtils.Distance(vStart.Position, vCurrent.Position))
		{
			double step = GeometryUtils.Distance(previous, vCurrent.Position);
			foreach (PointScore score in scores)
			{
				if (GeometryUtils.Distance(previous, score.Location) <= step)
				{
					Marks[score.Location.X, score.Location.Y] = VisitedMark;
				}
			}
		}
		return true;
	}

	protected AnchoredPoint FindPath(AnchoredPoint vStart, out bool vDeadEnd)
	{
		// The new node starts on vStart's cell and moves as TryExtendPath advances it; that cell
		// is marked first so it is not a candidate.
		AnchoredPoint end = Paths.AddShape(vStart.Position);
		vDeadEnd = false;
		vStart.Connect(end);
		Marks[end.Position.X, end.Position.Y] = VisitedMark;

		ArrayList path = new ArrayList();
		path.Add(vStart.Position);

		while (!(8d < GeometryUtils.Distance(vStart.Position, end.Position)))
		{
			if (!TryExtendPath(vStart, end, path, out vDeadEnd))
			{
				break;
			}
		}
		return end;
	}

	protected void BuildPaths()
	{
		Paths = new ShapeList();
		Marks = new sbyte[Width, Height];

		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				if (Pixels[x, y] != 0)
				{
					Marks[x, y] = -1;
				}
				else
				{
					Marks[x, y] = 0;
				}
			}
		}

		ArrayList pending = new ArrayList();
		for (int x = 0; x < Width; x++)
		{
			int y = 0;
			while (y < Height)
			{
				// While anchors are pending, y stays put. The top anchor either grows a segment,
				// which is pushed unless it dead-ended, or is popped once no free cell surrounds
				// it, and it is dropped from Paths if it never gained a neighbour.
				if (pending.Count > 0)
				{
					AnchoredPoint top = (AnchoredPoint)pending[pending.Count - 1];
					if (IsBoundaryCell(top.Position))
					{
						bool deadEnd = false;
						AnchoredPoint next = FindPath(top, out deadEnd);
						if (GraphNode.AreNotEqual(next, null) && !deadEnd)
						{
							pending.Add(next);
						}
					}
					else
					{
						pending.RemoveAt(pending.Count - 1);
						if (top.Neighbors.Count == 0)
						{
							Paths.Remove(top);
						}
					}
					continue;
				}

				if (Marks[x, y] == 0)
				{
					pending.Add(Paths.AddShape(new Point(x, y)));
				}
				y++;
			}
		}
	}
}
