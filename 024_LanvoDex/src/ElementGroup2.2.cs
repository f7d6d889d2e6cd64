internal partial class ElementGroup2 : Element, System.Collections.IEnumerator, sprṆ, System.Collections.IEnumerable {
    /// <summary>
    /// The cached layout flag ohc is not set here, so a group stays uncomputed until Add or
    /// Invalidate marks it stale.
    /// </summary>
    internal ElementGroup2() {
        ohd = new sprᩨ();
    }

    internal ElementGroup2(sprᬸ item) : this() {
        Add(item);
    }

    /// <summary>
    /// Each item from the other group goes through Add, so items already held are skipped and the
    /// layout is invalidated once for every item actually added.
    /// </summary>
    internal virtual void AddRange(ElementGroup2 group) {
        sprᬸ item;
        System.Collections.IEnumerator enumerator = group.GetEnumerator();
        System.IDisposable disposable;
        try {
            while (enumerator.MoveNext()) {
                item = (sprᬸ)enumerator.Current;
                Add(item);
            }
        } finally {
            if ((disposable = enumerator as System.IDisposable) != null)
                disposable.Dispose();
        }
        return;
    }

    internal void Add(sprᬸ item) {
        // When ohd.ᜀ reports the item, nothing is stored and the cached layout is left as it is;
        // only a new item triggers Invalidate.
        if (ohd.ᜀ(item))
            return;
        ohd.ᜄ(item);
        Invalidate();
    }

    internal override void Accept(sprὤ visitor) {
        return;
    }

    /// <summary>
    /// Setting ohc makes the next read of Position, Bounds, Offset, Spacing, Style or Height rerun
    /// UpdateLayout before returning a value.
    /// </summary>
    internal override void Invalidate() {
        ohc = true;
        base.Invalidate();
    }

    /// <summary>
    /// The group is its own enumerator: MoveNext and Current read ohk, so Reset must run first to
    /// create ohk from ohd, and two enumerations through GetEnumerator2 share the same cursor.
    /// </summary>
    public override void Reset() {
        ohk = ohd.GetEnumerator();
    }

    /// <summary>
    /// Forwarding through the Element cast reaches the virtual override, so a subclass override of
    /// Reset also applies to interface callers.
    /// </summary>
    void System.Collections.IEnumerator.Reset() {
       ((Element)this).Reset();
    }

    public override bool MoveNext() {
        return ohk.MoveNext();
    }

    bool System.Collections.IEnumerator.MoveNext() {
        return ((Element)this).MoveNext();
    }

    public override System.Collections.IEnumerator GetEnumerator2() {
        System.Collections.IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    /// <summary>
    /// ᜁ, ᜂ and the ᜃ property all delegate to ohl, which exists only after this method has run.
    /// </summary>
    void sprṆ.ᜀ() {
        ohl = ohd.ᜏ();
        ohl.ᜀ();
    }

    bool sprṆ.ᜁ() {
        return ohl.ᜁ();
    }

    bool sprṆ.ᜂ() {
        return ohl.ᜂ();
    }

    private void UpdateLayout() {
        sprᬸ item;
        System.Collections.IEnumerator enumerator;
        System.IDisposable disposable;
        ohc = false;
        // The same ordering call as BuildText, made before measuring so both see the items in the
        // same order.
        ohd.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        ohe = ComputeBounds();
        ohj = sprᷚ.ᜀ(this, this.Bounds.Width, this.Bounds.Height);
        ohg = sprᷚ.ᜀ(this);
        ohi = sprᷚ.ᜁ(this);
        ohh = sprᷚ.ᜂ(this);
        ohf = default(System.Drawing.PointF);
        enumerator = GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                item = (sprᬸ)enumerator.Current;
                // Each pass overwrites ohf, so it ends as the position of the last item
                // enumerated; an empty group leaves it at (0, 0).
                ohf = item.ᜇ().Position;
            }
        } finally {
            if ((disposable = enumerator as System.IDisposable) != null)
                disposable.Dispose();
        }
        return;
    }

    private System.Drawing.RectangleF ComputeBounds() {
        sprᬸ item = default;
        System.Drawing.RectangleF bounds;
        System.Collections.IEnumerator enumerator;
        System.IDisposable disposable;
        bounds = default(System.Drawing.RectangleF);
        enumerator = ohd.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                item = (sprᬸ)enumerator.Current;
                // RectangleF.IsEmpty is true when the width or height is zero or less, so a
                // zero-size first item, e.g. (0,0,0,10), is replaced by the next item's bounds
                // instead of being merged with them.
                if (bounds.IsEmpty) {
                    bounds = item.ᜇ().Bounds;
                    continue;
                }
                // For example, (0,0,10,10) merged with (5,5,10,10) gives (0,0,15,15); an empty
                // group returns the default all-zero rectangle.
                bounds = System.Drawing.RectangleF.Union(bounds, item.ᜇ().Bounds);
            }
        } finally {
            if ((disposable = enumerator as System.IDisposable) != null)
                disposable.Dispose();
        }
        return bounds;
    }

    private string BuildText() {
        System.Text.StringBuilder builder;
        sprᬸ item;
        System.Collections.IEnumerator enumerator;
        System.IDisposable disposable;
        builder = new System.Text.StringBuilder();
        ohd.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        enumerator = ohd.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                item = (sprᬸ)enumerator.Current;
                // Texts are joined with no separator, e.g. "ab" and "c" give "abc"; an empty group
                // gives an empty string.
                builder.Append(item.ᜇ().Text);
            }
        } finally {
            if ((disposable = enumerator as System.IDisposable) != null)
                disposable.Dispose();
        }
        return builder.ToString();
    }

    internal override System.Drawing.PointF Position {
        get {
            if (ohc)
                UpdateLayout();
            return ohf;
        }
        set {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("⁢케㤱㽴蔷赺▼Ḿὀ㭂㸄ẆἈ䕊谌ỎἐἒὔṖẘ䕜谞₠⁢케㤱㽴蔷赺▼Ḿὀ㭂㸄Ẇ", 11));
        }
    }

    internal override System.Drawing.RectangleF Bounds {
        get {
            if (ohc)
                UpdateLayout();
            return ohe;
        }
        set {
        }
    }

    internal override string Text {
        get {
            return BuildText();
        }
    }

    internal override System.Drawing.RectangleF EmptyArea {
        get {
            // Always the zero-size rectangle at the origin, whatever the items hold.
            return (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty;
        }
    }

    internal override System.Drawing.PointF Offset {
        get {
            if (ohc)
                UpdateLayout();
            return ohi;
        }
    }

    internal override float Spacing {
        get {
            if (ohc)
                UpdateLayout();
            return ohg;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style {
        get {
            if (ohc)
                UpdateLayout();
            return ohh;
        }
    }

    internal override float Height {
        get {
            if (ohc)
                UpdateLayout();
            return ohj;
        }
    }

    internal override float GetAverageSize {
        get {
            float total;
            sprᬸ item;
            System.Collections.IEnumerator enumerator;
            System.IDisposable disposable;
            total = 0f;
            enumerator = GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    item = (sprᬸ)enumerator.Current;
                    total += item.ᜇ().GetAverageSize;
                }
            } finally {
                if ((disposable = enumerator as System.IDisposable) != null)
                    disposable.Dispose();
            }
            // The zero-count check comes after the loop and avoids a 0/0 division; with two items
            // whose average sizes are 10 and 14 the result is 24 / 2 = 12.
            if (ElementCount == 0)
                return 0f;

            return total / ElementCount;
        }
    }

    public override object Current {
        get {
            return ohk.Current;
        }
    }

    sprᬸ sprṆ.ᜃ {
        get {
            return ohl.ᜃ;
        }
    }

    internal int ElementCount {
        get {
            return ohd.ᜐ();
        }
    }

    internal override bool IsValid {
        get {
            // Reported as valid regardless of content or count.
            return true;
        }
    }

    internal override bool CanResize {
        get {
            throw new System.InvalidOperationException("");
        }
    }
}
