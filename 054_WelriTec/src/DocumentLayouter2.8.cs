/*
 * Decides how layout continues after a child layouter stops part way, and records the outcome in
 * crw. ProcessSplitChild handles a split child. For a non-frame table at the start of a section,
 * it may resume at a computed row split point, reflow the lines, or restart at another item.
 * Otherwise it sets csf, adjusts the cell box and a zero-height paragraph box, then reflows and
 * resumes at childLayouter.csj(). LayoutFloatingContent reflows, stores in jtq the index within
 * jtx() of the item behind the last laid-out box, and advances the cursor. Each path that resumes
 * calls BeginParagraphLayout before crw is set.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

partial class DocumentLayouter2 : TableLayoutBase
    {
        protected virtual void ProcessSplitChild(TableLayoutBase childLayouter)
        {
            Table table;
            int num1, num3, num4;
            LayoutItem nextLayoutInfo;
            LayoutBox cellLayoutInfo;
            RectangleF rectangle1;
            RectangleF rectangle2;
            RectangleF rectangle3;
            LayoutBox3 offset1;

            // The table handling runs only when IsFirstInSection() holds and csr() is a Table that
            // is not a frame; every other case falls through to the general path below.
            if (this.IsFirstInSection() && childLayouter.csr() is Table && !(childLayouter.csr() as Table).IsFrame)
            {
                table = childLayouter.csr() as Table;

                // A table that wraps text around itself is not split by rows: its lines are
                // reflowed and layout resumes at csj().
                if (table.TableFormat != null && table.TableFormat.WrapTextAround)
                {
                    ReflowLines(childLayouter);
                    this.BeginParagraphLayout(childLayouter.csj());
                    crw = global::LayoutState.Splitted;
                    return;
                }

                if (table.TableFormat != null)
                {
                    // num1 is the index held by jtr when it is a SplitPoint below the row count,
                    // otherwise the child count of cso(); for example, 3 in a 10-row table gives
                    // 3, while 12 falls back to the child count.
                    if (jtr is SplitPoint && (jtr as SplitPoint).crt() < table.Rows.Count)
                        num1 = (jtr as SplitPoint).crt();
                    else
                        num1 = childLayouter.cso().Children().Count;

                    num3 = FindSplitRowCount(childLayouter);
                    if (num3 > 0)
                    {
                        ReflowLines(childLayouter);
                        // When the split row count equals num1, layout resumes at csj(); otherwise
                        // a new SplitPoint starts one row later, so num3 = 2 with num1 = 5 resumes
                        // at 3.
                        if (num3 == num1)
                            this.BeginParagraphLayout(childLayouter.csj());
                        else
                            this.BeginParagraphLayout(new SplitPoint((PositionedElement)table, num3 + 1));
                        crw = global::LayoutState.Splitted;
                        return;
                    }

                    // With no split rows and crz already holding children, SplitRowFrom gets the
                    // index of the last child; num4 keeps the prior count so a change in it can be
                    // seen afterwards.
                    if (num3 == 0 && crz.Children().Count > 0)
                    {
                        num4 = crz.Children().Count;
                        nextLayoutInfo = SplitRowFrom(childLayouter.cso().Container(), this.crz, this.crz.Children().Count - 1);

                        // A changed child count or a SplitPoint result resumes at that result; the
                        // container of crz's first child, or the table with a keep-follow chain,
                        // reflows and resumes at csj(); anything else restarts at csr().
                        if (this.crz.Children().Count != num4 || nextLayoutInfo is SplitPoint)
                        {
                            this.BeginParagraphLayout(nextLayoutInfo);
                        }
                        else if (nextLayoutInfo == crz.Children()[0].Container()
                            || (nextLayoutInfo == table && HasKeepFollowChain(table)))
                        {
                            ReflowLines(childLayouter);
                            this.BeginParagraphLayout(childLayouter.csj());
                        }
                        else
                        {
                            this.BeginParagraphLayout(childLayouter.csr());
                        }
                        crw = global::LayoutState.Splitted;
                        return;
                    }
                }
            }

            // General path: csf is taken from the child before the box from csl() is adjusted.
            this.csf = childLayouter.css();
            cellLayoutInfo = this.csl() as LayoutBox;
            if (cellLayoutInfo != null)
            {
                // irg() runs only for a positive ioo(); PrepareLayoutState runs only when ipm()
                // holds and the child's box has a positive width.
                if (cellLayoutInfo.ioo() > 0f)
                    cellLayoutInfo.irg();

                if (cellLayoutInfo.ipm())
                {
                    rectangle1 = childLayouter.cso().Bounds();
                    if (rectangle1.Width > 0f)
                        PrepareLayoutState(childLayouter, cellLayoutInfo);
                }
            }

            if (childLayouter.cso().Container() is Paragraph)
            {
                rectangle2 = childLayouter.cso().Bounds();
                // A zero-height paragraph box lying below crz's last child moves up to that
                // child's bottom with its X kept and an empty size, so Top 120 and Bottom 100 give
                // a box at (X, 100).
                if (rectangle2.Height == 0f && crz.Children().Count > 0)
                {
                    rectangle3 = childLayouter.cso().Bounds();
                    if (rectangle3.Top > crz.Children()[crz.Children().Count - 1].Bounds().Bottom)
                    {
                        offset1 = childLayouter.cso();
                        offset1.Bounds(new RectangleF(
                            new PointF(childLayouter.cso().Bounds().X, crz.Children()[crz.Children().Count - 1].Bounds().Bottom),
                            SizeF.Empty));
                    }
                }
            }

            ReflowLines(childLayouter);
            this.BeginParagraphLayout(childLayouter.csj());
            crw = global::LayoutState.Splitted;
        }

        protected virtual void LayoutFloatingContent(TableLayoutBase childLayouter)
        {
            LayoutBox3 bodyLayoutInfo;
            LayoutBox3 lastLayoutInfo;
            LayoutItem layoutInfo;
            LayoutItem nextLayoutInfo;
            LayoutBox paragraphLayoutInfo;

            ReflowLines(childLayouter);
            // crz's last child is read without a count check, so crz must hold at least one child
            // here.
            bodyLayoutInfo = crz.Children()[crz.Children().Count - 1];

            if (bodyLayoutInfo != null && bodyLayoutInfo.Children().Count > 0)
            {
                lastLayoutInfo = bodyLayoutInfo.Children()[bodyLayoutInfo.Children().Count - 1];
                if (lastLayoutInfo != null)
                {
                    layoutInfo = lastLayoutInfo.Container();

                    // The item sought is the picture's shape parent container or the table's text
                    // box when present, else the last box's own container.
                    if (layoutInfo is DocPicture && (layoutInfo as DocPicture).ShapeInfo != null
                        && (layoutInfo as DocPicture).ShapeInfo.ParentContainer != null)
                    {
                        layoutInfo = (layoutInfo as DocPicture).ShapeInfo.ParentContainer as LayoutItem;
                    }
                    else if (layoutInfo is Table && (layoutInfo as Table).IsTextBox && (layoutInfo as Table).TextBox != null)
                    {
                        layoutInfo = (layoutInfo as Table).TextBox as LayoutItem;
                    }

                    // jtq becomes the index of the first match in jtx(); with no match it keeps
                    // its earlier value.
                    for (int layoutInfoIndex = 0; layoutInfoIndex < jtx().__n5feceb66ffc86f38d952786c(); layoutInfoIndex++)
                    {
                        nextLayoutInfo = jtx().__n5feceb66ffc86f38d952786c(layoutInfoIndex);
                        if (nextLayoutInfo == layoutInfo)
                        {
                            jtq = layoutInfoIndex;
                            break;
                        }
                    }
                }
            }
            else if (childLayouter.csr() is Paragraph)
            {
                // With the body box null or empty and a Paragraph child, jtq is set to the last
                // index of jtx() only when all three checks on the paragraph's box hold.
                paragraphLayoutInfo = childLayouter.csr().__n6b86b273ff34fce19d6b804e() as LayoutBox;
                if (paragraphLayoutInfo.ipg() && paragraphLayoutInfo.iqp() && paragraphLayoutInfo.__nf5ca38f748a1d6eaf726b8a4())
                    jtq = jtx().__n5feceb66ffc86f38d952786c() - 1;
            }

            // After AdvanceCursor, a non-null jty() resumes layout there as Splitted; otherwise
            // the state becomes Breaked.
            AdvanceCursor();
            if (jty() != null)
            {
                this.BeginParagraphLayout(jty());
                crw = global::LayoutState.Splitted;
                return;
            }
            crw = global::LayoutState.Breaked;
        }
	}
