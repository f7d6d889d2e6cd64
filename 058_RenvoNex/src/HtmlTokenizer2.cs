/*
 * Turns characters read from a BufferedReaderBase into HTML tokens: text runs, tags with
 * attributes, comments, conditional sections, and '<!', '<?' and '<%' sections. Each token is
 * written as runs through the RunWriter llc and returned as the id from llb.lqf(). While lla is
 * false, ReadToken scans a simple tag in one straight pass; otherwise, or when that pass meets
 * anything unusual, it hands over to NextToken through ContinueSlow, which keeps the partial name
 * length, hash and state. NextToken refills the char array lko through lkg and drives ParseSlow, a
 * label-driven state machine keyed on lkt that can stop at a buffer boundary, ask for lku
 * characters of lookahead and later resume in the same state. The positions lks, lkq and lkr, the
 * quote trackers lkz and lld and the previous character class lkh are shared by every scanning
 * helper, while ProcessTag runs after each finished tag to update the lkk, lki and lkv mode flags
 * and to change the decoder's encoding from a meta charset.
 */
using System;
using System.Text;
using RenvoNex.Implementation.IO.Html;
using RenvoNex.Implementation.IO.Common;
using RenvoNex.Implementation.IO;

/// <summary>
/// Html parser.
/// </summary>
internal partial class HtmlTokenizer2 : ContentWriter3, IDisposable, ByteSource
{
    /// <summary>
    /// lku starts at 1, the smallest lookahead, and lla starts true so the first ReadToken goes
    /// straight to NextToken. llb is taken from the new RunWriter, so RunBuffer returns that same
    /// object. plainText sets lkv, which makes ParseText treat '&lt;' as ordinary text, and lki,
    /// which makes it leave '&amp;' undecoded.
    /// </summary>
    internal HtmlTokenizer2(BufferedReaderBase input, bool detectEncoding, bool plainText, int runCapacity, int maxRunCapacity)
    {
        lku = 1;
        lla = true;
        lkg = input;
        lkd = detectEncoding;
        input.__n5feceb66ffc86f38d952786c(this);
        llc = new RunWriter(null, runCapacity, maxRunCapacity);
        llb = llc.doz();
        lkv = plainText;
        lki = plainText;
    }

    /// <summary>
    /// Pulls a charset name out of a meta attribute value, or returns null if none is found. With
    /// isContent false the whole value is the name: leading whitespace (CharClass.jhf) is skipped
    /// and the name runs up to ';' or whitespace. With isContent true the value is read as
    /// ';'-separated parameters, and the first one beginning with "charset" in any case is used,
    /// taking the text after its '=' and any whitespace. Example: "text/html; charset=utf-8" skips
    /// "text/html", moves past ';' and the space, matches "charset" and returns "utf-8".
    /// </summary>
    private static string ParseCharset(string value, bool isContent)
    {
        int start = 0;
        while (true)
        {
            if (start >= value.Length)
            {
                return null;
            }
            while (start < value.Length && CharClass.jhf(CharClass.jhl(value[start])))
            {
                start++;
            }
            if (start == value.Length)
            {
                return null;
            }
            if (!isContent)
            {
                break;
            }
            if (value.Length - start >= 7 && string.Equals(value.Substring(start, 7), "charset", StringComparison.OrdinalIgnoreCase))
            {
                start = value.IndexOf('=', start + 7);
                if (start < 0)
                {
                    return null;
                }
                start++;
                while (start < value.Length && CharClass.jhf(CharClass.jhl(value[start])))
                {
                    start++;
                }
                if (start == value.Length)
                {
                    return null;
                }
                break;
            }
            // A parameter that does not start with "charset" is skipped by jumping past its ';';
            // with no further ';' there is no charset and null is returned.
            start = value.IndexOf(';', start);
            if (start < 0)
            {
                return null;
            }
            start++;
        }
        // The name ends at ';', whitespace or the end of the string, so "utf-8 ;x" yields "utf-8".
        int end = start;
        while (end < value.Length && value[end] != ';' && !CharClass.jhf(CharClass.jhl(value[end])))
        {
            end++;
        }
        return value.Substring(start, end - start);
    }

    /// <summary>
    /// Decides, for a CharClass.jic character inside a comment, conditional, bang, '&lt;?' or ASP
    /// section, whether it starts the section's terminator. It returns true when the caller can
    /// proceed: with found set, textLength characters of text come before a suffix of suffixLength
    /// characters that closes the section; without found, the caller just steps over textLength
    /// characters of text. It returns false when a CharClass.jhk character follows a possible
    /// terminator, so the answer is not known yet: the caller consumes textLength characters and
    /// asks for suffixLength + 1 characters of lookahead before trying again.
    /// </summary>
    private bool FindSectionEnd(int position, char ch, out int textLength, out int suffixLength, out bool found)
    {
        textLength = 1;
        suffixLength = 0;
        found = false;
        HtmlParserParseState state = lkt;
        bool inComment = state == HtmlParserParseState.Comment;
        // In a conditional header, '>' closes the condition: the state falls back to Comment for a
        // "<!--[" opening or to Bang for "<![", llc.doz receives whether it is now a comment, and
        // the same '>' is classified again under the new state. Under Bang a '>' outside quotes
        // then ends the section at once; under Comment it counts as one character of text.
        if (state == HtmlParserParseState.Conditional || state == HtmlParserParseState.CommentConditional)
        {
            if (ch == '>')
            {
                lkt = lkt == HtmlParserParseState.CommentConditional ? HtmlParserParseState.Comment : HtmlParserParseState.Bang;
                llc.doz(lkt == HtmlParserParseState.Comment);
                return FindSectionEnd(position, ch, out textLength, out suffixLength, out found);
            }
            // A '-' inside a "<!--[" condition is checked below as a possible "-->" end, which
            // also drops the state back to Comment.
            if (ch == '-' && lkt == HtmlParserParseState.CommentConditional)
            {
                inComment = true;
            }
            else
            {
                if (ch != ']')
                {
                    return true;
                }
                // A ']' may begin "]>" (suffix 2) or "]-->" (suffix 4). Example: for "]-->" count
                // reaches 3 at the second '-', the next character is '>', so textLength is 0 and
                // suffixLength 4.
                char next = lko[position + 1];
                if (next == '>')
                {
                    textLength = 0;
                    suffixLength = 2;
                    found = true;
                    return true;
                }
                int count = 1;
                if (next == '-')
                {
                    count++;
                    next = lko[position + 2];
                    if (next == '-')
                    {
                        count++;
                        next = lko[position + 3];
                        if (next == '>')
                        {
                            textLength = 0;
                            suffixLength = 4;
                            found = true;
                            return true;
                        }
                    }
                }
                // If "]", "]-" or "]--" is followed by a jhk character, those count characters are
                // held back as a pending suffix; any other following character makes them plain
                // text.
                if (CharClass.jhk(CharClass.jhl(next)))
                {
                    textLength = 0;
                    suffixLength = count;
                    return false;
                }
                textLength = count;
                return true;
            }
        }
        else if (state == HtmlParserParseState.Bang || state == HtmlParserParseState.Dtd)
        {
            // Bang and '<?' sections end at the first '>' seen while lkz is '\0', so a '>' inside
            // a quoted string within the section does not end it.
            if (ch == '>' && lkz == '\0')
            {
                textLength = 0;
                suffixLength = 1;
                found = true;
            }
            return true;
        }
        else if (state == HtmlParserParseState.Asp)
        {
            if (ch != '%')
            {
                return true;
            }
            // In ASP only "%>" ends the section; a '%' followed by a jhk character is held back as
            // a one-character pending suffix.
            char next = lko[position + 1];
            if (next == '>')
            {
                textLength = 0;
                suffixLength = 2;
                found = true;
                return true;
            }
            if (CharClass.jhk(CharClass.jhl(next)))
            {
                textLength = 0;
                suffixLength = 1;
                return false;
            }
            return true;
        }
        // Only comment states reach here with a '-' that may end the section; any other jic
        // character is one character of text.
        if (!inComment || ch != '-')
        {
            return true;
        }
        // Counts the run of dashes starting at position; end stops on the first character that is
        // not '-'.
        int end = position;
        char current;
        do
        {
            current = lko[++end];
        }
        while (current == '-');
        // Two or more dashes then '>' end the comment: the last two dashes and the '>' form a
        // three-character suffix and any extra dashes are text. Example: "---->" gives end -
        // position = 4, textLength 2 and suffixLength 3.
        if (current == '>' && end - position >= 2)
        {
            // A "-->" reached while still inside a "<!--[" condition turns the section back into a
            // plain comment before it ends.
            if (lkt == HtmlParserParseState.CommentConditional)
            {
                lkt = HtmlParserParseState.Comment;
                llc.doz(true);
            }
            textLength = end - position - 2;
            suffixLength = 3;
            found = true;
            return true;
        }
        // When the dashes run into a jhk character, up to two trailing dashes are held as the
        // pending suffix and the rest are text. Example: three dashes give textLength 1 and
        // suffixLength 2; a single dash gives 0 and 1.
        if (CharClass.jhk(CharClass.jhl(current)))
        {
            textLength = end - position > 2 ? end - position - 2 : 0;
            suffixLength = end - position - textLength;
            return false;
        }
        // Dashes not followed by '>' are all text.
        textLength = end - position;
        return true;
    }

    /// <summary>
    /// Reads a character reference that starts with the '&amp;' at position, in text or, with
    /// inAttribute set, in an attribute value. Returning false with length 0 means the reference
    /// reached a jhk character while more input may still come (lke clear, or before lkr), so the
    /// caller must wait. Returning true with length 1 and code 0 keeps the '&amp;' as a literal
    /// character. Otherwise code is the decoded value and length covers the '&amp;', the name or
    /// digits, and a trailing ';' when present.
    /// </summary>
    private bool DecodeEntity(int position, bool inAttribute, out int code, out int length)
    {
        char[] buffer = lko;
        int nameStart = position + 1;
        int pos = nameStart;
        int count = 0;
        int value = 0;
        char ch = buffer[pos];
        CharType type = CharClass.jhl(ch);
        if (ch == '#')
        {
            ch = buffer[++pos];
            type = CharClass.jhl(ch);
            // Hex form: each CharClass.jhp digit adds four bits. Example: "&#x41;" has count 2 and
            // value 65, and pos stops on the ';' five characters after the '&', so length becomes
            // 6.
            if (ch == 'x' || ch == 'X')
            {
                ch = buffer[++pos];
                type = CharClass.jhl(ch);
                while (CharClass.jhp(type))
                {
                    count++;
                    value = (value << 4) + CharClass.jhi(ch);
                    ch = buffer[++pos];
                    type = CharClass.jhl(ch);
                }
                // A jhk character after fewer than six digits may be a reference cut off by the
                // buffer, so more input is requested; with six or more digits the outcome is
                // already fixed.
                if (CharClass.jhk(type) && (!lke || pos < lkr) && count < 6)
                {
                    code = 0;
                    length = 0;
                    return false;
                }
                // In text a hex reference needs its ';', while in an attribute it does not. A zero
                // value or six or more digits keeps the '&' literal.
                if ((!inAttribute && ch != ';') || value == 0 || count >= 6)
                {
                    code = 0;
                    length = 1;
                    return true;
                }
            }
            else
            {
                // Decimal form: value = value * 10 + digit for each jho character, so "&#169"
                // yields count 3 and value 169.
                while (CharClass.jho(type))
                {
                    count++;
                    value = value * 10 + CharClass.jhh(ch);
                    pos++;
                    ch = buffer[pos];
                    type = CharClass.jhl(ch);
                }
                // As with hex, a jhk character after fewer than eight digits defers the decision
                // until more input arrives.
                if (CharClass.jhk(type) && (!lke || pos < lkr) && count < 8)
                {
                    code = 0;
                    length = 0;
                    return false;
                }
                // Decimal references are accepted without ';'. Zero, or eight or more digits, stays
                // a literal '&'.
                if (value == 0 || count >= 8)
                {
                    code = 0;
                    length = 1;
                    return true;
                }
            }
            // The value is mapped by NormalizeCharCode before being returned; length counts the
            // '&', the '#', an 'x' if present and the digits, plus one for a ';'.
            NormalizeCharCode(value, out code);
            length = pos - position;
            if (ch == ';')
            {
                length++;
            }
            return true;
        }

        // lkf keeps an array of eight prefix hashes across calls; it is allocated on first use and
        // released by Dispose.
        short[] hashes = lkf;
        if (hashes == null)
        {
            hashes = new short[8];
            lkf = hashes;
        }
        short hash = 0;
        // At most eight name characters (CharClass.jhw) are read. hashes[i] holds the rolling hash
        // of the first i + 1 of them, so any prefix can be looked up later without hashing again.
        while (CharClass.jhw(type) && count < 8)
        {
            hash = HtmlEntityTable.lsy(hash, ch);
            hashes[count++] = hash;
            pos++;
            ch = buffer[pos];
            type = CharClass.jhl(ch);
        }
        // A name cut off by a jhk character before the end of the data defers the decision, as for
        // numeric references.
        if (CharClass.jhk(type) && (!lke || pos < lkr))
        {
            code = 0;
            length = 0;
            return false;
        }
        // An empty or one-character name is never looked up and keeps the '&' literal.
        if (count <= 1)
        {
            code = 0;
            length = 1;
            return true;
        }
        int entityCode;
        // The full name is accepted if it ends in ';', or without ';' when its value is 255 or
        // less. Example: "&copy" without ';' decodes to 169, while a known name whose value is
        // above 255 needs its ';' unless a shorter prefix qualifies below.
        if (LookupEntity(hashes[count - 1], buffer, nameStart, count, out entityCode) && (ch == ';' || entityCode <= 255))
        {
            value = entityCode;
        }
        else if (!inAttribute)
        {
            // In text only, the longest known prefix with a value of 255 or less is used. For
            // example, "&ampx" decodes the "amp" prefix and leaves "x" as text. Attribute values
            // never decode such prefixes.
            for (int i = count - 2; i >= 0; i--)
            {
                if (LookupEntity(hashes[i], buffer, nameStart, i + 1, out entityCode) && entityCode <= 255)
                {
                    value = entityCode;
                    count = i + 1;
                    break;
                }
            }
        }
        // value is still 0 when no name or prefix matched.
        if (value == 0)
        {
            code = 0;
            length = 1;
            return true;
        }
        // length covers the '&' and the count name characters used; a ';' is added only when it
        // directly follows them, so a prefix match such as "&ampx" gets length 4. Example: "&amp;"
        // gives count 3 and length 5.
        code = value;
        length = count + 1;
        if (buffer[nameStart + count] == ';')
        {
            length++;
        }
        return true;
    }

    /// <summary>
    /// Finds a name in HtmlEntityTable by its hash: lss gives the first lsr entry for that hash,
    /// with 0 meaning none, and entries sharing a hash are walked in order until one whose lsz
    /// differs. A candidate matches only if its ltb has exactly length characters equal,
    /// case-sensitively, to those at buffer[offset]; code then receives its lta.
    /// </summary>
    private static bool LookupEntity(short hash, char[] buffer, int offset, int length, out int code)
    {
        code = 0;
        HtmlEntityType entity = HtmlEntityTable.lss[hash];
        if ((ushort)entity == 0)
        {
            return false;
        }
        while (true)
        {
            if (HtmlEntityTable.lsr[(int)entity].ltb.Length == length)
            {
                int i = 0;
                while (i < length && HtmlEntityTable.lsr[(int)entity].ltb[i] == buffer[offset + i])
                {
                    i++;
                }
                if (i == length)
                {
                    code = HtmlEntityTable.lsr[(int)entity].lta;
                    return true;
                }
            }
            entity = (HtmlEntityType)((ushort)entity + 1);
            if (HtmlEntityTable.lsr[(int)entity].lsz != hash)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Runs after a tag token has been written, reading it back from llb to update the mode flags
    /// and, for a meta tag, possibly switch the decoder's encoding. Where the lsw entry for the tag
    /// name has ltl set, lkk becomes the negation of llb.lql(), and lkj keeps the name while lkk
    /// holds; ParseSlow then accepts only a tag of that same name and turns any other '&lt;' into
    /// text. lla is forced true whenever lkk is set, which keeps ReadToken off its straight-line
    /// pass.
    /// </summary>
    private void ProcessTag()
    {
        if (HtmlEntityTable.lsw[(byte)llb.lqu()].ltl)
        {
            this.lkk = !llb.lql();
            this.lkj = this.lkk ? llb.lqu() : HtmlNameIndex.Unknown;
            // For names whose entry also has ltm set, entity decoding in text (lki) is switched
            // off when both llb.lql() and llb.lqk() are false and switched back on otherwise.
            if (HtmlEntityTable.lsw[(byte)llb.lqu()].ltm)
            {
                this.lki = !llb.lql() && !llb.lqk();
            }
            this.lla = this.lla || this.lkk;
        }
        HtmlNameIndex name = llb.lqu();
        // A PlainText tag with llb.lql() false switches lkv and lki on, so from here every '<' and
        // '&' is plain text; only Reset, ResetWith or a SavedState restore clears them again.
        if (name == HtmlNameIndex.PlainText)
        {
            if (llb.lql())
            {
                return;
            }
            this.lkv = true;
            this.lki = true;
            // When llb.lqo() holds, the state is forced to Text.
            if (llb.lqo())
            {
                this.lkt = HtmlParserParseState.Text;
            }
            return;
        }
        // The meta charset logic runs only for a meta tag read through a DecodingTextReader with
        // encoding detection requested, and only while the ByteSource check returns true; that
        // check forwards to lkw and is false without one.
        if (name != HtmlNameIndex.Meta || !(this.lkg is DecodingTextReader) || !this.lkd ||
            !((ByteSource)this).__n5feceb66ffc86f38d952786c())
        {
            return;
        }
        if (llb.lqm())
        {
            this.lkx = false;
            this.lkn = null;
        }
        // lrv() is called on the attribute list here and again at the end, around the attribute
        // scan.
        HtmlPartCatalog.AttributeList fr = llb.lqd();
        fr.lrv();
        // pos is the index of the attribute holding the charset text, -1 while none is found, and
        // isContent tells ParseCharset how to read that text.
        int pos = -1;
        bool isContent = false;
        HtmlPartCatalog.AttributeList fs = llb.lqd().lrw();
        while (fs.lru())
        {
            HtmlAttribute attribute = fs.lrs();
            // An http-equiv attribute sets lkx when its value satisfies lsc("content-type") or
            // lsc("charset"); otherwise the scan stops. Once lkx is set and a content position is
            // known, the scan stops too.
            if (attribute.oab() == HtmlNameIndex.HttpEquiv)
            {
                HtmlPartCatalog.AttributeText ftname = attribute.oag();
                if (!ftname.lsc("content-type"))
                {
                    HtmlPartCatalog.AttributeText ftvalue = attribute.oag();
                    if (!ftvalue.lsc("charset"))
                    {
                        break;
                    }
                }
                this.lkx = true;
                if (pos != -1)
                {
                    break;
                }
            }
            else if (attribute.oab() == HtmlNameIndex.Content)
            {
                // A content attribute records its index; if an http-equiv has already set lkx
                // there is nothing more to find.
                pos = attribute.nzs();
                isContent = true;
                if (this.lkx)
                {
                    break;
                }
            }
            else if (attribute.oab() == HtmlNameIndex.Charset)
            {
                // A charset attribute is read as a bare name and ends the scan, even if a content
                // attribute was seen earlier.
                pos = attribute.nzs();
                isContent = false;
                this.lkx = true;
                break;
            }
        }
        if (pos != -1)
        {
            HtmlPartCatalog.AttributeList fr3 = llb.lqd();
            HtmlAttribute attribute = fr3.lru(pos);
            HtmlPartCatalog.AttributeText ft4 = attribute.oag();
            // The attribute text from ft4.lsc(100) is parsed, and a name that CodePageInfo knows
            // fills lkn.
            string src = ParseCharset(ft4.lsc(100), isContent);
            if (src != null)
            {
                CodePageInfo.TryGetEncoding(src, out this.lkn);
            }
        }
        // An encoding is applied only when lkx confirms the meta declares one. The switch is
        // skipped only when the reader decodes as Encoding.Unicode and the meta names UTF-8.
        if (this.lkx && this.lkn != null)
        {
            DecodingTextReader reader = this.lkg as DecodingTextReader;
            if (reader.CurrentEncoding() != Encoding.Unicode || this.lkn != Encoding.UTF8)
            {
                reader.ChangeEncoding(this.lkn);
            }
        }
        HtmlPartCatalog.AttributeList fr4 = llb.lqd();
        fr4.lrv();
    }

    /// <summary>
    /// Returns the tokenizer to a fresh start on the same reader: no buffer, all positions 0,
    /// lookahead 1, Text state, no open quotes, ReadToken routed to NextToken, and the mode and
    /// end-of-input flags cleared. The writer is reset and then given HtmlTokenId.Restart.
    /// </summary>
    internal void Reset()
    {
        this.lke = false;
        this.lkk = false;
        // lkj is set to _NOTANAME here, whereas SavedState.Save sets PlainText.
        this.lkj = HtmlNameIndex._NOTANAME;
        this.lki = false;
        this.lkv = false;
        this.lkt = HtmlParserParseState.Text;
        this.lko = null;
        this.lks = 0;
        this.lkq = 0;
        this.lkr = 0;
        this.lku = 1;
        this.lla = true;
        this.lkz = '\0';
        this.lld = '\0';
        this.lkh = CharType.Invalid;
        this.lkm = 0;
        this.llc.__n6b86b273ff34fce19d6b804e();
        this.llc.doz(HtmlTokenId.Restart);
    }

    /// <summary>
    /// Reloads the reader with A_0 and restarts; the reader must be a CharBuffer2 or the cast
    /// throws. A_1 is applied after Reset because Reset clears lkv and lki.
    /// </summary>
    internal void ResetWith(string A_0, bool A_1)
    {
        ((CharBuffer2)this.lkg).SetValue(A_0);
        this.Reset();
        this.lkv = A_1;
        this.lki = A_1;
    }

    /// <summary>
    /// Answers through the ByteSource set by lle, and is false when none is set; ProcessTag needs
    /// true before it looks for a meta charset.
    /// </summary>
    bool ByteSource.__n5feceb66ffc86f38d952786c()
    {
        if (this.lkw != null)
        {
            return this.lkw.__n5feceb66ffc86f38d952786c();
        }
        return false;
    }

    /// <summary>
    /// Forwards to lkw and then drops it, so later ByteSource calls do nothing until lle sets
    /// another.
    /// </summary>
    void ByteSource.__n6b86b273ff34fce19d6b804e()
    {
        if (this.lkw != null)
        {
            this.lkw.__n6b86b273ff34fce19d6b804e();
            this.lkw = null;
        }
    }

    /// <summary>
    /// Forwards to lkw when present, then resets the tokenizer in every case.
    /// </summary>
    void ByteSource.__nd4735e3a265e16eee03f5971()
    {
        if (this.lkw != null)
        {
            this.lkw.__nd4735e3a265e16eee03f5971();
        }
        this.Reset();
    }

    /// <summary>
    /// Produces the next token. lla is false only when the previous token stopped at a '&lt;' with
    /// lkt set to TagStart, so lkq points at that '&lt;' and a simple tag can be scanned here in
    /// one pass. Anything this pass cannot finish goes to NextToken, either before any run is
    /// written or through ContinueSlow with the state reached so far.
    /// </summary>
    internal override HtmlTokenId ReadToken()
    {
        if (this.lla)
        {
            return NextToken();
        }
        // When llc.dbm() holds, the count from lks to lkq is passed to lkg, lks catches up and the
        // writer is cleared before the new tag is written.
        if (llc.dbm())
        {
            lkg.__n5feceb66ffc86f38d952786c(lkq - lks);
            lks = lkq;
            llc.__n6b86b273ff34fce19d6b804e();
        }
        // If llc.dbi(4) fails, or the '<' is not followed by an optional '/' and a tag-name start
        // (CharClass.jhd), the whole tag is left to NextToken from the unchanged lkq.
        if (!llc.dbi(4))
        {
            lla = true;
            return NextToken();
        }
        char[] buffer = lko;
        int pos = lkq;
        int start = pos;
        bool isEndTag = false;
        char ch = buffer[++pos];
        if (ch == '/')
        {
            isEndTag = true;
            ch = buffer[++pos];
        }
        if (!CharClass.jhd(CharClass.jhl(ch)))
        {
            lla = true;
            return NextToken();
        }
        // Opens the tag record at the '<', calls llc.dpg() for an end tag, and writes "<" or "</"
        // as the TagPrefix run.
        llc.doz(HtmlNameIndex._TAG, start);
        if (isEndTag)
        {
            llc.dpg();
        }
        llc.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, pos);
        llc.dpk();
        llc.dpj();
        int nameLength;
        int nameHash = 0;
        start = pos;
        CharType type;
        // Hashes the tag name while its characters are in CharClass.jib; nameLength and nameHash
        // are exactly what ContinueSlow passes on if ScanTagName must finish the name.
        do
        {
            nameHash = HtmlEntityTable.lsy(nameHash, ch);
            ch = buffer[++pos];
            type = CharClass.jhl(ch);
        }
        while (CharClass.jib(type));
        nameLength = pos - start;
        llc.doz(RunTextType.Last, HtmlSelectorType.TagName, start, pos);
        lkt = HtmlParserParseState.TagName;
        // A name ending on anything outside CharClass.jhv cannot be completed here; otherwise the
        // name is closed with its length and final hash.
        if (!CharClass.jhv(type))
        {
            return ContinueSlow(buffer, pos, nameLength, nameHash);
        }
        llc.dpc(nameLength, HtmlEntityTable.lsy(nameHash));
        if (CharClass.jhf(type))
        {
            start = pos;
            do
            {
                ch = buffer[++pos];
                type = CharClass.jhl(ch);
            }
            while (CharClass.jhf(type));
            llc.doz(RunTextType.Space, HtmlSelectorType.TagWhitespace, start, pos);
        }
        while (true)
        {
            // '>' or "/>" ends the tag; for "/>" llc.dph() is called and the suffix run covers
            // both characters.
            if (ch == '>' || (ch == '/' && buffer[pos + 1] == '>'))
            {
                start = pos;
                if (ch == '/')
                {
                    pos++;
                    llc.dph();
                }
                pos++;
                llc.doz(RunTextType.Last, HtmlSelectorType.TagSuffix, start, pos);
                llc.dpc(true);
                // If another '<' follows at once, the state stays TagStart and lla stays false, so
                // the next ReadToken takes this pass again; otherwise text follows and NextToken
                // handles it.
                if (buffer[pos] == '<')
                {
                    lkt = HtmlParserParseState.TagStart;
                }
                else
                {
                    lkt = HtmlParserParseState.Text;
                    lla = true;
                }
                // lkq moves past the '>' before ProcessTag runs, so the next call resumes after
                // the tag even if ProcessTag changes modes or the encoding.
                lkq = pos;
                ProcessTag();
                return llb.lqf();
            }
            // lkt is updated before each point that may leave through ContinueSlow, so NextToken
            // resumes in the matching step.
            lkt = HtmlParserParseState.TagWsp;
            // An attribute may start only on a CharClass.jhy character and only when llc.dpa() and
            // llc.dbi(9) both hold.
            if (!CharClass.jhy(type) || !llc.dpa() || !llc.dbi(9))
            {
                return ContinueSlow(buffer, pos, nameLength, nameHash);
            }
            llc.dpi();
            nameHash = 0;
            start = pos;
            do
            {
                nameHash = HtmlEntityTable.lsy(nameHash, ch);
                ch = buffer[++pos];
                type = CharClass.jhl(ch);
            }
            while (CharClass.jhy(type));
            llc.doz(RunTextType.Last, HtmlSelectorType.AttrName, start, pos);
            nameLength = pos - start;
            lkt = HtmlParserParseState.AttrName;
            if (!CharClass.jht(type))
            {
                return ContinueSlow(buffer, pos, nameLength, nameHash);
            }
            llc.doz(nameLength, HtmlEntityTable.lsy(nameHash));
            if (CharClass.jhf(type))
            {
                start = pos;
                do
                {
                    ch = buffer[++pos];
                    type = CharClass.jhl(ch);
                }
                while (CharClass.jhf(type));
                llc.doz(RunTextType.Space, HtmlSelectorType.TagWhitespace, start, pos);
                lkt = HtmlParserParseState.AttrWsp;
                if (CharClass.jhk(type))
                {
                    return ContinueSlow(buffer, pos, nameLength, nameHash);
                }
            }
            // Without '=' the attribute has no value: llc.dpb() closes it and the loop looks for
            // '>', "/>" or the next attribute.
            if (ch != '=')
            {
                llc.dpb();
                continue;
            }
            llc.doz(RunTextType.Last, HtmlSelectorType.AttrEqual, pos, pos + 1);
            ch = buffer[++pos];
            type = CharClass.jhl(ch);
            if (CharClass.jhf(type))
            {
                start = pos;
                do
                {
                    ch = buffer[++pos];
                    type = CharClass.jhl(ch);
                }
                while (CharClass.jhf(type));
                llc.doz(RunTextType.Space, HtmlSelectorType.TagWhitespace, start, pos);
                lkt = HtmlParserParseState.AttrValueWsp;
                if (CharClass.jhk(type))
                {
                    return ContinueSlow(buffer, pos, nameLength, nameHash);
                }
            }
            // Quoted value: lld holds the opening quote, and the CharClass.jhz characters after it
            // are written as one AttrValue run.
            if (CharClass.jid(type))
            {
                lld = ch;
                llc.doz(RunTextType.Last, HtmlSelectorType.AttrOpenQuote, pos, pos + 1);
                llc.dpl();
                llc.doz(lld);
                ch = buffer[++pos];
                if (CharClass.jhz(CharClass.jhl(ch)))
                {
                    start = pos;
                    do
                    {
                        ch = buffer[++pos];
                    }
                    while (CharClass.jhz(CharClass.jhl(ch)));
                    llc.doz(RunTextType.Unknown, HtmlSelectorType.AttrValue, start, pos);
                }
                // If the value does not end at the matching quote, for example at '&' or at a jhk
                // character, lkz takes the quote to mark it open and the slow path resumes inside
                // the value in the AttrValue state.
                if (ch != lld)
                {
                    lkz = lld;
                    lkt = HtmlParserParseState.AttrValue;
                    return ContinueSlow(buffer, pos, nameLength, nameHash);
                }
                // Closed on the same quote: lld is cleared, the value and closing quote are
                // written, and llc.dpb() closes the attribute.
                lld = '\0';
                llc.dpe();
                llc.doz(RunTextType.Last, HtmlSelectorType.AttrCloseQuote, pos, pos + 1);
                ch = buffer[++pos];
                type = CharClass.jhl(ch);
                llc.dpb();
            }
            else if (CharClass.jia(type))
            {
                // Unquoted value: a run of CharClass.jia characters, which must be followed by a
                // CharClass.jhu character to be finished here.
                llc.dpl();
                start = pos;
                do
                {
                    ch = buffer[++pos];
                    type = CharClass.jhl(ch);
                }
                while (CharClass.jia(type));
                llc.doz(RunTextType.Last, HtmlSelectorType.AttrValue, start, pos);
                lkt = HtmlParserParseState.AttrValue;
                if (!CharClass.jhu(type))
                {
                    return ContinueSlow(buffer, pos, nameLength, nameHash);
                }
                llc.dpe();
                llc.dpb();
            }
            else
            {
                // Anything else after '=', such as '>' or a jhk character, is left to the slow
                // path at the value-whitespace step.
                lkt = HtmlParserParseState.AttrValueWsp;
                return ContinueSlow(buffer, pos, nameLength, nameHash);
            }
            // Whitespace after a value is written as a TagWhitespace run before the loop checks
            // for the tag end or another attribute.
            if (CharClass.jhf(type))
            {
                start = pos;
                do
                {
                    ch = buffer[++pos];
                    type = CharClass.jhl(ch);
                }
                while (CharClass.jhf(type));
                llc.doz(RunTextType.Space, HtmlSelectorType.TagWhitespace, start, pos);
            }
        }
    }

    /// <summary>
    /// Hands a partly scanned tag to NextToken. lkq marks where scanning stopped and lkh the class
    /// of the character before it, which the quote rules test through CharClass.jhx. lkm and lkl
    /// hold the length and hash of the name in progress, which ScanTagName and ScanAttributeName
    /// extend. lkt must already hold the state to resume in.
    /// </summary>
    private HtmlTokenId ContinueSlow(char[] buffer, int position, int nameLength, int nameHash)
    {
        lkq = position;
        lkh = CharClass.jhl(buffer[position - 1]);
        lkm = nameLength;
        lkl = nameHash;
        lla = true;
        return NextToken();
    }

    /// <summary>
    /// Scans an attribute value from position, writing plain spans as AttrValue runs and decoded
    /// references as AttrValueEntity runs that carry their code. It stops on the closing quote lld,
    /// on '&gt;' or whitespace where they end the value, or on any character no branch handles,
    /// leaving position there. It returns false only when llc.dbi(2) fails after a reference; the
    /// caller then ends the tag where it got to.
    /// </summary>
    private bool ParseAttributeValue(char ch, CharType type, ref int position)
    {
        int start = position;
        char[] buffer = lko;
        RunWriter writer = llc;
        while (true)
        {
            ch = SkipAttributeValueChars(ch, ref type, ref position);
            // A quote equal to lkz closes it; with no quote open, a new one opens lkz only when
            // the previous class satisfies CharClass.jhx. Reaching lld itself ends the value.
            if (CharClass.jid(type))
            {
                if (ch == lkz)
                {
                    lkz = '\0';
                }
                else if (lkz == '\0' && CharClass.jhx(lkh))
                {
                    lkz = ch;
                }
                lkh = type;
                if (ch == lld)
                {
                    break;
                }
                ch = buffer[++position];
                type = CharClass.jhl(ch);
            }
            else if (ch == '&')
            {
                lkh = type;
                int code;
                int length;
                // An undecided reference sets lku to 10, which the caller reads as the lookahead
                // needed before retrying from this '&'.
                if (!DecodeEntity(position, true, out code, out length))
                {
                    lku = 10;
                    break;
                }
                // A literal '&' stays inside the current plain span.
                if (length == 1)
                {
                    ch = buffer[++position];
                    type = CharClass.jhl(ch);
                }
                else
                {
                    // The plain text before the reference is flushed first so the runs stay in
                    // order.
                    if (position != start)
                    {
                        writer.doz(RunTextType.Unknown, HtmlSelectorType.AttrValue, start, position);
                    }
                    writer.doz(RunTextType.Unknown, HtmlSelectorType.AttrValueEntity, position, position + length, code);
                    position += length;
                    if (!writer.dbi(2))
                    {
                        return false;
                    }
                    start = position;
                    ch = buffer[position];
                    type = CharClass.jhl(ch);
                }
            }
            else if (ch == '>')
            {
                // '>' ends an unquoted value. In a quoted value it ends the value only while lkz
                // is '\0', and lld is then cleared so the caller lets the '>' end the tag;
                // otherwise the '>' is part of the value.
                lkh = type;
                if (lld == '\0')
                {
                    break;
                }
                if (lkz == '\0')
                {
                    lld = '\0';
                    break;
                }
                ch = buffer[++position];
                type = CharClass.jhl(ch);
            }
            else if (CharClass.jhf(type))
            {
                // Whitespace ends an unquoted value and is kept inside a quoted one.
                lkh = type;
                if (lld == '\0')
                {
                    break;
                }
                ch = buffer[++position];
                type = CharClass.jhl(ch);
            }
            else
            {
                break;
            }
        }
        // Remaining plain characters are flushed as a final AttrValue run.
        if (position != start)
        {
            writer.doz(RunTextType.Unknown, HtmlSelectorType.AttrValue, start, position);
        }
        return true;
    }

    /// <summary>
    /// Runs ParseSlow while the buffer holds at least lookahead characters past lkq, and otherwise
    /// refills lko from lkg and retries. It returns HtmlTokenId.None when the reader supplies
    /// nothing, an EncodingChange token when the reader has just detected an encoding, or the token
    /// that ParseSlow completes.
    /// </summary>
    internal HtmlTokenId NextToken()
    {
        RunWriter writer = llc;
        // Before a new token, the span used by the previous one is passed to lkg: up to llc.dpf()
        // when llc.dpm() holds, otherwise up to lkq, after which the writer is cleared.
        if (writer.dbm())
        {
            if (writer.dpm())
            {
                int pos = writer.dpf();
                lkg.__n5feceb66ffc86f38d952786c(pos - lks);
                lks = pos;
            }
            else
            {
                lkg.__n5feceb66ffc86f38d952786c(lkq - lks);
                lks = lkq;
                writer.__n6b86b273ff34fce19d6b804e();
            }
        }
        char[] buffer = lko;
        int current = lkq;
        int end = lkr;
        int lookahead = lku;
        while (true)
        {
            bool done = false;
            char ch;
            char next;
            CharType nextType;
            // With enough characters ahead, ParseSlow is called with done false, so at a buffer
            // boundary it can return HtmlTokenId.None and let this loop read more.
            if (current + lookahead <= end)
            {
                HtmlTokenId token = ParseSlow(ref done, writer, buffer, ref current, ref end, ref lookahead, out ch, out next, out nextType);
                if (done)
                {
                    return token;
                }
                continue;
            }
            if (!lke)
            {
                // lkq is saved before the refill because lkg takes lko, lks, lkq and lkr by
                // reference and may rewrite them; the writer is then pointed at the current array
                // through llc.dbf.
                lkq = current;
                if (!lkg.__n5feceb66ffc86f38d952786c(ref lko, ref lks, ref lkq, ref lkr))
                {
                    return HtmlTokenId.None;
                }
                writer.dbf(lko, lks);
                DecodingTextReader reader = lkg as DecodingTextReader;
                // A newly detected encoding is returned as its own token carrying the code page,
                // before any new text is parsed; the flag is cleared so it is reported once.
                if (reader != null && reader.IsEncodingDetected())
                {
                    reader.SetEncodingDetected(false);
                    return writer.doz(HtmlTokenId.EncodingChange, reader.CurrentEncoding().CodePage);
                }
                buffer = lko;
                current = lkq;
                end = lkr;
                // Once the reader is closed, lke stays set and the refill branch is no longer
                // entered.
                if (lkg.IsClosed())
                {
                    lke = true;
                }
                if (!lke && end - lks < lkg.Position())
                {
                    continue;
                }
            }
            // After a refill that needs no further read, or once lke is set, ParseSlow is called
            // with done true, which lets it finish a token with what is buffered; if it still
            // produces none the loop repeats.
            done = true;
            ParseSlow(ref done, writer, buffer, ref current, ref end, ref lookahead, out ch, out next, out nextType);
            if (done)
            {
                return llb.lqf();
            }
        }
    }

    /// <summary>
    /// Resumes tokenizing at position in state lkt and runs until it completes a token or needs
    /// more input. On entry done says whether it may finish a token at the end of the buffered
    /// data; on return done is true only when the returned id is a real token, and false with
    /// HtmlTokenId.None tells NextToken to read more. Each labelled case sets the next label and
    /// breaks back into the switch, and each step that changes state stores lkt so a later call
    /// resumes at the same step.
    /// </summary>
    private HtmlTokenId ParseSlow(ref bool done, RunWriter writer, char[] buffer, ref int position, ref int end, ref int lookahead, out char ch, out char next, out CharType nextType)
    {
        next = '\0';
        nextType = CharType.Invalid;
        ch = buffer[position];
        CharType type = CharClass.jhl(ch);
        // A jhk character at position, or a pending lookahead above 1, goes through CompactBuffer
        // first. If the lookahead still cannot be met, the call returns None unless done is set;
        // with done set, position at the end, nothing pending in the writer (llc.dbk()) and input
        // ended, it returns EndOfFile.
        if (CharClass.jhk(type) || lookahead > 1)
        {
            if (!CompactBuffer(ref ch, ref type, ref position))
            {
                end = lkr;
                if (!done)
                {
                    done = false;
                    return HtmlTokenId.None;
                }
                if (position == end && !writer.dbk() && lke)
                {
                    lkq = position;
                    done = true;
                    return writer.doz(HtmlTokenId.EndOfFile);
                }
            }
            // When llb.hsw() holds, the count up to position is passed to lkg and lks catches up,
            // with the writer rebound when llc.dpm() holds.
            if (llb.hsw())
            {
                lkg.__n5feceb66ffc86f38d952786c(position - lks);
                lks = position;
                if (writer.dpm())
                {
                    writer.dbf(lko, lks);
                }
            }
            end = lkr;
            // The lookahead request is met at this point, so both the local copy and lku go back
            // to 1.
            lku = lookahead = 1;
        }
        int start = position;
        ParseSlow2Labels label = ParseSlow2Labels.Begin;
        int count = 0;
        while (true)
        {
            switch (label)
            {
                // Reached after a section body stopped. Without done, or while the lookahead is
                // still available, it asks for more input. With done, leftover characters are
                // written as TagText once input has ended, llc.dpc receives lke, and lkt keeps the
                // section state for the next call.
                case ParseSlow2Labels.End:
                {
                    if (!done || position + lookahead <= end)
                    {
                        done = false;
                        return HtmlTokenId.None;
                    }
                    if (lke && position < end)
                    {
                        writer.doz(RunTextType.Unknown, HtmlSelectorType.TagText, position, end);
                        position = end;
                    }
                    writer.dpc(lke);
                    lkq = position;
                    done = true;
                    return llb.lqf();
                }

                case ParseSlow2Labels.Begin:
                {
                    label = ParseSlow2Labels.Label_027E;
                    switch (lkt)
                    {
                        // In Text the whole token is text; if llb.hsw() holds and done is false,
                        // the writer is cleared, lla set and None returned so NextToken can read
                        // more first.
                        case HtmlParserParseState.Text:
                            writer.dbj(start);
                            ParseText(ch, type, ref position);
                            lookahead = lku;
                            if (llb.hsw() && !done)
                            {
                                writer.__n6b86b273ff34fce19d6b804e();
                                lla = true;
                                done = false;
                                return HtmlTokenId.None;
                            }
                            writer.dbh();
                            lkq = position;
                            done = true;
                            return llb.lqf();

                        case HtmlParserParseState.TagStart:
                        {
                            next = buffer[position + 1];
                            nextType = CharClass.jhl(next);
                            bool isEndTag = false;
                            // '<' opens a tag when followed by '/' or, only while lkk is clear, by
                            // a tag-name start, so while lkk is set only "</" can begin a tag.
                            if (next == '/' || (CharClass.jhd(nextType) && !lkk))
                            {
                                if (next == '/')
                                {
                                    position++;
                                    isEndTag = true;
                                    next = buffer[position + 1];
                                    nextType = CharClass.jhl(next);
                                }
                                position++;
                                lkh = type;
                                ch = next;
                                type = nextType;
                                writer.doz(HtmlNameIndex._TAG, start);
                                if (isEndTag)
                                {
                                    writer.dpg();
                                }
                                writer.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, position);
                                lkm = 0;
                                lkl = 0;
                                writer.dpk();
                                writer.dpj();
                                start = position;
                                lkt = HtmlParserParseState.TagName;
                                label = ParseSlow2Labels.Label_049A;
                            }
                            else if (next == '!')
                            {
                                // "<!" is sorted out at Label_0BCB.
                                lkt = HtmlParserParseState.CommentStart;
                                label = ParseSlow2Labels.Label_0BCB;
                            }
                            else if (next == '?' && !lkk)
                            {
                                // "<?" opens a section that runs to the next '>' outside quotes,
                                // again only while lkk is clear.
                                position += 2;
                                writer.doz(HtmlNameIndex._DTD, start);
                                writer.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, position);
                                writer.dpk();
                                lkh = nextType;
                                ch = buffer[position];
                                type = CharClass.jhl(ch);
                                start = position;
                                lkt = HtmlParserParseState.Dtd;
                                label = ParseSlow2Labels.Label_0EBD;
                            }
                            else if (next == '%')
                            {
                                // "<%" opens an ASP section that ends at "%>".
                                position += 2;
                                writer.doz(HtmlNameIndex._ASP, start);
                                writer.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, position);
                                writer.dpk();
                                ch = buffer[position];
                                type = CharClass.jhl(ch);
                                start = position;
                                lkt = HtmlParserParseState.Asp;
                                label = ParseSlow2Labels.Label_0EBD;
                            }
                            else if (CharClass.jhk(nextType) && (!lke || position + 1 < end))
                            {
                                // If the character after '<' is a jhk character and more input may
                                // follow, two characters of lookahead are requested before
                                // deciding.
                                lku = lookahead = 2;
                                done = false;
                                return HtmlTokenId.None;
                            }
                            else
                            {
                                // Otherwise the '<' is written as one text character and text
                                // parsing continues from the next character.
                                writer.dbj(start);
                                position++;
                                ch = next;
                                type = nextType;
                                writer.dbf(RunTextType.Last, start, position);
                                lkt = HtmlParserParseState.Text;
                                label = ParseSlow2Labels.Label_0287;
                            }
                            break;
                        }

                        case HtmlParserParseState.TagName:
                            label = ParseSlow2Labels.Label_049A;
                            break;
                        case HtmlParserParseState.TagWsp:
                            label = ParseSlow2Labels.Label_0575;
                            break;
                        case HtmlParserParseState.AttrName:
                            label = ParseSlow2Labels.Label_0612;
                            break;
                        case HtmlParserParseState.AttrWsp:
                            label = ParseSlow2Labels.Label_0697;
                            break;
                        case HtmlParserParseState.AttrValueWsp:
                            label = ParseSlow2Labels.Label_0785;
                            break;
                        case HtmlParserParseState.AttrValue:
                            label = ParseSlow2Labels.Label_084F;
                            break;
                        case HtmlParserParseState.EmptyTagEnd:
                            label = ParseSlow2Labels.Label_091F;
                            break;
                        case HtmlParserParseState.TagEnd:
                            label = ParseSlow2Labels.Label_09B0;
                            break;
                        case HtmlParserParseState.TagSkip:
                            label = ParseSlow2Labels.Label_0A4D;
                            break;
                        case HtmlParserParseState.CommentStart:
                            label = ParseSlow2Labels.Label_0BCB;
                            break;
                        case HtmlParserParseState.Comment:
                        case HtmlParserParseState.Conditional:
                        case HtmlParserParseState.CommentConditional:
                        case HtmlParserParseState.Bang:
                        case HtmlParserParseState.Dtd:
                        case HtmlParserParseState.Asp:
                            label = ParseSlow2Labels.Label_0EBD;
                            break;
                        // An unknown state stores position and throws ParserException.
                        default:
                            lkq = position;
                            throw new ParserException();
                    }
                    break;
                }

                case ParseSlow2Labels.Label_027E:
                    writer.dbj(start);
                    label = ParseSlow2Labels.Label_0287;
                    break;

                case ParseSlow2Labels.Label_0287:
                    ParseText(ch, type, ref position);
                    lookahead = lku;
                    if (llb.hsw() && !done)
                    {
                        writer.__n6b86b273ff34fce19d6b804e();
                        lla = true;
                        done = false;
                        return HtmlTokenId.None;
                    }
                    writer.dbh();
                    lkq = position;
                    done = true;
                    return llb.lqf();

                // Tag name: llc.dbf(1, start) failing ends the tag early through Label_0B37.
                // ScanTagName extends the hash in lkl, and lkm adds up the length across calls, so
                // a name split over buffers gets one length and hash.
                case ParseSlow2Labels.Label_049A:
                {
                    if (!writer.dbf(1, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    ch = ScanTagName(ch, ref type, ref position);
                    if (position != start)
                    {
                        lkm += position - start;
                        // While lkk is set, a name longer than 14 characters or one broken by '<'
                        // is undone and its first character written as text.
                        if (lkk && (lkm > 14 || ch == '<'))
                        {
                            label = ParseSlow2Labels.Label_0B6F;
                            break;
                        }
                        writer.doz(RunTextType.Last, HtmlSelectorType.TagName, start, position);
                    }
                    if (CharClass.jhk(type))
                    {
                        label = ParseSlow2Labels.Label_0ACF;
                        break;
                    }
                    writer.dpc(lkm, HtmlEntityTable.lsy(lkl));
                    // While lkk is set, a tag whose name differs from lkj is also undone as text.
                    if (lkk && llb.lqu() != lkj)
                    {
                        label = ParseSlow2Labels.Label_0B6F;
                        break;
                    }
                    start = position;
                    // After the name, '/' may start "/>", '>' ends the tag, and anything else is
                    // whitespace before an attribute.
                    if (ch == '/')
                    {
                        lkt = HtmlParserParseState.EmptyTagEnd;
                        label = ParseSlow2Labels.Label_091F;
                    }
                    else if (ch == '>')
                    {
                        lkt = HtmlParserParseState.TagEnd;
                        label = ParseSlow2Labels.Label_09B0;
                    }
                    else
                    {
                        lkh = type;
                        lkt = HtmlParserParseState.TagWsp;
                        label = ParseSlow2Labels.Label_0575;
                    }
                    break;
                }

                // Whitespace inside a tag, then '/', '>' or an attribute name; an attribute needs
                // llc.dpa() and llc.dbi(2) to hold, otherwise the tag is ended where it stands.
                case ParseSlow2Labels.Label_0575:
                {
                    if (!writer.dbf(1, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    ch = SkipWhitespace(ch, ref type, ref position);
                    if (position != start)
                    {
                        writer.doz(RunTextType.Space, HtmlSelectorType.TagWhitespace, start, position);
                    }
                    if (CharClass.jhk(type))
                    {
                        label = ParseSlow2Labels.Label_0ACF;
                        break;
                    }
                    start = position;
                    if (ch == '/')
                    {
                        lkt = HtmlParserParseState.EmptyTagEnd;
                        label = ParseSlow2Labels.Label_091F;
                    }
                    else if (ch == '>')
                    {
                        lkt = HtmlParserParseState.TagEnd;
                        label = ParseSlow2Labels.Label_09B0;
                    }
                    else if (writer.dpa() && writer.dbi(2))
                    {
                        lkm = 0;
                        lkl = 0;
                        writer.dpi();
                        lkt = HtmlParserParseState.AttrName;
                        label = ParseSlow2Labels.Label_0612;
                    }
                    else
                    {
                        label = ParseSlow2Labels.Label_0B37;
                    }
                    break;
                }

                // Attribute name: lkm and lkl carry over from ContinueSlow or an earlier call, so
                // a name split across buffers gets one length and hash.
                case ParseSlow2Labels.Label_0612:
                {
                    if (!writer.dbf(2, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    ch = ScanAttributeName(ch, ref type, ref position);
                    if (position != start)
                    {
                        lkm += position - start;
                        writer.doz(RunTextType.Last, HtmlSelectorType.AttrName, start, position);
                    }
                    if (CharClass.jhk(type))
                    {
                        label = ParseSlow2Labels.Label_0ACF;
                        break;
                    }
                    writer.doz(lkm, HtmlEntityTable.lsy(lkl));
                    start = position;
                    lkt = HtmlParserParseState.AttrWsp;
                    // '=' leads straight to the value; anything else is treated as whitespace
                    // first, with lkh recording the class of the character that ended the name.
                    if (ch == '=')
                    {
                        label = ParseSlow2Labels.Label_074C;
                    }
                    else
                    {
                        lkh = type;
                        label = ParseSlow2Labels.Label_0697;
                    }
                    break;
                }

                // After an attribute name, '=' leads to a value; otherwise llc.dpb() closes a
                // value-less attribute and the next step is '/', '>' or another attribute.
                case ParseSlow2Labels.Label_0697:
                {
                    if (!writer.dbf(2, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    ch = SkipWhitespace(ch, ref type, ref position);
                    if (position != start)
                    {
                        writer.doz(RunTextType.Space, HtmlSelectorType.TagWhitespace, start, position);
                    }
                    if (CharClass.jhk(type))
                    {
                        label = ParseSlow2Labels.Label_0ACF;
                        break;
                    }
                    start = position;
                    if (ch == '=')
                    {
                        label = ParseSlow2Labels.Label_074C;
                        break;
                    }
                    writer.dpb();
                    if (ch == '/')
                    {
                        lkt = HtmlParserParseState.EmptyTagEnd;
                        label = ParseSlow2Labels.Label_091F;
                    }
                    else if (ch == '>')
                    {
                        lkt = HtmlParserParseState.TagEnd;
                        label = ParseSlow2Labels.Label_09B0;
                    }
                    else
                    {
                        lkt = HtmlParserParseState.TagWsp;
                        if (writer.dpa() && writer.dbi(2))
                        {
                            lkm = 0;
                            lkl = 0;
                            writer.dpi();
                            lkt = HtmlParserParseState.AttrName;
                            label = ParseSlow2Labels.Label_0612;
                        }
                        else
                        {
                            label = ParseSlow2Labels.Label_0B37;
                        }
                    }
                    break;
                }

                // Consumes the '=' as an AttrEqual run, then goes on to the whitespace before the
                // value.
                case ParseSlow2Labels.Label_074C:
                    lkh = type;
                    position++;
                    ch = buffer[position];
                    type = CharClass.jhl(ch);
                    writer.doz(RunTextType.Last, HtmlSelectorType.AttrEqual, start, position);
                    start = position;
                    lkt = HtmlParserParseState.AttrValueWsp;
                    label = ParseSlow2Labels.Label_0785;
                    break;

                // Whitespace before a value. An opening quote is stored in lld, and lkz toggles
                // without the CharClass.jhx test used elsewhere: it clears if it matches the
                // quote, or takes the quote if none is open.
                case ParseSlow2Labels.Label_0785:
                {
                    if (!writer.dbf(2, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    ch = SkipWhitespace(ch, ref type, ref position);
                    if (position != start)
                    {
                        writer.doz(RunTextType.Space, HtmlSelectorType.TagWhitespace, start, position);
                    }
                    if (CharClass.jhk(type))
                    {
                        label = ParseSlow2Labels.Label_0ACF;
                        break;
                    }
                    start = position;
                    if (CharClass.jid(type))
                    {
                        if (ch == lkz)
                        {
                            lkz = '\0';
                        }
                        else if (lkz == '\0')
                        {
                            lkz = ch;
                        }
                        lld = ch;
                        lkh = type;
                        position++;
                        ch = buffer[position];
                        type = CharClass.jhl(ch);
                        writer.doz(RunTextType.Last, HtmlSelectorType.AttrOpenQuote, start, position);
                        start = position;
                    }
                    writer.dpl();
                    // llc.doz(lld) is called only for a quoted value.
                    if (lld != '\0')
                    {
                        writer.doz(lld);
                    }
                    lkt = HtmlParserParseState.AttrValue;
                    label = ParseSlow2Labels.Label_084F;
                    break;
                }

                // Attribute value. When ParseAttributeValue stops at a jhk character or has raised
                // lku, Label_0ACF decides whether to wait or end the tag; otherwise the value is
                // closed, a matching closing quote is consumed and lld cleared, and the next step
                // follows from '/', '>' or whitespace.
                case ParseSlow2Labels.Label_084F:
                {
                    if (!writer.dbf(2, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    // A false return means the writer refused more runs, so the tag is ended where
                    // it stands.
                    if (!ParseAttributeValue(ch, type, ref position))
                    {
                        lookahead = lku;
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    lookahead = lku;
                    ch = buffer[position];
                    type = CharClass.jhl(ch);
                    if (CharClass.jhk(type) || lookahead > 1)
                    {
                        label = ParseSlow2Labels.Label_0ACF;
                        break;
                    }
                    writer.dpe();
                    start = position;
                    if (ch == lld)
                    {
                        lkh = type;
                        position++;
                        ch = buffer[position];
                        type = CharClass.jhl(ch);
                        writer.doz(RunTextType.Last, HtmlSelectorType.AttrCloseQuote, start, position);
                        lld = '\0';
                        start = position;
                    }
                    writer.dpb();
                    if (ch == '/')
                    {
                        lkt = HtmlParserParseState.EmptyTagEnd;
                        label = ParseSlow2Labels.Label_091F;
                    }
                    else if (ch == '>')
                    {
                        lkt = HtmlParserParseState.TagEnd;
                        label = ParseSlow2Labels.Label_09B0;
                    }
                    else
                    {
                        lkt = HtmlParserParseState.TagWsp;
                        label = ParseSlow2Labels.Label_0575;
                    }
                    break;
                }

                // '/' inside a tag: "/>" calls llc.dph() and moves to the tag end; a '/' before a
                // jhk character waits for two characters; any other '/' is skipped without a run
                // and scanning returns to the whitespace step.
                case ParseSlow2Labels.Label_091F:
                {
                    if (!writer.dbf(1, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    next = buffer[position + 1];
                    nextType = CharClass.jhl(next);
                    if (next == '>')
                    {
                        writer.dph();
                        position++;
                        lkh = type;
                        ch = next;
                        type = nextType;
                        lkt = HtmlParserParseState.TagEnd;
                        label = ParseSlow2Labels.Label_09B0;
                        break;
                    }
                    if (CharClass.jhk(nextType) && (!lke || position + 1 < end))
                    {
                        lku = lookahead = 2;
                        label = ParseSlow2Labels.Label_0ACF;
                        break;
                    }
                    lkh = type;
                    position++;
                    ch = next;
                    type = nextType;
                    start = position;
                    lkt = HtmlParserParseState.TagWsp;
                    label = ParseSlow2Labels.Label_0575;
                    break;
                }

                // '>' ends the tag: llc.dpd() is called and the '>' is written as TagSuffix. If a
                // quote is still open in lkz, the tag continues in TagSkip up to a '>' outside
                // quotes. Otherwise the token is completed, lla is cleared when '<' follows so
                // ReadToken can try its straight pass, and ProcessTag runs after lkq is stored.
                case ParseSlow2Labels.Label_09B0:
                {
                    if (!writer.dbf(1, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    writer.dpd();
                    lkh = type;
                    position++;
                    writer.doz(RunTextType.Last, HtmlSelectorType.TagSuffix, start, position);
                    if (lkz != '\0')
                    {
                        start = position;
                        ch = buffer[position];
                        type = CharClass.jhl(ch);
                        lkt = HtmlParserParseState.TagSkip;
                        label = ParseSlow2Labels.Label_0A4D;
                        break;
                    }
                    writer.dpc(true);
                    if (buffer[position] == '<')
                    {
                        lkt = HtmlParserParseState.TagStart;
                        lla = false;
                    }
                    else
                    {
                        lkt = HtmlParserParseState.Text;
                    }
                    lkq = position;
                    ProcessTag();
                    done = true;
                    return llb.lqf();
                }

                // Tag tail after an unbalanced quote: everything up to a '>' with lkz clear is
                // written as TagTail, and that '>' is stepped over without a run of its own.
                case ParseSlow2Labels.Label_0A4D:
                {
                    if (!writer.dbf(1, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    ch = SkipTagTail(ch, ref type, ref position);
                    if (position != start)
                    {
                        writer.doz(RunTextType.Unknown, HtmlSelectorType.TagTail, start, position);
                    }
                    if (CharClass.jhk(type))
                    {
                        label = ParseSlow2Labels.Label_0ACF;
                        break;
                    }
                    position++;
                    writer.dpc(true);
                    if (buffer[position] == '<')
                    {
                        lkt = HtmlParserParseState.TagStart;
                        lla = false;
                    }
                    else
                    {
                        lkt = HtmlParserParseState.Text;
                    }
                    lkq = position;
                    ProcessTag();
                    done = true;
                    return llb.lqf();
                }

                // A tag reached the end of the buffered data. Without done, or while enough
                // lookahead remains, it asks for more input. With done but input not ended, the
                // tag is cut off through Label_0B37 and resumed later in lkt. At end of input, a
                // jhk character still before lkr means None is returned; otherwise position jumps
                // to the end, and the tag is either undone as text when llb.lqm() holds or
                // completed with the state set to Text.
                case ParseSlow2Labels.Label_0ACF:
                {
                    label = ParseSlow2Labels.Label_0B37;
                    if (!done || position + lookahead < end)
                    {
                        done = false;
                        return HtmlTokenId.None;
                    }
                    if (!lke)
                    {
                        break;
                    }
                    if (position < end)
                    {
                        if (HasTerminatorBeforeEnd(position))
                        {
                            done = false;
                            return HtmlTokenId.None;
                        }
                        position = end;
                    }
                    if (llb.lqm())
                    {
                        label = ParseSlow2Labels.Label_0B6F;
                        break;
                    }
                    writer.dpc(true);
                    lkq = position;
                    ProcessTag();
                    lkt = HtmlParserParseState.Text;
                    done = true;
                    return llb.lqf();
                }

                // Ends the token at position without finishing the tag: lkt is left unchanged so
                // the next call continues the same step, and llc.dpc receives false. While lkk is
                // set, a tag whose name is Unknown is undone as text instead.
                case ParseSlow2Labels.Label_0B37:
                    if (lkk && llb.lqu() == HtmlNameIndex.Unknown)
                    {
                        label = ParseSlow2Labels.Label_0B6F;
                        break;
                    }
                    writer.dpc(false);
                    lkq = position;
                    ProcessTag();
                    done = true;
                    return llb.lqf();

                // Undoes a tag: scanning rewinds to lks, both quote trackers and the writer are
                // cleared, and the character at lks is written as one text run before ParseText
                // continues after it.
                case ParseSlow2Labels.Label_0B6F:
                    position = lks;
                    lkz = '\0';
                    lld = '\0';
                    writer.__n6b86b273ff34fce19d6b804e();
                    start = position;
                    writer.dbj(start);
                    position++;
                    ch = buffer[position];
                    type = CharClass.jhl(ch);
                    writer.dbf(RunTextType.Last, start, position);
                    lkt = HtmlParserParseState.Text;
                    label = ParseSlow2Labels.Label_0287;
                    break;

                // Sorts out what follows "<!", looking up to five characters ahead; count is the
                // offset of the character being tested. "<!--[" and "<![" open conditional
                // sections only when lkp is set, "<!-->" and "<!--->" are complete empty comments,
                // "<!--" followed by any other non-jhk character opens a comment, and everything
                // else goes to Label_0E17.
                case ParseSlow2Labels.Label_0BCB:
                {
                    writer.dbi(3);
                    count = 2;
                    next = buffer[position + count];
                    label = ParseSlow2Labels.Label_0E17;
                    if (next == '-')
                    {
                        count++;
                        next = buffer[position + count];
                        if (next != '-')
                        {
                            break;
                        }
                        count++;
                        next = buffer[position + count];
                        if (next == '[' && lkp)
                        {
                            position += 5;
                            writer.doz(HtmlNameIndex._CONDITIONAL, start);
                            writer.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, position);
                            writer.dpk();
                            ch = buffer[position];
                            type = CharClass.jhl(ch);
                            start = position;
                            lkt = HtmlParserParseState.CommentConditional;
                            label = ParseSlow2Labels.Label_0EBD;
                            break;
                        }
                        // Example: for "<!-->" position moves 5, the prefix run covers "<!--" and
                        // the suffix run the '>'.
                        if (next == '>')
                        {
                            position += 5;
                            writer.doz(HtmlNameIndex._COMMENT, start);
                            writer.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, position - 1);
                            writer.dpk();
                            writer.dpd();
                            writer.doz(RunTextType.Last, HtmlSelectorType.TagSuffix, position - 1, position);
                            writer.dpc(true);
                            lkt = HtmlParserParseState.Text;
                            lkq = position;
                            done = true;
                            return llb.lqf();
                        }
                        if (next == '-')
                        {
                            count++;
                            next = buffer[position + count];
                            if (next == '>')
                            {
                                position += 6;
                                writer.doz(HtmlNameIndex._COMMENT, start);
                                writer.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, position - 2);
                                writer.dpk();
                                writer.dpd();
                                writer.doz(RunTextType.Last, HtmlSelectorType.TagSuffix, position - 2, position);
                                writer.dpc(true);
                                lkt = HtmlParserParseState.Text;
                                lkq = position;
                                done = true;
                                return llb.lqf();
                            }
                        }
                        // A jhk character after "<!--" or "<!---" leaves the label at Label_0E17,
                        // which waits for count + 1 characters.
                        if (!CharClass.jhk(CharClass.jhl(next)))
                        {
                            position += 4;
                            writer.doz(HtmlNameIndex._COMMENT, start);
                            writer.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, position);
                            writer.dpk();
                            ch = buffer[position];
                            type = CharClass.jhl(ch);
                            start = position;
                            lkt = HtmlParserParseState.Comment;
                            label = ParseSlow2Labels.Label_0EBD;
                        }
                    }
                    else if (next == '[' && lkp)
                    {
                        position += 3;
                        writer.doz(HtmlNameIndex._CONDITIONAL, start);
                        writer.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, position);
                        writer.dpk();
                        ch = buffer[position];
                        type = CharClass.jhl(ch);
                        start = position;
                        lkt = HtmlParserParseState.Conditional;
                        label = ParseSlow2Labels.Label_0EBD;
                    }
                    break;
                }

                // A non-jhk character makes a generic "<!" section that runs to the next unquoted
                // '>', with lkh set to the class of '!' for the quote rules. A jhk character with
                // more input possible asks for count + 1 characters of lookahead. At the very end
                // of input the '<' is stepped over and text parsing resumes at the '!'.
                case ParseSlow2Labels.Label_0E17:
                {
                    if (!CharClass.jhk(CharClass.jhl(next)))
                    {
                        position += 2;
                        writer.doz(HtmlNameIndex._BANG, start);
                        writer.doz(RunTextType.Last, HtmlSelectorType.TagPrefix, start, position);
                        writer.dpk();
                        lkh = CharClass.jhl('!');
                        ch = buffer[position];
                        type = CharClass.jhl(ch);
                        start = position;
                        lkt = HtmlParserParseState.Bang;
                        label = ParseSlow2Labels.Label_0EBD;
                        break;
                    }
                    if (!lke || position + count < end)
                    {
                        lku = lookahead = count + 1;
                        done = false;
                        return HtmlTokenId.None;
                    }
                    position++;
                    ch = buffer[position];
                    type = CharClass.jhl(ch);
                    lkt = HtmlParserParseState.Text;
                    label = ParseSlow2Labels.Label_027E;
                    break;
                }

                // Section body: scans until a jhk character, tracking quotes in lkz and passing
                // each CharClass.jic character to FindSectionEnd. A found end flushes the text,
                // writes the suffix and completes the token in Text state. An undecided end
                // consumes textLength, sets lku to suffixLength + 1 and stops, leaving Label_1009
                // to flush the text so far.
                case ParseSlow2Labels.Label_0EBD:
                {
                    if (!writer.dbf(2, start))
                    {
                        label = ParseSlow2Labels.Label_0B37;
                        break;
                    }
                    label = ParseSlow2Labels.Label_1009;
                    while (!CharClass.jhk(type))
                    {
                        if (CharClass.jid(type))
                        {
                            if (ch == lkz)
                            {
                                lkz = '\0';
                            }
                            else if (lkz == '\0' && CharClass.jhx(lkh))
                            {
                                lkz = ch;
                            }
                        }
                        else if (CharClass.jic(type))
                        {
                            int textLength;
                            int suffixLength;
                            bool found;
                            if (!FindSectionEnd(position, ch, out textLength, out suffixLength, out found))
                            {
                                position += textLength;
                                lku = lookahead = suffixLength + 1;
                                break;
                            }
                            if (found)
                            {
                                lkz = '\0';
                                position += textLength;
                                if (position != start)
                                {
                                    writer.doz(RunTextType.Unknown, HtmlSelectorType.TagText, start, position);
                                }
                                writer.dpd();
                                if (suffixLength != 0)
                                {
                                    start = position;
                                    position += suffixLength;
                                    writer.doz(RunTextType.Last, HtmlSelectorType.TagSuffix, start, position);
                                }
                                writer.dpc(true);
                                lkt = HtmlParserParseState.Text;
                                lkq = position;
                                done = true;
                                return llb.lqf();
                            }
                            position += textLength;
                            lkh = type;
                            ch = buffer[position];
                            type = CharClass.jhl(ch);
                            continue;
                        }
                        lkh = type;
                        position++;
                        ch = buffer[position];
                        type = CharClass.jhl(ch);
                    }
                    break;
                }

                // Writes the section text scanned so far as TagText and moves to End; if
                // llc.dbi(2) then fails, the token is ended through Label_0B37 instead.
                case ParseSlow2Labels.Label_1009:
                    label = ParseSlow2Labels.End;
                    if (position != start)
                    {
                        writer.doz(RunTextType.Unknown, HtmlSelectorType.TagText, start, position);
                        if (!writer.dbi(2))
                        {
                            label = ParseSlow2Labels.Label_0B37;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Writes text runs from position until '&lt;' starts a tag, the writer refuses more
    /// (llc.dbf(3, start) false), the data runs out, or lku asks for lookahead. Runs of
    /// CharClass.jhi characters become one Last run, whitespace goes through ParseWhitespace,
    /// references are decoded unless lki is set, and runs of characters passing CharClass.jhl(type)
    /// become one Nbsp run.
    /// </summary>
    private void ParseText(char ch, CharType type, ref int position)
    {
        int start = position;
        int end = lkr;
        char[] buffer = lko;
        RunWriter writer = llc;
        writer.dbf(3, start);
        do
        {
            ch = SkipTextChars(ch, ref type, ref position);
            if (CharClass.jhf(type))
            {
                if (position != start)
                {
                    writer.dbf(RunTextType.Last, start, position);
                }
                start = position;
                // A lone space followed by something other than whitespace is written directly as
                // a Space run; longer or other whitespace goes through ParseWhitespace.
                if (ch == ' ' && !CharClass.jhf(CharClass.jhl(buffer[position + 1])))
                {
                    position++;
                    ch = buffer[position];
                    type = CharClass.jhl(ch);
                    writer.dbf(RunTextType.Space, start, position);
                    start = position;
                }
                else
                {
                    ParseWhitespace(ch, type, ref position);
                    // ParseWhitespace raises lku when a '\r' sits at the edge of the data, so text
                    // parsing stops and the caller can fetch the next character.
                    if (lku > 1)
                    {
                        return;
                    }
                    start = position;
                    ch = buffer[position];
                    type = CharClass.jhl(ch);
                }
            }
            else if (ch == '<')
            {
                // With lkv clear, '<' ends the text and the state moves to TagStart, and lla
                // follows lkk, so ReadToken's straight tag pass is allowed only while lkk is
                // clear. With lkv set, '<' is ordinary text.
                if (!lkv)
                {
                    if (position != start)
                    {
                        writer.dbf(RunTextType.Last, start, position);
                    }
                    lkt = HtmlParserParseState.TagStart;
                    lla = lkk;
                    return;
                }
                ch = buffer[++position];
                type = CharClass.jhl(ch);
            }
            else if (ch == '&')
            {
                if (lki)
                {
                    ch = buffer[++position];
                    type = CharClass.jhl(ch);
                }
                else
                {
                    int code;
                    int length;
                    // An undecided reference flushes the text before it and sets lku to 10, so the
                    // '&' is retried once ten characters are available.
                    if (!DecodeEntity(position, false, out code, out length))
                    {
                        if (position != start)
                        {
                            writer.dbf(RunTextType.Last, start, position);
                        }
                        lku = 10;
                        return;
                    }
                    if (length == 1)
                    {
                        ch = buffer[++position];
                        type = CharClass.jhl(ch);
                    }
                    else
                    {
                        if (position != start)
                        {
                            writer.dbf(RunTextType.Last, start, position);
                        }
                        RunTextType runType;
                        // A decoded whitespace code gets the run type of the same literal
                        // whitespace, and 160 gets Nbsp. Example: "&#9;" yields one Tabulation run
                        // covering all four characters with code 9.
                        if (code <= 65535 && CharClass.jhf(CharClass.jhl((char)code)))
                        {
                            switch ((char)code)
                            {
                                case '\t':
                                    runType = RunTextType.Tabulation;
                                    break;
                                case '\n':
                                case '\r':
                                    runType = RunTextType.NewLine;
                                    break;
                                case ' ':
                                    runType = RunTextType.Space;
                                    break;
                                default:
                                    runType = RunTextType.LastWhitespace;
                                    break;
                            }
                        }
                        else if (code == 160)
                        {
                            runType = RunTextType.Nbsp;
                        }
                        else
                        {
                            runType = RunTextType.Last;
                        }
                        writer.dbf(runType, position, position + length, code);
                        position += length;
                        ch = buffer[position];
                        type = CharClass.jhl(ch);
                        start = position;
                    }
                }
            }
            else if (CharClass.jhl(type))
            {
                if (position != start)
                {
                    writer.dbf(RunTextType.Last, start, position);
                }
                start = position;
                do
                {
                    ch = buffer[++position];
                    type = CharClass.jhl(ch);
                }
                while (CharClass.jhl(type));
                writer.dbf(RunTextType.Nbsp, start, position);
                start = position;
            }
            else
            {
                // Any other character: text so far is flushed, the method returns at the end of
                // the data, and otherwise that character and any following jhk characters before
                // the end are skipped without being written.
                if (position != start)
                {
                    writer.dbf(RunTextType.Last, start, position);
                }
                if (position >= end)
                {
                    return;
                }
                do
                {
                    ch = buffer[++position];
                    type = CharClass.jhl(ch);
                }
                while (CharClass.jhk(type) && position < end);
                start = position;
            }
        }
        while (writer.dbf(3, start));
    }

    /// <summary>
    /// Writes whitespace as typed runs until a non-whitespace character, a refused llc.dbi(1) or a
    /// lookahead request. Runs of tabs become one Tabulation run, each "\n", "\r\n" or lone "\r"
    /// one NewLine run, runs of spaces one Space run, and any other whitespace plus following '\f'
    /// or '\v' one LastWhitespace run. Example: two spaces, "\r\n" and a tab give Space (2
    /// characters), NewLine (2) and Tabulation (1).
    /// </summary>
    private void ParseWhitespace(char ch, CharType type, ref int position)
    {
        int start = position;
        char[] buffer = lko;
        RunWriter writer = llc;
        do
        {
            switch (ch)
            {
                case '\t':
                    do
                    {
                        ch = buffer[++position];
                    }
                    while (ch == '\t');
                    writer.dbf(RunTextType.Tabulation, start, position);
                    break;
                case '\n':
                    ch = buffer[++position];
                    writer.dbf(RunTextType.NewLine, start, position);
                    break;
                case '\r':
                    if (buffer[position + 1] == '\n')
                    {
                        position += 2;
                        ch = buffer[position];
                        writer.dbf(RunTextType.NewLine, start, position);
                    }
                    else if (CharClass.jhk(CharClass.jhl(buffer[position + 1])) && (!lke || position + 1 < lkr))
                    {
                        // A '\r' followed by a jhk character, while input has not ended or that
                        // character lies before lkr, sets lku to 2 without consuming anything, so
                        // "\r\n" split across reads still becomes one NewLine run.
                        lku = 2;
                    }
                    else
                    {
                        ch = buffer[++position];
                        writer.dbf(RunTextType.NewLine, start, position);
                    }
                    break;
                case ' ':
                    do
                    {
                        ch = buffer[++position];
                    }
                    while (ch == ' ');
                    writer.dbf(RunTextType.Space, start, position);
                    break;
                default:
                    do
                    {
                        ch = buffer[++position];
                    }
                    while (ch == '\f' || ch == '\v');
                    writer.dbf(RunTextType.LastWhitespace, start, position);
                    break;
            }
            type = CharClass.jhl(ch);
            start = position;
        }
        while (CharClass.jhf(type) && writer.dbi(1) && lku == 1);
    }

    /// <summary>
    /// Puts back the reader and scan state saved by PushSource; lky is null, so this throws, if
    /// PushSource was never called. Restore drops its saved reader and buffer afterwards, so
    /// HasSavedState turns false.
    /// </summary>
    internal void RestoreState()
    {
        lky.Restore(this);
    }

    /// <summary>
    /// Maps a numeric reference value to the code returned: 128 to 159 go through CharClass.jhe,
    /// 1114112 and above become 63, and a value whose char falls in CharClass.jhk also becomes 63;
    /// other values pass through unchanged.
    /// </summary>
    private static void NormalizeCharCode(int code, out int result)
    {
        if (code < 65536 && code >= 128 && code <= 159)
        {
            result = CharClass.jhe(code);
            return;
        }
        if (code >= 1114112)
        {
            result = 63;
            return;
        }
        result = CharClass.jhk(CharClass.jhl((char)code)) ? 63 : code;
    }

    /// <summary>
    /// Switches input to a new reader and keeps the current one with its scan state in lky, created
    /// on first use. The new input starts in Text with an empty buffer, so the next NextToken
    /// refills from it. A second call before RestoreState overwrites the saved state.
    /// </summary>
    public void PushSource(BufferedReaderBase input, bool plainText)
    {
        if (lky == null)
        {
            lky = new SavedState();
        }
        lky.Save(this, input, plainText);
    }

    /// <summary>
    /// Extends the attribute name over CharClass.jhr characters, continuing the hash in lkl so a
    /// name split across calls hashes as one. Quote characters update lkz as elsewhere, and every
    /// quote except '`' is overwritten with '?' in the buffer, while the hash still uses the
    /// original quote.
    /// </summary>
    private char ScanAttributeName(char ch, ref CharType type, ref int position)
    {
        int hash = lkl;
        char[] buffer = lko;
        while (CharClass.jhr(type))
        {
            if (CharClass.jid(type))
            {
                if (ch == lkz)
                {
                    lkz = '\0';
                }
                else if (lkz == '\0' && CharClass.jhx(lkh))
                {
                    lkz = ch;
                }
                if (ch != '`')
                {
                    buffer[position] = '?';
                }
            }
            hash = HtmlEntityTable.lsy(hash, ch);
            lkh = type;
            ch = buffer[++position];
            type = CharClass.jhl(ch);
        }
        lkl = hash;
        return ch;
    }

    /// <summary>
    /// Skips ordinary value characters (CharClass.jhs), recording each class in lkh for the quote
    /// rules.
    /// </summary>
    private char SkipAttributeValueChars(char ch, ref CharType type, ref int position)
    {
        char[] buffer = lko;
        while (CharClass.jhs(type))
        {
            lkh = type;
            ch = buffer[++position];
            type = CharClass.jhl(ch);
        }
        return ch;
    }

    /// <summary>
    /// Walks forward from position to the first jhk character and returns true if it lies before
    /// lkr, that is, inside the buffered data.
    /// </summary>
    private bool HasTerminatorBeforeEnd(int position)
    {
        char[] buffer = lko;
        while (!CharClass.jhk(CharClass.jhl(buffer[position++])))
        {
        }
        position--;
        return position < lkr;
    }

    /// <summary>
    /// Skips to a jhk character or to a '&gt;' seen while lkz is clear, toggling lkz at quotes, so
    /// a '&gt;' inside an open quote does not end the tag.
    /// </summary>
    private char SkipTagTail(char ch, ref CharType type, ref int position)
    {
        char[] buffer = lko;
        while (!CharClass.jhk(type) && (ch != '>' || lkz != '\0'))
        {
            if (CharClass.jid(type))
            {
                if (ch == lkz)
                {
                    lkz = '\0';
                }
                else if (lkz == '\0' && CharClass.jhx(lkh))
                {
                    lkz = ch;
                }
            }
            lkh = type;
            ch = buffer[++position];
            type = CharClass.jhl(ch);
        }
        return ch;
    }

    /// <summary>
    /// Works like ScanAttributeName for CharClass.jhh characters, but leaves quotes in place, and
    /// while lkk is set it stops at '&lt;' so Label_049A can undo the tag.
    /// </summary>
    private char ScanTagName(char ch, ref CharType type, ref int position)
    {
        int hash = lkl;
        char[] buffer = lko;
        while (CharClass.jhh(type))
        {
            if (CharClass.jid(type))
            {
                if (ch == lkz)
                {
                    lkz = '\0';
                }
                else if (lkz == '\0' && CharClass.jhx(lkh))
                {
                    lkz = ch;
                }
            }
            else if (ch == '<' && lkk)
            {
                break;
            }
            hash = HtmlEntityTable.lsy(hash, ch);
            lkh = type;
            ch = buffer[++position];
            type = CharClass.jhl(ch);
        }
        lkl = hash;
        return ch;
    }

    /// <summary>
    /// Skips characters of class CharClass.jhi, which ParseText then writes as one Last run.
    /// </summary>
    private char SkipTextChars(char ch, ref CharType type, ref int position)
    {
        char[] buffer = lko;
        while (CharClass.jhi(type))
        {
            ch = buffer[++position];
            type = CharClass.jhl(ch);
        }
        return ch;
    }

    /// <summary>
    /// Skips whitespace, recording each class in lkh for the quote rules.
    /// </summary>
    private char SkipWhitespace(char ch, ref CharType type, ref int position)
    {
        char[] buffer = lko;
        while (CharClass.jhf(type))
        {
            lkh = type;
            ch = buffer[++position];
            type = CharClass.jhl(ch);
        }
        return ch;
    }

    /// <summary>
    /// Stores the ByteSource that the explicit ByteSource members forward to; with null they do
    /// nothing or return false.
    /// </summary>
    public override void lle(ByteSource A_0)
    {
        lkw = A_0;
    }

    /// <summary>
    /// Moves position past jhk characters up to lkr. When more than one character of lookahead is
    /// wanted, it packs the next non-jhk characters together right after position and sets each
    /// vacated slot to '\0'; if the packing reached lkr, lkg computes the new end from target and
    /// the old end, and it is stored in lkr. Returns whether position + lku now fits within the
    /// end. Example: with lku 2, a jhk character right after pos and a normal character after that,
    /// the normal one moves down one slot.
    /// </summary>
    private bool CompactBuffer(ref char ch, ref CharType type, ref int position)
    {
        int pos = position;
        int end = lkr;
        while (CharClass.jhk(type) && pos < end)
        {
            ch = lko[++pos];
            type = CharClass.jhl(ch);
        }
        if (lku > 1 && pos + 1 < end)
        {
            int target = pos + 1;
            int source = target;
            while (source < end && target < pos + lku)
            {
                char current = lko[source];
                if (!CharClass.jhk(CharClass.jhl(current)))
                {
                    if (source != target)
                    {
                        lko[target] = current;
                        lko[source] = '\0';
                    }
                    target++;
                }
                source++;
            }
            if (source == end)
            {
                end = lkg.__n5feceb66ffc86f38d952786c(target, end);
                lkr = end;
            }
        }
        position = pos;
        return pos + lku <= end;
    }

    /// <summary>
    /// Disposes the reader and drops the reader, ByteSource, buffer, catalog, writer and hash
    /// cache; later calls find those fields null.
    /// </summary>
    void IDisposable.Dispose()
    {
        if (lkg != null)
        {
            ((IDisposable)lkg).Dispose();
        }
        lkg = null;
        lkw = null;
        lko = null;
        llb = null;
        llc = null;
        lkf = null;
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// True from a PushSource until the matching RestoreState.
    /// </summary>
    public bool HasSavedState()
    {
        if (lky != null)
        {
            return lky.HasSaved();
        }
        return false;
    }

    /// <summary>
    /// Returns llb, the catalog taken from llc at construction, which ProcessTag and every
    /// completed token also read.
    /// </summary>
    internal override HtmlPartCatalog RunBuffer()
    {
        return llb;
    }

    private partial class SavedState
    {
        /// <summary>
        /// Copies back every field that Save recorded, then clears the saved reader and buffer so
        /// HasSaved returns false.
        /// </summary>
        public void Restore(HtmlTokenizer2 tokenizer)
        {
            tokenizer.lkg = llm;
            tokenizer.lke = lll;
            tokenizer.lkt = llu;
            tokenizer.lla = llx;
            tokenizer.lkk = llp;
            tokenizer.lkj = llo;
            tokenizer.lki = lln;
            tokenizer.lkv = llw;
            tokenizer.lko = llq;
            tokenizer.lks = llt;
            tokenizer.lkq = llr;
            tokenizer.lkr = lls;
            tokenizer.lku = llv;
            llm = null;
            llq = null;
        }

        /// <summary>
        /// Records the reader, buffer, positions, lookahead, state and mode flags, then installs
        /// input with an empty buffer at position 0, in Text state with lla set. lkk, lki and lkv
        /// all take plainText and lkj becomes PlainText, so with plainText set ParseText treats
        /// every '&lt;' and '&amp;' as text.
        /// </summary>
        public void Save(HtmlTokenizer2 tokenizer, BufferedReaderBase input, bool plainText)
        {
            llm = tokenizer.lkg;
            lll = tokenizer.lke;
            llu = tokenizer.lkt;
            llx = tokenizer.lla;
            llp = tokenizer.lkk;
            llo = tokenizer.lkj;
            lln = tokenizer.lki;
            llw = tokenizer.lkv;
            llq = tokenizer.lko;
            llt = tokenizer.lks;
            llr = tokenizer.lkq;
            lls = tokenizer.lkr;
            llv = tokenizer.lku;
            tokenizer.lkg = input;
            tokenizer.lke = false;
            tokenizer.lkt = HtmlParserParseState.Text;
            tokenizer.lla = true;
            tokenizer.lkk = plainText;
            tokenizer.lkj = HtmlNameIndex.PlainText;
            tokenizer.lki = plainText;
            tokenizer.lkv = plainText;
            tokenizer.lko = null;
            tokenizer.lks = 0;
            tokenizer.lkq = 0;
            tokenizer.lkr = 0;
            tokenizer.lku = 1;
        }

        public bool HasSaved()
        {
            return llm != null;
        }
    }
}
