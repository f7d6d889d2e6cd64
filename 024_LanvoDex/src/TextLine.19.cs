/*
 * Models one line of laid-out text as a main sequence of items plus optional leading and trailing
 * sequences, and keeps a bounding rectangle that covers all three. Constructors and CanAppend fill
 * the main sequence. AddLeading and AddTrailing fill the side sequences, and each of these paths
 * ends in UpdateBounds. Style() works out the dominant font style on first use and caches it, and
 * anything that changes the content resets the cache to Undefined. BreakIntoFragments uses
 * CollectFragments to sort leading, trailing and main pieces into one list, then merges
 * neighbouring fragments into runs and inserts spaces for horizontal gaps.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextLine : sprḹ
{
    /// <summary>
    /// A style counts as dominant only when its share of the line's total text length is above this
    /// value. For example, 80 bold characters out of 100 gives 0.8, which is enough, while 70 out
    /// of 100 gives 0.7, which is not.
    /// </summary>
    private static readonly float styleRatio = 0.7f;
    private static readonly IComparer fragmentComparer = TextFragment.ᜀ();

    /// <summary>
    /// leading and trailing stay null until AddLeading or AddTrailing first runs, so every reader
    /// checks hasLeading or hasTrailing before touching them.
    /// </summary>
    private sprḹ leading;
    private sprḹ trailing;
    private bool hasLeading;
    private bool hasTrailing;
    private RectangleF bounds;
    /// <summary>
    /// Undefined means the cached style is stale, and Style() recomputes it on the next read.
    /// </summary>
    private FontStyle style;

    internal TextLine(sprḹ container)
    {
        // Bounds are recomputed after each item is added, so they are current whenever the loop
        // exits, including for an empty container.
        for (int j = 0; j < container.ᜌ(); j++)
        {
            ((ContainerBase)this).ᜀ(container.ᜀ(j));
            UpdateBounds();
        }

        style = FontStyle.Undefined;
    }

    internal TextLine(sprᤫ elements)
    {
        foreach (sprᦹ _wordDocPart in elements)
        {
            ((ContainerBase)this).ᜀ(_wordDocPart.ᜇ());
            // ᜇ() is read from the entry before ᜆ() is called on it, so the value taken is the one
            // from before that call.
            _wordDocPart.ᜆ();
            UpdateBounds();
        }

        style = FontStyle.Undefined;
    }

    internal TextLine(ArrayList items)
        : base(items)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    internal TextLine(sprẾ element)
        : base(element)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }


    internal override void Draw(sprᱳ context)
    {
        // The main content is drawn first. Trailing and leading are each drawn and then passed to
        // spr᪷.ᜀ with their own bounds and their own spr᪷ field, which tells them apart from the
        // whole-line call.
        base.Draw(context);
        spr᪷.ᜀ(context, Bounds(), spr᪷.lyi);

        if (this.hasTrailing)
        {
            ((sprῠ)this.trailing).Draw(context);
            spr᪷.ᜀ(context, this.trailing.Bounds(), spr᪷.ᜁ);
        }

        if (this.hasLeading)
        {
            ((sprῠ)this.leading).Draw(context);
            spr᪷.ᜀ(context, this.leading.Bounds(), spr᪷.ᜂ);
        }
    }

    internal override bool CanAppend(sprῠ element)
    {
        bool _result = true;

        // _result stays true on this branch.
        if (element is sprẾ || element is sprἌ)
        {
            base.CanAppend(element);
        }
        else
        {
            TextLine _textArea = element as TextLine;
            if (_textArea != null)
            {
                // When another TextLine is appended, its main items join this line's main
                // sequence. Its trailing items go through AddTrailing and its leading items
                // through AddLeading, so each side keeps its place.
                for (int j = 0; j < _textArea.ᜌ(); j++)
                {
                    ((ContainerBase)this).ᜀ(_textArea.ᜀ(j));
                }

                if (_textArea.hasTrailing)
                    for (int j = 0; j < _textArea.trailing.ᜌ(); j++)
                    {
                        AddTrailing(_textArea.trailing.ᜀ(j));
                    }

                if (_textArea.hasLeading)
                    for (int j = 0; j < _textArea.leading.ᜌ(); j++)
                    {
                        AddLeading(_textArea.leading.ᜀ(j));
                    }
            }
            else
            {
                sprḹ _container = element as sprḹ;
                if (_container != null)
                {
                    foreach (sprᦹ _wordDocPart in _container)
                    {
                        ((ContainerBase)this).ᜀ(_wordDocPart.ᜇ());
                    }
                }
                else
                {
                    sprḂ _group = element as sprḂ;
                    if (_group != null)
                    {
                        foreach (sprᦹ _wordDocPart in _group)
                        {
                            ((ContainerBase)this).ᜀ(_wordDocPart.ᜇ());
                        }
                    }
                    else
                        _result = false;
                }
            }
        }

        if (_result)
        {
            UpdateBounds();
            style = FontStyle.Undefined;
        }
        return _result;

    }

    internal void AddLeading(sprῠ element)
    {
        // The flag and the lazily created container are set before the type check, so they stay
        // set even if the call throws.
        hasLeading = true;

        if (leading == null)
            leading = new sprḹ();

        if (element is sprẾ)
        {
            ((ContainerBase)leading).ᜀ(element);
        }
        else if (element is TextLine)
        {
            // A TextLine is flattened. Its main, trailing and leading items all land in this
            // line's leading sequence.
            TextLine _textArea = (TextLine)element;
            for (int i = 0; i < _textArea.ᜌ(); i++)
                ((ContainerBase)leading).ᜀ(_textArea.ᜀ(i));

            if (_textArea.hasTrailing)
                for (int i = 0; i < _textArea.trailing.ᜌ(); i++)
                    ((ContainerBase)leading).ᜀ(_textArea.trailing.ᜀ(i));

            if (_textArea.hasLeading)
                for (int i = 0; i < _textArea.leading.ᜌ(); i++)
                    ((ContainerBase)leading).ᜀ(_textArea.leading.ᜀ(i));
        }
        else
            throw new InvalidOperationException();

        UpdateBounds();
    }

    internal void AddTrailing(sprῠ element)
    {
        hasTrailing = true;

        if (trailing == null)
            trailing = new sprḹ();

        if (element is sprẾ)
        {
            ((ContainerBase)trailing).ᜀ(element);
        }
        else if (element is TextLine)
        {
            // Same flattening as in AddLeading, but every item of the given line ends up in
            // trailing.
            TextLine _textArea = (TextLine)element;
            for (int i = 0; i < _textArea.ᜌ(); i++)
                ((ContainerBase)trailing).ᜀ(_textArea.ᜀ(i));

            if (_textArea.hasTrailing)
                for (int i = 0; i < _textArea.trailing.ᜌ(); i++)
                    ((ContainerBase)trailing).ᜀ(_textArea.trailing.ᜀ(i));

            if (_textArea.hasLeading)
                for (int i = 0; i < _textArea.leading.ᜌ(); i++)
                    ((ContainerBase)trailing).ᜀ(_textArea.leading.ᜀ(i));
        }
        else
            throw new InvalidOperationException();

        UpdateBounds();
    }

    void UpdateBounds()
    {
        // Starts from the main content's rectangle, then widens it to cover the side sequences.
        base.__n6235e2d6b703075f237d6e78();
        bounds = dtb.ᜌ();

        if (hasLeading)
        {
            for (int i = 0; i < leading.ᜌ(); i++)
            {
                RectangleF _partBounds = leading.ᜀ(i).Bounds();
                // Leading parts may only grow the box upward and sideways. Height must grow before
                // Y moves, because Top is Y: with Top 100, Height 20 and a part at Top 92, Height
                // becomes 28 and Y becomes 92, so Bottom stays 120. Moving Y first would make the
                // difference zero.
                if (bounds.Top > _partBounds.Top)
                {
                    bounds.Height += bounds.Top - _partBounds.Top;
                    bounds.Y = _partBounds.Y;
                }
                if (bounds.Left > _partBounds.Left)
                {
                    bounds.Width += bounds.Left - _partBounds.Left;
                    bounds.X = _partBounds.X;
                }
                if (bounds.Right < _partBounds.Right)
                    bounds.Width += _partBounds.Right - bounds.Right;
            }
        }

        if (hasTrailing)
        {
            for (int i = 0; i < trailing.ᜌ(); i++)
            {
                RectangleF _partBounds = trailing.ᜀ(i).Bounds();
                // Trailing parts may only grow the box downward and sideways, so its top edge
                // stays where the main content and leading parts put it.
                if (bounds.Bottom < _partBounds.Bottom)
                    bounds.Height += _partBounds.Bottom - bounds.Bottom;
                if (bounds.Left > _partBounds.Left)
                {
                    bounds.Width += bounds.Left - _partBounds.Left;
                    bounds.X = _partBounds.X;
                }
                if (bounds.Right < _partBounds.Right)
                    bounds.Width += _partBounds.Right - bounds.Right;
            }
        }
    }

    void ComputeStyle()
    {
        // The three slots are Regular, Bold and Italic. A piece with several style bits counts
        // toward each of them, so the shares can add up to more than 1.
        float[] _totalLength = new float[3];
        int _lengthSum = 0;
        for (int i = 0; i < ᜌ(); i++)
        {
            if ((ᜀ(i).Style() & FontStyle.Regular) == FontStyle.Regular)
                _totalLength[0] += ᜀ(i).Text().Length;
            if ((ᜀ(i).Style() & FontStyle.Bold) == FontStyle.Bold)
                _totalLength[1] += ᜀ(i).Text().Length;
            if ((ᜀ(i).Style() & FontStyle.Italic) == FontStyle.Italic)
                _totalLength[2] += ᜀ(i).Text().Length;
            _lengthSum += ᜀ(i).Text().Length;
        }

        // If the total length is zero, each share is 0/0, which gives NaN in floating point. NaN
        // never compares greater than styleRatio, so the result is Mixed.
        for (int i = 0; i < 3; i++)
            _totalLength[i] /= _lengthSum;

        bool IsFound = false;
        for (int j = 0; j < 3; j++)
        {
            if (!(_totalLength[j] > styleRatio))
                continue;

            switch (j)
            {
                case 0:
                    style |= FontStyle.Regular;
                    IsFound = true;
                    break;
                case 1:
                    style |= FontStyle.Bold;
                    IsFound = true;
                    break;
                case 2:
                    style |= FontStyle.Italic;
                    IsFound = true;
                    break;
            }
        }

        // Mixed is chosen only when no single style passes styleRatio.
        if (!IsFound)
            style = FontStyle.Mixed;
    }

    internal override RectangleF Bounds()
    {
        return bounds;
    }

    internal ArrayList BreakIntoFragments(bool flag, RecognitionMode mode, float startX, float threshold)
    {
        ArrayList _textAreaList = new ArrayList();
        // Returns an empty list as soon as ᜠ() is true.
        if (ᜠ())
            return _textAreaList;

        ArrayList _parsedTextList = CollectFragments(flag);
        StringBuilder _textAreaText = new StringBuilder(ᜌ());
        TextFragment _current = null;
        TextFragment _previous = null;
        int _offset = 0;
        float _realLength = 0f;

        // Each sprἌ entry splits runs. The pending fragment is closed with the buffered text, then
        // the separator itself is added to the output and all run state is reset.
        for (int i = 0; i < _parsedTextList.Count; i++)
        {
            TextFragment _fragment = _parsedTextList[i] as TextFragment;
            if (_fragment == null)
            {
                sprἌ _textAreaPart = _parsedTextList[i] as sprἌ;
                if (_textAreaPart != null)
                {
                    if (_current != null)
                    {
                        _textAreaText.Append(_current.ᜃ());
                        // In the default mode, spaces stand in for the horizontal gap. The gap is
                        // divided by _current.ᜆ(), and the result is floored and then rounded up
                        // if the fractional part is above 0.6. A gap of 25 with ᜆ() of 10 gives
                        // 2.5, which becomes 2 spaces. A gap of 27 gives 3 spaces, and a gap of 5
                        // gives 0.5, which is not above 0.6, so no spaces.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder _spaceText = new StringBuilder();
                            float _gap = _textAreaPart.Bounds().Right - _current.ᜉ().Right;
                            double _blankCount = _gap / _current.ᜆ();
                            if (_blankCount > 0.6f)
                            {
                                int _count = (int)Math.Floor(_blankCount);
                                if (_blankCount - _count > 0.6f)
                                    _count++;
                                for (int j = 0; j < _count; j++)
                                    _spaceText.Append(' ');
                            }
                            _textAreaText.Append(_spaceText.ToString());
                        }

                        _current.ᜀ(_textAreaText.ToString());
                        _current.ᜀ(_current.ᜈ() + _offset);
                        if (_current.ᜊ() != SuperscriptStateEnum.Regular)
                            _current.ᜀ(_fragment.ᜁ());
                        _textAreaList.Add(_current);
                    }

                    _previous = null;
                    _current = null;
                    _textAreaList.Add(_textAreaPart);
                    _textAreaText.Length = 0;
                    _offset = 0;
                }
            }
            else
            {
                // Only a fragment in the first position gets the leading text derived from startX,
                // and it is prepended to that fragment's own text.
                if (i == 0)
                {
                    string _leadingText = _fragment.ᜀ(startX, threshold, ref _realLength);
                    if (_leadingText.Length > 0)
                        _fragment.ᜀ(string.Concat(_leadingText, _fragment.ᜃ()));
                }

                if (_current != null)
                {
                    // The previous fragment's text, plus any filler returned for the gap after it,
                    // builds up in the buffer. _offset counts the filler characters, which are
                    // added to the value from ᜈ() when the run is closed.
                    _textAreaText.Append(_current.ᜃ());
                    string _modifyText = _fragment.ᜀ(_current.ᜌ() + _current.ᜄ().Width, threshold, ref _realLength);
                    _offset += _modifyText.Length;
                    if (_modifyText.Length > 0)
                        _textAreaText.Append(_modifyText);

                    // When the bool overload of ᜀ returns false, the run ends: the earlier
                    // fragment takes the whole buffered text and is emitted. Otherwise the earlier
                    // fragment is dropped and its text carries over, so a run of A, B, C that all
                    // join is emitted only as C.
                    if (!_fragment.ᜀ(_current))
                    {
                        _current.ᜀ(_textAreaText.ToString());
                        _current.ᜀ(_current.ᜈ() + _offset);
                        _textAreaText.Length = 0;
                        _offset = 0;
                        // A non-Regular fragment that closes a run receives the value of ᜁ() from
                        // the fragment that follows it.
                        if (_current.ᜊ() != SuperscriptStateEnum.Regular)
                            _current.ᜀ(_fragment.ᜁ());
                        _textAreaList.Add(_current);
                    }
                }
            }

            if (_current != null)
                _previous = _current;
            _current = _fragment;
        }

        if (_current != null)
        {
            // The last fragment is always emitted. If it continues a run, it gets the buffered
            // text and any compensating text placed before its own text. An empty compensating
            // string adds one to _offset.
            if (_textAreaText.Length != 0 && _previous != null)
            {
                string _compensateText = _previous.ᜀ(_current.ᜌ() + _current.ᜄ().Width, threshold, ref _realLength);
                if (_compensateText == "")
                    _offset++;
                _current.ᜀ(_current.ᜈ() + _offset);
                _current.ᜀ(string.Concat(_textAreaText.ToString(), _compensateText, _current.ᜃ()));
            }

            _textAreaList.Add(_current);
        }

        return _textAreaList;
    }

    ArrayList CollectFragments(bool flag)
    {
        // Leading items become Superscript fragments, trailing items become Subscript fragments,
        // and main items become Regular fragments. Main sprἌ items are kept as they are to act as
        // separators, and any other items are skipped.
        sprẾ _upperTextArea = null, _lowerTextArea = null;
        ArrayList _superscriptList = new ArrayList();
        if (hasLeading)
        {
            foreach (sprᦹ _wordDocPart in leading)
            {
                _upperTextArea = _wordDocPart.ᜇ() as sprẾ;
                if (_upperTextArea != null)
                    _superscriptList.Add(new TextFragment(_upperTextArea, flag, SuperscriptStateEnum.Superscript));
            }
        }

        if (hasTrailing)
        {
            foreach (sprᦹ _wordDocPart in trailing)
            {
                _lowerTextArea = _wordDocPart.ᜇ() as sprẾ;
                if (_lowerTextArea != null)
                    _superscriptList.Add(new TextFragment(_lowerTextArea, flag, SuperscriptStateEnum.Subscript));
            }
        }

        foreach (sprᦹ _wordDocPart in this)
        {
            sprẾ _normalTextArea = _wordDocPart.ᜇ() as sprẾ;
            if (_normalTextArea != null)
            {
                _superscriptList.Add(new TextFragment(_normalTextArea, flag, SuperscriptStateEnum.Regular));
                continue;
            }

            sprἌ _textAreaPart = _wordDocPart.ᜇ() as sprἌ;
            if (_textAreaPart == null)
                continue;

            _superscriptList.Add(_textAreaPart);
        }

        // Sorting merges the three sources into the single order that BreakIntoFragments walks.
        _superscriptList.Sort(fragmentComparer);
        return _superscriptList;
    }

    internal sprᤫ Flatten()
    {
        // Only the trailing entries, followed by the leading entries, are copied into the result.
        // Main items are left out.
        sprᤫ _resultArea = new sprᤫ();

        if (hasTrailing)
        {
            foreach (sprᦹ _wordDocPart in trailing)
            {
                _resultArea.ᜄ(_wordDocPart);
            }
        }

        if (hasLeading)
        {
            foreach (sprᦹ _wordDocPart in leading)
            {
                _resultArea.ᜄ(_wordDocPart);
            }
        }

        return _resultArea;
    }

    internal override string Text()
    {
        ArrayList _valueList;
        StringBuilder _strBuilder;
        int i, _index;
        // With no side sequences, the base text is used. Otherwise the main, trailing and leading
        // items are gathered into one list, passed to sprẼ.ᜁ, and their texts joined in the list's
        // order after that call.
        if (hasTrailing | hasLeading)
        {
            _valueList = new ArrayList();
            for (i = 0; i < this.ᜌ(); i++)
                _valueList.Add(this.ᜀ(i));

            if (hasTrailing)
                for (i = 0; i < this.trailing.ᜌ(); i++)
                    _valueList.Add(this.trailing.ᜀ(i));

            if (hasLeading)
                for (i = 0; i < this.leading.ᜌ(); i++)
                    _valueList.Add(this.leading.ᜀ(i));

            sprẼ.ᜁ(_valueList);
            _strBuilder = new StringBuilder();
            _index = 0;
            while (_index < _valueList.Count)
            {
                _strBuilder.Append(((sprῠ)_valueList[_index]).Text());
                _index++;
            }

            _strBuilder.Append("");
            return _strBuilder.ToString();
        }
        else
            return base.Text();
    }

    internal override FontStyle Style()
    {
        // Computes the style lazily. It stays cached until a constructor or a successful CanAppend
        // resets it.
        if (style == FontStyle.Undefined)
            ComputeStyle();

        return style;
    }

    internal override PointF Location()
    {
        // Main content is used first, then the first trailing item, then the first leading item. A
        // line with none of these throws.
        if (ᜌ() != 0)
            return base.Location();
        else if (hasTrailing)
            return trailing.ᜀ(0).Location();
        else if (hasLeading)
            return leading.ᜀ(0).Location();
        else
            throw new InvalidOperationException();
    }

    internal override void Translate(PointF location)
    {
        // The offset is measured from the main content's location. For example, moving from (10,
        // 50) to (30, 40) gives (20, -10). The same shift is applied to all three sequences, and
        // the cached bounds are shifted rather than recomputed.
        PointF _offset = new PointF(
            location.X - base.Location().X,
            location.Y - base.Location().Y);
        ᜁ(_offset);
        if (hasTrailing)
            trailing.ᜁ(_offset);
        if (hasLeading)
            leading.ᜁ(_offset);

        bounds.X += _offset.X;
        bounds.Y += _offset.Y;
    }

    internal bool HasTrailing()
    {
        return hasTrailing;
    }

    internal bool HasLeading()
    {
        return hasLeading;
    }
}
