/*
 * Holds layout elements in one or more segment lists and addresses them through a single flat
 * index that runs across segments in order. Text elements passed to TryAlignItem are snapped to a
 * shared Y, which is taken from the first text element seen. lineY starts at the sentinel unsetY.
 * Length averages item lengths together with the sprិ.ndi values between neighbours, TotalWeight
 * sums entry weights, and MoveBy shifts every item.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ElementList : spr᳘ {
    internal ElementList() {
        // Starting unset lets the first text element added decide the shared line.
        lineY = unsetY;
    }

    internal ElementList(ArrayList A_0) {
        lineY = unsetY;
        // The list is stored as one segment directly, so its items do not go through TryAlignItem
        // and are not aligned.
        segments.ᜀ(A_0);
    }

    internal ElementList(LayoutElement A_0) {
        lineY = unsetY;
        var a = A_0 as ElementList;

        // A nested list is flattened: its items are added one by one, and each is aligned to this
        // list's line.
        if (a != null) {
            for (int i = 0; i < a.TotalCount; i++) TryAlignItem(a[i]);

            return;
        }

        TryAlignItem(A_0);
    }

    internal ElementEntry CreateView(int A_0) => new ElementEntry(0, A_0, segments);

    internal override bool TryAlignItem(LayoutElement A_0) {
        TextElement a = A_0 as TextElement;

        if (a != null) AlignToLine(a);

        return base.TryAlignItem(A_0);
    }

    private void AlignToLine(TextElement A_0) {
        // A text element whose Y is -1 matches the sentinel, so the line stays unset and the next
        // text element defines it.
        if (lineY != unsetY) {
            var b = A_0.Position;
            if (b.Y != lineY)
                A_0.Position = new PointF(b.X, lineY);
        }
        else
            lineY = A_0.Position.Y;
    }

    internal void MoveBy(PointF A_0) {
        for (int i = 0; i < TotalCount; i++) {
            var b = this[i].Position;
            this[i].Position = new PointF(b.X + A_0.X, b.Y + A_0.Y);
        }
    }

    internal override float Length {
        get {
            float a = (TotalCount > 0) ? this[TotalCount - 1].Length : 0f;

            // Adds the first n-1 lengths and the n-1 sprិ.ndi values between neighbours. With 3
            // items, the divisor 2*3-1 is 5, the count of those terms.
            for (int i = 0; i < TotalCount - 1; i++) {
                a += (float)sprិ.ndi(this[i], this[i + 1]);
                a += this[i].Length;
            }

            return (TotalCount > 0) ? a / ((2 * TotalCount) - 1) : 0f;
        }
    }

    internal LayoutElement this[int A_0] {
        get {
            // Maps a flat index across segments. With sizes 3 and 2, index 4 skips 3 and returns
            // item 1 of the second segment. A ChildCount of 0, a negative index or an index past
            // the end throws.
            if (ChildCount != 1) {
                if (ChildCount <= 1) throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));

                if (A_0 < 0) throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));

                for (int i = 0; i < segments.ᜋ(); i++) {
                    if (A_0 < segments.ᜀ(i).Count)
                        return (LayoutElement)segments.ᜀ(i)[A_0];

                    A_0 -= segments.ᜀ(i).Count;
                }

                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
            else {
                if (A_0 < 0) throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));

                if (A_0 >= segments.ᜀ(0).Count) throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));

                return (LayoutElement)segments.ᜀ(0)[A_0];
            }
        }
    }

    internal override float TotalWeight {
        get {
            float a = 0.0f;

            foreach (ElementEntry b in this)
                a += b.ᜇ().TotalWeight;

            return a;
        }
    }

    internal int ChildCount => ein();

    internal override PointF Position {
        get => this[0].Position;
        // The setter only updates the base value and moves no items, while the getter still reads
        // item 0; use MoveBy to shift the items.
        set => base.Position = value;
    }

    internal int TotalCount {
        get {
            int a = 0;

            // Sums the counts of all segments; with no segments the result is 0.
            if (segments.ᜋ() > 1) {
                for (int i = 0; i < segments.ᜋ(); i++) a += segments.ᜀ(i).Count;
            }
            else if (1 == segments.ᜋ())
                a = segments.ᜀ(0).Count;
            else
                a = 0;

            return a;
        }
    }

    static ElementList() {
        unsetY = -1f;
    }
}
