/*
 * Groups layout elements into rows inside a container. Accept routes each incoming element:
 * holders and lines that overlap the container enough are merged into an existing holder on the
 * same line or else appended, leaves are wrapped in holders, and nested composites are flattened
 * by feeding their children back through Accept. ComputeRowSpacings gives the Y gaps between
 * consecutive children, and SpacingRatio and LayoutHeight average them. When it has too few
 * children, LayoutHeight falls back to the parent container's gap, then to child heights, and
 * finally to 12. ComputeEdgeDiffs gathers edge offsets of the children relative to the container.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// 要素を行としてまとめるコンテナです。
/// </summary>
internal partial class ContainerElement : CompositeElement {
    public ContainerElement() {
    }

    /// <summary>
    /// Sets the class-wide thresholds once for all instances; Accept compares overlaps against
    /// overlapThreshold.
    /// </summary>
    static ContainerElement() {
        overlapThreshold = 0.75f;
        lineTolerance = 1.5f;
    }

    /// <summary>
    /// Children are drawn by the base first, so the container outline is painted over them.
    /// </summary>
    internal override void Render(IRenderContext context) {
        base.Render(context);
        BoundsRenderer.Draw(context, Bounds, BoundsRenderer.ContainerPen);
    }

    /// <summary>
    /// Returns false only when the element is none of the handled kinds; every other path counts as
    /// accepted.
    /// </summary>
    internal override bool Accept(LayoutElement element) {
        bool accepted = true;

        if (element is ElementHolder || element is LineElement) {
            // Overlap is tested in both directions, so it is enough for either element to be
            // mostly covered by the other, e.g. 0.8 one way passes even if the other way is 0.3.
            if (FloatComparer.GetOverlap(element, this) >= overlapThreshold || FloatComparer.GetOverlap(this, element) >= overlapThreshold) {
                // 同じ行にある要素を探して、そこに追加する。
                bool matched = false;
                // The first child that is an ElementHolder with a close Location.Y and a Bounds.Y
                // within 1.5 receives the element; later candidates are not examined.
                foreach (ElementWrapper wrapper in this) {
                    if (!FloatComparer.AreClose(wrapper.Element.Location.Y, element.Location.Y)) {
                        continue;
                    }

                    if (!FloatComparer.AreClose(wrapper.Element.Bounds.Y, element.Bounds.Y, 1.5)) {
                        continue;
                    }

                    if (!(wrapper.Element is ElementHolder)) {
                        continue;
                    }

                    ((CompositeElement)wrapper.Element).Accept(element);
                    matched = true;
                    break;
                }

                // With no holder on the same line, the element becomes a new child of this
                // container.
                if (!matched) {
                    base.Accept(element);
                }
            } else {
                base.Accept(element);
            }
        } else {
            ContainerElement container = element as ContainerElement;
            if (container != null) {
                // A nested container is dissolved: each of its children re-enters Accept and is
                // regrouped into this container's rows.
                foreach (ElementWrapper wrapper in container) {
                    Accept(wrapper.Element);
                }
            } else {
                LeafElement leaf = element as LeafElement;
                if (leaf != null) {
                    // The leaf is wrapped first so that the re-entrant Accept call takes the
                    // holder branch above.
                    ElementHolder holder = new ElementHolder(leaf);
                    Accept(holder);
                } else {
                    CompositeElement composite = element as CompositeElement;
                    if (composite != null) {
                        foreach (ElementWrapper wrapper in composite) {
                            Accept(wrapper.Element);
                        }
                    } else {
                        accepted = false;
                    }
                }
            }
        }

        return accepted;
    }

    internal override void RenderChildren(ArrayList initList) {
        // Elements are accepted in list order, and that order decides which holder an element on a
        // shared line is merged into.
        foreach (LayoutElement item in initList) {
            Accept(item);
        }
    }

    /// <summary>
    /// 行間隔の平均を基準の高さで割った値です。要素が2個以下なら0です。
    /// </summary>
    internal float SpacingRatio {
        get {
            double ratio;
            // Needs at least three children, which gives two or more gaps; e.g. Y values 10, 24,
            // 38 give gaps 14 and 14, and with ReferenceHeight 14 the ratio is 1.0.
            if (Count > 2) {
                ratio = MathHelper.Mean(ComputeRowSpacings());
                ratio /= ReferenceHeight;
            } else {
                ratio = 0d;
            }

            return (float)ratio;
        }
    }

    /// <summary>
    /// start番目からend番目までの、隣り合う要素のY座標の差を返す。
    /// </summary>
    /// <returns>The deltas.</returns>
    /// <param name="start">Start.</param>
    /// <param name="end">End.</param>
    internal ArrayList ComputeDeltas(int start, int end) {
        // end is exclusive and start must be non-negative; start >= end yields an empty list
        // rather than an exception.
        if (start < 0 || end > Count) {
            throw new ArgumentException(LanguageString.Cant_Extraxt + ToString());
        }

        ArrayList list = new ArrayList();
        // Count of gaps in the range; e.g. start 1 and end 4 give 2 deltas, item2-item1 and
        // item3-item2.
        int end_2 = end - start - 1;

        for (int i = 0; i < end_2; i++) {
            PointF next = GetItem(i + start + 1).Location;
            PointF current = GetItem(i + start).Location;
            double delta = next.Y - current.Y;
            list.Add(delta);
        }

        return list;
    }

    internal ArrayList ComputeRowSpacings() {
        ArrayList arrayList = new ArrayList();
        // Yields Count-1 gaps, or an empty list for fewer than two children; gaps are negative
        // when children are not ordered by Y.
        if (Count > 1) {
            PointF point = GetItem(0).Location;
            double pointY = point.Y;
            int num = 1;
            while (num < Count) {
                PointF point_2 = GetItem(num).Location;
                double iy = point_2.Y;
                double num2 = iy - pointY;
                arrayList.Add(num2);
                pointY = iy;
                num++;
            }
        }

        return arrayList;
    }

    /* Y座標が一致する要素の、行間隔リスト上の位置を返す。 */
    internal int IndexOf(LayoutElement element) {
        // Starts at 1 because gap i-1 is the one ending at child i, so a match on the first child
        // is never reported and gives -1.
        for (int i = 1; i < Count; i++) {
            PointF point = GetItem(i).Location;
            // Exact float equality is used here, not the tolerance used in Accept.
            if (point.Y == element.Location.Y) {
                return i - 1;
            }
        }

        return -1;
    }

    internal float LayoutHeight {
        get {
            double num = 0d;
            if (Count > 1) {
                ArrayList spacings = ComputeRowSpacings();
                num = MathHelper.Mean(spacings);
                // Rounds the mean to the nearest half using banker's rounding: 13.3 becomes 26.6,
                // then 27, then 13.5, and the later int cast truncates it to 13.
                num *= 2d;
                num = Math.Round(num);
                num /= 2d;
            } else if (Parent != null) {
                ContainerElement parent = Parent as ContainerElement;
                if (parent != null) {
                    ArrayList spacings = parent.ComputeRowSpacings();
                    // For a single-child container, the parent's gap ending at this container is
                    // used; if none is found, the parent's own LayoutHeight is used, which can
                    // recurse further up.
                    int index = parent.IndexOf(this);
                    if (index > -1) {
                        num = (double)spacings[index];
                    } else {
                        num = parent.LayoutHeight;
                    }

                    // A gap under 6 is replaced by this container's height when that height
                    // exceeds it by more than 1.
                    if (num < 6d && Bounds.Height - num > 1d) {
                        num = Bounds.Height;
                    }
                }
            }

            if (num == 0d) {
                if (Count == 1) {
                    // Lines count as height 1 and other items count as their height plus 0.5; the
                    // largest value wins.
                    for (int i = 0; i < GetItem(0).ItemCount; i++) {
                        LineElement line = GetItem(0).GetItem(i) as LineElement;
                        if (line != null) {
                            num = Math.Max(num, 1d);
                        } else {
                            num = Math.Max(num, GetItem(0).GetItem(i).Bounds.Height + 0.5);
                        }
                    }
                }

                if (num == 0d) {
                    num = 12d;
                }
            }

            int result;
            // Negative heights clamp to 0, and positive ones are truncated, not rounded.
            if (num < 0d) {
                result = 0;
            } else {
                result = (int)num;
            }

            return result;
        }
    }

    internal HorizontalAlignmentEnum Alignment {
        get {
            // Always Left.
            return GetDefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum GetDefaultAlignment() {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// 各要素の左端、中心X、右端とコンテナとの差を集める。
    /// 線の要素を含む場合は何も集めず false を返す。
    /// </summary>
    /// <returns><c>true</c>, if any diffs were collected, <c>false</c> otherwise.</returns>
    /// <param name="leftDiffs">Left diffs.</param>
    /// <param name="centerDiffs">Center diffs.</param>
    /// <param name="rightDiffs">Right diffs.</param>
    private bool ComputeEdgeDiffs(out ArrayList leftDiffs, out ArrayList centerDiffs, out ArrayList rightDiffs) {
        bool result = true;
        leftDiffs = new ArrayList();
        centerDiffs = new ArrayList();
        rightDiffs = new ArrayList();

        for (int i = 0; i < Count; i++) {
            // The break only leaves the inner loop, but one line element anywhere is enough to
            // make the method return false with empty lists.
            for (int num = 0; num < GetItem(i).ItemCount; num++) {
                if (GetItem(i).GetItem(num) is LineElement) {
                    result = false;
                    break;
                }
            }
        }

        if (!result) {
            return result;
        }

        result = false;
        // Left offsets are taken for every child; right and center offsets skip the last child
        // unless it is the only one.
        for (int i = 0; i < Count; i++) {
            double left = GetItem(i).Bounds.Left;
            leftDiffs.Add(Math.Abs(left - Bounds.Left));

            if (i != Count - 1 || Count == 1) {
                double right = GetItem(i).Bounds.Right;
                rightDiffs.Add(Math.Abs(right - Bounds.Right));
                double centerX = GetItem(i).Center.X;
                centerDiffs.Add(Math.Abs(centerX - Center.X));
                result = true;
            }
        }

        // True whenever at least one child exists; an empty container returns false.
        return result;
    }
}
