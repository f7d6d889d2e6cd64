/*
 * Groups page elements into one run of text that keeps superscript and subscript elements in two
 * side lists, apart from its main elements. Constructors and Accept add elements and then call
 * Recompute, which resets the base layout and widens the cached bounds upward over superscripts
 * and downward over subscripts. The dominant font style is worked out lazily on the first read of
 * Style, and constructors and Accept set it back to Undefined when they change content.
 * SplitIntoLines turns the run into a position-sorted list of TextSegment and Fragment objects,
 * merging segments that share a line into one string with computed spacing. Text, Location and
 * Render all combine the main list with both script lists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class StyledRun : ElementList
{
    /// <summary>
    /// Fraction of the run's characters that must carry a style flag before ResolveStyle counts
    /// that style as dominant; set to 0.7 in the static constructor.
    /// </summary>
    private static float StyleThreshold;
    /// <summary>
    /// Orders the segments that CollectSegments returns; it comes from TextSegment.CreateComparer.
    /// </summary>
    private static IComparer SegmentComparer;

    /// <summary>
    /// Set by CollectSuperscripts before it checks the element type; every other member reads it to
    /// decide whether the superscripts list is in play.
    /// </summary>
    private bool hasSuperscripts;
    private bool hasSubscripts;
    /// <summary>
    /// Created on the first CollectSuperscripts call and null until then, so code must test
    /// hasSuperscripts before touching it.
    /// </summary>
    private ElementList superscripts;
    private ElementList subscripts;
    /// <summary>
    /// Cached union of the base layout bounds and all script elements; only Recompute and the
    /// Location setter change it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means stale: the Style getter then calls ResolveStyle and caches the result here.
    /// </summary>
    private FontStyle fontStyle;

    internal StyledRun(ElementList _r)
    {
        // Recompute runs after every single element, so an empty source list never calls it and
        // bounds stays at its default zero rectangle.
        for (int i = 0; i < _r.GetCount(); i++)
        {
            this.AddElement(_r.GetElement(i));
            Recompute();
        }

        this.fontStyle = FontStyle.Undefined;
    }

    internal StyledRun(ElementHolderList _collection)
    {
        foreach (ElementHolder child in _collection)
        {
            // The holder is released only after its content has been added to this run.
            this.AddElement(child.Content);
            child.Release();
            Recompute();
        }

        this.fontStyle = FontStyle.Undefined;
    }

    internal StyledRun(ArrayList _collection)
        : base(_collection)
    {
        // The base constructor has already filled the list, so a single Recompute sets the bounds.
        Recompute();

        this.fontStyle = FontStyle.Undefined;
    }

    internal StyledRun(ShapeElement _container)
        : base(_container)
    {
        Recompute();

        this.fontStyle = FontStyle.Undefined;
    }

    internal override void Render(RenderTarget _target)
    {
        // Draws the main elements, outlines the widened bounds, then draws and outlines each
        // script list with its own marker.
        base.Render(_target);
        LayoutHelper.Outline(_target, this.Bounds, LayoutHelper.RunMarker);
        if (this.hasSubscripts)
        {
            this.subscripts.Render(_target);
            LayoutHelper.Outline(_target, this.subscripts.Bounds, LayoutHelper.SubscriptMarker);
        }

        if (this.hasSuperscripts)
        {
            this.superscripts.Render(_target);
            LayoutHelper.Outline(_target, this.superscripts.Bounds, LayoutHelper.SuperscriptMarker);
        }
    }

    internal override bool Accept(Element _child)
    {
        bool _accepted = true;

        // These go to the base list; the base result is ignored, so this path always reports
        // acceptance.
        if (_child is ShapeElement || _child is Fragment)
        {
            base.Accept(_child);
        }
        else
        {
            // StyledRun must be tested before ElementList, because a StyledRun is itself an
            // ElementList and would otherwise lose its script lists.
            StyledRun _my_pg = _child as StyledRun;
            if (_my_pg != null)
            {
                for (int i = 0; i < _my_pg.GetCount(); i++)
                {
                    this.AddElement(_my_pg.GetElement(i));
                }

                // The other run's scripts are filed through the Collect methods, so they stay
                // scripts in this run.
                if (_my_pg.hasSubscripts)
                {
                    for (int j = 0; j < _my_pg.subscripts.GetCount(); j++)
                    {
                        this.CollectSubscripts(_my_pg.subscripts.GetElement(j));
                    }
                }

                if (_my_pg.hasSuperscripts)
                {
                    for (int n = 0; n < _my_pg.superscripts.GetCount(); n++)
                    {
                        this.CollectSuperscripts(_my_pg.superscripts.GetElement(n));
                    }
                }
            }
            else
            {
                ElementList _my_ps_char = _child as ElementList;
                if (_my_ps_char != null)
                {
                    // Only the holders' contents are copied; the source list is left as it is.
                    foreach (ElementHolder child in _my_ps_char)
                    {
                        this.AddElement(child.Content);
                    }
                }
                else
                {
                    ContainerNode _my_ps = _child as ContainerNode;
                    if (_my_ps != null)
                    {
                        foreach (ElementHolder child in _my_ps)
                        {
                            this.AddElement(child.Content);
                        }
                    }
                    else
                    {
                        // Anything else is refused, and bounds and style are left untouched.
                        _accepted = false;
                    }
                }
            }
        }

        if (_accepted)
        {
            // Content changed, so the bounds are rebuilt and the cached style is cleared for the
            // next Style read.
            Recompute();
            this.fontStyle = FontStyle.Undefined;
        }
        return _accepted;
    }

    internal void CollectSuperscripts(Element _child_char)
    {
        StyledRun _my_pg;
        int i;

        // The flag is set before the type check, so it is true even when the throw below fires.
        this.hasSuperscripts = true;
        if (this.superscripts == null)
        {
            this.superscripts = new ElementList();
        }

        // A ShapeElement goes in as it is, while a StyledRun is flattened: its main elements, its
        // subscripts and its superscripts all become superscripts of this run, so nesting is lost.
        if (_child_char is ShapeElement)
        {
            this.superscripts.AddElement(_child_char);
        }
        else if (_child_char is StyledRun)
        {
            _my_pg = (StyledRun)_child_char;
            for (i = 0; i < _my_pg.GetCount(); i++)
            {
                this.superscripts.AddElement(_my_pg.GetElement(i));
            }

            if (_my_pg.hasSubscripts)
            {
                for (i = 0; i < _my_pg.subscripts.GetCount(); i++)
                {
                    this.superscripts.AddElement(_my_pg.subscripts.GetElement(i));
                }
            }

            if (_my_pg.hasSuperscripts)
            {
                for (i = 0; i < _my_pg.superscripts.GetCount(); i++)
                {
                    this.superscripts.AddElement(_my_pg.superscripts.GetElement(i));
                }
            }
        }
        else
        {
            // Only ShapeElement and StyledRun are allowed here.
            throw new InvalidOperationException("");
        }

        Recompute();
    }

    internal void CollectSubscripts(Element _child_char)
    {
        StyledRun _my_pg;
        int i;

        // Mirrors CollectSuperscripts. A nested StyledRun's main elements and both of its script
        // lists all become subscripts of this run.
        this.hasSubscripts = true;
        if (this.subscripts == null)
        {
            this.subscripts = new ElementList();
        }

        if (_child_char is ShapeElement)
        {
            this.subscripts.AddElement(_child_char);
        }
        else if (_child_char is StyledRun)
        {
            _my_pg = (StyledRun)_child_char;
            for (i = 0; i < _my_pg.GetCount(); i++)
            {
                this.subscripts.AddElement(_my_pg.GetElement(i));
            }

            if (_my_pg.hasSubscripts)
            {
                for (i = 0; i < _my_pg.subscripts.GetCount(); i++)
                {
                    this.subscripts.AddElement(_my_pg.subscripts.GetElement(i));
                }
            }

            if (_my_pg.hasSuperscripts)
            {
                for (i = 0; i < _my_pg.superscripts.GetCount(); i++)
                {
                    this.subscripts.AddElement(_my_pg.superscripts.GetElement(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }

        Recompute();
    }

    private void Recompute()
    {
        int i;
        RectangleF _child_bounds;

        // The base bounds are rebuilt first, then widened. Superscripts can only move the top,
        // left and right edges, and subscripts only the bottom, left and right edges.
        base.ResetLayout();
        this.bounds = BoundsProvider.GetBounds();

        if (this.hasSuperscripts)
        {
            for (i = 0; i < this.superscripts.GetCount(); i++)
            {
                _child_bounds = this.superscripts.GetElement(i).Bounds;
                //top
                if (this.bounds.Top > _child_bounds.Top)
                {
                    // Example: bounds Y=10, Height=20 and a superscript with Top=6 give Height 24
                    // and Y 6, so the bottom stays at 30.
                    this.bounds.Height += this.bounds.Top - _child_bounds.Top;
                    this.bounds.Y = _child_bounds.Y;
                }
                //left
                if (this.bounds.Left > _child_bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - _child_bounds.Left;
                    // Moving the left edge means growing the width by the same amount so that the
                    // right edge stays put.
                    this.bounds.X = _child_bounds.X;
                }
                //right
                if (this.bounds.Right < _child_bounds.Right)
                {
                    this.bounds.Width += _child_bounds.Right - this.bounds.Right;
                }
            }
        }

        if (this.hasSubscripts)
        {
            for (i = 0; i < this.subscripts.GetCount(); i++)
            {
                _child_bounds = this.subscripts.GetElement(i).Bounds;
                //bottom
                if (this.bounds.Bottom < _child_bounds.Bottom)
                {
                    // Only the height grows here, because Y is the top edge and must not move.
                    this.bounds.Height += _child_bounds.Bottom - this.bounds.Bottom;
                }
                //left
                if (this.bounds.Left > _child_bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - _child_bounds.Left;
                    this.bounds.X = _child_bounds.X;
                }
                //right
                if (this.bounds.Right < _child_bounds.Right)
                {
                    this.bounds.Width += _child_bounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Finds the font styles that dominate the text of this run
    /// </summary>
    private void ResolveStyle()
    {
        int i;
        bool _there_exists_dominant_style;
        //content length for regular, bold and italic text
        float[] content_length;
        int width;
        int length;
        FontStyle _style;

        content_length = new float[3];
        width = 0;
        for (i = 0; i < this.GetCount(); i++)
        {
            // One element can add its length to more than one bucket, for example both bold and
            // italic, so the three fractions can sum to more than 1.
            _style = base.GetElement(i).Style;
            length = base.GetElement(i).Text.Length;
            if ((_style & FontStyle.Regular) == FontStyle.Regular)
            {
                content_length[0] += length;
            }
            if ((_style & FontStyle.Bold) == FontStyle.Bold)
            {
                content_length[1] += length;
            }
            if ((_style & FontStyle.Italic) == FontStyle.Italic)
            {
                content_length[2] += length;
            }
            width += length;
        }

        for (i = 0; i < 3; i++)
        {
            // Turns each bucket into a fraction of all characters. If the run has no text, 0/0
            // gives NaN, which fails the threshold test, so the result is Mixed.
            content_length[i] /= width;
        }

        _there_exists_dominant_style = false;
        for (i = 0; i < 3; i++)
        {
            // The test is strictly greater than the threshold. Example: "abc" bold and "defghij"
            // bold-italic give bold 10/10 and italic 7/10, so only Bold is set, since 0.7 is not
            // above 0.7.
            if (!(content_length[i] > StyleThreshold))
            {
                continue;
            }
            switch (i)
            {
                case 0:
                    // Dominant styles are OR-ed together, so a run can come out as Bold and Italic
                    // at once.
                    this.fontStyle |= FontStyle.Regular;
                    _there_exists_dominant_style = true;
                    break;
                case 1:
                    this.fontStyle |= FontStyle.Bold;
                    _there_exists_dominant_style = true;
                    break;
                case 2:
                    this.fontStyle |= FontStyle.Italic;
                    _there_exists_dominant_style = true;
                    break;
            }
        }
        if (!_there_exists_dominant_style)
        {
            // Used when no style passes the threshold.
            this.fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    internal ArrayList SplitIntoLines(bool _whether_to_page_position, RecognitionMode _mode, float _start_offset, float _limit_width)
    {
        ArrayList _return_arraylist = new ArrayList();
        // A run with no rows yields an empty list.
        if (this.HasNoRows())
        {
            return _return_arraylist;
        }

        // Paddings and text segments come back sorted by SegmentComparer. Text from consecutive
        // segments on one line accumulates in _serialized_string and is written into the segment
        // that closes the line or run.
        ArrayList _my_al = this.CollectSegments(_whether_to_page_position);
        StringBuilder _serialized_string = new StringBuilder(this.GetCount());
        TextSegment current_string = null;
        TextSegment _prev_string = null;
        int _content_length_buffer = 0;
        // Passed by ref to every GetSpacing call in this pass, so spacing state carries from one
        // segment to the next.
        float _width_buffer = 0.0f;

        for (int i = 0; i < _my_al.Count; i++)
        {
            TextSegment next = _my_al[i] as TextSegment;
            if (next == null)
            {
                Fragment _padding = _my_al[i] as Fragment;
                if (_padding != null)
                {
                    // A Fragment closes the pending segment: its buffered text is flushed into it
                    // and it goes out before the padding.
                    if (current_string != null)
                    {
                        _serialized_string.Append(current_string.GetContent());
                        if (_mode == RecognitionMode.Layout)
                        {
                            StringBuilder _out_sb = new StringBuilder();
                            // In Layout mode, the gap from the text's right edge to the padding's
                            // right edge, divided by the character width, becomes a number of
                            // spaces.
                            float limit = _padding.Bounds.Right - current_string.GetTextBounds().Right;
                            float _char_width = current_string.GetCharWidth();
                            double num3 = limit / _char_width;
                            // Ratios up to 0.6 add nothing. Otherwise the floor is rounded up only
                            // when the fraction is above 0.6. Examples: a gap of 25 with width 10
                            // gives 2.5 and 2 spaces, 27 gives 2.7 and 3 spaces, 5 gives 0.5 and
                            // none.
                            if (num3 > 0.6000000238418579)
                            {
                                int _whole = (int)Math.Floor(num3);
                                int _content_length;
                                if (num3 - _whole > 0.6000000238418579)
                                {
                                    _content_length = _whole + 1;
                                }
                                else
                                {
                                    _content_length = _whole;
                                }
                                for (int z = 0; z < _content_length; z++)
                                {
                                    _out_sb.Append(' ');
                                }
                            }
                            _serialized_string.Append(_out_sb.ToString());
                        }

                        current_string.SetContent(_serialized_string.ToString());
                        // The character count grows by the spacing characters buffered so far, not
                        // by the text merged in.
                        current_string.SetCharCount(current_string.GetCharCount() + _content_length_buffer);
                        if (current_string.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current_string.SetBaseline(next.GetBaseline());
                        }
                        _return_arraylist.Add(current_string);
                    }

                    // A padding starts a fresh line state, so the next text segment has no
                    // predecessor to space against.
                    _prev_string = null;
                    current_string = null;
                    _return_arraylist.Add(_padding);
                    _serialized_string.Length = 0;
                    _content_length_buffer = 0;
                }
            }
            else
            {
                if (i == 0)
                {
                    // Only the very first element gets leading spacing, measured from
                    // _start_offset within _limit_width.
                    string _leading = next.GetSpacing(_start_offset, _limit_width, ref _width_buffer);
                    if (_leading.Length > 0)
                    {
                        next.SetContent(String.Concat(_leading, next.GetContent()));
                    }
                }

                if (current_string != null)
                {
                    _serialized_string.Append(current_string.GetContent());
                    SizeF sizeF = current_string.GetSize();
                    // Spacing is measured from the right end of the pending segment, its X plus
                    // its width, to the next segment.
                    string _buffer_string_1 = next.GetSpacing(current_string.GetX() + sizeF.Width, _limit_width, ref _width_buffer);
                    _content_length_buffer += _buffer_string_1.Length;
                    if (_buffer_string_1.Length > 0)
                    {
                        _serialized_string.Append(_buffer_string_1);
                    }

                    // When the line changes, the pending segment takes all buffered text as its
                    // content and is emitted. On the same line it is dropped, since its text
                    // already sits in the buffer.
                    if (!next.IsSameLine(current_string))
                    {
                        current_string.SetContent(_serialized_string.ToString());
                        current_string.SetCharCount(current_string.GetCharCount() + _content_length_buffer);
                        _serialized_string.Length = 0;
                        _content_length_buffer = 0;
                        if (current_string.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current_string.SetBaseline(next.GetBaseline());
                        }
                        _return_arraylist.Add(current_string);
                    }
                }
            }

            if (current_string != null)
            {
                _prev_string = current_string;
            }
            // The current element always becomes the pending one. After a padding it is null,
            // because next is null there.
            current_string = next;
        }

        // The list ended on a padding, or had nothing pending, so nothing is left to flush.
        if (current_string == null)
        {
            return _return_arraylist;
        }

        // Buffered text from earlier same-line segments is put in front of the last segment's own
        // content. A single-space gap also counts one more character.
        if (_serialized_string.Length != 0 && _prev_string != null)
        {
            SizeF sizeF = current_string.GetSize();
            string _buffer_string_2 = _prev_string.GetSpacing(current_string.GetX() + sizeF.Width, _limit_width, ref _width_buffer);
            if (_buffer_string_2 == " ")
            {
                _content_length_buffer++;
            }
            current_string.SetCharCount(current_string.GetCharCount() + _content_length_buffer);
            current_string.SetContent(String.Concat(_serialized_string.ToString(), _buffer_string_2, current_string.GetContent()));
        }
        // The last pending segment is always emitted, merged or not.
        _return_arraylist.Add(current_string);
        return _return_arraylist;
    }

    /// <summary>
    /// Gets the segments of the run: superscripts, subscripts, then the main chars and paddings
    /// </summary>
    private ArrayList CollectSegments(bool _process_mode)
    {
        ShapeElement string_curr;
        ArrayList _return_array = new ArrayList();

        // Script lists are only read when their flags are set, since either list can still be
        // null.
        if (this.hasSuperscripts)
        {
            foreach (ElementHolder _inr in this.superscripts)
            {
                string_curr = _inr.Content as ShapeElement;
                if (string_curr != null)
                {
                    _return_array.Add(new TextSegment(string_curr, _process_mode, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.hasSubscripts)
        {
            foreach (ElementHolder _inr in this.subscripts)
            {
                string_curr = _inr.Content as ShapeElement;
                if (string_curr != null)
                {
                    _return_array.Add(new TextSegment(string_curr, _process_mode, SuperscriptStateEnum.Subscript));
                }
            }
        }

        // Main-list entries that are neither ShapeElement nor Fragment are dropped. Script lists
        // only contribute ShapeElements.
        foreach (ElementHolder _inr in this)
        {
            string_curr = _inr.Content as ShapeElement;
            if (string_curr != null)
            {
                _return_array.Add(new TextSegment(string_curr, _process_mode, SuperscriptStateEnum.Regular));
                continue;
            }

            Fragment _next_padding = _inr.Content as Fragment;
            if (_next_padding != null)
            {
                _return_array.Add(_next_padding);
            }
        }

        // The final order is the comparer's, and ArrayList.Sort is not stable, so insertion order
        // does not settle ties.
        _return_array.Sort(SegmentComparer);
        return _return_array;
    }

    internal ElementHolderList Children
    {
        get
        {
            // Builds a new list on each call holding only script holders, subscripts first, and
            // none of the main elements.
            ElementHolderList return_value = new ElementHolderList();
            if (this.hasSubscripts)
            {
                foreach (ElementHolder _inr in this.subscripts)
                {
                    return_value.AddHolder(_inr);
                }
            }

            if (this.hasSuperscripts)
            {
                foreach (ElementHolder _inr in this.superscripts)
                {
                    return_value.AddHolder(_inr);
                }
            }

            return return_value;
        }
    }

    internal override string Text
    {
        get
        {
            ArrayList _al = new ArrayList();
            int i;
            StringBuilder sb;

            // With no scripts, the base text is used as it is.
            if (!(this.hasSubscripts | this.hasSuperscripts))
            {
                return base.Text;
            }

            for (i = 0; i < this.GetCount(); i++)
            {
                _al.Add(base.GetElement(i));
            }

            if (this.hasSubscripts)
            {
                for (i = 0; i < this.subscripts.GetCount(); i++)
                {
                    _al.Add(this.subscripts.GetElement(i));
                }
            }

            if (this.hasSuperscripts)
            {
                for (i = 0; i < this.superscripts.GetCount(); i++)
                {
                    _al.Add(this.superscripts.GetElement(i));
                }
            }

            // Main, subscript and superscript elements are put in position order before their text
            // is joined, so script text appears where it sits on the page.
            LineHelper.SortByPosition(_al);

            sb = new StringBuilder();
            for (i = 0; i < _al.Count; i++)
            {
                sb.Append(((Element)_al[i]).Text);
            }
            sb.Append("");

            return sb.ToString();
        }
    }

    internal RectangleF ContentBounds
    {
        get
        {
            // Comes straight from the base, so unlike Bounds it is not widened by script elements.
            return base.FirstBounds;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            // Resolves only while stale. Constructors and Accept reset the value to Undefined.
            if (this.fontStyle == FontStyle.Undefined)
            {
                ResolveStyle();
            }
            return this.fontStyle;
        }
    }

    internal override PointF Location
    {
        get
        {
            if (this.GetCount() != 0)
            {
                // Falls back to the first subscript, then the first superscript, when the main
                // list is empty, and throws when there is nothing at all.
                return base.Location;
            }
            if (this.hasSubscripts)
            {
                return this.subscripts.GetElement(0).Location;
            }
            if (this.hasSuperscripts)
            {
                return this.superscripts.GetElement(0).Location;
            }
            throw new InvalidOperationException("");
        }
        set
        {
            // Example: base at (10,20) and value (15,18) give an offset of (5,-2), which is
            // applied to the main list, both script lists and the cached bounds.
            PointF _offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Offset(_offset);
            if (this.hasSubscripts)
            {
                this.subscripts.Offset(_offset);
            }
            if (this.hasSuperscripts)
            {
                this.superscripts.Offset(_offset);
            }
            // The cached bounds are shifted directly, not rebuilt by Recompute.
            this.bounds.X += _offset.X;
            this.bounds.Y += _offset.Y;
        }
    }

    internal bool HasSubscripts
    {
        get
        {
            return this.hasSubscripts;
        }
    }

    internal bool HasSuperscripts
    {
        get
        {
            return this.hasSuperscripts;
        }
    }

    static StyledRun()
    {
        // Runs once before first use, so ResolveStyle and CollectSegments always see both values
        // set.
        StyleThreshold = 0.7f;
        SegmentComparer = TextSegment.CreateComparer();
    }
}
