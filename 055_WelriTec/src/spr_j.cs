/*
 * Turns an XML tree, one node at a time, into document content. fmr lowercases each element name,
 * looks it up in a table of 21 names that it builds on first use, and picks a case number. Each
 * case calls handlers that recurse into the children or write paragraphs, headings, hyperlinks and
 * breaks. Block cases wrap the children between paired calls (fmm/ᜈ, fmn/ᜇ, fml/ᜉ, ᜅ/ᜆ) that push
 * and pop saved state on stacks, so each opening call needs its closing call. Many paths set the
 * shared field fls to null once their node is done.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using System.Xml;
using WelriTec.Documents;
using System.Text.RegularExpressions;
using WelriTec.Collections;
using WelriTec.Fields;

internal partial class sprឺ : spr᠒, IDisposable
{
    /// <summary>
    /// Names not found in the table fall through to ᜏ(A_0) at the end, as does any node whose case
    /// returns nothing of its own.
    /// </summary>
    private void fmr(System.Xml.XmlNode A_0)
    {
        gt a;
        string d = A_0.Name.ToLower();
        if (d != null)
        {
            // The table is built only when mo.ឬ is null and is reused on every later call. Its
            // values 0 to 20 are the case numbers of the switch below, and a duplicate key would
            // make Add throw.
            if (mo.ឬ == null)
            {
                var bmp = new Dictionary<string, int>(21);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄵", 0), 0);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄶", 0), 1);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄷", 0), 2);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄸", 0), 3);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄹", 0), 4);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄺", 0), 5);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄻", 0), 6);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄼", 0), 7);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄽", 0), 8);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄾", 0), 9);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄶󠄿", 0), 10);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄀", 0), 11);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄁", 0), 12);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄂", 0), 13);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄃", 0), 14);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄄", 0), 15);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄅", 0), 16);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄆", 0), 17);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄇", 0), 18);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄈", 0), 19);
                bmp.Add(WelriTec.BookmarkStart.b("󠄴󠄷󠄉", 0), 20);
                mo.ឬ = bmp;
            }
            int c;
            if (mo.ឬ.TryGetValue(d, out c))
            {
                switch (c)
                {
                    // Cases 0 and 1 only walk the children and add no formatting of their own.
                    case 0:
                    case 1:
                        ᜀ(A_0.ChildNodes);
                        return;
                    case 2:
                        {
                            string pattern = WelriTec.BookmarkStart.b("󠄶󠄸󠄶", 0);
                            string innerXml = A_0.InnerXml;
                            // On a match, the node is cloned without its children and given the
                            // rewritten inner XML from ᜋ(string). Each new child is then
                            // dispatched in turn, and the normal handling of the original node is
                            // skipped.
                            if (System.Text.RegularExpressions.Regex.IsMatch(innerXml, pattern))
                            {
                                XmlNode b = A_0.CloneNode(false);
                                b.InnerXml = ᜋ(innerXml);
                                foreach (XmlNode child in b.ChildNodes)
                                {
                                    fmr(child);
                                }
                                return;
                            }
                            string parentName = A_0.ParentNode != null ? A_0.ParentNode.Name.ToLower() : string.Empty;
                            // The flag is taken before the content is written and handed to
                            // ᜀ(bool) afterwards, so whatever ᜋ(XmlNode) opened is closed after
                            // the node's content.
                            bool flag = ᜋ(A_0);
                            if (parentName == WelriTec.BookmarkStart.b("󠄴󠄷󠄴", 0))
                            {
                                fmq(A_0);
                            }
                            else if (parentName == WelriTec.BookmarkStart.b("󠄴󠄷󠄳", 0))
                            {
                                ᜍ(A_0);
                                ᜀ(A_0.ChildNodes);
                            }
                            else
                            {
                                ᜊ();
                                fmq(A_0);
                            }
                            // This runs before fls is cleared, so the break format from the
                            // current fls is applied to the result of ᜏ().
                            if (fls != null)
                            {
                                ᜀ(ᜏ(), fls.BreakCharacterFormat);
                            }
                            ᜀ(flag);
                            fls = null;
                            return;
                        }
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        {
                            bool dc = ᜋ(A_0);
                            ᜎ(A_0);
                            ᜀ(dc);
                            fls = null;
                            return;
                        }
                    // ᜈ must run after the children so that the state fmm pushed is popped only
                    // once the block ends.
                    case 7:
                        fmm(A_0);
                        ᜀ(A_0.ChildNodes);
                        ᜈ();
                        return;
                    case 8:
                        fmn(A_0);
                        ᜀ(A_0.ChildNodes);
                        ᜇ();
                        return;
                    // Heading cases differ only in size and style. Case 9 passes 24 with Heading1
                    // and case 14 passes 6.5 with Heading6, while case 15 passes false as the
                    // first flag, unlike cases 9 to 14.
                    case 9:
                        a = ᜌ(A_0);
                        ᜀ(a, 24, BuiltinStyle.Heading1, A_0, true, false);
                        return;
                    case 10:
                        a = ᜌ(A_0);
                        ᜀ(a, 18, BuiltinStyle.Heading2, A_0, true, false);
                        return;
                    case 11:
                        a = ᜌ(A_0);
                        ᜀ(a, 15, BuiltinStyle.Heading3, A_0, true, false);
                        return;
                    case 12:
                        a = ᜌ(A_0);
                        ᜀ(a, 12, BuiltinStyle.Heading4, A_0, true, false);
                        return;
                    case 13:
                        a = ᜌ(A_0);
                        ᜀ(a, 9, BuiltinStyle.Heading5, A_0, true, false);
                        return;
                    case 14:
                        a = ᜌ(A_0);
                        ᜀ(a, 6.5f, BuiltinStyle.Heading6, A_0, true, false);
                        return;
                    case 15:
                        a = ᜌ(A_0);
                        ᜀ(a, 12, BuiltinStyle.Heading7, A_0, false, false);
                        return;
                    case 16:
                        // ᜅ saves three fields before ᜆ(A_0), and ᜆ() restores them afterwards.
                        ᜅ();
                        ᜆ(A_0);
                        ᜆ();
                        return;
                    case 17:
                        a = ᜌ(A_0);
                        ᜐ(A_0);
                        ᜀ(true);
                        return;
                    case 18:
                        a = ᜌ(A_0);
                        a.foc = BuiltinStyle.Hyperlink;
                        ᜑ(A_0);
                        ᜀ(true);
                        return;
                    case 19:
                        // The result of ᜌ is discarded here, and the line break goes onto the
                        // result of ᜍ().
                        ᜌ(A_0);
                        ᜍ().AppendBreak(BreakType.LineBreak);
                        return;
                    case 20:
                        // fml raises the nesting counter, and ᜉ lowers it again after the
                        // children.
                        fml(A_0);
                        ᜀ(A_0.ChildNodes);
                        ᜉ();
                        return;
                }
            }
        }
        ᜏ(A_0);
    }

    /// <summary>
    /// Collects the matches of patterns a and b, turns them into sorted gv entries, and rebuilds
    /// the string with a fixed text appended at each entry. The input comes back unchanged when a
    /// has no match or the two match counts differ.
    /// </summary>
    private string ᜋ(string A_0)
    {
        string a = WelriTec.BookmarkStart.b("󠄶󠄶󠄹", 9);
        string b = WelriTec.BookmarkStart.b("󠄶󠄶󠄹", 9);
        MatchCollection c = Regex.Matches(A_0, a);
        MatchCollection d = Regex.Matches(A_0, b);
        if (c.Count <= 0 || c.Count != d.Count)
        {
            return A_0;
        }
        List<gv> p = new List<gv>();
        int by = d.Count;
        for (int s = 0; s < by; s++)
        {
            Match close = d[s];
            // A match of b at index 0 adds no entry. If the first match starts later, an extra
            // entry is added at position 0 with length 0 and the flag set.
            if (s != 0)
            {
                gv item = new gv();
                item.ᜀ(close.Index);
                item.ᜁ(close.Length);
                item.ᜀ(false);
                p.Add(item);
            }
            else if (close.Index != 0)
            {
                gv doc = new gv();
                doc.ᜀ(0);
                doc.ᜁ(0);
                doc.ᜀ(true);
                p.Add(doc);

                gv end1 = new gv();
                end1.ᜀ(close.Index);
                end1.ᜁ(close.Length);
                end1.ᜀ(false);
                p.Add(end1);
            }
        }
        int @as = c.Count;
        for (int i = 0; i < @as; i++)
        {
            Match @on = c[i];
            // The last match of a is added only if text follows it, and it then adds a second,
            // unflagged entry at the string length.
            if (i < @as - 1)
            {
                gv open = new gv();
                open.ᜀ(@on.Index);
                open.ᜁ(@on.Length);
                open.ᜀ(true);
                p.Add(open);
            }
            else if (@on.Index + @on.Length < A_0.Length)
            {
                gv open = new gv();
                open.ᜀ(@on.Index);
                open.ᜁ(@on.Length);
                open.ᜀ(true);
                p.Add(open);

                gv tail = new gv();
                tail.ᜀ(A_0.Length);
                tail.ᜁ(0);
                tail.ᜀ(false);
                p.Add(tail);
            }
        }
        // The order comes from gv's own comparison. Substring throws if a computed length is
        // negative, so entries must come out with non-decreasing positions.
        p.Sort();
        StringBuilder @ent = new StringBuilder();
        // @for is the cursor in A_0 up to which text has already been copied.
        int @for = 0;
        foreach (gv @get in p)
        {
            // A flagged entry at position 0 appends only the fixed text and leaves the cursor
            // where it is.
            if (@get.ᜀ() == 0 && @get.ᜁ())
            {
                @ent.Append(WelriTec.BookmarkStart.b("󠄶󠄶󠄹", 9));
            }
            else if (@get.ᜁ())
            {
                string start = A_0.Substring(@for, @get.ᜀ() + @get.ᜂ() - @for);
                @ent.Append(start);
                @ent.Append(WelriTec.BookmarkStart.b("󠄶󠄶󠄹", 9));
                @for = @get.ᜀ() + @get.ᜂ();
            }
            else
            {
                string end = A_0.Substring(@for, @get.ᜀ() - @for);
                @ent.Append(end);
                @ent.Append(WelriTec.BookmarkStart.b("󠄶󠄶󠄹", 9));
                @for = @get.ᜀ();
            }
        }
        if (@for < A_0.Length)
        {
            string rest = A_0.Substring(@for, A_0.Length - @for);
            @ent.Append(rest);
        }
        return @ent.ToString();
    }

    private void ᜀ(gt A_0, float A_1, BuiltinStyle A_2, XmlNode A_3, bool A_4, bool A_5)
    {
        A_0.ᜃ(A_4);
        A_0.ᜀ(A_5);

        // A size of zero or below leaves the current size in place.
        if (A_1 > 0)
            A_0.ᜁ(A_1);

        A_0.foc = A_2;
        ᜎ(A_3);
        ᜀ(true);
        fls = null;
    }

    private void fml(XmlNode A_0)
    {
        // Nesting is counted so that fme stays true until the outermost ᜉ. With two nested calls
        // fmf reaches 2, the first ᜉ leaves 1 with fme still true, and the second brings it back
        // to 0 and sets fme to false.
        fme = true;
        fmf++;

        fmm(A_0);
    }

    private void ᜉ()
    {
        fmf--;
        if (fmf == 0)
        {
            fme = false;
        }
        ᜈ();
    }

    private void fmm(XmlNode A_0)
    {
        const short DEFAULT_LINE_SPACING = 10;

        // When a block is already open, a copy of the current ᜦ (or null) is pushed onto ᜨ so that
        // ᜈ can restore it.
        if (ᜧ)
        {
            gt b = ᜦ != null ? ᜦ.ᜊ() : null;
            ᜨ.Push(b);

            // Any fls that already holds items is dropped before the nested block starts.
            if (fls != null && fls.Items.Count > 0)
            {
                fls = null;
            }
        }

        ᜧ = true;
        // The alignment attribute is lowercased, and Left is the fallback.
        HorizontalAlignment c = ᜀ(ᜀ(A_0, WelriTec.BookmarkStart.b("󠄶󠄶󠄼", 14)).ToLower(), HorizontalAlignment.Left);

        bool flag = false;
        bool @as = ᜀ(A_0, ref flag);

        if (@as)
        {
            if (ᜦ != null)
            {
                short p = ᜦ.ᜀ();
                short s = ᜦ.fof();

                // The two short values of the previous ᜦ carry over to the top of flo, which
                // becomes the new ᜦ.
                ᜦ = flo.Peek();
                ᜦ.ᜂ(p);
                ᜦ.ᜃ(s);
            }
            else
            {
                ᜦ = flo.Peek();
            }

            if (flag)
            {
                // fob is read back in ᜈ to decide on a page break after the block.
                ᜦ.fob = true;
                ᜡ = false;
            }
            else
            {
                ᜦ.fob = false;
            }
        }

        // The result is pushed on every call so that ᜈ pops flo only when this call used it.
        ᜩ.Push(@as);

        if (ᜦ != null)
        {
            if (!ᜦ.ᜀ(DEFAULT_LINE_SPACING))
            {
                ᜦ.ᜀ(c);
            }
        }
        else if (c != HorizontalAlignment.Left)
        {
            ᜦ = new gt();
            if (!ᜦ.ᜀ(DEFAULT_LINE_SPACING))
            {
                ᜦ.ᜀ(c);
            }
        }
    }

    private void ᜈ()
    {
        if (ᜦ != null)
        {
            if (ᜦ.fob)
            {
                if (fls != null)
                {
                    ᜍ().Format.PageBreakAfter = true;
                    ᜡ = false;
                }
            }
        }

        // ᜧ stays true only while outer blocks remain saved. Pop throws InvalidOperationException
        // if ᜈ runs without a matching fmm.
        ᜦ = ᜨ.Count > 0 ? ᜨ.Pop() : null;
        ᜧ = ᜨ.Count > 0;
        if (ᜩ.Pop())
        {
            flo.Pop();
        }

        fls = null;
    }

    private void fmn(XmlNode A_0)
    {
        bool flag;

        // Same nesting scheme as fmm, here saving ᜬ on ᜮ and recording the flag on ᜯ.
        if (ᜭ)
        {
            ᜮ.Push(ᜬ != null ? ᜬ.ᜊ() : null);
        }

        ᜭ = true;
        flag = ᜋ(A_0);

        if (flag)
        {
            ᜬ = flo.Peek().ᜊ();
            ᜂ();
        }

        ᜯ.Push(flag);
    }

    private void ᜇ()
    {
        ᜬ = ᜮ.Count > 0 ? ᜮ.Pop() : null;
        ᜭ = ᜮ.Count > 0;
        // The flag pushed by fmn is popped and discarded, which keeps ᜯ in step with the nesting.
        ᜯ.Pop();

        fls = null;
    }

    private void ᜆ()
    {
        // This must follow a matching ᜅ, or each Pop throws on an empty stack.
        flt = flr.Pop();
        flp = flq.Pop();
        ᜣ = ᜥ.Pop();

        fls = null;
    }

    private void ᜅ()
    {
        flq.Push(flp);
        flr.Push(flt);
        ᜥ.Push(ᜣ);
    }
}
