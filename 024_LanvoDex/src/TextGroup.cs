internal partial class TextGroup : Cell
{
    /// <summary>
    /// Copies each item of the given cell through the overridden Add, so nested groups and
    /// containers are flattened on the way in. Bounds are recomputed after every item. The font
    /// style is then reset to Undefined so GetFontStyle recomputes it on first request.
    /// </summary>
    internal TextGroup(Cell A_0) {
        for ( int i = 0 ; i < A_0.GetCount() ; i++ )
        {
            Add(A_0.GetItem(i));
            UpdateBounds();
        }
        fontStyle=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    internal TextGroup(ElementGroup A_0) {
        // Each item's element is added first and the item is detached from the source group
        // afterwards, so the element is read while the item is still attached.
        foreach ( Item i in A_0 )
        {
            Add(i.GetElement());
            i.Detach();
            UpdateBounds();
        }
        fontStyle=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    internal TextGroup(System.Collections.ArrayList A_0) : base(A_0) {
        // Bounds are computed from the content the base constructor has just filled in.
        UpdateBounds();
        fontStyle=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    internal TextGroup(Fragment A_0) : base((Block2)A_0) {
        UpdateBounds();
        fontStyle=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Draws the base content, then outlines the group bounds with the group pen. The trailing and
    /// leading cells are drawn and outlined with their own pens only when their flags are set.
    /// </summary>
    internal override void Render(PageSnapshot A_0) {
        base.Render(A_0);
        LayoutHelper2.DrawBounds(A_0, GetBounds(), LayoutHelper2.GroupPen);
        if ( hasTrailing ) {
            trailing.Render(A_0);
            LayoutHelper2.DrawBounds(A_0, trailing.GetBounds(), LayoutHelper2.TrailingPen);
        }
        if ( hasLeading ) {
            leading.Render(A_0);
            LayoutHelper2.DrawBounds(A_0, leading.GetBounds(), LayoutHelper2.LeadingPen);
        }
    }
    /// <summary>
    /// Fragments and LayoutElements go straight into the main content. A TextGroup is unpacked: its
    /// main items pass back through Add, and its trailing and leading items go to this group's
    /// trailing and leading cells, so their roles are kept. Other Cells and ElementContainers are
    /// unpacked item by item. Any other type returns false.
    /// </summary>
    internal override bool Add(Block2 A_0) {
        bool rt;
        rt=true;
        if ( A_0 is Fragment || A_0 is LayoutElement )
        {
            base.Add(A_0);
        }
        else {
            TextGroup t;
            t=A_0 as TextGroup;
            if ( t!=null ) {
                // The recursive Add flattens any groups nested inside the source group; each
                // nested call also recomputes bounds.
                for ( int i = 0 ; i < t.GetCount() ; i++ ) { Add(t.GetItem(i)); }
                if ( t.hasTrailing ) {
                    for ( int i = 0 ; i < t.trailing.GetCount() ; i++ ) { AddToTrailing(t.trailing.GetItem(i)); }
                }
                if ( t.hasLeading ) {
                    for ( int i = 0 ; i < t.leading.GetCount() ; i++ ) { AddToLeading(t.leading.GetItem(i)); }
                }
            }
            else {
                Cell c;
                c=A_0 as Cell;
                if ( c!=null ) {
                    foreach ( Item i in c ) { Add(i.GetElement()); }
                }
                else {
                    ElementContainer h;
                    h=A_0 as ElementContainer;
                    if ( h!=null ) {
                        foreach ( Item i in h ) { Add(i.GetElement()); }
                    }
                    else { rt=false; }
                }
            }
        }
        // Only a successful add recomputes bounds and clears the cached font style; a rejected
        // block leaves both as they were.
        if ( rt ) {
            UpdateBounds();
            fontStyle=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return rt;
    }
    /// <summary>
    /// Marks the group as having leading content and creates the leading cell on first use. A
    /// Fragment is stored as is. A TextGroup's main, trailing and leading items all land in this
    /// leading cell. Any other type throws InvalidOperationException.
    /// </summary>
    internal void AddToLeading(Block2 A_0) {
        hasLeading=true;
        if ( leading==null ) { leading=new Cell(); }

        if ( A_0 is Fragment ) {
            leading.Add(A_0);
        } else if ( A_0 is TextGroup ) {
            TextGroup x=(TextGroup)A_0;
            for ( int i = 0 ; i < x.GetCount() ; i++ ) { leading.Add(x.GetItem(i)); }
            if ( x.hasTrailing ) {
                for ( int i = 0 ; i < x.trailing.GetCount() ; i++ ) { leading.Add(x.trailing.GetItem(i)); }
            }
            if ( x.hasLeading ) {
                for ( int i = 0 ; i < x.leading.GetCount() ; i++ ) { leading.Add(x.leading.GetItem(i)); }
            }
        } else
        { throw new System.InvalidOperationException ( LanvoDex.Actions.PdfNamedAction.b("", 2) ); }
        UpdateBounds();
    }
    /// <summary>
    /// Mirror of AddToLeading for the trailing cell: a TextGroup's main, trailing and leading items
    /// all end up in trailing, and other non-Fragment types throw.
    /// </summary>
    internal void AddToTrailing(Block2 A_0) {
        hasTrailing=true;
        if ( trailing==null ) { trailing=new Cell();}
        if ( A_0 is Fragment ) {
            trailing.Add(A_0);
        } else if ( A_0 is TextGroup ) {
            TextGroup x=(TextGroup)A_0;
            for ( int i = 0 ; i < x.GetCount() ; i++ ) { trailing.Add(x.GetItem(i)); }
            if ( x.hasTrailing ) {
                for ( int i = 0 ; i < x.trailing.GetCount() ; i++ ) { trailing.Add(x.trailing.GetItem(i)); }
            }
            if ( x.hasLeading ) {
                for ( int i = 0 ; i < x.leading.GetCount() ; i++ ) { trailing.Add(x.leading.GetItem(i)); }
            }
        } else
        { throw new System.InvalidOperationException ( LanvoDex.Actions.PdfNamedAction.b("", 4) ); }
        UpdateBounds();
    }
    /// <summary>
    /// Starts from the rectangle RectangleFactory.Create returns after the base layout update.
    /// Leading items can only stretch it upward, left or right; trailing items only downward, left
    /// or right. Example: top 10 and height 20 with a leading item whose top is 6 gives Height 24
    /// and Y 6, so the bottom stays at 30.
    /// </summary>
    private void UpdateBounds() {
        base.UpdateLayout();
        bounds=RectangleFactory.Create();
        if ( hasLeading ) {
            for ( int i = 0 ; i < leading.GetCount() ; i++ ) {
                System.Drawing.RectangleF r=leading.GetItem(i).GetBounds();
                if ( bounds.Top>r.Top ) { bounds.Height+=bounds.Top-r.Top; bounds.Y=r.Y; }
                if ( bounds.Left>r.Left ) { bounds.Width+=bounds.Left-r.Left; bounds.X=r.X; }
                if ( bounds.Right<r.Right ) { bounds.Width+=r.Right-bounds.Right; }
            }
        }
        if ( hasTrailing ) {
            for ( int i = 0 ; i < trailing.GetCount() ; i++ ) {
                System.Drawing.RectangleF r=trailing.GetItem(i).GetBounds();
                if ( bounds.Bottom<r.Bottom ) { bounds.Height+=r.Bottom-bounds.Bottom; }
                if ( bounds.Left>r.Left ) { bounds.Width+=bounds.Left-r.Left; bounds.X=r.X; }
                if ( bounds.Right<r.Right ) { bounds.Width+=r.Right-bounds.Right; }
            }
        }
    }
    /// <summary>
    /// Sums the text length of main items per style flag; leading and trailing items are not
    /// counted. One item can count toward several flags. Each sum is divided by the total length,
    /// and any style whose share exceeds threshold is ORed into fontStyle. Example: 8 bold
    /// characters out of 10 gives 0.8 &gt; 0.7, so Bold is set.
    /// </summary>
    private void ComputeFontStyle() {
        float[] ratios;
        ratios=new float[3];
        int allLen=0;
        for ( int i = 0 ; i < GetCount() ; i++ ) {
            Block2 j=base.GetItem(i);
            if ( (j.GetFontStyle()&LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)==LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular ) {
                ratios[0]+=j.GetText().Length;
            }
            if ( (j.GetFontStyle()&LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)==LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold ) {
                ratios[1]+=j.GetText().Length;
            }
            if ( (j.GetFontStyle()&LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)==LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic ) {
                ratios[2]+=j.GetText().Length;
            }
            allLen+=j.GetText().Length;
        }
        // Each style sum is at most allLen, so the shares fall between 0 and 1.
        for ( int j = 0 ; j < 3 ; j++ ) { ratios[j]/=allLen; }
        bool tf=false;
        for ( int j = 0 ; j < 3 ; j++ ) {
            if ( ratios[j]>threshold ) {
                switch ( j ) {
                case 0:
                    fontStyle|=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    tf=true;
                    break;
                case 1:
                    fontStyle|=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    tf=true;
                    break;
                case 2:
                    fontStyle|=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    tf=true;
                    break;
                }
            }
        }
        // When no style passes the threshold, fontStyle is overwritten with Mixed.
        if ( !tf ) {
            fontStyle=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }
    internal override System.Drawing.RectangleF GetBounds() { return bounds; }
    /// <summary>
    /// Merges runs of matching text segments into single segments and returns them in sorted order.
    /// Text from each previous segment, plus any gap text WrapText yields, is buffered until a
    /// segment no longer matches, and then that run is emitted. The first LayoutElement ends
    /// processing early. An empty group returns an empty list.
    /// </summary>
    internal System.Collections.ArrayList BuildLines(bool A_0,LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1,float A_2, float A_3) {
        System.Collections.ArrayList rt=new System.Collections.ArrayList();
        if ( IsEmpty() ) { return rt; }
        System.Collections.ArrayList ti=CreateSegments(A_0);
        System.Text.StringBuilder stb=new System.Text.StringBuilder(GetCount());
        TextSegment tstp=null,tstp2=null;
        int stLen=0;
        float ij=0;
        for ( int i = 0 ; i < ti.Count ; i++ ) {
            TextSegment seg=ti [ i ] as TextSegment;
            if ( seg!=null ) {
                // For the first segment only, whatever WrapText yields for A_2 and A_3 is
                // prepended to that segment's text.
                if ( i==0 ) {
                    string lS=seg.WrapText(A_2, A_3, ref ij);
                    if ( lS.Length>0 ) { seg.SetText(lS+seg.GetText()); }
                }
                // The pending segment's text is buffered, followed by WrapText output for the gap.
                // stLen counts the gap characters so the emitted segment's index can be shifted by
                // that amount.
                if ( tstp!=null ) {
                    stb.Append(tstp.GetText());
                    string rS=seg.WrapText(tstp.GetAscent()+tstp.GetLayoutBounds().Width, A_3, ref ij);
                    stLen+=rS.Length;
                    if ( rS.Length>0 ) { stb.Append(rS); }
                    // Closing a run writes the buffered text into the pending segment and clears
                    // the buffer. Super- or subscript segments take the current segment's line
                    // height.
                    if ( !seg.Matches(tstp) ) {
                        tstp.SetText(stb.ToString());
                        tstp.SetIndex(tstp.GetIndex()+stLen);
                        stb.Length=0;
                        stLen=0;
                        if ( tstp.GetSuperscriptState()!=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular ) {
                            tstp.SetLineHeight(seg.GetLineHeight());
                        }
                        rt.Add(tstp);
                    }
                }
            }
            else {
                LayoutElement tstp_2=ti [ i ] as LayoutElement;
                if ( tstp_2!=null ) {
                    if ( tstp!=null ) {
                        stb.Append(tstp.GetText());
                        // In Flow mode, spaces stand in for the horizontal gap between the
                        // element's right edge and the pending segment's right edge, measured in
                        // MeasureWidth units. Example: a ratio of 2.5 gives 2 spaces, 2.7 gives 3,
                        // and 0.6 or less gives none.
                        if ( A_1==LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow ) {
                            System.Text.StringBuilder pad=new System.Text.StringBuilder();
                            float gap=tstp_2.GetBounds().Right-tstp.GetLayoutBounds().Right;
                            float width=tstp.MeasureWidth();
                            double ratio=gap/width;
                            if ( ratio>0.6f ) {
                                int whole=(int)System.Math.Floor(ratio);
                                int count=ratio-whole>0.6f ? whole+1 : whole;
                                for ( int k = 0 ; k < count ; k++ ) { pad.Append(' '); }
                            }
                            stb.Append(pad.ToString());
                        }
                        tstp.SetText(stb.ToString());
                        tstp.SetIndex(tstp.GetIndex()+stLen);
                        if ( tstp.GetSuperscriptState()!=LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular ) {
                            tstp.SetLineHeight(seg.GetLineHeight());
                        }
                        rt.Add(tstp);
                    }
                    // Pending text is emitted before the layout element, and the method returns at
                    // once, so any segments after this element are not part of the result.
                    tstp2=null;
                    tstp=null;
                    rt.Add(tstp_2);
                    stb.Length=0;
                    stLen=0;
                    return rt;
                }
            }
            // tstp2 keeps the segment before the current one so the final flush can measure the
            // gap between them.
            if ( tstp!=null ) { tstp2=tstp; }
            tstp=seg;
        }
        if ( tstp==null ) { return rt; }
        // Buffered text, the WrapText gap string and the last segment's own text are joined into
        // the last segment. stLen gains one extra when the gap string equals the fixed string from
        // PdfNamedAction.b.
        if ( stb.Length!=0 && tstp2!=null ) {
            string rS=tstp2.WrapText(tstp.GetAscent()+tstp.GetSize().Width, A_3, ref ij);
            if ( rS==LanvoDex.Actions.PdfNamedAction.b("", 16) ) { stLen++; }
            tstp.SetIndex(tstp.GetIndex()+stLen);
            tstp.SetText(stb.ToString()+rS+tstp.GetText());
        }
        rt.Add(tstp);
        return rt;
    }
    /// <summary>
    /// Leading fragments become Superscript segments, trailing fragments Subscript, and main
    /// fragments Regular. Main LayoutElements are kept unchanged, and every other element type is
    /// dropped. The list is then ordered by the shared comparer from TextSegment.CreateComparer.
    /// </summary>
    private System.Collections.ArrayList CreateSegments(bool A_0) {
        System.Collections.ArrayList rt=new System.Collections.ArrayList();
        if ( hasLeading ) {
            foreach ( Item i in leading ) { Fragment j = i.GetElement() as Fragment; if ( j != null ) { rt.Add(new TextSegment(j,A_0,LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript)); } }
        }
        if ( hasTrailing ) {
            foreach ( Item i in trailing ) { Fragment j = i.GetElement() as Fragment; if ( j != null ) { rt.Add(new TextSegment(j,A_0,LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript)); } }
        }
        foreach ( Item i in this ){
            Fragment j=i.GetElement() as Fragment;
            if ( j!=null ){ rt.Add(new TextSegment(j,A_0,LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)); }
            else
            {
                LayoutElement k=i.GetElement() as LayoutElement;
                if ( k!=null ) { rt.Add(k); }
            }
        }
        rt.Sort(segmentComparer);
        return rt;
    }
    /// <summary>
    /// Returns only the trailing items followed by the leading items; main content is excluded.
    /// </summary>
    internal ElementGroup GetElements(  ) {
        ElementGroup rt=new ElementGroup(  );
        if ( hasTrailing ) { foreach ( Item i in trailing ) { rt.Add(i); } }
        if ( hasLeading ) { foreach ( Item i in leading ) { rt.Add(i); } }
        return rt;
    }
    /// <summary>
    /// Without leading or trailing content this is the base text. Otherwise main, trailing and
    /// leading items are ordered by X through PointSorter, their texts are concatenated, and a
    /// fixed suffix is appended.
    /// </summary>
    internal override string GetText() {
        string rt;
        if ( hasTrailing || hasLeading ){
        System.Collections.ArrayList coll=new System.Collections.ArrayList(  );
            for ( int i = 0 ; i < GetCount(  ) ; i++ ) {
                coll.Add(GetItem(i));
            }
            if ( hasTrailing ) {
                for ( int i = 0 ; i < trailing.GetCount(  ) ; i++ ) {
                    coll.Add(trailing.GetItem(i));
                }
            }
            if ( hasLeading ) {
                for ( int i = 0 ; i < leading.GetCount(  ) ; i++ ) {
                    coll.Add(leading.GetItem(i));
                }
            }
            PointSorter.SortByX(coll);
            System.Text.StringBuilder stb=new System.Text.StringBuilder(  );
            for ( int i = 0 ; i < coll.Count ; i++ ) {
                stb.Append(((Block2)coll [ i ]).GetText(  ));
            }
            stb.Append(LanvoDex.Actions.PdfNamedAction.b("׸ק", 19));
            rt=stb.ToString(  );
        }
        else {
            rt=base.GetText();
        }
        return rt;
    }
    /// <summary>
    /// Returns GetContentBounds rather than the bounds field that UpdateBounds widens with leading
    /// and trailing items.
    /// </summary>
    internal System.Drawing.RectangleF GetLayoutBounds() { return GetContentBounds(); }
    /// <summary>
    /// Lazily computed: constructors and successful adds reset fontStyle to Undefined, and
    /// ComputeFontStyle runs on the next call.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle() {
        if ( fontStyle==LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined ) {
            ComputeFontStyle();
        }
        return fontStyle;
    }
    /// <summary>
    /// Falls back to the first trailing item, then the first leading item; throws when all three
    /// are empty.
    /// </summary>
    internal override System.Drawing.PointF GetLocation() {
        System.Drawing.PointF rt;
        if ( GetCount()!=0 )
        {
            rt= base .GetLocation(  );
        }
        else if ( hasTrailing ) {
            rt=trailing.GetItem(0).GetLocation();
        }
        else if ( hasLeading ) {
            rt=leading.GetItem(0).GetLocation();
        }
        else
        { throw new System.InvalidOperationException ( LanvoDex.Actions.PdfNamedAction.b("", 19) ); }
        return rt;
    }
    /// <summary>
    /// The offset is measured from the base location. Example: base at (10,5) moved to (12,8)
    /// shifts by (2,3). The shift is applied to main, trailing and leading content and to the
    /// bounds field directly, without calling UpdateBounds.
    /// </summary>
    internal override void SetLocation(System.Drawing.PointF A_0) {
        System.Drawing.PointF si=new System.Drawing.PointF(A_0.X-base .GetLocation(  ).X,A_0.Y-base .GetLocation(  ).Y);
        Translate(si);
        if ( hasTrailing ) { trailing.Translate(si); }
        if ( hasLeading ) { leading.Translate(si); }
        bounds.X+=si.X;
        bounds.Y+=si.Y;
    }
    internal bool GetHasTrailing() { return hasTrailing; }
    internal bool GetHasLeading() { return hasLeading; }
    /// <summary>
    /// threshold is the share above which ComputeFontStyle adopts a style. A single comparer is
    /// shared by every instance for CreateSegments sorting.
    /// </summary>
    static TextGroup() {
        threshold=0.7f;
        segmentComparer=TextSegment.CreateComparer();
    }
}
