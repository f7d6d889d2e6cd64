internal partial class ElementGroup : LayoutElement, System.Collections.IEnumerator, sprᩛ, System.Collections.IEnumerable {
	internal ElementGroup() {
		items = new ElementList();
	}

	internal ElementGroup(Cursor item)
		: this() {
		Add(item);
	}

	/// <summary>
	/// Routes each Cursor of group through Add, so items already present here are skipped and
	/// layout is invalidated for each one added; a non-Cursor element throws InvalidCastException.
	/// </summary>
	internal virtual void AddRange(ElementGroup group) {
		Cursor item;
		System.Collections.IEnumerator enumerator = group.GetEnumerator();
		System.IDisposable disposable;
		try {
			while (enumerator.MoveNext()) {
				item = (Cursor)enumerator.Current;
				Add(item);
			}
		}
		finally {
			disposable = enumerator as System.IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// items.ᜀ finds the cursor already present, so adding the same cursor twice leaves both the
	/// list and the cached layout untouched.
	/// </summary>
	internal void Add(Cursor item) {
		if (items.ᜀ(item)) {
			return;
		}
		items.ᜄ(item);
		Invalidate();
	}

	internal override void Accept(sprṖ visitor) {
	}

	/// <summary>
	/// Marks every cached layout value stale; the next Origin, Bounds, Anchor, BaseLine, Style or
	/// LineSpacing call rebuilds them all through UpdateLayout.
	/// </summary>
	internal override void Invalidate() {
		needsLayout = true;
		base.Invalidate();
	}

	/// <summary>
	/// The group is its own enumerator, so Reset replaces the single shared enumerator field; a
	/// second GetEnumerator2 call restarts any loop already running over this group.
	/// </summary>
	public override void Reset() {
		enumerator = items.GetEnumerator();
	}

	void System.Collections.IEnumerator.Reset() {
		this.Reset();
	}

	/// <summary>
	/// Reset must have run first so that the field holds an enumerator over items.
	/// </summary>
	public override bool MoveNext() {
		return enumerator.MoveNext();
	}

	bool System.Collections.IEnumerator.MoveNext() {
		return this.MoveNext();
	}

	public override System.Collections.IEnumerator GetEnumerator2() {
		System.Collections.IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	/// <summary>
	/// Takes a fresh cursor from items.ᜏ; the other sprᩛ members delegate to this stored cursor and
	/// so depend on this call coming first.
	/// </summary>
	void sprᩛ.ᜀ() {
		cursor = items.ᜏ();
		cursor.ᜀ();
	}

	bool sprᩛ.ᜁ() {
		return cursor.ᜁ();
	}

	bool sprᩛ.ᜂ() {
		return cursor.ᜂ();
	}

	private void UpdateLayout() {
		Cursor item;
		// Cleared before the Bounds() calls below, so they return the freshly computed bounds
		// instead of re-entering UpdateLayout.
		needsLayout = false;
		// Sorting first means the sprᤸ helpers and the origin loop see items in Default order.
		items.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
		bounds = ComputeBounds();
		lineSpacing = sprᤸ.ᜀ(this, Bounds().Width, Bounds().Height);
		baseLine = sprᤸ.ᜀ(this);
		anchor = sprᤸ.ᜁ(this);
		style = sprᤸ.ᜂ(this);
		// An empty group keeps (0,0); otherwise origin ends up as the origin of the last item
		// enumerated.
		origin = new System.Drawing.PointF();
		System.Collections.IEnumerator enumerator = GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				item = (Cursor)enumerator.Current;
				origin = item.ᜇ().Origin();
			}
		}
		finally {
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
	}

	private System.Drawing.RectangleF ComputeBounds() {
		Cursor item;
		System.Drawing.RectangleF rectangle = default(System.Drawing.RectangleF);
		System.Collections.IEnumerator enumerator = items.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				item = (Cursor)enumerator.Current;
                // RectangleF.IsEmpty is true when width or height is zero or less, so a first item
                // with bounds (0,0,10,0) does not seed the union, and a second item at (5,5,2,2)
                // replaces it outright; with no items the default all-zero rectangle is returned.
                if (rectangle.IsEmpty)
                {
                    rectangle = item.ᜇ().Bounds();
                }
                else
                {
                    rectangle = System.Drawing.RectangleF.Union(rectangle, item.ᜇ().Bounds());
                }
			}
		}
		finally {
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
		return rectangle;
	}

	private string BuildText() {
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Sorts in place before joining, so item texts are concatenated in Default order with no
		// separator; an empty group gives an empty string.
		items.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
		System.Collections.IEnumerator enumerator = items.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				Cursor item = (Cursor)enumerator.Current;
				stringBuilder.Append(item.ᜇ().Text());
			}
		}
		finally {
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
		return stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Origin() {
		if (needsLayout) {
			UpdateLayout();
		}
		return origin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void ᜀ(System.Drawing.PointF value) {
		// The origin is only ever derived from the items, so setting it throws.
		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF Bounds() {
		if (needsLayout) {
			UpdateLayout();
		}
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string Text() {
		return BuildText();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF ClipBounds() {
		// The group reports no clip area, and the matching setter below discards any value it is
		// given.
		return System.Drawing.Rectangle.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void ᜀ(System.Drawing.RectangleF value) {
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Anchor() {
		if (needsLayout) {
			UpdateLayout();
		}
		return anchor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float BaseLine() {
		if (needsLayout) {
			UpdateLayout();
		}
		return baseLine;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style() {
		if (needsLayout) {
			UpdateLayout();
		}
		return style;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float LineSpacing() {
		if (needsLayout) {
			UpdateLayout();
		}
		return lineSpacing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float AverageValue() {
		// Averages the items' own AverageValue results: values 2 and 4 give 6 / 2 = 3, and an
		// empty group returns 0 rather than dividing by zero.
		float num = 0f;
		System.Collections.IEnumerator enumerator = GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				Cursor item = (Cursor)enumerator.Current;
				num += item.ᜇ().AverageValue();
			}
		}
		finally {
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
		int num2 = ItemCount();
		if (num2 > 0) {
			return num / num2;
		}
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object Current() {
		return enumerator.Current;
	}

	[System.Runtime.CompilerServices.SpecialName]
	Cursor sprᩛ.ᜃ() {
		return cursor.ᜃ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ItemCount() {
		return items.ᜐ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsVisible() {
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsReadOnly() {
		// Always throws, so callers must not ask a group for this.
		throw new System.InvalidOperationException("");
	}
}
