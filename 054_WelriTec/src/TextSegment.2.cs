/*
 * Breaks a text run into a first piece that fits a given width and a remainder, and wraps each
 * piece as a TextSegment tied to the same source widget. SplitToWidth measures the text with a
 * TextMeasurer and keeps the first fragment. It rebuilds the rest from RemainingText or from the
 * later fragments. When no fragment fits, it may fall back to SplitAt, which asks the widget's Fit
 * for a character position. SplitAt and the span-based constructor read and shorten the source
 * TextRange's TextToSplit, so that property carries state from one split call to the next.
 */
using System;
using System.Drawing;

internal partial class TextSegment : BlockLayout
{
    private ITextWidget _tstr;
    private string _text;

    public TextSegment(ITextWidget tstr, string Text)
    {
        _tstr = tstr;
        _text = Text;
    }
    /// <summary>
    /// Cuts the source's TextToSplit at strLine. It keeps the part up to the span's end position
    /// when isBeforeLine is true, and otherwise the part from its start position. The constructor
    /// requires tstr to be a TextRange.
    /// </summary>
    public TextSegment(ITextWidget tstr, TextSpan strLine, bool isBeforeLine)
    {
        string strText = string.Empty; ;

        strText = (tstr as WelriTec.Fields.TextRange).TextToSplit;
        _tstr = tstr;
        string _Text;
        if (isBeforeLine)
            _Text = strText.Substring(0, strLine.GetEndPos());
        else
            _Text = strText.Substring(strLine.GetStartPos());

        _text = _Text;
    }


    public string Text
    {
        get
        {

            return this._text;
        }
        set
        {

            this._text = value;
        }
    }

    public ITextWidget Source
    {
        get
        {

            return this._tstr;
        }
    }


    public string GetText()
    {

        return this.Text;
    }

    public object Layout
    {
        get
        {
            return _tstr.GetLayoutInfo();
        }
    }

    /// <summary>
    /// For a Field with non-empty segment text, the field's Text holds this segment's text only
    /// during RenderBackground and is then restored. Other sources, and null or empty text, are
    /// drawn through Draw with this segment's text.
    /// </summary>
    public void Render(FontResolver context, LayoutElement element)
    {
        if (Source is WelriTec.Fields.Field && this.Text != null && this.Text != string.Empty)
        {
            string temptext = (Source as WelriTec.Fields.Field).Text;
            (Source as WelriTec.Fields.Field).Text = this.Text;
            Source.RenderBackground(context, element);
            (Source as WelriTec.Fields.Field).Text = temptext;
        }
        else
            _tstr.Draw(context, element, this.Text);
    }

    /// <summary>
    /// This method does nothing; drawing happens in Render.
    /// </summary>
    public void Draw(FontResolver context, LayoutElement element)
    {
    }

    /// <summary>
    /// Only the width of size is used here.
    /// </summary>
    public BlockLayout[] Wrap(FontResolver context, SizeF size, float left_pos, float right_pos)
    {
        return SplitToWidth(context, size.Width, _tstr, this.Text, left_pos, right_pos);
    }

    public SizeF Measure(FontResolver context)
    {
        return _tstr.MeasureText(context, GetText());
    }

    /// <summary>
    /// split text into lines
    /// </summary>
    public static BlockLayout[] SplitToWidth(FontResolver context, double Page_Width, ITextWidget tstr, string text, float left_pos, float right_pos)
    {
        // The same key is passed to every ClipboardData.GetString lookup below.
        int key = 10;
        StringFormat strFormat = new StringFormat(StringFormat.GenericTypographic);
        // Trailing spaces count toward measured width, drawing is not clipped, and trimming
        // happens at word boundaries.
        strFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        strFormat.FormatFlags |= StringFormatFlags.NoClip;
        strFormat.Trimming = StringTrimming.Word;

        // A null text argument falls back to the widget's whole Text.
        string strText = String.Empty;
        if (text != null)
            strText = text;
        else
            strText = tstr.Text;

        // AllCaps is applied before measuring, so widths are taken from the upper-cased text. Any
        // widget that is not a Field is treated as a TextRange.
        if (tstr is WelriTec.Fields.Field)
        {
            if ((tstr as WelriTec.Fields.Field).CharacterFormat.AllCaps)
                strText = strText.ToUpper();
        }
        else
        {
            if ((tstr as WelriTec.Fields.TextRange).CharacterFormat.AllCaps)
                strText = strText.ToUpper();
        }

        Font font;
        if (tstr is WelriTec.Fields.Field)
            font = context.GetFont((tstr as WelriTec.Fields.Field).CharacterFormat);
        else
            font = context.GetFont(tstr as WelriTec.Fields.TextRange);

        TextMeasurer measurer = new TextMeasurer();
        measurer.LayoutEngine = context;
        // The measurer wraps text only when the run sits in a table cell.
        measurer.WrapText = context.IsInTableCell(tstr as WelriTec.Fields.TextRange);
        measurer.CurrentElement = (IHasIdentity)tstr;
        // The height is float.MaxValue, so only the width limits the layout.
        TextMeasurer.LineLayout lines = measurer.BuildLayout(strText, context.GetGraphics(), font, strFormat, new SizeF((float)Page_Width, float.MaxValue));
        // The font is created for each call and is disposed as soon as measuring is done.
        if (font != null)
        {
            font.Dispose();
            font = null;
        }

        // When no fragment fits and the source text is empty, the method returns null. Otherwise
        // the remainder is stored in TextToSplit and measured. If it is still wider than the page,
        // SplitAt cuts it by character. If not, an empty first segment pushes the whole remainder
        // to the next line.
        if (lines.Fragments.Length <= 0)
        {
            if (tstr.Text == null || tstr.Text == string.Empty)
                return null;
            (tstr as WelriTec.Fields.TextRange).TextToSplit = lines.RemainingText;
            SizeF textSize = context.MeasureText(tstr as WelriTec.Fields.TextRange, (tstr as WelriTec.Fields.TextRange).TextToSplit);
            if (textSize.Width > Page_Width)
            {
                return SplitAt(context, Page_Width, tstr, null, left_pos, right_pos);
            }
            BlockLayout[] tes = new BlockLayout[2];
            tes[0] = new TextSegment(tstr, string.Empty);
            tes[1] = new TextSegment(tstr, lines.RemainingText);
            return tes;
        }

        // The first fragment becomes the first segment. The rest comes from RemainingText when
        // that is set or when there is at most one fragment. Otherwise the later fragments are
        // joined, each preceded by the looked-up string.
        BlockLayout[] resultArray = new BlockLayout[2];
        resultArray[0] = new TextSegment(tstr, lines.Fragments[0].Text);
        string rest = string.Empty;
        if (lines.RemainingText != null || lines.Fragments.Length <= 1)
        {
            rest = lines.RemainingText;
        }
        else
        {
            for (int i = 1; i < lines.Fragments.Length; i++)
            {
                if (lines.Fragments[i].Text == Spire.CompoundFile.Doc.ClipboardData.GetString("", key))
                    rest += Spire.CompoundFile.Doc.ClipboardData.GetString("", key);
                else
                    rest = string.Concat(rest, Spire.CompoundFile.Doc.ClipboardData.GetString("", key), lines.Fragments[i].Text);
            }
        }

        if (rest == Spire.CompoundFile.Doc.ClipboardData.GetString("", key) || rest == Spire.CompoundFile.Doc.ClipboardData.GetString("", key))
            rest = Spire.CompoundFile.Doc.ClipboardData.GetString("", key);

        // A remainder that starts with the looked-up string loses its first character and any
        // whitespace after it.
        if (rest != null)
        {
            if (rest.StartsWith(Spire.CompoundFile.Doc.ClipboardData.GetString("", key)) || rest.StartsWith(Spire.CompoundFile.Doc.ClipboardData.GetString("", key)))
                rest = rest.Remove(0, 1).TrimStart();
        }

        resultArray[1] = new TextSegment(tstr, rest);
        return resultArray;
    }

    /// <summary>
    /// Splits TextToSplit at the position returned by Fit. A null strLine becomes a span from 0 to
    /// Length - 1 of that text.
    /// </summary>
    public static BlockLayout[] SplitAt(FontResolver context, double Page_Width, ITextWidget tstr, TextSpan strLine, float left_pos, float right_pos)
    {
        string strText = String.Empty;

        strText = (tstr as WelriTec.Fields.TextRange).TextToSplit;
        if (strLine == null)
        {
            strLine = new TextSpan(0, strText.Length - 1);
        }

        int pos = tstr.Fit(context, Page_Width, strLine.GetText(strText), strText, left_pos, right_pos, false);
        // A position strictly inside the span splits the text there. TextToSplit then drops that
        // many leading characters, so the next call continues after them.
        if (pos > -1 && pos < strLine.GetLength())
        {
            BlockLayout[] tes = new BlockLayout[2];
            // When TextToSplit differs in length from Text, plain substrings are cut at pos.
            // Otherwise the span's Before and After pieces go through the span-based constructor.
            if (strText.Length != (tstr as WelriTec.Fields.TextRange).Text.Length)
            {
                tes[0] = new TextSegment(tstr, strText.Substring(0, pos));
                tes[1] = new TextSegment(tstr, strText.Substring(pos));
            }
            else
            {
                tes[0] = new TextSegment(tstr, strLine.Before(pos), true);
                tes[1] = new TextSegment(tstr, strLine.After(pos), false);
            }

            (tstr as WelriTec.Fields.TextRange).TextToSplit = (tstr as WelriTec.Fields.TextRange).TextToSplit.Remove(0, pos);
            return tes;
        }

        BlockLayout[] resultArray = new BlockLayout[2];
        int pos1;
        // Out-of-range positions are clamped: a negative position becomes 0, and one equal to the
        // text length steps back by one. For example, a position of 10 on a 10-character text
        // becomes 9.
        if (pos < 0)
            pos1 = 0;
        else if (pos == strText.Length)
            pos1 = pos - 1;
        else
            pos1 = pos;
        pos = pos1;

        // At position 0 with a document present, the first segment uses a new TextRange on the
        // same document and owner. It copies only the font and font size and carries no text.
        if (pos == 0 && tstr is WelriTec.Fields.TextRange && (tstr as WelriTec.Fields.TextRange).Document != null)
        {
            WelriTec.Fields.TextRange tempStr = new WelriTec.Fields.TextRange((tstr as WelriTec.Fields.TextRange).Document);
            tempStr.SetOwner((tstr as WelriTec.Fields.TextRange).Owner);
            tempStr.CharacterFormat.Font = (tstr as WelriTec.Fields.TextRange).CharacterFormat.Font;
            tempStr.CharacterFormat.FontSize = (tstr as WelriTec.Fields.TextRange).CharacterFormat.FontSize;
            resultArray[0] = new TextSegment(tempStr, string.Empty);
        }

        // In every other case, the first segment is the part of the span before pos.
        if (resultArray[0] == null)
        {
            resultArray[0] = new TextSegment(tstr, strLine.Before(pos), true);
        }
        resultArray[1] = new TextSegment(tstr, strLine.After(pos), false);
        return resultArray;
    }
}
