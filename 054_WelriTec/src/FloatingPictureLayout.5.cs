/*
 * Splits text into word tokens that keep their spaces, places the rectangle of a tab run by its
 * tab alignment, and decides whether the current layout element fails every fit check.
 * ArrangeTabRuns reads the tab state of currentTableCell and the layout context of Owner(). For
 * decimal tabs it hands the left-edge shift to AdjustIndentWidth, and for centre, right or decimal
 * alignment it asks HasTrailingTextRun whether the reported width should be zero.
 * ClassifyCurrentElement combines the fit checks of the partial class in a fixed order.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using LanvoDex.Graphics;
using System.Text.RegularExpressions;

internal partial class FloatingPictureLayout : LayoutBase2
{
    /// <summary>
    /// Splits text into tokens. Each punctuation or symbol character ends the current token and
    /// starts the next one, and spaces stay on the end of the token they follow. For example "a, b"
    /// gives "a", ", " and "b". Leading punctuation adds an empty token first, so ",a" gives "" and
    /// ",a". Returns null for null or empty input.
    /// </summary>
    private string[] SplitWords(string A_0)
    {
        string[] b;
        List<string> a = null;
        StringBuilder c = null;
        int i = 0, k = 0;
        char d = char.MinValue, e = char.MinValue;
        if (String.IsNullOrEmpty(A_0))
        { return null; }
        a = new List<string>();
        c = new StringBuilder();
        i = 0;
        k = A_0.Length;
        while (i < k)
        {
            d = A_0[i];
            if (Char.IsPunctuation(d))
            {
                a.Add(c.ToString());
                c = new StringBuilder();
                c.Append(d);
                i++;
                continue;
            }
            else if (Char.IsSymbol(d))
            {
                a.Add(c.ToString());
                c = new StringBuilder();
                c.Append(d);
                i++;
                continue;
            }
            else if (d == ' ')
            {
                c.Append(d);
                // At the end of the text the look-ahead is char.MinValue. Otherwise the following
                // character comes from the text itself, so the Contains test passes and the token
                // ends as soon as a non-space follows.
                e = i + 1 < k ? A_0[i + 1] : char.MinValue;
                if (e != ' ' && A_0.Contains(e.ToString()))
                {
                    a.Add(c.ToString());
                    c = new StringBuilder();
                }
                i++;
                continue;
            }
            else
            {
                c.Append(d);
                i++;
            }
        }
        if (c.Length > 0)
        {
            a.Add(c.ToString());
        }
        b = a.ToArray();
        return b;
    }

    /// <summary>
    /// Splits on single spaces and puts each run of spaces back onto the word before it, so joining
    /// the results gives the input again. "  ab cd " becomes "  ab " and "cd ". Leading spaces
    /// collect in c and are prefixed to the first word. Input made only of spaces returns an empty
    /// array.
    /// </summary>
    private string[] SplitIntoLines(string A_0)
    {
        string[] a;
        List<string> b = null;
        string c = null;
        int i = 0, j = 0;
        string d = null;
        if (String.IsNullOrEmpty(A_0))
        { return null; }
        a = A_0.Split(' ');
        b = new List<string>();
        c = String.Empty;
        i = 0;
        j = a.Length;
        while (i < j)
        {
            d = a[i];
            if (String.IsNullOrEmpty(d))
            {
                // An empty entry stands for one extra space. It goes onto the last word, or into
                // the leading prefix if no word has been added yet.
                if (b.Count > 0)
                    b[b.Count - 1] = b[b.Count - 1] + ' ';
                else
                    c = c + ' ';
                i++;
                continue;
            }
            else if (b.Count > 0)
            {
                b[b.Count - 1] = b[b.Count - 1] + ' ';
                b.Add(d);
                i++;
                continue;
            }
            else
            {
                b.Add(c + d);
                i++;
            }
        }
        Array.Clear(a, 0, a.Length);
        a = null;
        return b.ToArray();
    }

    /// <summary>
    /// Returns true only for punctuation other than the straight apostrophe and the right single
    /// quotation mark, so both quote forms are not treated as punctuation.
    /// </summary>
    private bool IsApostropheOrPunctuation(char A_0)
    {
        if (!char.IsPunctuation(A_0))
        {
            return false;
        }
        if (A_0 == '\'')
        {
            return false;
        }
        if (A_0 == '’')
        {
            return false;
        }
        return true;
    }

    private void ArrangeTabRuns(ref RectangleF A_0, ref SizeF A_1)
    {
        Document2 c = null;
        FrameLayoutContext d = null;
        float e = 0f;
        bool p = false;
        WelriTec.Fields.TextRange s = null;
        Paragraph g = null;
        WelriTec.Section h = null;
        float a = A_0.X;
        // b is how far the run starts past the tab stop position evd(), measured from the cell
        // offset. The centre case below moves the left edge to the stop plus half of b.
        float b = A_0.X - ((currentTableCell as PageLayoutItem).EnsureState().evd() - (currentTableCell as PageLayoutItem).GetOffset());

        if ((currentTableCell as PageLayoutItem).EnsureState().evc() == AlignmentMode.Center
            && FloatComparer.taldaren(a, (currentTableCell as PageLayoutItem).EnsureState().evd(), 0.5f) != 0
            && b / 2f < (currentTableCell as PageLayoutItem).GetOffset())
        {
            // A centred run is moved only when its start is more than 0.5 away from the stop and
            // half of b stays within the offset. The new left edge never passes A_0.Right, and the
            // width shrinks by the same amount so the right edge stays put.
            a = (currentTableCell as PageLayoutItem).EnsureState().evd() + b / 2f;
            if (A_0.Right < (currentTableCell as PageLayoutItem).EnsureState().evd() + b / 2f)
                a = A_0.Right;
            A_0.Width -= a - A_0.X;
            A_0.X = a;
            owx(A_0);
        }
        else if ((currentTableCell as PageLayoutItem).EnsureState().evc() == AlignmentMode.Right
            && A_0.X < (currentTableCell as PageLayoutItem).EnsureState().evd())
        {
            a = (currentTableCell as PageLayoutItem).EnsureState().evd();
            A_0.Width -= a - A_0.X;
            A_0.X = a;
            owx(A_0);
        }
        else if ((currentTableCell as PageLayoutItem).EnsureState().evc() == AlignmentMode.Decimal)
        {
            // The decimal case may update a through the ref parameter, and that new value feeds
            // the width calculations below.
            AdjustIndentWidth(ref A_0, ref a, b);
        }

        c = Owner();
        d = ((LayoutItem2)c).__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
        e = 0f;
        p = IsInTableCellText();
        if (c is TextFragment)
            s = (c as TextFragment).mku() as WelriTec.Fields.TextRange;
        else
            s = c as WelriTec.Fields.TextRange;
        g = s.hg();

        if (p && c is WelriTec.Fields.TextRange)
        {
            WelriTec.TableCell t = g.Owner as WelriTec.TableCell;
            d.kr((double)(t.hj as CellContext).pdu());
        }

        h = s.aom();
        if (h != null && h.Columns.Count > 1 && owv() is PageLayoutItem
            && (owv() as PageLayoutItem).__n4e07408562bedb8b60ce05c1() > 0)
        {
            int m = (owv() as PageLayoutItem).__n4e07408562bedb8b60ce05c1();
            float f = 0f;
            // Adds up the width and spacing of the first m section columns, so that tab positions
            // in later columns are measured from the page and not from the column.
            for (int i = 0; i < m; i++)
                f += h.Columns[i].Width + h.Columns[i].Space;

            for (int n = 0; n < d.kj.Count; n++)
            {
                if (d.kq().Count != d.kp().Count)
                    continue;
                FrameLayoutContext.EmptyPadding k = d.kp()[n];
                float j;
                if (d.kq()[n].Position != 0f)
                    j = d.kq()[n].Position;
                else
                    j = d.kq()[n].DeletePosition / 20f;
                k.evd(j + (float)d.kr() + f);
            }
        }

        // With a positive first-line indent the indent boundary e is 0. Otherwise it is the left
        // indent.
        if (g.Format.FirstLineIndent > 0f)
            e = 0f;
        else
            e = g.Format.LeftIndent;

        float w = (float)d.kr((double)a, g);

        // The width is cut so that the run ends exactly at the indent boundary. For example, with
        // e=36, kr()=0, a=20 and w=30, w becomes 16.
        if (a < e + d.kr() && w + a > e + d.kr() && g.Format.FirstLineIndent != 0f)
            w = e - (a - (float)d.kr());

        // When the setting flag is off and there are no kj entries, a run that stops short of a
        // nonzero indent is widened to reach it.
        if (!s.Document.Settings.zie().zip() && d.kj.Count == 0 && e != 0f && a + w < e + d.kr())
            w = e - (a - (float)d.kr());

        // Inside table cell text the width is capped at tlv().Width, unless km is a left tab at
        // position 0.
        if (p && w > LayoutHelper.tlv().Width && (d.km.evc() != AlignmentMode.Left || d.km.evd() != 0f))
            w = LayoutHelper.tlv().Width;

        A_1.Width = w;

        // For centre, right and decimal tabs with no following frame-context text run, the caller
        // gets a width of 0. The full w is still recorded below.
        if (d.ku() == AlignmentMode.Center || d.ku() == AlignmentMode.Right || d.ku() == AlignmentMode.Decimal)
        {
            if (!HasTrailingTextRun())
            {
                A_1.Width = 0f;
            }
        }

        (currentTableCell as PageLayoutItem).gmv(w);
        d.kr(w);

        // Once the run reaches or passes the position of km, km is also passed to gmv.
        if (FloatComparer.taldaren((double)(a + w), (double)d.km.evd()) >= 0)
        {
            (currentTableCell as PageLayoutItem).gmv(d.km);
        }
    }

    private bool MatchesBookmarkPattern(string A_0)
    {
        // Tests the text against patterns built by BookmarkStart.b and returns true at the first
        // match.
        Regex a = new Regex(WelriTec.BookmarkStart.b("\x3", 18));
        if (a.IsMatch(A_0))
        {
            return true;
        }
        Regex b = new Regex(WelriTec.BookmarkStart.b("\x3", 18));
        Regex c = new Regex(WelriTec.BookmarkStart.b("\x3", 18));
        if (b.IsMatch(A_0))
        {
            return true;
        }
        else if (c.IsMatch(A_0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the nearest earlier TextRange in the paragraph that has a FrameLayoutContext, or index
    /// 0 if there is none. It then measures with eli from that index up to the owner. If the
    /// measure is below the cell offset, the left edge moves to the stop plus the reduced A_2, and
    /// A_1 is written back to the caller.
    /// </summary>
    private void AdjustIndentWidth(ref RectangleF A_0, ref float A_1, float A_2)
    {
        float a = 0f;
        Paragraph b = ((WelriTec.Fields.TextRange)Owner()).OwnerParagraph;
        int c = b.ChildObjects.IndexOf((WelriTec.Fields.TextRange)Owner());
        int d = 0;
        for (int i = c - 1; i >= 0; i--)
        {
            if (b.ChildObjects[i] is WelriTec.Fields.TextRange)
            {
                DocumentObject e = b.ChildObjects[i];

                if (((LayoutItem2)(e as Document2)).__n6b86b273ff34fce19d6b804e() is FrameLayoutContext)
                {
                    d = i;
                    break;
                }
            }
        }
        a = owl().eli(b, d, c);
        if (a < (currentTableCell as PageLayoutItem).GetOffset())
        {
            A_2 -= a;
            A_1 = (currentTableCell as PageLayoutItem).EnsureState().evd() + A_2;
            A_0.Width -= A_1 - A_0.X;
            A_0.X = A_1;
            owx(A_0);
        }
    }

    /// <summary>
    /// Returns true when the first TextRange after the owner's range in its paragraph has a
    /// FrameLayoutContext. Items that are not TextRange are skipped. The loop stops before the
    /// paragraph's last item, so that item is never checked. Returns false when the owner cannot be
    /// resolved to a TextRange.
    /// </summary>
    private bool HasTrailingTextRun()
    {
        bool a = false;
        Paragraph b = null;
        WelriTec.Fields.TextRange c = null;
        if (this.Owner() is WelriTec.Fields.TextRange)
        {
            b = (this.Owner() as WelriTec.Fields.TextRange).OwnerParagraph;
            c = this.Owner() as WelriTec.Fields.TextRange;
        }
        else if (this.Owner() is TextFragment)
        {
            if ((this.Owner() as TextFragment).mku() is WelriTec.Fields.TextRange)
            {
                b = ((this.Owner() as TextFragment).mku() as WelriTec.Fields.TextRange).OwnerParagraph;
                c = (this.Owner() as TextFragment).mku() as WelriTec.Fields.TextRange;
            }
        }
        if (b == null || c == null)
        {
            return false;
        }
        for (int i = 0; i < b.Items.Count - 1; i++)
        {
            object f = b.Items[i];
            if (a)
            {
                WelriTec.Fields.TextRange g = f as WelriTec.Fields.TextRange;
                if (g == null)
                {
                    continue;
                }
                return (((LayoutItem2)g).__n6b86b273ff34fce19d6b804e() as FrameLayoutContext != null);
            }
            if (f == c)
            {
                a = true;
            }
        }
        return false;
    }

    internal bool ClassifyCurrentElement(SizeF A_0)
    {
        // CanFitSize is evaluated before any early return, but its result is only used after the
        // picture or generic fit check.
        bool b = CanFitSize(A_0);

        // A bookmark-text match returns true before any fit check runs.
        if (HasMatchingBookmarkText())
        {
            return true;
        }

        if (CanFitWidth(A_0.Width)) { return false; }

        /*  Case: Ole content */
        bool p;
        if (this.Owner() is WelriTec.Fields.DocPicture || this.Owner() is WelriTec.Fields.DocOleObject)
        {
            p = CheckFloatingPictureFit(A_0);
        }
        else
        {
            p = LayoutHelper.tlq(A_0);
        }
        if (p) { return false; }
        if (b) { return false; }

        // True is returned only when every fit check fails. The text fit check runs only for
        // TextRange or TextFragment owners.
        bool t = false;
        if (this.Owner() is WelriTec.Fields.TextRange || this.Owner() is TextFragment)
        {
            t = CanFitText(A_0);
        }
        if (t) { return false; }

        /*  Case: Bookmark Content */
        if (this.Owner() is WelriTec.BookmarkStart && (this.Owner() as WelriTec.BookmarkStart).Name.StartsWith(WelriTec.BookmarkStart.b("\x3", 17)))
        {
            return false;
        }
        if (this.Owner() is WelriTec.BookmarkEnd && (this.Owner() as WelriTec.BookmarkEnd).Name.StartsWith(WelriTec.BookmarkStart.b("\x3", 17)))
        {
            return false;
        }
        return true;
    }
}
