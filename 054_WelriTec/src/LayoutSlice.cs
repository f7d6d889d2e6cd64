/*
 * Presents a run of a parent CellLayout2's items as its own layout, beginning at a stored start
 * offset, with an optional original element served as child 0. GetChild maps any other index i to
 * the parent's item at i + start. GetCount measures the run as the parent's current offset minus
 * the start, so the slice grows as the parent advances. GetRoot climbs through nested slices to
 * the first parent that is not a slice. Arrange and Render delegate to that root, and Arrange
 * first realigns the cells of a line.
 */
using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class LayoutSlice : CellLayout2
{
	/// <summary>
	/// The start is captured from the parent's offset at construction time, so GetCount begins at
	/// zero here. There is no original, so GetChild(0) returns null.
	/// </summary>
	public LayoutSlice(CellLayout2 parent)
	{
		m_parent = parent;
		m_isOriginal = null;
		m_start = m_parent.GetOffset();
		m_last = 0;
	}

	public LayoutSlice(CellLayout2 parent, IIndexable original, int start)
	{
		int index = 8;
		// This constructor requires both parent and original and a non-negative start. The
		// constant index is passed with each literal to ClipboardData.b to build the exception
		// arguments.
		if ((parent == null) || (original == null))
		{
			throw new ArgumentNullException(ClipboardData.b("人伍乱界弱惯普僖噗噙儙儒儿儺儠億儨", index));
		}
		if (start < 0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("人传乪", index), start, ClipboardData.b("人传乪", index));
		}
		m_parent = parent;
		m_isOriginal = original;
		m_start = start;
	}

	#region LayoutSlice Members

	internal IIndexable GetParent()
	{
		return m_isOriginal;
	}

	/// <summary>
	/// Recurses through each parent that is itself a LayoutSlice and returns the first one that is
	/// not.
	/// </summary>
	public CellLayout2 GetRoot()
	{
		if (m_parent as LayoutSlice == null)
			return m_parent;
		else
			return (m_parent as LayoutSlice).GetRoot();
	}

	/// <summary>
	/// Casts the parent to IIndexable, so a parent without that interface throws
	/// InvalidCastException here.
	/// </summary>
	public CellLayoutContext GetLayoutMetrics()
	{
		return ((IIndexable)m_parent).Indexer();
	}

	public void Arrange(LayoutContext2 union, LayoutElement leftAnchor)
	{
		LayoutElement headerAnchor = null;
		LayoutElement currentLine = null;
		int childsCount = 0;
		int cell = 0;
		LayoutElement prevAnchor = null;
		LayoutElement currentAnchor = null;

		// The adjustment runs only when the anchor is a slice with children whose first child is
		// also a slice with children. It then works on the last line of that inner slice.
		if (((leftAnchor.GetWidget() as LayoutSlice) != null) && (leftAnchor.GetChildren().Count > 0))
		{
			headerAnchor = leftAnchor.GetChildren()[0];
			if (((headerAnchor.GetWidget() as LayoutSlice) != null) && (headerAnchor.GetChildren().Count > 0))
			{
				currentLine = headerAnchor.GetChildren()[headerAnchor.GetChildren().Count - 1];
				childsCount = currentLine.GetChildren().Count;

				// Distributed lines are left untouched. The cells are processed only when the
				// line's last child is a TextSegment or a TextRange.
				if ((childsCount > 0) && (currentLine.GetChildren()[0].GetHorizontalAlignment() != Spire.Layouting.HorizontalAlignment.Distributed))
				{
					if ((currentLine.GetChildren()[childsCount - 1].GetWidget() as TextSegment) != null || (currentLine.GetChildren()[childsCount - 1].GetWidget() as TextRange) != null)
					{
						for (cell = 0; cell < currentLine.GetChildren().Count; cell++)
						{
							currentLine.GetChildren()[cell].SetAdjusted(true);
						}
						LayoutElement firstCell = currentLine.GetChildren()[0];
						// The first cell keeps its X and loses its extra spacing from its width.
						// For example, width 50 with factor 1.5 and count 4 becomes 44.
						firstCell.Bounds(new RectangleF(firstCell.GetBounds().X, firstCell.GetBounds().Y, firstCell.GetBounds().Width - (Convert.ToSingle(currentLine.GetChildren()[0].GetSpacingFactor() * currentLine.GetChildren()[0].GetSpacingCount())), firstCell.GetBounds().Height));
						cell = 1;
						// Each later cell is moved to start at the previous cell's right edge (X +
						// Width), so the removed spacing closes up cumulatively. A pair where
						// either side is a table or picture with non-inline wrapping is skipped,
						// leaving that cell where it was.
						while (cell < currentLine.GetChildren().Count)
						{
							prevAnchor = currentLine.GetChildren()[cell - 1];
							currentAnchor = currentLine.GetChildren()[cell];
							bool prevFloating = ((prevAnchor.GetWidget() is Table) && (prevAnchor.GetWidget() as Table).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
								|| ((prevAnchor.GetWidget() is DocPicture) && (prevAnchor.GetWidget() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline);
							bool currentFloating = ((currentAnchor.GetWidget() is Table) && (currentAnchor.GetWidget() as Table).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
								|| ((currentAnchor.GetWidget() is DocPicture) && (currentAnchor.GetWidget() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline);
							if (!prevFloating && !currentFloating)
							{
								RectangleF currLayoutRect = currentAnchor.GetBounds();
								// Cells with spacing shrink the same way as the first cell. Cells
								// without spacing only move and keep their width.
								if (currentAnchor.GetSpacing() != 0)
								{
									float newWidth = currLayoutRect.Width - Convert.ToSingle(currentAnchor.GetSpacingFactor() * currentAnchor.GetSpacingCount());
									currentAnchor.Bounds(new RectangleF(prevAnchor.GetBounds().X + prevAnchor.GetBounds().Width, currentAnchor.GetBounds().Y, newWidth, currentAnchor.GetBounds().Height));
								}
								else
								{
									currentAnchor.Bounds(new RectangleF(prevAnchor.GetBounds().X + prevAnchor.GetBounds().Width, currentAnchor.GetBounds().Y, currLayoutRect.Width, currentAnchor.GetBounds().Height));
								}
							}
							cell += 1;
						}
					}
				}
			}
		}

		((IIndexable)(GetRoot())).Arrange(union, leftAnchor);
	}

	public void Render(LayoutContext2 union, LayoutElement leftAnchor)
	{
		((IIndexable)(GetRoot())).Render(union, leftAnchor);
	}

	/// <summary>
	/// Recomputed on each call while a parent exists. For example, start 5 and parent offset 12
	/// give 7. Without a parent the last stored value is returned.
	/// </summary>
	public int GetCount()
	{
		if (m_parent != null)
		{
			m_last = m_parent.GetOffset() - m_start;
		}
		return m_last;
	}

	#endregion

	public int GetOffset()
	{
		return m_start;
	}

	/// <summary>
	/// Index 0 never reaches the parent. Other indexes are shifted by the start, so with start 5,
	/// index 2 reads the parent's item 7.
	/// </summary>
	public IIndexable GetChild(int index)
	{
		if (index == 0)
		{
			return m_isOriginal;
		}
		return m_parent[index + m_start];
	}

	private CellLayout2 m_parent;

	private IIndexable m_isOriginal;

	/// <summary>
	/// Position in the parent where this slice begins; GetChild and GetCount both measure from it.
	/// </summary>
	private int m_start;

	/// <summary>
	/// Count cached by the most recent GetCount call.
	/// </summary>
	private int m_last;
}
