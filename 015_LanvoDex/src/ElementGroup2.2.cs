/*
 * Gathers distinct element nodes into one composite element whose geometry, style and text come
 * from its members. Adding a node marks the cached layout as stale. The next call to Location,
 * Bounds, Anchor, Width, Style or Height then sorts the members and recomputes every cached value
 * in one pass. Text and Scale are worked out fresh on each call. The group is its own enumerator
 * over its members, and it also offers a separate cursor, which must be started before it can
 * move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

internal partial class ElementGroup2 : ElementEnumerator, IEnumerator, IElementCursor, IEnumerable
{
	internal ElementGroup2()
	{
		elements = new ElementGroup();
	}

	internal ElementGroup2(ElementNode element) : this()
	{
		AddElement(element);
	}

	/// <summary>
	/// Adds each node of the other group in enumeration order, skipping any node this group already
	/// holds.
	/// </summary>
	internal virtual void AddRange(ElementGroup2 group)
	{
		IEnumerator enumerator = group.GetEnumerator();

		try
		{
			while (enumerator.MoveNext())
			{
				ElementNode value = (ElementNode)enumerator.Current;

				AddElement(value);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;

			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

    /// <summary>
    /// A node that is already present is ignored, so a duplicate neither grows the list nor
    /// invalidates the cached layout.
    /// </summary>
    internal void AddElement(ElementNode element)
    {
        if (elements.Contains(element) == false)
        {
            elements.Add(element);
            Invalidate();
        }
    }

    internal override void Visit(ElementVisitor visitor)
    {
    }

	/// <summary>
	/// Sets the stale flag first, so the next layout getter rebuilds its caches, and then passes
	/// the invalidation to the base class.
	/// </summary>
	internal override void Invalidate()
	{
        needsLayout = true;
        base.Invalidate();
	}

	/// <summary>
	/// Swaps in a fresh enumerator over the members. MoveNext and Current both read this
	/// enumerator, so Reset must run before any enumeration.
	/// </summary>
	public override void Reset()
	{
        enumerator = elements.GetEnumerator();
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	public override bool MoveNext()
	{
		return enumerator.MoveNext();
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	/// <summary>
	/// Returns this same object after resetting it. All callers therefore share one position, and a
	/// new request restarts any enumeration already in progress.
	/// </summary>
	public override IEnumerator GetEnumerator2()
	{
		IEnumerator result = this;

		result.Reset();

		return result;
	}

	/// <summary>
	/// Takes a new cursor from the member list and starts it. MoveForward, MoveBackward and
	/// CurrentElement all depend on this call having run.
	/// </summary>
	void IElementCursor.Start()
	{
        elementCursor = elements.GetCursor();
        elementCursor.Start();
	}

	bool IElementCursor.MoveForward()
	{
		return elementCursor.MoveForward();
	}

	bool IElementCursor.MoveBackward()
	{
		return elementCursor.MoveBackward();
	}

	/// <summary>
	/// Clears the flag before doing any work, then sorts the members and fills each cache from the
	/// freshly computed bounds and the member data.
	/// </summary>
	private void RecalculateLayout()
	{
        needsLayout = false;
        elements.Sort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        cachedBounds = ComputeBounds();
        cachedHeight = ElementLayout.ComputeCoverage(this, cachedBounds.Width, cachedBounds.Height);
        cachedWidth = ElementLayout.SumHeights(this);
        cachedAnchor = ElementLayout.GetAveragePosition(this);
        cachedStyle = ElementLayout.GetCommonFontStyle(this);
        // The loop below overwrites this value for every node, so it ends holding the last
        // enumerated node's location, or PointF.Empty if the group has no members.
        cachedLocation = PointF.Empty;

        IEnumerator enumerator = GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ElementNode script = (ElementNode)enumerator.Current;

                cachedLocation = script.GetElement().Location();
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

	/// <summary>
	/// Unions the members' bounds. Whenever the running rectangle is empty (zero width or height),
	/// it is replaced instead of unioned. For example, members at (0,0,10,10) and (5,5,10,10) give
	/// (0,0,15,15), and a group with no members gives RectangleF.Empty.
	/// </summary>
	private RectangleF ComputeBounds()
	{
		ElementNode script;

		RectangleF result = RectangleF.Empty;

		IEnumerator enumerator = elements.GetEnumerator();

		try
		{
			while (enumerator.MoveNext())
			{
				script = (ElementNode)enumerator.Current;

				if (result.IsEmpty)
				{
					result = script.GetElement().Bounds();
				}
				else
				{
					result = RectangleF.Union(result, script.GetElement().Bounds());
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;

			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		return result;
	}

	/// <summary>
	/// Applies the same sort that layout uses, then joins the members' texts with no separator. A
	/// group with no members returns an empty string.
	/// </summary>
	private string BuildText()
	{
		StringBuilder result = new StringBuilder();

		elements.Sort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);

		IEnumerator enumerator = elements.GetEnumerator();

		try
		{
			while (enumerator.MoveNext())
			{
				ElementNode script = (ElementNode)enumerator.Current;

				result.Append(script.GetElement().Text());
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;

			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		return result.ToString();
	}

    /// <summary>
    /// Each layout-backed getter recomputes only when the stale flag is set, then returns its
    /// cached value.
    /// </summary>
    internal override System.Drawing.PointF Location()
    {
        if (needsLayout == true)
        {
            RecalculateLayout();
        }

        return cachedLocation;
    }

    /// <summary>
    /// A group's location is derived from its members and cannot be assigned, so this always
    /// throws.
    /// </summary>
    internal override void SetLocation(System.Drawing.PointF location)
    {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }

    internal override System.Drawing.RectangleF Bounds()
    {
        if (needsLayout == true)
        {
            RecalculateLayout();
        }

        return cachedBounds;
    }

    internal override string Text()
    {
        return BuildText();
    }

    internal override System.Drawing.PointF Anchor()
    {
        if (needsLayout == true)
        {
            RecalculateLayout();
        }

        return cachedAnchor;
    }

    internal override float Width()
    {
        if (needsLayout == true)
        {
            RecalculateLayout();
        }

        return cachedWidth;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (needsLayout == true)
        {
            RecalculateLayout();
        }

        return cachedStyle;
    }

    internal override float Height()
    {
        if (needsLayout == true)
        {
            RecalculateLayout();
        }

        return cachedHeight;
    }

    /// <summary>
    /// Averages the members' scales, so scales 1 and 2 give 1.5. A group with no members returns 0
    /// rather than dividing by zero.
    /// </summary>
    internal override float Scale()
    {
        float result = 0;

        IEnumerator enumerator = GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ElementNode script = (ElementNode)enumerator.Current;

                result += script.GetElement().Scale();
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        if (ElementCount() == 0)
        {
            return 0;
        }

        return result / ElementCount();
    }

    /// <summary>
    /// Reads from the enumerator created by Reset, so it only holds a valid value after Reset and
    /// then MoveNext.
    /// </summary>
    public override object Current
    {
        get { return enumerator.Current; }
    }

	ElementNode IElementCursor.CurrentElement
	{
		get { return elementCursor.CurrentElement; }
    }

    internal int ElementCount()
    {
        return elements.Count();
    }

    #region ElementEnumerator 成员

    internal override bool IsVisible()
    {
        return true;
    }

    #endregion

    #region ElementEnumerator 成员


    /// <summary>
    /// Locking is not supported for a group, so this always throws.
    /// </summary>
    internal override bool IsLocked()
    {
        throw new InvalidOperationException("");
    }

    #endregion
}
