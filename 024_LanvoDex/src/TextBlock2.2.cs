/*
 * Gathers text elements into one block that has its main items plus two optional extra
 * collections: leading items, which can widen the box upward, and trailing items, which can widen
 * it downward. Content comes in through the constructors, TryAddChild, AddLeading and AddTrailing,
 * which recompute the cached bounds from the base box grown over the extra items. CollectSegments
 * tags leading items as superscript, trailing items as subscript and main items as regular, then
 * sorts them all into one sequence. BuildLines walks that sequence, joining segments with computed
 * gap strings and emitting content cells as separate entries. The font style is derived lazily
 * from character shares and stored in a field that the constructors and TryAddChild reset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextBlock2 : ElementCollection
{
    /// <summary>
    /// Fraction of the block's characters that must carry a style before ComputeFontStyle adopts
    /// it, e.g. 8 bold characters out of 10 gives 0.8, which passes.
    /// </summary>
    private static readonly float StyleShare = 0.7f;
    /// <summary>
    /// Comparer obtained from TextSegment; CollectSegments uses it to put leading, trailing and
    /// main segments into one order before BuildLines walks them.
    /// </summary>
    private static readonly IComparer SegmentOrder = TextSegment.ᜀ();

    /// <summary>
    /// Set only by AddLeading and AddTrailing; every read of leadingItems or trailingItems is
    /// guarded by these flags, because the collections stay null until the first add.
    /// </summary>
    private bool hasLeading;
    private bool hasTrailing;
    private ElementCollection leadingItems;
    private ElementCollection trailingItems;
    /// <summary>
    /// Cached result of UpdateBounds; GetBounds returns it, and Offset shifts it in place instead
    /// of recomputing it.
    /// </summary>
    private RectangleF bounds;
    private FontStyle fontStyle;

    /// <summary>
    /// Adds the elements one at a time and refreshes the bounds after each add, so a collection
    /// with no elements leaves bounds untouched.
    /// </summary>
    internal TextBlock2(ElementCollection _elements)
    {
        for (int _index = 0; _index < _elements.ᜍ(); _index++)
        {
            ((ElementSink)this).ᜀ(_elements.ᜀ(_index));
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// For each slot, the element from ᜇ() is added first and ᜆ() is called on the slot only
    /// afterwards, followed by a bounds refresh.
    /// </summary>
    internal TextBlock2(ElementList _elements)
    {
        foreach (LayoutSlot _slot in _elements)
        {
            ((ElementSink)this).ᜀ(_slot.ᜇ());
            _slot.ᜆ();
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextBlock2(ArrayList _elementList) : base(_elementList)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal TextBlock2(TextBlock _textBlock) : base((LayoutNode)_textBlock)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// After the base layout, the block's own bounds are passed to auk.ᜀ, and then the trailing and
    /// the leading collections are each laid out and their bounds passed with a different auk
    /// value, trailing first.
    /// </summary>
    internal override void ApplyLayout(sprỌ _layout)
    {
        base.ApplyLayout(_layout);
        auk.ᜀ(_layout, GetBounds(), auk.qie);
        if (hasTrailing)
        {
            ((LayoutNode)trailingItems).ApplyLayout(_layout);
            auk.ᜀ(_layout, trailingItems.GetBounds(), auk.ᜁ);
        }
        if (hasLeading)
        {
            ((LayoutNode)leadingItems).ApplyLayout(_layout);
            auk.ᜀ(_layout, leadingItems.GetBounds(), auk.ᜂ);
        }
    }

    /// <summary>
    /// Order matters here: TextBlock2 is checked before the general ElementCollection case, so a
    /// merged block keeps its leading and trailing items in the matching collections instead of
    /// having them dropped by the plain slot-by-slot copy. Any type not listed returns false and
    /// leaves bounds and style untouched.
    /// </summary>
    internal override bool TryAddChild(LayoutNode _node)
    {
        bool _added = true;
        if (_node is TextBlock || _node is ContentCell)
        {
            base.TryAddChild(_node);
        }
        else
        {
            TextBlock2 _block = _node as TextBlock2;
            if (_block != null)
            {
                for (int _i = 0; _i < _block.ᜍ(); _i++)
                {
                    ((ElementSink)this).ᜀ(_block.ᜀ(_i));
                }
                if (_block.hasTrailing)
                {
                    for (int _i = 0; _i < _block.trailingItems.ᜍ(); _i++)
                    {
                        // AddTrailing refreshes the bounds on each call, so merging several
                        // trailing items recomputes the box once per item.
                        AddTrailing(_block.trailingItems.ᜀ(_i));
                    }
                }
                if (_block.hasLeading)
                {
                    for (int _i = 0; _i < _block.leadingItems.ᜍ(); _i++)
                    {
                        AddLeading(_block.leadingItems.ᜀ(_i));
                    }
                }
            }
            else
            {
                ElementCollection _collection = _node as ElementCollection;
                if (_collection != null)
                {
                    foreach (LayoutSlot _slot in _collection)
                    {
                        ((ElementSink)this).ᜀ(_slot.ᜇ());
                    }
                }
                else
                {
                    GridLayout _grid = _node as GridLayout;
                    if (_grid != null)
                    {
                        foreach (LayoutSlot _slot in _grid)
                        {
                            ((ElementSink)this).ᜀ(_slot.ᜇ());
                        }
                    }
                    else
                    {
                        _added = false;
                    }
                }
            }
        }
        // Any successful add refreshes the bounds and resets the cached style to Undefined.
        if (_added)
        {
            UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return _added;
    }

    /// <summary>
    /// Accepts a TextBlock directly, or a TextBlock2 whose main, trailing and leading items are all
    /// flattened into this block's leading collection, so the nested distinction is lost. The flag
    /// and the collection are set before the type check, so they stay set even when the call throws
    /// for any other node type.
    /// </summary>
    internal void AddLeading(LayoutNode _node)
    {
        hasLeading = true;
        if (leadingItems == null)
        {
            leadingItems = new ElementCollection();
        }
        if (_node is TextBlock)
        {
            ((ElementSink)leadingItems).ᜀ(_node);
        }
        else if (_node is TextBlock2)
        {
            TextBlock2 _block = (TextBlock2)_node;
            for (int _i = 0; _i < _block.ᜍ(); _i++)
            {
                ((ElementSink)leadingItems).ᜀ(_block.ᜀ(_i));
            }
            if (_block.hasTrailing)
            {
                for (int _i = 0; _i < _block.trailingItems.ᜍ(); _i++)
                {
                    ((ElementSink)leadingItems).ᜀ(_block.trailingItems.ᜀ(_i));
                }
            }
            if (_block.hasLeading)
            {
                for (int _i = 0; _i < _block.leadingItems.ᜍ(); _i++)
                {
                    ((ElementSink)leadingItems).ᜀ(_block.leadingItems.ᜀ(_i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 0));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddLeading for the trailing collection: a TextBlock2's main, trailing and leading
    /// items all become trailing items here, and other node types throw.
    /// </summary>
    internal void AddTrailing(LayoutNode _node)
    {
        hasTrailing = true;
        if (trailingItems == null)
        {
            trailingItems = new ElementCollection();
        }
        if (_node is TextBlock)
        {
            ((ElementSink)trailingItems).ᜀ(_node);
        }
        else if (_node is TextBlock2)
        {
            TextBlock2 _block = (TextBlock2)_node;
            for (int _i = 0; _i < _block.ᜍ(); _i++)
            {
                ((ElementSink)trailingItems).ᜀ(_block.ᜀ(_i));
            }
            if (_block.hasTrailing)
            {
                for (int _i = 0; _i < _block.trailingItems.ᜍ(); _i++)
                {
                    ((ElementSink)trailingItems).ᜀ(_block.trailingItems.ᜀ(_i));
                }
            }
            if (_block.hasLeading)
            {
                for (int _i = 0; _i < _block.leadingItems.ᜍ(); _i++)
                {
                    ((ElementSink)trailingItems).ᜀ(_block.leadingItems.ᜀ(_i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 14));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the base box and grows it. Leading items can move the top up and widen left or
    /// right, but they never extend the bottom. Trailing items can extend the bottom and widen left
    /// or right, but they never move the top. Example: a box with Y 10 and Height 20 and a leading
    /// rect with Top 5 becomes Y 5 and Height 25, so the bottom stays at 30.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n8e460346e8391531988bbcb9();
        bounds = gnx.ᜌ();
        if (hasLeading)
        {
            for (int _i = 0; _i < leadingItems.ᜍ(); _i++)
            {
                RectangleF _rect = leadingItems.ᜀ(_i).GetBounds();
                if (bounds.Top > _rect.Top)
                {
                    bounds.Height += bounds.Top - _rect.Top;
                    bounds.Y = _rect.Y;
                }
                if (bounds.Left > _rect.Left)
                {
                    bounds.Width += bounds.Left - _rect.Left;
                    bounds.X = _rect.X;
                }
                if (bounds.Right < _rect.Right)
                {
                    bounds.Width += _rect.Right - bounds.Right;
                }
            }
        }
        if (hasTrailing)
        {
            for (int _i = 0; _i < trailingItems.ᜍ(); _i++)
            {
                RectangleF _rect = trailingItems.ᜀ(_i).GetBounds();
                if (bounds.Bottom < _rect.Bottom)
                {
                    bounds.Height += _rect.Bottom - bounds.Bottom;
                }
                if (bounds.Left > _rect.Left)
                {
                    bounds.Width += bounds.Left - _rect.Left;
                    bounds.X = _rect.X;
                }
                if (bounds.Right < _rect.Right)
                {
                    bounds.Width += _rect.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums text lengths per style flag. A node carrying both bold and italic counts toward both
    /// shares, so more than one flag can pass the threshold and be ORed in. If no share exceeds
    /// StyleShare, the result is Mixed. When the total length is zero, each share becomes 0/0,
    /// which is NaN; no comparison with NaN is true, so that case also ends in Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] _shares = new float[3];
        int _total = 0;
        for (int _i = 0; _i < ᜍ(); _i++)
        {
            LayoutNode _node = base.ᜀ(_i);
            if ((_node.GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                _shares[0] += _node.GetText().Length;
            }
            if ((_node.GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                _shares[1] += _node.GetText().Length;
            }
            if ((_node.GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                _shares[2] += _node.GetText().Length;
            }
            _total += _node.GetText().Length;
        }
        // Turns raw character counts into fractions of all characters, e.g. 7 italic out of 20
        // gives 0.35.
        for (int _i = 0; _i < 3; _i++)
        {
            _shares[_i] /= _total;
        }
        bool _found = false;
        for (int _i = 0; _i < 3; _i++)
        {
            if (_shares[_i] > StyleShare)
            {
                switch (_i)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        _found = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        _found = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        _found = true;
                        break;
                }
            }
        }
        if (!_found)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF GetBounds()
    {
        return bounds;
    }

    /// <summary>
    /// Walks the sorted segments while keeping the previous segment as _current. The text built so
    /// far is flushed into _current and added to the result whenever the next segment's ᜀ(_current)
    /// check fails, or when a content cell arrives. Each cell is emitted as its own entry and
    /// clears all carried state. _state is passed by ref through every gap computation, so its
    /// value flows from one segment to the next.
    /// </summary>
    internal ArrayList BuildLines(bool _flag, RecognitionMode _mode, float _startX, float _spacing)
    {
        ArrayList _lines = new ArrayList();
        if (ᜡ())
        {
            return _lines;
        }
        ArrayList _segments = CollectSegments(_flag);
        StringBuilder _text = new StringBuilder(ᜍ());
        TextSegment _current = null;
        TextSegment _previous = null;
        int _pending = 0;
        float _state = 0f;
        for (int _index = 0; _index < _segments.Count; _index++)
        {
            TextSegment _segment = _segments[_index] as TextSegment;
            if (_segment != null)
            {
                if (_index == 0)
                {
                    // Only the first segment gets a prefix computed from the caller's starting X
                    // position, so the text starts at the right offset.
                    string _lead = _segment.ᜀ(_startX, _spacing, ref _state);
                    if (_lead.Length > 0)
                    {
                        _segment.ᜀ(string.Concat(_lead, _segment.ᜊ()));
                    }
                }
                if (_current != null)
                {
                    _text.Append(_current.ᜊ());
                    // The gap is measured from the right edge of the previous segment. _pending
                    // counts the inserted gap characters so they can be added to _current's ᜅ()
                    // value when the text is flushed.
                    string _gap = _segment.ᜀ(_current.ᜌ() + _current.ᜄ().Width, _spacing, ref _state);
                    _pending += _gap.Length;
                    if (_gap.Length > 0)
                    {
                        _text.Append(_gap);
                    }
                    if (!_segment.ᜀ(_current))
                    {
                        _current.ᜀ(_text.ToString());
                        _current.ᜀ(_current.ᜅ() + _pending);
                        _text.Length = 0;
                        _pending = 0;
                        if (_current.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            _current.ᜀ(_segment.ᜁ());
                        }
                        _lines.Add(_current);
                    }
                }
            }
            else
            {
                ContentCell _cell = _segments[_index] as ContentCell;
                if (_cell != null)
                {
                    if (_current != null)
                    {
                        _text.Append(_current.ᜊ());
                        // Padding spaces are inserted only in the default recognition mode. The
                        // count is the distance to the cell divided by _current.ᜆ(): a ratio of
                        // 0.6 or less adds none, and otherwise the floor is rounded up when the
                        // fraction exceeds 0.6. For example, 3.7 gives 4 spaces, 3.5 gives 3 and
                        // 0.5 gives 0.
                        if (_mode == default(RecognitionMode))
                        {
                            StringBuilder _spaces = new StringBuilder();
                            float _distance = _cell.GetBounds().Right - _current.ᜋ().Right;
                            double _ratio = _distance / _current.ᜆ();
                            if (_ratio > 0.6f)
                            {
                                int _whole = (int)Math.Floor(_ratio);
                                int _count = _ratio - _whole > 0.6f ? _whole + 1 : _whole;
                                for (int _i = 0; _i < _count; _i++)
                                {
                                    _spaces.Append(' ');
                                }
                            }
                            _text.Append(_spaces.ToString());
                        }
                        _current.ᜀ(_text.ToString());
                        _current.ᜀ(_current.ᜅ() + _pending);
                        if (_current.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            _current.ᜀ(_segment.ᜁ());
                        }
                        _lines.Add(_current);
                    }
                    _previous = null;
                    _current = null;
                    _lines.Add(_cell);
                    _text.Length = 0;
                    _pending = 0;
                }
            }
            // After a cell, _segment is null, so _current becomes null and the next text segment
            // starts a fresh run without any gap from before the cell.
            if (_current != null)
            {
                _previous = _current;
            }
            _current = _segment;
        }
        if (_current == null)
        {
            return _lines;
        }
        // Text that was accumulated but never flushed, together with a tail measured from the
        // previous segment, is prepended to the last segment. When the tail equals one fixed
        // string, one more character is counted in _pending.
        if (_text.Length != 0 && _previous != null)
        {
            string _tail = _previous.ᜀ(_current.ᜌ() + _current.ᜄ().Width, _spacing, ref _state);
            if (_tail == PdfNamedAction.b("", 19))
            {
                _pending++;
            }
            _current.ᜀ(_current.ᜅ() + _pending);
            _current.ᜀ(string.Concat(_text.ToString(), _tail, _current.ᜊ()));
        }
        _lines.Add(_current);
        return _lines;
    }

    /// <summary>
    /// Leading items become superscript segments, trailing items become subscript segments and main
    /// TextBlocks become regular segments, while main ContentCells are kept as they are.
    /// Non-TextBlock entries in the leading and trailing collections are skipped. The combined list
    /// is sorted, so the insertion order here has no effect on the result.
    /// </summary>
    private ArrayList CollectSegments(bool _flag)
    {
        ArrayList _segments = new ArrayList();
        if (hasLeading)
        {
            foreach (LayoutSlot _slot in leadingItems)
            {
                TextBlock _block = _slot.ᜇ() as TextBlock;
                if (_block != null)
                {
                    _segments.Add(new TextSegment(_block, _flag, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasTrailing)
        {
            foreach (LayoutSlot _slot in trailingItems)
            {
                TextBlock _block = _slot.ᜇ() as TextBlock;
                if (_block != null)
                {
                    _segments.Add(new TextSegment(_block, _flag, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (LayoutSlot _slot in this)
        {
            TextBlock _block = _slot.ᜇ() as TextBlock;
            if (_block != null)
            {
                _segments.Add(new TextSegment(_block, _flag, SuperscriptStateEnum.Regular));
            }
            else
            {
                ContentCell _cell = _slot.ᜇ() as ContentCell;
                if (_cell != null)
                {
                    _segments.Add(_cell);
                }
            }
        }
        _segments.Sort(SegmentOrder);
        return _segments;
    }

    /// <summary>
    /// Returns only the leading and trailing slots, trailing first, and leaves out the block's main
    /// items.
    /// </summary>
    internal ElementList GetRuns()
    {
        ElementList _runs = new ElementList();
        if (hasTrailing)
        {
            foreach (LayoutSlot _slot in trailingItems)
            {
                _runs.ᜄ(_slot);
            }
        }
        if (hasLeading)
        {
            foreach (LayoutSlot _slot in leadingItems)
            {
                _runs.ᜄ(_slot);
            }
        }
        return _runs;
    }

    /// <summary>
    /// With no extra items, the text comes from the base directly. Otherwise the main, trailing and
    /// leading nodes are gathered, passed to alh.ᜁ, and their texts are concatenated in the list's
    /// order, followed by a fixed suffix.
    /// </summary>
    internal override string GetText()
    {
        if (!(hasTrailing | hasLeading))
        {
            return base.GetText();
        }
        ArrayList _nodes = new ArrayList();
        for (int _i = 0; _i < ᜍ(); _i++)
        {
            _nodes.Add(base.ᜀ(_i));
        }
        if (hasTrailing)
        {
            for (int _i = 0; _i < trailingItems.ᜍ(); _i++)
            {
                _nodes.Add(trailingItems.ᜀ(_i));
            }
        }
        if (hasLeading)
        {
            for (int _i = 0; _i < leadingItems.ᜍ(); _i++)
            {
                _nodes.Add(leadingItems.ᜀ(_i));
            }
        }
        alh.ᜁ(_nodes);
        StringBuilder _builder = new StringBuilder();
        for (int _i = 0; _i < _nodes.Count; _i++)
        {
            _builder.Append(((LayoutNode)_nodes[_i]).GetText());
        }
        _builder.Append(PdfNamedAction.b("", 13));
        return _builder.ToString();
    }

    internal RectangleF GetSelfBounds()
    {
        return base.ᜃ();
    }

    /// <summary>
    /// The style is computed on first use after a reset to the default value and reused afterwards;
    /// AddLeading and AddTrailing do not reset it.
    /// </summary>
    internal override FontStyle GetFontStyle()
    {
        if (fontStyle == default(FontStyle))
        {
            ComputeFontStyle();
        }
        return fontStyle;
    }

    /// <summary>
    /// When ᜍ() is zero, the location falls back to the first trailing item, then to the first
    /// leading item, and it throws if the block has neither.
    /// </summary>
    internal override PointF GetLocation()
    {
        if (ᜍ() != 0)
        {
            return base.GetLocation();
        }
        if (hasTrailing)
        {
            return trailingItems.ᜀ(0).GetLocation();
        }
        if (hasLeading)
        {
            return leadingItems.ᜀ(0).GetLocation();
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// The delta is measured from the base location of the main items, and the same delta moves the
    /// main items, both extra collections and the cached bounds, so everything keeps its relative
    /// position.
    /// </summary>
    internal override void Offset(PointF _point)
    {
        PointF _location = base.GetLocation();
        PointF _delta = new PointF(_point.X - _location.X, _point.Y - _location.Y);
        ᜁ(_delta);
        if (hasTrailing)
        {
            trailingItems.ᜁ(_delta);
        }
        if (hasLeading)
        {
            leadingItems.ᜁ(_delta);
        }
        bounds.X += _delta.X;
        bounds.Y += _delta.Y;
    }

    internal bool HasTrailingItems()
    {
        return hasTrailing;
    }

    internal bool HasLeadingItems()
    {
        return hasLeading;
    }
}
