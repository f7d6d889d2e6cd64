/*
 * Groups text runs and markers into one block that also keeps separate superscript and subscript
 * lists. Each add flattens nested blocks and lists, widens a cached bounding rectangle to cover
 * both script lists, and clears a cached dominant font style so it is recomputed on demand. Span
 * building turns main and script runs into tagged StyledTextSpan objects, sorts them, and merges
 * neighbours into output spans, inserting gap text and padding spaces before markers. Writing,
 * text extraction, start-point lookup and moving each treat the main content and both script lists
 * together.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
internal partial class TextBlock : ElementList
{
    /// <summary>
    /// Copies the source list element by element through Add, so nested blocks and lists are
    /// flattened the same way as later additions.
    /// </summary>
    internal TextBlock(ElementList A_0)
    {
        int a = 0;
        while (true) {
            if (a >= A_0.vqv()) {
                break;
            }
            Add(A_0.__n5feceb66ffc86f38d952786c(a));
            UpdateBounds();
            a++;
        }
        // Undefined marks the cached style as stale; StyleFlags calls ComputeStyle only while it
        // holds this value.
        ajmc = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }



    /// <summary>
    /// For each run, the element returned by mol() is added, and only after that is moh() called on
    /// the run.
    /// </summary>
    internal TextBlock(RunList A_0)
    {
        foreach (IRun a in A_0) {
            Add(a.mol());
            a.moh();
            UpdateBounds();
        }
        ajmc = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }



    /// <summary>
    /// The base constructor fills the main list first, so bounds can only be computed afterwards.
    /// </summary>
    internal TextBlock(ArrayList A_0) : base(A_0)
    {
        UpdateBounds();
        ajmc = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }



    internal TextBlock(TextRun A_0) : base((PageElementBase)A_0)
    {
        UpdateBounds();
        ajmc = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }



    /// <summary>
    /// ajmd is the share threshold for ComputeStyle: a style flag is kept only when more than 70%
    /// of the characters carry it. ajme is the comparer that CollectSpans sorts spans with.
    /// </summary>
    static TextBlock()
    {
        ajmd = 0.7f;
        ajme = StyledTextSpan.pcf();
    }



    /// <summary>
    /// Writes in a fixed order: the base content, then the whole-block bounds tagged aicv, then the
    /// subscript list with its bounds tagged aicw, then the superscript list with its bounds tagged
    /// aicx.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(DocumentItem A_0)
    {
        base.keo(A_0);
        ElementWriter.aidb(A_0, Bounds(), ElementWriter.aicv);
        if (ajly) {
            ajma.__n5feceb66ffc86f38d952786c(A_0);
            ElementWriter.aidb(A_0, ajma.Bounds(), ElementWriter.aicw);
        }
        if (ajlx) {
            ajlz.__n5feceb66ffc86f38d952786c(A_0);
            ElementWriter.aidb(A_0, ajlz.Bounds(), ElementWriter.aicx);
        }
    }



    /// <summary>
    /// TextRun and Marker2 go in directly. A TextBlock is flattened: its main elements are added
    /// recursively, its subscripts go through AddSubscript and its superscripts through
    /// AddSuperscript, so script membership is kept. Any other type returns false and leaves the
    /// block unchanged.
    /// </summary>
    internal override bool Add(PageElementBase A_0)
    {
        bool r = true;
        if (A_0 is TextRun || A_0 is Marker2) {
            base.Add(A_0);
        } else {
            // The TextBlock test comes before the ElementList test because TextBlock derives from
            // ElementList; in the other order a block would fall into the plain-list branch.
            TextBlock a = A_0 as TextBlock;
            if (a != null) {
                for (int b = 0; b < a.vqv(); b++) {
                    Add(((ElementList)a).__n5feceb66ffc86f38d952786c(b));
                }
                if (a.ajly) {
                    for (int c = 0; c < a.ajma.vqv(); c++) {
                        AddSubscript(a.ajma.__n5feceb66ffc86f38d952786c(c));
                    }
                }
                if (a.ajlx) {
                    for (int d = 0; d < a.ajlz.vqv(); d++) {
                        AddSuperscript(a.ajlz.__n5feceb66ffc86f38d952786c(d));
                    }
                }
            } else {
                ElementList e = A_0 as ElementList;
                if (e != null) {
                    foreach (IRun item in e) {
                        Add(item.mol());
                    }
                } else {
                    PointSequence f = A_0 as PointSequence;
                    if (f != null) {
                        foreach (IRun item in f) {
                            Add(item.mol());
                        }
                    } else {
                        r = false;
                    }
                }
            }
        }
        // Only a successful add refreshes the bounds and clears the cached style.
        if (r) {
            UpdateBounds();
            ajmc = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return r;
    }



    /// <summary>
    /// A TextRun is appended as it is. A TextBlock is flattened so that its main, subscript and
    /// superscript elements all land in the superscript list, which drops the nested block's own
    /// script distinction. Any other type throws, after the flag has already been set and the list
    /// created.
    /// </summary>
    internal void AddSuperscript(PageElementBase A_0)
    {
        ajlx = true;
        if (ajlz == null) {
            ajlz = new ElementList();
        }
        if (A_0 is TextRun) {
            ajlz.Add(A_0);
        } else {
            if (!(A_0 is TextBlock)) {
                throw new InvalidOperationException("");
            }
            TextBlock a = (TextBlock)A_0;
            for (int b = 0; b < a.vqv(); b++) {
                ajlz.Add(((ElementList)a).__n5feceb66ffc86f38d952786c(b));
            }
            if (a.ajly) {
                for (int c = 0; c < a.ajma.vqv(); c++) {
                    ajlz.Add(a.ajma.__n5feceb66ffc86f38d952786c(c));
                }
            }
            if (a.ajlx) {
                for (int d = 0; d < a.ajlz.vqv(); d++) {
                    ajlz.Add(a.ajlz.__n5feceb66ffc86f38d952786c(d));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddSuperscript: a nested block's main, subscript and superscript elements all end up
    /// in the subscript list.
    /// </summary>
    internal void AddSubscript(PageElementBase A_0)
    {
        ajly = true;
        if (ajma == null) {
            ajma = new ElementList();
        }
        if (A_0 is TextRun) {
            ajma.Add(A_0);
        } else {
            if (!(A_0 is TextBlock)) {
                throw new InvalidOperationException("");
            }
            TextBlock a = (TextBlock)A_0;
            for (int b = 0; b < a.vqv(); b++) {
                ajma.Add(((ElementList)a).__n5feceb66ffc86f38d952786c(b));
            }
            if (a.ajly) {
                for (int c = 0; c < a.ajma.vqv(); c++) {
                    ajma.Add(a.ajma.__n5feceb66ffc86f38d952786c(c));
                }
            }
            if (a.ajlx) {
                for (int d = 0; d < a.ajlz.vqv(); d++) {
                    ajma.Add(a.ajlz.__n5feceb66ffc86f38d952786c(d));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the rectangle that RectangleHelper.anny() returns, after the base has recomputed
    /// its own bounds. Superscripts may push out the top, left and right edges but never the
    /// bottom; subscripts may push out the bottom, left and right edges but never the top.
    /// </summary>
    private void UpdateBounds()
    {
        base.__neb1e33e8a81b697b75855af6();
        ajmb = RectangleHelper.anny();
        if (ajlx) {
            for (int a = 0; a < ajlz.vqv(); a++) {
                RectangleF rectangleF = ajlz.__n5feceb66ffc86f38d952786c(a).Bounds();
                if (ajmb.Top > rectangleF.Top) {
                    // Height grows before Y moves, so the bottom edge stays put. Example: Y=10,
                    // Height=20 (bottom 30) and a superscript top of 6 give Height 24 and Y 6,
                    // with the bottom still at 30.
                    ajmb.Height += ajmb.Top - rectangleF.Top;
                    ajmb.Y = rectangleF.Y;
                }
                if (ajmb.Left > rectangleF.Left) {
                    ajmb.Width += ajmb.Left - rectangleF.Left;
                    ajmb.X = rectangleF.X;
                }
                if (ajmb.Right < rectangleF.Right) {
                    ajmb.Width += rectangleF.Right - ajmb.Right;
                }
            }
        }
        if (ajly) {
            for (int b = 0; b < ajma.vqv(); b++) {
                RectangleF rectangleF2 = ajma.__n5feceb66ffc86f38d952786c(b).Bounds();
                // Only Height grows here. Example: a bottom of 30 and a subscript bottom of 34 add
                // 4 to Height and leave Y unchanged.
                if (ajmb.Bottom < rectangleF2.Bottom) {
                    ajmb.Height += rectangleF2.Bottom - ajmb.Bottom;
                }
                if (ajmb.Left > rectangleF2.Left) {
                    ajmb.Width += ajmb.Left - rectangleF2.Left;
                    ajmb.X = rectangleF2.X;
                }
                if (ajmb.Right < rectangleF2.Right) {
                    ajmb.Width += rectangleF2.Right - ajmb.Right;
                }
            }
        }
    }



    /// <summary>
    /// Weights each main element's flags by its text length; script lists are not counted. a[0..2]
    /// sum the lengths for Regular, Bold and Italic, and one run can count in several slots. Each
    /// sum is divided by the total length, and every fraction above ajmd ORs its flag into ajmc.
    /// Example: a bold "Hello" (5) and a regular "ab" (2) give Bold 5/7 ≈ 0.714, so Bold is set. If
    /// no fraction passes the threshold, ajmc becomes Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] a = new float[3];
        int b = 0;
        for (int c = 0; c < vqv(); c++) {
            LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = base.__n5feceb66ffc86f38d952786c(c).StyleFlags();
            int length = base.__n5feceb66ffc86f38d952786c(c).Text().Length;
            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
                a[0] += length;
            }
            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
                a[1] += length;
            }
            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
                a[2] += length;
            }
            b += length;
        }
        for (int d = 0; d < 3; d++) {
            a[d] /= b;
        }
        bool flag = false;
        for (int f = 0; f < 3; f++) {
            if (a[f] > ajmd) {
                switch (f) {
                    case 0:
                        ajmc |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        ajmc |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        ajmc |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag) {
            ajmc = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }



    /// <summary>
    /// Returns the cached rectangle, which includes the script extents; BaseBounds returns vqt()
    /// instead.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return ajmb;
    }



    /// <summary>
    /// Returns an empty list when kfc() is true. Otherwise it walks the sorted spans with d as the
    /// pending previous span, e as the one before it and c as a text buffer. f counts gap
    /// characters, and g carries state across every gap call through ref.
    /// </summary>
    internal ArrayList __n5feceb66ffc86f38d952786c(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList a = new ArrayList();
        if (kfc()) {
            return a;
        }
        ArrayList b = CollectSpans(A_0);
        StringBuilder c = new StringBuilder(vqv());
        StyledTextSpan d = null;
        StyledTextSpan e = null;
        int f = 0;
        float g = 0f;
        for (int h = 0; h < b.Count; h++) {
            StyledTextSpan i = b[h] as StyledTextSpan;
            if (i != null) {
                // Only the first span gets a prefix, computed from A_2 and A_3, which is placed in
                // front of its own text.
                if (h == 0) {
                    string l = i.pcf(A_2, A_3, ref g);
                    if (l.Length > 0) {
                        i.pcf(string.Concat(l, i.pci()));
                    }
                }
                // The previous span's text and the gap text up to the current span go into the
                // buffer. When i.pcf(d) is false, d is closed: it takes the buffer text, its pch()
                // value is raised by f, it joins the output, and the buffer resets.
                if (d != null) {
                    c.Append(d.pci());
                    string m = i.pcf(d.pck() + d.pcr().Width, A_3, ref g);
                    f += m.Length;
                    if (m.Length > 0) {
                        c.Append(m);
                    }
                    if (!i.pcf((object)d)) {
                        d.pcf(c.ToString());
                        d.pcf(d.pch() + f);
                        c.Length = 0;
                        f = 0;
                        // Script spans, meaning non-Regular ones, also receive i.pcg().
                        if (d.pcl() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            d.pcf(i.pcg());
                        }
                        a.Add(d);
                    }
                }
            } else {
                Marker2 n = b[h] as Marker2;
                if (n != null) {
                    if (d != null) {
                        c.Append(d.pci());
                        // With the default recognition mode, the gap to the marker becomes spaces.
                        // s = gap width / d.pct(). When s exceeds 0.6, floor(s) spaces are added,
                        // plus one more if the fraction exceeds 0.6. Example: widths 25 and 10
                        // give s = 2.5, so 2 spaces; 27 gives 3 spaces; 5 gives s = 0.5, so none.
                        if (A_1 == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)) {
                            StringBuilder o = new StringBuilder();
                            float p = n.Bounds().Right - d.pcp().Right;
                            float r = d.pct();
                            double s = p / r;
                            if (s > 0.6f) {
                                int t = (int)Math.Floor(s);
                                int u = (s - t > 0.6f) ? t + 1 : t;
                                for (int v = 0; v < u; v++) {
                                    o.Append(' ');
                                }
                            }
                            c.Append(o.ToString());
                        }
                        d.pcf(c.ToString());
                        d.pcf(d.pch() + f);
                        if (d.pcl() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            d.pcf(i.pcg());
                        }
                        a.Add(d);
                    }
                    // The marker ends the current run of spans, so all merge state resets before
                    // the marker is emitted.
                    e = null;
                    d = null;
                    a.Add(n);
                    c.Length = 0;
                    f = 0;
                }
            }
            // For a marker, i is null, so d becomes null and the next span starts fresh.
            if (d != null) {
                e = d;
            }
            d = i;
        }
        // The last span takes any buffered text plus the gap measured from e. f grows by one when
        // that gap equals the string PdfNamedAction.b returns for 7.
        if (d != null) {
            if (c.Length != 0 && e != null) {
                string w = e.pcf(d.pck() + d.pcr().Width, A_3, ref g);
                if (w == LanvoDex.Actions.PdfNamedAction.b("", 7)) {
                    f++;
                }
                d.pcf(d.pch() + f);
                d.pcf(string.Concat(c.ToString(), w, d.pci()));
            }
            a.Add(d);
        }
        return a;
    }



    /// <summary>
    /// Superscript and subscript TextRuns become spans tagged with their script state, and main
    /// TextRuns are tagged Regular. Main Marker2 items are kept as they are, and non-TextRun script
    /// items are dropped.
    /// </summary>
    private ArrayList CollectSpans(bool A_0)
    {
        ArrayList a = new ArrayList();
        if (ajlx) {
            foreach (IRun b in ajlz) {
                TextRun c = b.mol() as TextRun;
                if (c != null) {
                    a.Add(new StyledTextSpan(c, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (ajly) {
            foreach (IRun d in ajma) {
                TextRun e = d.mol() as TextRun;
                if (e != null) {
                    a.Add(new StyledTextSpan(e, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IRun f in this) {
            TextRun g = f.mol() as TextRun;
            if (g != null) {
                a.Add(new StyledTextSpan(g, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            } else {
                Marker2 h = f.mol() as Marker2;
                if (h != null) {
                    a.Add(h);
                }
            }
        }
        // ArrayList.Sort is not stable, so items that ajme ranks equal may come out in any order.
        a.Sort(ajme);
        return a;
    }



    /// <summary>
    /// Holds only script runs, subscripts first and then superscripts; the main content is not
    /// included.
    /// </summary>
    internal RunList AllRuns()
    {
        RunList a = new RunList();
        if (ajly) {
            foreach (IRun b in ajma) {
                a.Add(b);
            }
        }
        if (ajlx) {
            foreach (IRun c in ajlz) {
                a.Add(c);
            }
        }
        return a;
    }



    /// <summary>
    /// With no scripts, this is just the base text. Otherwise the main and script elements are
    /// merged, ordered by ElementSorter.acvy, and concatenated, and the string PdfNamedAction.b
    /// returns for 15 is appended.
    /// </summary>
    internal override string Text()
    {
        if (!(ajly | ajlx)) {
            return base.Text();
        }
        ArrayList b = new ArrayList();
        for (int c = 0; c < vqv(); c++) {
            b.Add(base.__n5feceb66ffc86f38d952786c(c));
        }
        if (ajly) {
            for (int d = 0; d < ajma.vqv(); d++) {
                b.Add(ajma.__n5feceb66ffc86f38d952786c(d));
            }
        }
        if (ajlx) {
            for (int e = 0; e < ajlz.vqv(); e++) {
                b.Add(ajlz.__n5feceb66ffc86f38d952786c(e));
            }
        }
        ElementSorter.acvy(b);
        StringBuilder f = new StringBuilder();
        for (int g = 0; g < b.Count; g++) {
            f.Append(((PageElementBase)b[g]).Text());
        }
        f.Append(LanvoDex.Actions.PdfNamedAction.b("", 15));
        return f.ToString();
    }



    internal RectangleF BaseBounds()
    {
        return vqt();
    }



    /// <summary>
    /// Computed lazily and cached until an add clears it back to Undefined.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle StyleFlags()
    {
        if (ajmc == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
            ComputeStyle();
        }
        return ajmc;
    }



    /// <summary>
    /// Falls back from the main content to the first subscript, then to the first superscript; a
    /// block with none of these throws.
    /// </summary>
    internal override PointF StartPoint()
    {
        if (vqv() != 0) {
            return base.__nd4735e3a265e16eee03f5971();
        }
        if (ajly) {
            return ajma.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        if (ajlx) {
            return ajlz.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }



    /// <summary>
    /// The offset is the target minus the main-content start. Example: a start of (5,5) and a
    /// target of (8,2) give (3,-3). The offset is applied to all three lists and to the cached
    /// rectangle, which is shifted without being recomputed.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(PointF A_0)
    {
        PointF a = new PointF(A_0.X - base.__nd4735e3a265e16eee03f5971().X, A_0.Y - base.__nd4735e3a265e16eee03f5971().Y);
        vqs(a);
        if (ajly) {
            ajma.vqs(a);
        }
        if (ajlx) {
            ajlz.vqs(a);
        }
        ajmb.X += a.X;
        ajmb.Y += a.Y;
    }



    /// <summary>
    /// Nothing in this class clears either script flag once it is set.
    /// </summary>
    internal bool HasSubscripts()
    {
        return ajly;
    }



    internal bool HasSuperscripts()
    {
        return ajlx;
    }
}
