/*
 * Cell is a layout box holding a main list of runs plus two optional side collections, filled
 * through MergeLeft and MergeRight. It keeps one rectangle that covers all three and turns their
 * content into joined text fragments and rows. Add flattens incoming cells, run collections and
 * element rows into element groups and rows, and sends an incoming cell's side parts to the
 * matching side of this cell. Every Add and each Merge recomputes the rectangle through
 * UpdateBounds. Style is computed lazily from character counts and cached until the next Add or
 * constructor resets it.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    internal partial class Cell : RunCollection
    {
        /// <summary>
        /// Each item of runs goes through this class's Add, so nested cells, run collections and
        /// rows are flattened exactly as Add does. UpdateBounds runs after every item, and the
        /// style cache is reset so the next Style call recomputes it.
        /// </summary>
        internal Cell(RunCollection runs)
        {
            for (int i = 0; i < runs.vov(); i++)
            {
                this.Add(runs.__n5feceb66ffc86f38d952786c(i));
                this.UpdateBounds();
            }
            ajkt = FontStyle.Undefined;
        }
        /// <summary>
        /// Each node's mmn() result is added through Add, then mmj() is called on that node before
        /// the rectangle is refreshed.
        /// </summary>
        internal Cell(SegmentList segments)
        {
            foreach (LayoutNode current in segments)
            {
                this.Add(current.mmn());
                current.mmj();
                this.UpdateBounds();
            }
            ajkt = FontStyle.Undefined;
        }
        internal Cell(ArrayList items)
            : base(items)
        {
            // The rectangle must be built here because ajks is set only by UpdateBounds and Bounds
            // returns it unchanged.
            this.UpdateBounds();
            ajkt = FontStyle.Undefined;
        }
        internal Cell(ElementGroup group)
            : base((LayoutBox)group)
        {
            this.UpdateBounds();
            ajkt = FontStyle.Undefined;
        }
        /// <summary>
        /// Runs base.kcq first. It then hands the main rectangle to LayoutHelper.aibt, followed by
        /// the right and left side collections, each with its own LayoutHelper constant, only when
        /// that side has been filled.
        /// </summary>
        internal override void __n5feceb66ffc86f38d952786c(LayoutContext2 context)
        {
            base.kcq(context);
            LayoutHelper.aibt(context, this.Bounds(), LayoutHelper.aibn);
            if (this.ajkp)
            {
                ajkr.__n5feceb66ffc86f38d952786c(context);
                LayoutHelper.aibt(context, ajkr.Bounds(), LayoutHelper.aibo);
            }
            if (this.ajko)
            {
                ajkq.__n5feceb66ffc86f38d952786c(context);
                LayoutHelper.aibt(context, ajkq.Bounds(), LayoutHelper.aibp);
            }
        }
        /// <summary>
        /// Returns false and changes nothing when the box is none of ElementGroup, Row, Cell,
        /// RunCollection or ElementRow; otherwise it stores or flattens the box and returns true.
        /// </summary>
        internal override bool Add(LayoutBox box)
        {
            // Element groups and rows are the only kinds stored directly in the main list; every
            // other accepted kind is broken down into them.
            if (box is ElementGroup || box is Row)
            {
                base.Add(box);
            }
            else
            {
                // The Cell test must come before the RunCollection test, because Cell derives from
                // RunCollection and would otherwise be walked as a plain collection, losing its
                // side parts.
                Cell cell = box as Cell;

                if (cell != null)
                {
                    for (int i = 0; i < cell.vov(); i++)
                    {
                        this.Add(((RunCollection)cell).__n5feceb66ffc86f38d952786c(i));
                    }
                    // The incoming cell's right part goes through MergeRight and its left part
                    // through MergeLeft, so each side stays on the same side of this cell.
                    if (cell.ajkp)
                    {
                        for (int i = 0; i < cell.ajkr.vov(); i++)
                        {
                            this.MergeRight(cell.ajkr.__n5feceb66ffc86f38d952786c(i));
                        }
                    }
                    if (cell.ajko)
                    {
                        for (int i = 0; i < cell.ajkq.vov(); i++)
                        {
                            this.MergeLeft(cell.ajkq.__n5feceb66ffc86f38d952786c(i));
                        }
                    }
                }
                else
                {
                    RunCollection runs = box as RunCollection;

                    if (runs != null)
                    {
                        foreach (LayoutNode node in runs)
                        {
                            this.Add(node.mmn());
                        }
                    }
                    else
                    {
                        ElementRow row = box as ElementRow;

                        // An unsupported box is rejected before the rectangle or style cache is
                        // touched.
                        if (row == null)
                        {
                            return false;
                        }

                        foreach (LayoutNode node in row)
                        {
                            this.Add(node.mmn());
                        }
                    }
                }
            }

            // Recomputes the rectangle and clears the cached style, so Style recomputes its value
            // from the new content.
            this.UpdateBounds();
            ajkt = FontStyle.Undefined;
            return true;
        }

        /// <summary>
        /// Adds to the left side collection, creating it on first use. The flag and the collection
        /// are set before the type check, so they remain set even when the call throws.
        /// </summary>
        internal void MergeLeft(LayoutBox box)
        {
            ajko = true;
            if (ajkq == null)
            {
                ajkq = new RunCollection();
            }
            if (box is ElementGroup)
            {
                this.ajkq.Add(box);
            }
            else
            {
                // Only element groups and cells are accepted here; any other box raises
                // InvalidOperationException.
                if (!(box is Cell))
                {
                    throw new InvalidOperationException(PdfNamedAction.b("", 5));
                }
                Cell cell = (Cell)box;
                // A cell's main, right and left items all land in this cell's left collection, so
                // the incoming cell's own side split is not kept.
                for (int i = 0; i < cell.vov(); i++)
                {
                    this.ajkq.Add(((RunCollection)cell).__n5feceb66ffc86f38d952786c(i));
                }
                if (cell.ajkp)
                {
                    for (int i = 0; i < cell.ajkr.vov(); i++)
                    {
                        this.ajkq.Add(cell.ajkr.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                if (cell.ajko)
                {
                    for (int i = 0; i < cell.ajkq.vov(); i++)
                    {
                        this.ajkq.Add(cell.ajkq.__n5feceb66ffc86f38d952786c(i));
                    }
                }
            }
            this.UpdateBounds();
        }
        /// <summary>
        /// Mirror of MergeLeft for the right side collection. It also flattens all three
        /// collections of an incoming cell into the right side, and throws
        /// InvalidOperationException for other box kinds.
        /// </summary>
        internal void MergeRight(LayoutBox box)
        {
            ajkp = true;
            if (ajkr == null)
            {
                ajkr = new RunCollection();
            }
            if (box is ElementGroup)
            {
                this.ajkr.Add(box);
            }
            else
            {
                if (!(box is Cell))
                {
                    throw new InvalidOperationException(PdfNamedAction.b("", 11));
                }
                Cell cell = (Cell)box;
                for (int i = 0; i < cell.vov(); i++)
                {
                    this.ajkr.Add(((RunCollection)cell).__n5feceb66ffc86f38d952786c(i));
                }
                if (cell.ajkp)
                {
                    for (int i = 0; i < cell.ajkr.vov(); i++)
                    {
                        this.ajkr.Add(cell.ajkr.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                if (cell.ajko)
                {
                    for (int i = 0; i < cell.ajkq.vov(); i++)
                    {
                        this.ajkr.Add(cell.ajkq.__n5feceb66ffc86f38d952786c(i));
                    }
                }
            }
            this.UpdateBounds();
        }
        private void UpdateBounds()
        {
            // Starts from the main list's rectangle, refreshed by the base method, then widens it
            // to cover the side collections.
            base.__neb1e33e8a81b697b75855af6();
            ajks = GeometryHelper.anmq();
            // Left-side items can widen the rectangle on either side and raise its top, but never
            // lower its bottom. Example: X=10, Width=20 (Right=30) and an item with Left=5 gives
            // Width=25, X=5, so Right stays 30.
            if (ajko)
            {
                for (int i = 0; i < ajkq.vov(); i++)
                {
                    if (ajks.Left > ajkq.__n5feceb66ffc86f38d952786c(i).Bounds().Left)
                    {
                        ajks.Width += ajks.Left - ajkq.__n5feceb66ffc86f38d952786c(i).Bounds().Left;
                        ajks.X = ajkq.__n5feceb66ffc86f38d952786c(i).Bounds().X;
                    }
                    if (ajks.Right < ajkq.__n5feceb66ffc86f38d952786c(i).Bounds().Right)
                    {
                        ajks.Width += ajkq.__n5feceb66ffc86f38d952786c(i).Bounds().Right - ajks.Right;
                    }
                    if (ajks.Top > ajkq.__n5feceb66ffc86f38d952786c(i).Bounds().Top)
                    {
                        ajks.Height += ajks.Top - ajkq.__n5feceb66ffc86f38d952786c(i).Bounds().Top;
                        ajks.Y = ajkq.__n5feceb66ffc86f38d952786c(i).Bounds().Y;
                    }
                }
            }
            // Right-side items widen the rectangle the same way but can only lower its bottom,
            // never raise its top.
            if (ajkp)
            {
                for (int i = 0; i < ajkr.vov(); i++)
                {
                    if (ajks.Left > ajkr.__n5feceb66ffc86f38d952786c(i).Bounds().Left)
                    {
                        ajks.Width += ajks.Left - ajkr.__n5feceb66ffc86f38d952786c(i).Bounds().Left;
                        ajks.X = ajkr.__n5feceb66ffc86f38d952786c(i).Bounds().X;
                    }
                    if (ajks.Right < ajkr.__n5feceb66ffc86f38d952786c(i).Bounds().Right)
                    {
                        ajks.Width += ajkr.__n5feceb66ffc86f38d952786c(i).Bounds().Right - ajks.Right;
                    }
                    if (ajks.Bottom < ajkr.__n5feceb66ffc86f38d952786c(i).Bounds().Bottom)
                    {
                        ajks.Height += ajkr.__n5feceb66ffc86f38d952786c(i).Bounds().Bottom - ajks.Bottom;
                    }
                }
            }
        }
        /// <summary>
        /// Totals the text length of main-list runs per style and divides by the total length. Any
        /// style whose share is above ajku (0.7) is ORed into the cached style; if none passes, the
        /// style is Mixed. Example: 8 bold characters of 10 gives 0.8, so Bold; 6 of 10 gives 0.6,
        /// so Mixed.
        /// </summary>
        private void ComputeStyle()
        {
            float[] array = new float[3];
            int num = 0;
            for (int i = 0; i < vov(); i++)
            {
                // A run can count toward several slots at once, because each flag is tested on its
                // own.
                if ((base.__n5feceb66ffc86f38d952786c(i).Style() & FontStyle.Regular) == FontStyle.Regular)
                {
                    array[0] += (float)base.__n5feceb66ffc86f38d952786c(i).Text().Length;
                }
                if ((base.__n5feceb66ffc86f38d952786c(i).Style() & FontStyle.Bold) == FontStyle.Bold)
                {
                    array[1] += (float)base.__n5feceb66ffc86f38d952786c(i).Text().Length;
                }
                if ((base.__n5feceb66ffc86f38d952786c(i).Style() & FontStyle.Italic) == FontStyle.Italic)
                {
                    array[2] += (float)base.__n5feceb66ffc86f38d952786c(i).Text().Length;
                }
                num += base.__n5feceb66ffc86f38d952786c(i).Text().Length;
            }
            for (int i = 0; i < 3; i++)
            {
                array[i] /= (float)num;
            }
            int num2;
            bool flag = false;
            for (num2 = 0; num2 < 3; num2++)
            {
                if (array[num2] > ajku)
                {
                    if (num2 != 0)
                    {
                        if (num2 == 1)
                        {
                            ajkt |= FontStyle.Bold;
                            flag = true;
                        }
                        else
                        {
                            if (num2 == 2)
                            {
                                ajkt |= FontStyle.Italic;
                                flag = true;
                            }
                        }
                    }
                    else
                    {
                        ajkt |= FontStyle.Regular;
                        flag = true;
                    }
                }
            }
            if (flag)
            {
                return;
            }
            ajkt = FontStyle.Mixed;
        }
        /// <summary>
        /// Returns the rectangle kept by UpdateBounds and the location setter, which includes both
        /// side collections.
        /// </summary>
        internal override RectangleF Bounds()
        {
            return ajks;
        }
        /// <summary>
        /// Returns an empty list when kdd() is true. Otherwise it walks the sorted fragments and
        /// rows, joining neighbouring fragments with gap strings from pae. Each finished fragment
        /// and each row is added to the result in order.
        /// </summary>
        internal ArrayList __n5feceb66ffc86f38d952786c(bool normalize, RecognitionMode mode, float startX, float spacing)
        {
            ArrayList arrayList = new ArrayList();
            if (kdd())
            {
                return arrayList;
            }
            ArrayList fragments = this.CollectFragments(normalize);
            StringBuilder stringBuilder = new StringBuilder(this.vov());
            TextFragment current = null;
            TextFragment previous = null;
            // Total length of the gap strings inserted since the last flush; on flush it is added
            // to the fragment's pag() value.
            int pending = 0;
            float offset = 0f;
            for (int index = 0; index < fragments.Count; index++)
            {
                TextFragment fragment = fragments[index] as TextFragment;
                if (fragment != null)
                {
                    if (index == 0)
                    {
                        // Only the first fragment gets a leading string computed from startX and
                        // spacing, which is put in front of its own text.
                        string prefix = fragment.pae(startX, spacing, ref offset);
                        if (prefix.Length > 0)
                        {
                            fragment.pae(string.Concat(prefix, fragment.pah()));
                        }
                    }
                    if (current != null)
                    {
                        stringBuilder.Append(current.pah());
                        // The gap string is measured from the end of the current fragment, paj()
                        // plus its paq() width, to the new fragment.
                        string gap = fragment.pae(current.paj() + current.paq().Width, spacing, ref offset);
                        pending += gap.Length;
                        if (gap.Length > 0)
                        {
                            stringBuilder.Append(gap);
                        }
                        // When pae(current) returns false, the builder, holding the current text
                        // and the gap, is flushed into current, and current is emitted. When it
                        // returns true, the builder is kept, and the text is carried forward into
                        // a later fragment.
                        if (!fragment.pae((object)current))
                        {
                            current.pae(stringBuilder.ToString());
                            current.pae(current.pag() + pending);
                            stringBuilder.Length = 0;
                            pending = 0;
                            if (current.pak() != SuperscriptStateEnum.Regular)
                            {
                                current.pae(fragment.paf());
                            }
                            arrayList.Add(current);
                        }
                    }
                }
                else
                {
                    Row row = fragments[index] as Row;
                    if (row != null)
                    {
                        if (current != null)
                        {
                            stringBuilder.Append(current.pah());
                            // In Accurate mode, trailing spaces are padded to fill the distance
                            // from the fragment's pao() right edge to the row's right edge, in
                            // units of par().
                            if (mode == RecognitionMode.Accurate)
                            {
                                StringBuilder spaces = new StringBuilder();
                                float gapWidth = row.Bounds().Right - current.pao().Right;
                                float spaceWidth = current.par();
                                double count = gapWidth / spaceWidth;
                                // The constant is 0.6f widened to double. Example: gap 27 and
                                // space 10 gives 2.7, floor 2 with remainder 0.7, so 3 spaces. Gap
                                // 25 gives 2.5, so 2 spaces. Gap 8 gives 0.8, so 1 space. Gap 5
                                // gives 0.5, so none.
                                if (count > 0.6000000238418579)
                                {
                                    int whole = (int)Math.Floor(count);
                                    int total = (count - whole > 0.6000000238418579) ? whole + 1 : whole;
                                    for (int i = 0; i < total; i++)
                                    {
                                        spaces.Append(' ');
                                    }
                                }
                                stringBuilder.Append(spaces.ToString());
                            }
                            current.pae(stringBuilder.ToString());
                            current.pae(current.pag() + pending);
                            if (current.pak() != SuperscriptStateEnum.Regular)
                            {
                                current.pae(fragment.paf());
                            }
                            arrayList.Add(current);
                        }
                        // A row ends the chain: the builder and pending count are cleared so no
                        // text joins across a row.
                        previous = null;
                        current = null;
                        arrayList.Add(row);
                        stringBuilder.Length = 0;
                        pending = 0;
                    }
                }
                // Previous trails current by one fragment; the final step uses it to compute the
                // last gap.
                if (current != null)
                {
                    previous = current;
                }
                current = fragment;
            }
            // When the walk ended on a row or held no fragments, everything is already emitted.
            if (current == null)
            {
                return arrayList;
            }
            // Any text still buffered is put in front of the last fragment's own text, joined by
            // one more gap. That gap counts toward pending only when it equals the
            // PdfNamedAction.b string for 16.
            if (stringBuilder.Length != 0 && previous != null)
            {
                string gap = previous.pae(current.paj() + current.paq().Width, spacing, ref offset);
                if (gap == PdfNamedAction.b("", 16))
                {
                    pending++;
                }
                current.pae(current.pag() + pending);
                current.pae(string.Concat(stringBuilder.ToString(), gap, current.pah()));
            }
            arrayList.Add(current);
            return arrayList;
        }

        /// <summary>
        /// Builds TextFragment objects from every element group in the three collections. Left-side
        /// groups are tagged Superscript, right-side groups Subscript and main-list groups Regular.
        /// Main-list rows are kept as they are.
        /// </summary>
        private ArrayList CollectFragments(bool normalize)
        {
            ArrayList arrayList = new ArrayList();
            if (this.ajko)
            {
                foreach (LayoutNode node in this.ajkq)
                {
                    ElementGroup group = node.mmn() as ElementGroup;
                    if (group != null)
                    {
                        arrayList.Add(new TextFragment(group, normalize, SuperscriptStateEnum.Superscript));
                    }
                }
            }
            if (this.ajkp)
            {
                foreach (LayoutNode node in this.ajkr)
                {
                    ElementGroup group = node.mmn() as ElementGroup;
                    if (group != null)
                    {
                        arrayList.Add(new TextFragment(group, normalize, SuperscriptStateEnum.Subscript));
                    }
                }
            }
            foreach (LayoutNode node in this)
            {
                ElementGroup group = node.mmn() as ElementGroup;
                if (group != null)
                {
                    arrayList.Add(new TextFragment(group, normalize, SuperscriptStateEnum.Regular));
                }
                else
                {
                    Row row = node.mmn() as Row;
                    if (row != null)
                    {
                        arrayList.Add(row);
                    }
                }
            }
            // Sorting with the comparer from the static constructor mixes the three groups and the
            // rows into one order before joining.
            arrayList.Sort(ajkv);
            return arrayList;
        }
        /// <summary>
        /// Collects only the right side nodes, then the left side nodes; the main list is not
        /// included.
        /// </summary>
        internal SegmentList CollectChildren()
        {
            SegmentList list = new SegmentList();
            if (this.ajkp)
            {
                foreach (LayoutNode current in ajkr)
                {
                    list.Add(current);
                }
            }
            if (this.ajko)
            {
                foreach (LayoutNode current in ajkq)
                {
                    list.Add(current);
                }
            }
            return list;
        }
        /// <summary>
        /// With no side parts this is the base text. Otherwise boxes from all three collections are
        /// ordered by LayoutHelper2.acty, and their texts are concatenated and followed by the
        /// PdfNamedAction.b string for 15.
        /// </summary>
        internal override string Text()
        {
            string result;
            if (this.ajkp || this.ajko)
            {
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < base.vov(); i++)
                {
                    arrayList.Add(base.__n5feceb66ffc86f38d952786c(i));
                }
                if (this.ajkp)
                {
                    for (int i = 0; i < ajkr.vov(); i++)
                    {
                        arrayList.Add(ajkr.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                if (this.ajko)
                {
                    for (int i = 0; i < ajkq.vov(); i++)
                    {
                        arrayList.Add(ajkq.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                LayoutHelper2.acty(arrayList);
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < arrayList.Count; i++)
                {
                    stringBuilder.Append(((LayoutBox)arrayList[i]).Text());
                }
                stringBuilder.Append(PdfNamedAction.b("", 15));
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.Text();
            }
            return result;
        }
        internal RectangleF LayoutBounds()
        {
            // Returns vot() and not the ajks rectangle that Bounds returns.
            return vot();
        }
        /// <summary>
        /// The cached value is recomputed only while it is Undefined, which Add and the
        /// constructors set.
        /// </summary>
        internal override FontStyle Style()
        {
            if (ajkt == FontStyle.Undefined)
            {
                this.ComputeStyle();
            }
            return ajkt;
        }

        /// <summary>
        /// Uses the main list's location when it has items. Otherwise it falls back to the first
        /// right-side item, then the first left-side item, and throws InvalidOperationException
        /// when all three are empty.
        /// </summary>
        internal override PointF Location()
        {
            PointF result;
            if (vov() > 0)
            {
                result = base.__nd4735e3a265e16eee03f5971();
            }
            else
            {
                if (ajkp)
                {
                    result = ajkr.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
                }
                else
                {
                    if (!ajko)
                    {
                        vov();
                        throw new InvalidOperationException(PdfNamedAction.b("", 15));
                    }

                    result = ajkq.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
                }
            }
            return result;
        }
        internal override void __n5feceb66ffc86f38d952786c(PointF point)
        {
            // The offset is taken from the main list's location, and the same offset then moves
            // the main list and each filled side collection.
            PointF offset = new PointF(point.X - base.__nd4735e3a265e16eee03f5971().X, point.Y - base.__nd4735e3a265e16eee03f5971().Y);
            vos(offset);
            if (ajkp)
            {
                ajkr.vos(offset);
            }
            if (ajko)
            {
                ajkq.vos(offset);
            }
            // The cached rectangle is shifted by the same offset instead of being rebuilt through
            // UpdateBounds.
            ajks.X = ajks.X + offset.X;
            ajks.Y = ajks.Y + offset.Y;
        }

        internal bool HasRightRuns()
        {
            // True once MergeRight has been called, including a call that threw after setting the
            // flag.
            return this.ajkp;
        }
        internal bool HasLeftRuns()
        {
            // True once MergeLeft has been called, including a call that threw after setting the
            // flag.
            return this.ajko;
        }
        static Cell()
        {
            // ajku is the share threshold used by ComputeStyle, and ajkv is the comparer
            // CollectFragments sorts with.
            ajku = 0.7f;
            ajkv = TextFragment.pae();
        }
    }
}
