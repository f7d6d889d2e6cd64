/*
 * Splits a table into nested rectangular areas using two sorted lists of lines, one read through
 * StartEdge and one through __n5feceb66ffc86f38d952786c. The constructor sorts both lists and runs
 * two recursive passes that start in opposite directions, then keeps one pass's area tree and line
 * marks. Each recursion step takes a bounding pair of lines from one list, gathers the lines of
 * the other list that match both, builds an area from the outermost matches and recurses into each
 * strip between neighbouring matches with the direction flipped. Callers read the tree through
 * Result and can then fetch the lines that no accepted area used.
 */
using System;
using System.Collections;

internal class RouteSolver
{
	#region Fields

	/// <summary>
	/// One flag per StartEdge line, while BoolColumns holds one per __n5feceb66ffc86f38d952786c
	/// line; a flag turns true once that line bounds a built area.
	/// </summary>
	private bool[] BoolRows;
	private bool[] BoolColumns;
	private LayoutItem Part;
	private readonly SelectionOverlay mTable;
	
	#endregion

	#region Methods

	/// <summary>
	/// If either list has one line or fewer, nothing is sorted or solved, and Part and both mark
	/// arrays stay null.
	/// </summary>
	internal RouteSolver(SelectionOverlay Adptable)
	{
		this.mTable = Adptable;
		if(mTable.__n5feceb66ffc86f38d952786c().Count() > 1 && mTable.StartEdge().Count() > 1)
		{
			mTable.__n5feceb66ffc86f38d952786c().SortBoxesVertically();
			mTable.StartEdge().SortBoxes();
			BoolRows = new bool[mTable.StartEdge().Count()];
			BoolColumns = new bool[mTable.__n5feceb66ffc86f38d952786c().Count()];
			Geht();
		}
	}

	
	private void Geht()
	//calculates the distribution of all areas in both directions and keeps the better one.
	{
		this.Optimiertdividieren(false,0,mTable.__n5feceb66ffc86f38d952786c().Count()-1,0,mTable.StartEdge().Count()-1,ref Part);
		LayoutItem tempsendung = Part;
		bool[] temprows = (bool[])BoolColumns.Clone();
		bool[] tempcolumns = (bool[])BoolRows.Clone();

		// The second pass, starting in the other direction, runs only when the first produced no
		// area or one whose tnw() is zero.
		if(Part == null || Part.tnw() == 0)
		{
			this.BaustelleRowsErstmals();
			Part = null;
			this.Optimiertdividieren(true,0,mTable.__n5feceb66ffc86f38d952786c().Count()-1,0,mTable.StartEdge().Count()-1,ref Part);
		}
		// On equal tnw() values the first pass is kept.
		if(Part == null || (tempsendung != null && Part.tnw() <= tempsendung.tnw()))
		{
			Part = tempsendung;
			BoolColumns = temprows;
			BoolRows = tempcolumns;
		}
	}
	
	private void BaustelleRowsErstmals()
	//Disables all columns and rows.
	{
		GraphicsUtils.FillArray(BoolColumns,false);
		GraphicsUtils.FillArray(BoolRows,false);
	}
	
	private void Optimiertdividieren(bool Runterrechts, int Left, int Right, int Rechtssteps, int Rechtsenden, ref LayoutItem outPart)
	//The place for recursion of this class; divides the whole table into parts and calculates them again and again.
	{
		int Hor1, Hor2, ver1, ver2;
		// The argument order is swapped on the way in and swapped back inside the helper. With
		// Runterrechts true, Hor1..Hor2 index the __n5feceb66ffc86f38d952786c list and ver1..ver2
		// index StartEdge; with it false, the roles are reversed.
		Optimiertdividieren(Runterrechts, Left, Right, Rechtsenden, Rechtssteps, out Hor1, out Hor2, out ver1, out ver2);
		
		// Rear holds, in ascending order, the indices in ver1..ver2 of lines that match both
		// bounding lines Hor1 and Hor2.
		ArrayList Rear = Vernietung(!Runterrechts, ver1, ver2, Untenbreite(Runterrechts,Hor1), Untenbreite(Runterrechts,Hor2));
		
		if(Rear.Count > 1)
		{
			// Children found in deeper calls are attached to Part1 through tnv, because Part1 is
			// passed by ref below.
			LayoutItem Part1 = Optimiertdividieren(Runterrechts, Rear, Hor1, Hor2, 0, Rear.Count-1);
			if(Part1 == null)
				return;
			if(outPart != null)
			{
				outPart.tnv(Part1);
			}
			else
			{
				outPart = Part1;
			}
			// With exactly two matching lines the area is a single strip, so there is nothing left
			// to split.
			if(Rear.Count <= 2)
				return;
			// For example, with Rear = [0, 2, 5], the strips 0..2 and 2..5 are each split again in
			// the other direction.
			for(int i = 0; i < Rear.Count-1; i++)
			{
				if(Runterrechts)
					this.Optimiertdividieren(!Runterrechts, Hor1, Hor2, (int)Rear[i], (int)Rear[i+1], ref Part1);
				else
					this.Optimiertdividieren(!Runterrechts, (int)Rear[i], (int)Rear[i+1], Hor1, Hor2, ref Part1);
			}
		}
		else if(Hor1 + 1 < Hor2)
		{
			if(Runterrechts)
				this.Optimiertdividieren(Runterrechts, Hor1 + 1, Hor2, ver1, ver2, ref outPart);
			else
				this.Optimiertdividieren(Runterrechts, ver1, ver2, Hor1 + 1, Hor2, ref outPart);
		}
	}
	
	private static void Optimiertdividieren(bool Runterrechts, int Left, int Right, int Rechtssteps, int Rechtsenden, out int Hor1, out int Hor2, out int ver1, out int ver2)
	{
		if(Runterrechts)
		{
			Hor1	= Left;
			Hor2	= Right;
			ver1	= Rechtsenden;
			ver2	= Rechtssteps;
		}
		else
		{
			ver1	= Left;
			ver2	= Right;
			Hor1	= Rechtsenden;
			Hor2	= Rechtssteps;
		}
	}

	private LineSegment3 Untenbreite(bool Runterrechts, int Deckel)
	//returns the line of a column- or row-element.
	{
		if(Runterrechts == false)
			return mTable.StartEdge().aczs(Deckel);
		else
			return mTable.__n5feceb66ffc86f38d952786c().aczs(Deckel);
	}
	
	private ArrayList Vernietung(bool Runterrechts, int Ansetzungsp, int ersterndeiehr, LineSegment3 Ansetzungsb, LineSegment3 ersterndeiehb)
	//collects the indices of all lines between two positions which match both given lines and returns them in an ArrayList.
	{
		BoxList Sendungen;
		ArrayList Summensendung = new ArrayList();
		if(Runterrechts)
			Sendungen = mTable.__n5feceb66ffc86f38d952786c();
		else
			Sendungen = mTable.StartEdge();
		
		for(int Scout = Ansetzungsp; Scout <= ersterndeiehr; Scout ++)
		{
			LineSegment3 Fahrersitz = Sendungen.aczs(Scout);
			// A line is kept only when its check against both bounding lines succeeds.
			if(Fahrersitz.__n5feceb66ffc86f38d952786c(Ansetzungsb) && Fahrersitz.__n5feceb66ffc86f38d952786c(ersterndeiehb))
			{
				Summensendung.Add(Scout);
			}
		}
		return Summensendung;
	}	

	private LayoutItem Optimiertdividieren(bool Runterrechts, ArrayList Rear, int Left, int Right, int First, int Last)
	//creates the area bounded by the given lines, marks these lines and returns the area if it isn't empty.
	{
		LayoutItem Previous_box;
		if(Runterrechts)
		{
			Previous_box = new LayoutItem(mTable.StartEdge().aczs((int)Rear[First]),
			                                    mTable.__n5feceb66ffc86f38d952786c().aczs(Left),
			                                    mTable.StartEdge().aczs((int)Rear[Last]),
			                                    mTable.__n5feceb66ffc86f38d952786c().aczs(Right),
			                                    !Runterrechts);
			// The marks are set before the size check, so the lines of an area that is rejected as
			// empty stay marked.
			BoolColumns[Left] = true;
			BoolColumns[Right] = true;
			BoolRows[(int)Rear[First]] = true;
			BoolRows[(int)Rear[Last]] = true;
		}
		else
		{
			Previous_box = new LayoutItem(mTable.StartEdge().aczs(Left),
			                                    mTable.__n5feceb66ffc86f38d952786c().aczs((int)Rear[First]),
			                                    mTable.StartEdge().aczs(Right),
			                                    mTable.__n5feceb66ffc86f38d952786c().aczs((int)Rear[Last]),
			                                    !Runterrechts);
			BoolColumns[(int)Rear[First]] = true;
			BoolColumns[(int)Rear[Last]] = true;
			BoolRows[Left] = true;
			BoolRows[Right] = true;
		}

		// An area with zero or negative width or height is discarded.
		if(Previous_box.toc().Width <= 0f || Previous_box.toc().Height <= 0f)
		{
			return null;
		}
		return Previous_box;
	}
	#endregion
	
	#region Properties

	internal LayoutItem Result
	{	
		get {return Part;}
	}

	internal BoxList CollectMarkedNodes(out System.Collections.ArrayList A_0)
	//returns the row lines which are not marked, together with their indices.
	{
		// A_0 holds the original index of each returned line, in the same order.
		A_0 = new System.Collections.ArrayList();
		BoxList Spurbreiten = new BoxList();
		for(int i = 0; i < BoolRows.Length; i++)
		{
			if(BoolRows[i])
				continue;
			Spurbreiten.AddBox(mTable.StartEdge().aczs(i));
			A_0.Add(i);
		}		
		return Spurbreiten;
	}
	
	internal BoxList CollectMarkedEdges(out System.Collections.ArrayList A_0)
	//returns the column lines which are not marked, together with their indices.
	{
		A_0 = new System.Collections.ArrayList();
		BoxList Kathederbreiten = new BoxList();
		for(int i = 0; i<BoolColumns.Length; i++)
		{
			if(BoolColumns[i])
				continue;
			Kathederbreiten.AddBox(mTable.__n5feceb66ffc86f38d952786c().aczs(i));
			A_0.Add(i);
		}
		return Kathederbreiten;
	}
		
	internal bool[] NodeMarks
	{
		get {return BoolRows;}
	}

	internal bool[] EdgeMarks
	{
		get {return BoolColumns;}
	}

	internal SelectionOverlay Context
	{
		get {return mTable;}
	}
	
	#endregion
}
