/*
 * Combines layout text elements into one composite with a main collection plus two side
 * collections: ncn, filled by CollectSuperscripts and flagged by ᜅ, and ncm, filled by
 * CollectSubscripts and flagged by ncl. The constructors, TryAppend and both Collect methods copy
 * elements in and then call UpdateBounds, which stores a rectangle in nco and widens it over the
 * side collections. The constructors and a successful TryAppend also reset the cached style ᜉ to
 * Undefined, so the Style getter recomputes it lazily through ComputeStyle. SplitIntoRuns uses
 * CreateRuns to build a sorted list of TextRun and TextFragment items, then merges neighbouring
 * runs and inserts gap text between them. Location, Text and Bounds read across all three
 * collections.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;


internal partial class CompositeTextElement : ElementCollection {
    /// <summary>
    /// Copies each indexed element of the source collection into this one and recomputes the bounds
    /// after every single addition, so nco is current even partway through the loop.
    /// </summary>
    internal CompositeTextElement(ElementCollection A_0) {
        for (int a = 0; a < A_0.ᜌ(); a++) {
            this.ᜀ(A_0.ᜀ(a));

            UpdateBounds();
        }
        this.ᜉ = FontStyle.Undefined;
    }


    /// <summary>
    /// Adds the value of ᜇ() for each item of the sequence and calls ᜆ() on the source item after
    /// it has been copied; the bounds are recomputed after each item.
    /// </summary>
    internal CompositeTextElement(ElementSequence A_0) {
        foreach (PageItem a in A_0) {
            this.ᜀ(a.ᜇ());

            a.ᜆ();

            UpdateBounds();
        }
        this.ᜉ = FontStyle.Undefined;
    }


    internal CompositeTextElement(ArrayList A_0)
        : base(A_0) {
        UpdateBounds();
        this.ᜉ = FontStyle.Undefined;
    }


    internal CompositeTextElement(StyledText A_0)
        : base(A_0) {
        UpdateBounds();

        this.ᜉ = FontStyle.Undefined;
    }


    /// <summary>
    /// Sets the style threshold ᜊ to 0.7, the share of text length that one style must exceed in
    /// ComputeStyle, and obtains the comparer ncp that CreateRuns uses for sorting.
    /// </summary>
    static CompositeTextElement() {
        ᜊ = 0.7f;
        ncp = TextRun.ᜀ();
    }


    /// <summary>
    /// Draws the main content through the base class, then passes each script collection to its own
    /// Render and sprᯨ.ᜀ call, but only when that collection's flag is set.
    /// </summary>
    internal override void Render(sprḽ A_0) {
        base.Render(A_0);
        sprᯨ.ᜀ(A_0, this.Bounds, sprᯨ.mof);

        if (this.ᜅ) {
            ncn.Render(A_0);
            sprᯨ.ᜀ(A_0, ncn.Bounds, sprᯨ.ᜁ);
        }

        if (this.ncl) {
            ncm.Render(A_0);
            sprᯨ.ᜀ(A_0, ncm.Bounds, sprᯨ.ᜂ);
        }
    }


    /// <summary>
    /// Returns false only when the element is none of the handled types; in that case nothing is
    /// added, the bounds are left alone and ᜉ keeps its cached value.
    /// </summary>
    internal override bool TryAppend(LayoutElement A_0) {
        bool appended = true;

        if (A_0 is StyledText || A_0 is TextFragment) {
            base.TryAppend(A_0);
        }
        else {
            // For another composite, its main items are copied into the main collection and its
            // script items are routed through the Collect methods, so the flags and bounds here
            // are updated as well.
            CompositeTextElement that = A_0 as CompositeTextElement;
            if (that != null) {
                for (int k = 0; k < that.ᜌ(); k++) {
                    this.ᜀ(that.ᜀ(k));
                }

                if (that.ᜅ) {
                    for (int j = 0; j < that.ncn.ᜌ(); j++) {
                        this.CollectSuperscripts(that.ncn.ᜀ(j));
                    }
                }

                if (that.ncl) {
                    for (int j = 0; j < that.ncm.ᜌ(); j++) {
                        this.CollectSubscripts(that.ncm.ᜀ(j));
                    }
                }
            }
            else {
                // Plain collections and groups are flattened: the ᜇ() value of each item is added
                // to the main collection, never to a script collection.
                ElementCollection collection = A_0 as ElementCollection;
                if (collection != null) {
                    foreach (PageItem e in collection) {
                        this.ᜀ(e.ᜇ());
                    }
                }
                else {
                    ElementGroup group = A_0 as ElementGroup;
                    if (group != null) {
                        foreach (PageItem e in group) {
                            this.ᜀ(e.ᜇ());
                        }
                    }
                    else {
                        appended = false;
                    }
                }
            }
        }

        // Resetting ᜉ to Undefined makes the next Style read recompute it from the new contents.
        if (appended) {
            UpdateBounds();
            this.ᜉ = FontStyle.Undefined;
        }

        return appended;
    }


    /// <summary>
    /// Adds a StyledText directly to ncm; a composite is flattened, so its main, ncn and ncm items
    /// all end up in ncm as one flat list. Any other type throws, but only after ncl has been set
    /// and ncm created.
    /// </summary>
    internal void CollectSubscripts(LayoutElement A_0) {
        CompositeTextElement that = null;

        int j = 0;
        int k = 0;

        this.ncl = true;

        if (this.ncm == null) {
            this.ncm = new ElementCollection();
        }

        if (A_0 is StyledText) {
            this.ncm.ᜀ(A_0);
        }
        else if (A_0 is CompositeTextElement) {
            that = (CompositeTextElement)A_0;

            for (k = 0; k < that.ᜌ(); k++) {
                this.ncm.ᜀ(that.ᜀ(k));
            }

            if (that.ᜅ) {
                for (j = 0; j < that.ncn.ᜌ(); j++) {
                    this.ncm.ᜀ(that.ncn.ᜀ(j));
                }
            }

            if (that.ncl) {
                for (j = 0; j < that.ncm.ᜌ(); j++) {
                    this.ncm.ᜀ(that.ncm.ᜀ(j));
                }
            }
        }
        else {
            throw new InvalidOperationException("");
        }

        UpdateBounds();
    }


    /// <summary>
    /// Mirrors CollectSubscripts for ncn and ᜅ: a composite's main items and both of its script
    /// collections are all added flat into ncn.
    /// </summary>
    internal void CollectSuperscripts(LayoutElement A_0) {
        CompositeTextElement that = null;

        int j = 0;
        int k = 0;

        this.ᜅ = true;

        if (this.ncn == null) {
            this.ncn = new ElementCollection();
        }

        if (A_0 is StyledText) {
            this.ncn.ᜀ(A_0);
        }
        else if (A_0 is CompositeTextElement) {
            that = (CompositeTextElement)A_0;

            for (k = 0; k < that.ᜌ(); k++) {
                this.ncn.ᜀ(that.ᜀ(k));
            }

            if (that.ᜅ) {
                for (j = 0; j < that.ncn.ᜌ(); j++) {
                    this.ncn.ᜀ(that.ncn.ᜀ(j));
                }
            }

            if (that.ncl) {
                for (j = 0; j < that.ncm.ᜌ(); j++) {
                    this.ncn.ᜀ(that.ncm.ᜀ(j));
                }
            }
        }
        else {
            throw new InvalidOperationException("");
        }

        UpdateBounds();
    }


    /// <summary>
    /// Starts from the rectangle returned by GeometryHelper.ᜌ() and grows it over the script
    /// elements. Items in ncm can push the left, right and top edges, and items in ncn can push the
    /// left, right and bottom edges. For example, with nco at X=10, Width=50 and an element whose
    /// Left is 5, the width grows by 5 to 55 and X moves to 5, so the right edge stays at 60.
    /// </summary>
    private void UpdateBounds() {
        base.__n6235e2d6b703075f237d6e78();

        this.nco = GeometryHelper.ᜌ();

        if (this.ncl) {
            for (int a = 0; a < this.ncm.ᜌ(); a++) {
                if (this.nco.Left > this.ncm.ᜀ(a).Bounds.Left) {
                    this.nco.Width += this.nco.Left - this.ncm.ᜀ(a).Bounds.Left;
                    this.nco.X = this.ncm.ᜀ(a).Bounds.X;
                }

                if (this.nco.Right < this.ncm.ᜀ(a).Bounds.Right) {
                    this.nco.Width += this.ncm.ᜀ(a).Bounds.Right - this.nco.Right;
                }

                if (this.nco.Top > this.ncm.ᜀ(a).Bounds.Top) {
                    this.nco.Height += this.nco.Top - this.ncm.ᜀ(a).Bounds.Top;
                    this.nco.Y = this.ncm.ᜀ(a).Bounds.Y;
                }
            }
        }

        if (this.ᜅ) {
            for (int b = 0; b < this.ncn.ᜌ(); b++) {
                if (this.nco.Left > this.ncn.ᜀ(b).Bounds.Left) {
                    this.nco.Width += this.nco.Left - this.ncn.ᜀ(b).Bounds.Left;
                    this.nco.X = this.ncn.ᜀ(b).Bounds.X;
                }

                if (this.nco.Right < this.ncn.ᜀ(b).Bounds.Right) {
                    this.nco.Width += this.ncn.ᜀ(b).Bounds.Right - this.nco.Right;
                }

                if (this.nco.Bottom < this.ncn.ᜀ(b).Bounds.Bottom) {
                    this.nco.Height += this.ncn.ᜀ(b).Bounds.Bottom - this.nco.Bottom;
                }
            }
        }
    }


    /// <summary>
    /// Adds up each element's text length per style flag and divides by the total length. Each
    /// style whose share exceeds ᜊ (0.7) is ORed into ᜉ; if none does, ᜉ becomes Mixed. For
    /// example, 8 bold and 2 regular characters give a bold share of 0.8, so Bold is set, while 3
    /// bold and 2 regular give 0.6 and 0.4, so the result is Mixed.
    /// </summary>
    private void ComputeStyle() {
        float[] ratios = new float[3];

        int totalLength = 0;
        bool found = false;

        for (int i = 0; i < this.ᜌ(); i++) {
            // An element with several flags counts toward each of them, so the shares may add up
            // to more than 1.
            if ((this.ᜀ(i).Style & FontStyle.Regular) == FontStyle.Regular) {
                ratios[0] += this.ᜀ(i).Text.Length;
            }

            if ((this.ᜀ(i).Style & FontStyle.Bold) == FontStyle.Bold) {
                ratios[1] += this.ᜀ(i).Text.Length;
            }

            if ((this.ᜀ(i).Style & FontStyle.Italic) == FontStyle.Italic) {
                ratios[2] += this.ᜀ(i).Text.Length;
            }

            totalLength += this.ᜀ(i).Text.Length;
        }

        for (int j = 0; j < 3; j++) {
            // A total length of zero gives 0/0, which is NaN in float arithmetic; NaN fails every
            // comparison below, so the style falls back to Mixed.
            ratios[j] /= totalLength;
        }

        for (int f = 0; f < 3; f++) {
            if (ratios[f] > ᜊ) {
                switch (f) {
                    case 0:
                        this.ᜉ |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.ᜉ |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.ᜉ |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }

        if (found != true) {
            this.ᜉ = FontStyle.Mixed;
        }
    }


    internal override RectangleF Bounds {
        get {
            return this.nco;
        }
    }


    /// <summary>
    /// Returns an empty list at once when ᜠ() is true. Otherwise it walks the sorted runs, keeping
    /// the previous run in element and collecting its text, plus the gap strings, in builder. The
    /// collected text is written into that run when script.ᜀ(element) returns false or when a
    /// TextFragment interrupts the sequence.
    /// </summary>
    internal ArrayList SplitIntoRuns(bool A_0, RecognitionMode A_1, float A_2, float A_3) {
        ArrayList result = new ArrayList();
        if (this.ᜠ()) {
            return result;
        }

        ArrayList elements = this.CreateRuns(A_0);

        StringBuilder builder = new StringBuilder(this.ᜌ());
        TextRun element = null;
        TextRun perviousElement = null;

        int currentLength = 0;
        float lineLength = 0;

        for (int i = 0; i < elements.Count; i++) {
            TextRun script = elements[i] as TextRun;
            if (script != null) {
                // For the first item only, a non-empty string returned from A_2, A_3 and
                // lineLength is put in front of the run's ᜃ() text.
                if (i == 0) {
                    string spacesStr = script.ᜀ(A_2, A_3, ref lineLength);
                    if (spacesStr.Length > 0) {
                        script.ᜀ(string.Concat(spacesStr, script.ᜃ()));
                    }
                }

                if (element != null) {
                    builder.Append(element.ᜃ());

                    // The string returned here is computed from the previous run's ᜌ() value plus
                    // the width of its ᜄ(). Its length is added to currentLength, which is later
                    // added to the run's ᜈ() value.
                    string strElement = script.ᜀ(element.ᜌ() + element.ᜄ().Width, A_3, ref lineLength);
                    currentLength += strElement.Length;
                    if (strElement.Length > 0) {
                        builder.Append(strElement);
                    }

                    if (!script.ᜀ((object)element)) {
                        element.ᜀ(builder.ToString());
                        element.ᜀ(element.ᜈ() + currentLength);
                        builder.Length = 0;
                        currentLength = 0;

                        if (element.ᜊ() != SuperscriptStateEnum.Regular) {
                            element.ᜀ(script.ᜁ());
                        }
                        result.Add(element);
                    }
                }
            }
            else {
                TextFragment fragment = elements[i] as TextFragment;
                if (fragment != null) {
                    if (element != null) {
                        builder.Append(element.ᜃ());

                        // In the default recognition mode, spaces stand in for the gap: the gap is
                        // divided by the run's ᜆ() value, floored, and rounded up when the
                        // remainder exceeds 0.6. For example, a ratio of 2.7 gives 3 spaces, 2.4
                        // gives 2, and 0.5 gives none.
                        if (A_1 == default(RecognitionMode)) {
                            StringBuilder tempBuilder = new StringBuilder();

                            double distance = (fragment.Bounds.Right - element.ᜉ().Right) / element.ᜆ();
                            if (distance > 0.6f) {
                                int spaceCount = (int)Math.Floor(distance);
                                if (distance - spaceCount > 0.6f) {
                                    spaceCount++;
                                }

                                for (int j = 0; j < spaceCount; j++) {
                                    tempBuilder.Append(' ');
                                }
                            }

                            builder.Append(tempBuilder.ToString());
                        }

                        element.ᜀ(builder.ToString());
                        element.ᜀ(element.ᜈ() + currentLength);

                        if (element.ᜊ() != SuperscriptStateEnum.Regular) {
                            element.ᜀ(script.ᜁ());
                        }
                        result.Add(element);
                    }

                    // A fragment ends the current merge, so the buffers and the run references are
                    // cleared before the fragment is added as its own entry.
                    perviousElement = null;
                    element = null;
                    result.Add(fragment);

                    builder.Length = 0;
                    currentLength = 0;
                }
            }

            if (element != null) {
                perviousElement = element;
            }
            // When the item was a fragment, script is null here, so element becomes null and the
            // next run starts a new merge.
            element = script;
        }

        // Flushes the last run. Collected text from earlier runs, followed by a gap string, is put
        // in front of its own text. An empty gap string still adds one to its ᜈ() offset.
        if (element != null) {
            if (builder.Length != 0 && perviousElement != null) {
                string wordStr = perviousElement.ᜀ(element.ᜌ() + element.ᜄ().Width, A_3, ref lineLength);
                if (wordStr == "") {
                    currentLength++;
                }

                element.ᜀ(element.ᜈ() + currentLength);
                element.ᜀ(string.Concat(builder.ToString(), wordStr, element.ᜃ()));
            }

            result.Add(element);
        }

        return result;
    }



    /// <summary>
    /// Wraps each StyledText from the script collections and from the main collection in a TextRun
    /// tagged with a SuperscriptStateEnum value. TextFragments in the main collection are kept as
    /// they are, and items of any other type are dropped. Sorting with ncp sets the order that
    /// SplitIntoRuns relies on.
    /// </summary>
    private ArrayList CreateRuns(bool A_0) {
        ArrayList result = new ArrayList();

        if (this.ncl) {
            foreach (PageItem e in this.ncm) {
                StyledText ti = e.ᜇ() as StyledText;
                if (ti != null) {
                    result.Add(new TextRun(ti, A_0, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.ᜅ) {
            foreach (PageItem e in this.ncn) {
                StyledText ti = e.ᜇ() as StyledText;
                if (ti != null) {
                    result.Add(new TextRun(ti, A_0, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (PageItem e in this) {
            StyledText ti = e.ᜇ() as StyledText;
            if (ti != null) {
                result.Add(new TextRun(ti, A_0, SuperscriptStateEnum.Regular));
            }
            else {
                TextFragment ei = e.ᜇ() as TextFragment;
                if (ei != null) {
                    result.Add(ei);
                }
            }
        }

        result.Sort(ncp);

        return result;
    }


    /// <summary>
    /// Holds only the script elements, ncn first and then ncm; the main collection is never
    /// included.
    /// </summary>
    internal ElementSequence FlatElements {
        get {
            ElementSequence result = new ElementSequence();

            if (this.ᜅ) {
                foreach (PageItem e in this.ncn) {
                    result.ᜄ(e);
                }
            }

            if (this.ncl) {
                foreach (PageItem e in this.ncm) {
                    result.ᜄ(e);
                }
            }

            return result;
        }
    }


    /// <summary>
    /// When either script flag is set, the main and script elements are gathered into one list,
    /// passed to ElementUtil.ᜁ, and their texts are joined with a fixed trailing character
    /// appended. Without scripts, the base text is returned unchanged.
    /// </summary>
    internal override string Text {
        get {
            string t;

            if (this.ᜅ || this.ncl) {
                ArrayList list = new ArrayList();
                for (int i = 0; i < this.ᜌ(); i++) {
                    list.Add(this.ᜀ(i));
                }

                if (this.ᜅ) {
                    for (int i = 0; i < this.ncn.ᜌ(); i++) {
                        list.Add(this.ncn.ᜀ(i));
                    }
                }

                if (this.ncl) {
                    for (int i = 0; i < this.ncm.ᜌ(); i++) {
                        list.Add(this.ncm.ᜀ(i));
                    }
                }

                ElementUtil.ᜁ(list);

                StringBuilder builder = new StringBuilder();

                for (int i = 0; i < list.Count; i++) {
                    builder.Append(((LayoutElement)list[i]).Text);
                }
                builder.Append("Ÿ");
                t = builder.ToString();
            }
            else {
                t = base.Text;
            }

            return t;
        }
    }


    /// <summary>
    /// Computes the style lazily, only while ᜉ is Undefined, so a later change must reset ᜉ for the
    /// style to be recomputed.
    /// </summary>
    internal override FontStyle Style {
        get {
            if (this.ᜉ == FontStyle.Undefined) {
                this.ComputeStyle();
            }

            return this.ᜉ;
        }
    }


    /// <summary>
    /// Uses the base location when ᜌ() is non-zero, otherwise the first element of ncn, then the
    /// first of ncm. It throws when all three sources are empty.
    /// </summary>
    internal override PointF Location {
        get {
            PointF result;

            if (this.ᜌ() != 0) {
                result = base.Location;
            }
            else if (this.ᜅ) {
                result = this.ncn.ᜀ(0).Location;
            }
            else if (this.ncl) {
                result = this.ncm.ᜀ(0).Location;
            }
            else {
                throw new InvalidOperationException("");
            }

            return result;
        }
        // Moves all content by the difference from the current base location and shifts nco by the
        // same amount instead of calling UpdateBounds. For example, a base at (10, 20) and a new
        // value of (15, 18) give an offset of (5, -2).
        set {
            PointF that = base.Location;

            PointF curentPointF = new PointF(value.X - that.X, value.Y - that.Y);

            this.ᜁ(curentPointF);

            if (this.ᜅ) {
                ncn.ᜁ(curentPointF);
            }

            if (this.ncl) {
                ncm.ᜁ(curentPointF);
            }

            this.nco.X += curentPointF.X;
            this.nco.Y += curentPointF.Y;
        }
    }


    internal bool HasSuperscript {
        get {
            return this.ᜅ;
        }
    }


    internal bool HasSubscript {
        get {
            return this.ncl;
        }
    }
}
