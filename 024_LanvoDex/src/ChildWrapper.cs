using System;
using System.Collections;
using System.Drawing;

internal class ChildWrapper
{
	/// <summary>
	/// Groups of two elements whose area is below this value are split into their elements
	/// </summary>
	private static readonly double borderBetweenEdgesEquality = 0.2f;

	/// <summary>
	/// Index of the current row of the graph
	/// </summary>
	private int вертексИндекс = -1;
	/// <summary>
	/// Open boxes matched to a single cell of the current row
	/// </summary>
	private Hashtable посетил;

	private PageRenderer видимыеВершины;
	private PageRenderer посещённыеВершины;
	private PageRenderer видимыеРебра;
	private PageRenderer граф;
	private PageRenderer вертексы;

	/// <summary>
	/// Creates new instance of Graph
	/// </summary>
	/// <param name="edges">Edges for Builing this instance</param>
	internal ChildWrapper( PageRenderer edges )
	{
		this.видимыеВершины = new PageRenderer();
		this.посещённыеВершины = new PageRenderer();
		this.видимыеРебра = new PageRenderer();
		this.граф = edges;
		this.вертексы = new PageRenderer();
		this.вертексИндекс = -1;
		this.строить();
	}
	/// <summary>
	/// Графт building function
	/// </summary>
	private void строить()
	{
		// Each pass handles one row; the pass that finds no row closes every box still open, and
		// then runs the same merge and grouping steps, so boxes still open after the last row also
		// reach the result.
		while ( true )
		{
			bool more = true;
			ColumnSlot vertex1 = NextSlot();
			if ( vertex1 != null )
			{
				строитьНовыйподграф( vertex1 );
				строитьВершины( vertex1 );
			}
			else
			{
				видимыеРебра.AppendChildren( посещённыеВершины );
				посещённыеВершины.ClearItems();
				// The loop breaks only after that final pass has run, so an empty input still
				// makes one pass.
				more = false;
			}

			объединитьВершиныбезобразных();
			строитьИчэтырехугольникиСокращения();
			MoveVisibleToVisited();
			BuildGroups();

			if ( !more )
			{
				break;
			}
		}

		граф.CollapseNested();
		вертексы.CollapseNested();
	}
	/// <summary>
	/// Gets next vertex for checking
	/// </summary>
	/// <returns>next vertex for checking</returns>
	private ColumnSlot NextSlot()
	{
		ColumnSlot result = null;
		// The index starts at -1, so the first call gives row 0; past the last row the call always
		// returns null.
		вертексИндекс++;
		if ( вертексИндекс < граф.Count )
		{
			result = new ColumnSlot( ( ( ElementGroup )граф ).ItemAt( вертексИндекс ) );
		}

		return result;
	}
	/// <summary>
	/// Matches the open boxes against the cells of the current row
	/// </summary>
	/// <param name="vertex"></param>
	private void строитьНовыйподграф( ColumnSlot vertex )
	{
		посетил = new Hashtable();

		foreach ( ElementCursor edge in посещённыеВершины )
		{
			CursorList обрез = FindCovered( edge, vertex );
			if ( обрез.IsEmpty )
			{
				continue;
			}

			// A box covering two or more cells is closed, and each of those cells opens its own
			// box; a box covering exactly one cell is kept with it in посетил for linking.
			if ( обрез.Count != 1 )
			{
				видимыеРебра.AddElement( edge.Current );
				edge.Commit();
				foreach ( ElementCursor part in обрез )
				{
					LinkedBox точка = new LinkedBox( part );
					видимыеВершины.AddElement( точка );
				}
			}
			else
			{
				посетил.Add( edge, обрез.ItemAt( 0 ) );
			}

			// The covered columns are marked so that later open boxes and строитьВершины never
			// take those cells again. A box that covers nothing skips this step and stays open
			// unchanged.
			MarkColumns( vertex, обрез );
		}

		строитьT1Вершины();
	}
	/// <summary>
	/// Opens a new box for every cell of the row that is not used yet
	/// </summary>
	/// <param name="vertex">vertex from the current graph</param>
	private void строитьВершины( ColumnSlot vertex )
	{
		for ( int i = 0; i < vertex.Cells.Count; i++ )
		{
			if ( !vertex.IsUsed( i ) )
			{
				LinkedBox точка = new LinkedBox( vertex.Cells.ItemAt( i ) );
				видимыеВершины.AddElement( точка );
			}
		}
	}
	/// <summary>
	/// Merges the open boxes and, when the next row continues the current one, its cells
	/// </summary>
	private void строитьT1Вершины()
	{
		CursorList список1 = CollectMerged( посещённыеВершины, true );
		список1.AddRange( CollectMerged( видимыеРебра, false ) );
		ApplyMerged( список1 );

		// There is no next row to join after the last one.
		if ( вертексИндекс + 1 >= граф.Count )
			return;
		if ( !GeometryUtil.Continues( ( ( ElementGroup )граф ).ItemAt( вертексИндекс ), ( ( ElementGroup )граф ).ItemAt( вертексИндекс + 1 ) ) )
		{
			return;
		}

		CursorList список2 = CollectMerged( ( IEnumerable )( ( ElementGroup )граф ).ItemAt( вертексИндекс + 1 ), false );
		ApplyMerged( список2 );
	}

	private static void MarkColumns( ColumnSlot vertex, CursorList cursors )
	{
		foreach ( ElementCursor edge in cursors )
		{
			vertex.MarkUsed( edge.Column );
		}
	}

	private static CursorList FindCovered( ElementCursor edge, ColumnSlot vertex )
	{
		CursorList список = new CursorList();

		for ( int i = 0; i < vertex.Cells.Count; i++ )
		{
			if ( vertex.IsUsed( i ) )
			{
				continue;
			}

			ElementCursor cell = vertex.Cells.ItemAt( i );
			if ( GeometryUtil.Covers( edge.Current, cell.Current ) || GeometryUtil.Covers( cell.Current, edge.Current ) )
			{
				список.Add( cell );
			}
		}

		return список;
	}

	private CursorList CollectMerged( IEnumerable vertex, bool visible )
	{
		CursorList list = new CursorList();

		// посетил stays null only when no row was ever matched, for example when the input has no
		// rows.
		if ( посетил == null )
		{
			return list;
		}

		foreach ( ElementCursor edge in посетил.Keys )
		{
			if ( list.Contains( edge ) )
			{
				continue;
			}

			ElementCursor edge2 = ( ElementCursor )посетил[edge];
			RectangleF unionRect = RectangleF.Union( edge.Current.Bounds, edge2.Current.Bounds );

			// If the joined bounds are empty, the box and its cell are both closed without being
			// compared with anything else.
			if ( unionRect.IsEmpty )
			{
				list.Add( edge );
				list.Add( edge2 );
				continue;
			}

			foreach ( ElementCursor other in vertex )
			{
				if ( ElementCursor.Equality( other, edge ) )
				{
					continue;
				}
				if ( list.Contains( other ) )
				{
					continue;
				}
				if ( !IsDistinct( unionRect, other.Current ) )
				{
					continue;
				}

				if ( visible )
				{
					list.Add( other );
				}
				if ( !list.Contains( edge ) )
				{
					list.Add( edge );
				}
			}
		}

		return list;
	}

	private void ApplyMerged( CursorList A_0 )
	{
		PageRenderer видимые = new PageRenderer();
		PageRenderer невидимыеВершины = new PageRenderer();
		foreach ( ElementCursor edge in A_0 )
		{
			// A listed box that still has a matching cell hands that cell over to a new open box.
			// Every listed element is then closed and committed.
			if ( посетил.ContainsKey( edge ) )
			{
				ElementCursor виз = ( ElementCursor )посетил[edge];
				LinkedBox виз2 = new LinkedBox( виз );
				видимые.AddElement( виз2 );
				посетил.Remove( edge );
			}

			невидимыеВершины.AddElement( edge.Current );
			edge.Commit();
		}
		видимыеВершины.AppendChildren( видимые );
		видимыеРебра.AppendChildren( невидимыеВершины );
	}

	private static bool IsDistinct( RectangleF A_0, LayoutElement A_1 )
	{
		// This is false only when each of the two contains the other.
		bool result = !GeometryUtil.Contains( A_1.Bounds, A_0 );
		result |= !GeometryUtil.Contains( A_0, A_1.Bounds );
		return result;
	}
	/// <summary>
	/// Groups built from this Graph
	/// </summary>
	internal PageRenderer Output
	{
		get { return вертексы; }
	}

	private void строитьИчэтырехугольникиСокращения()
	{
		if ( посетил == null )
		{
			return;
		}

		PageRenderer верха = new PageRenderer();
		foreach ( ElementCursor edge in посетил.Keys )
		{
			LinkedBox точка = ( LinkedBox )edge.Current;
			PointF порт = точка.Anchor;
			точка.Link( ( ElementCursor )посетил[edge] );
			// Only a box whose anchor moved after linking is committed and added again after the
			// collapse; the others stay where they are.
			if ( порт != точка.Anchor )
			{
				верха.AddElement( точка );
				edge.Commit();
			}
		}
		// This is cleared so later passes do not link or merge these pairs again.
		посетил.Clear();
		посещённыеВершины.CollapseNested();

		if ( верха.TotalCount == 0 )
		{
			return;
		}
		посещённыеВершины.AppendChildren( верха );
	}

	/// <summary>
	/// Merge Verteces of the current graph
	/// </summary>
	private void объединитьВершиныбезобразных()
	{
		CursorList список = CollectMerged( видимыеВершины, true );
		ApplyMerged( список );
	}
	/// <summary>
	/// Moves the newly opened boxes to the open ones
	/// </summary>
	private void MoveVisibleToVisited()
	{
		посещённыеВершины.AppendChildren( видимыеВершины );
		видимыеВершины.ClearItems();
	}
	/// <summary>
	/// Turns the closed boxes into groups of the result
	/// </summary>
	private void BuildGroups()
	{
		foreach ( ElementCursor оболочка2 in видимыеРебра )
		{
			LinkedBox оболочка = оболочка2.Current as LinkedBox;

			// Closed entries that are not LinkedBox or not blocks are dropped, because the list is
			// cleared below.
			if ( оболочка == null || !IsBlock( оболочка ) )
			{
				continue;
			}

			ContentElement точки = new ContentElement();
			foreach ( ElementCursor edge in оболочка )
			{
				точки.AddElement( edge.Current );
			}
			foreach ( ElementCursor edge in оболочка )
			{
				edge.Commit();
			}

			ArrayList arrayList = ListBuilder.Split( точки );
			foreach ( ContentElement grany1 in arrayList )
			{
				if ( grany1.Count == 2 && grany1.Area < borderBetweenEdgesEquality )
				{
					foreach ( ElementCursor edge1 in grany1 )
					{
						вертексы.AddElement( edge1.Current );
					}
				}
				else
				{
					вертексы.AddElement( grany1 );
				}
			}
		}

		видимыеРебра.ClearItems();
	}

	private bool IsBlock( LinkedBox A_0 )
	{
		return GeometryUtil.IsBlock( A_0 );
	}
}
