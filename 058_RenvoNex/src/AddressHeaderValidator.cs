/*
 * Checks whether a string is an acceptable email address header, returning null when it is and an
 * error message when it is not. The header is trimmed and split into atom, quoted-string,
 * domain-literal and quoted-pair tokens, with comments dropped. The tokens are then regrouped so
 * that each <...> span becomes one angle-address token, and the result is walked as a list of
 * mailboxes and "name: ...;" groups. Each mailbox goes down through phrase, route, addr-spec,
 * local-part, domain and subdomain checks, ending in per-character atom checks. Any rule violation
 * is thrown as a FormatException deep in the chain and turned into the returned message at the
 * top, and many messages keep a literal quoted {0} in their text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// Provides methods to validate email address headers.
/// </summary>
static class AddressHeaderValidator
{
    #region Fields

    // - any special chars can be present in header only as part of specified syntax.
    static readonly char[] _special = new[] { '(', ')', '<', '>', '@', ',', ';', ':', '\\', '"', '.', '[', ']' };
    // - some whitespace.
    static readonly char[] _trimmableWhiteSpace = new[] { ' ', '\t', '\r', '\n' };

    #endregion

    #region Methods

    #region Parsing address

    /// <summary>
    /// Validates specified address header.
    /// </summary>
    /// <param name="address">Address header to validate.</param>
    /// <returns>If <b>null</b> then address is valid;
    /// otherwise returned value is description of encountered error.</returns>
    /// <exception cref="ArgumentException"><paramref name="address"/> is <b>null</b> or empty.</exception>
    internal static string ValidateAddressHeader(string address)
    {
        // Non-group mode: the list walk stops after the first separated mailbox, so a second
        // address after ',' or ';' makes the header invalid. A single address followed by a
        // trailing separator still passes.
        return DecodeHeader(address, false);
    }

    /// <summary>
    /// Validates specified group address header.
    /// </summary>
    /// <param name="address">Group address header to validate.</param>
    /// <returns>If <b>null</b> then address is valid;
    /// otherwise returned value is description of encountered error.</returns>
    /// <exception cref="ArgumentException"><paramref name="address"/> is <b>null</b> or empty.</exception>
    internal static string ValidateGroupHeader(string address)
    {
        // Group mode keeps walking after each separator, so comma-separated lists such as "a@b,
        // c@d" are accepted, with each entry validated as its own mailbox.
        return DecodeHeader(address, true);
    }

    /// <summary>
    /// Shared entry for both public checks. The order tokenize, reparse, validate list matters
    /// because the list walk scans only Atom tokens for separators, so commas or colons inside
    /// quotes, domain literals or angle brackets must already be packed into other token kinds.
    /// </summary>
    static string DecodeHeader(string address, bool isGroup)
    {
        // Null or empty input is a caller error and escapes as ArgumentException rather than
        // becoming a message.
        if (string.IsNullOrEmpty(address))
            throw new ArgumentException("Address is not specified.");

        // - trim whitespaces.
        address = address.Trim(_trimmableWhiteSpace);
        // Input made only of spaces, tabs, CR or LF is empty after trimming and is reported as a
        // message, not thrown.
        if (string.IsNullOrEmpty(address))
            return string.Format("{0} header is empty.", "\"{0}\"");

        // Only FormatException is turned into a message; ArgumentException and any other exception
        // from the helpers propagate to the caller.
        try
        {
            var tokens = TokenizeHeader(address);
            // - reparse parsed tokens because of angle addresses.
            tokens = ReparseAddressTokens(tokens);
            ValidateAddressList(tokens, isGroup);
        }
        catch (FormatException ex)
        {
            return ex.Message;
        }
        // Reaching here means no helper threw, which is what a null result signals.
        return null;
    }

    #endregion

    #region Tokenizing

    /// <summary>
    /// Walks the header from one delimiter to the next and emits the trimmed text between
    /// delimiters as Atom tokens. Each opening quote, parenthesis or square bracket is handed to
    /// ParseEnclosed, which returns the index just past its closing character. Angle brackets and
    /// separators such as ',' stay inside Atom text for later passes. Example: John "J S" (x) a@b
    /// gives Atom "John", a QuotedString, nothing for the comment, and Atom "a@b".
    /// </summary>
    static List<AddressToken> TokenizeHeader(string address)
    {
        if (string.IsNullOrEmpty(address))
            throw new ArgumentException("Address is not specified.");

        var tokens = new List<AddressToken>();
        var delimiters = new[] { '\\', '"', '(', ')', '[', ']' };
        var start = 0;
        int ci;
        // start is the first index not yet consumed, and each branch below moves it past what it
        // handled, which keeps the scan moving forward.
        while ((ci = address.IndexOfAny(delimiters, start)) >= 0)
        {
            if (ci > start)
            {
                var text = address.Substring(start, ci - start).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(text))
                    tokens.Add(new AddressToken(WeekdayCode.Atom, text));
            }

            switch (address[ci])
            {
                case '"':
                    start = ParseEnclosed(address, ci, WeekdayCode.QuotedString, tokens);
                    break;
                case '(':
                    start = ParseEnclosed(address, ci, WeekdayCode.Comment, tokens);
                    break;
                case '[':
                    start = ParseEnclosed(address, ci, WeekdayCode.DomainLiteral, tokens);
                    break;
                // A backslash outside any enclosure escapes exactly one following character,
                // stored as a two-character QuotedPair token. A trailing backslash has nothing to
                // escape and is rejected.
                case '\\':
                    // - escaped char.
                    if (ci == address.Length - 1)
                        throw new FormatException("\"{0}\" address contains unescaped character \"\\\".");
                    tokens.Add(new AddressToken(WeekdayCode.QuotedPair, string.Concat("\\", address[ci + 1])));
                    // Skipping both the backslash and the escaped character keeps the escaped one
                    // from being taken as a delimiter.
                    start = ci + 2;
                    break;
                // A closer reached here was not consumed by ParseEnclosed, so it has no opener.
                case ')':
                case ']':
                    throw new FormatException(string.Format("{0} header contains unescaped unpaired character '{1}'.",
                        "\"{0}\"", address[ci]));
            }
        }

        // Text after the last delimiter becomes a final Atom; when the header ends with a closing
        // character, start equals the length and nothing is added.
        if (start < address.Length)
        {
            var rest = address.Substring(start, address.Length - start).Trim(_trimmableWhiteSpace);
            if (!string.IsNullOrEmpty(rest))
                tokens.Add(new AddressToken(WeekdayCode.Atom, rest));
        }
        return tokens;
    }

    /// <summary>
    /// Reads one quoted string, comment or domain literal whose opening character is at startIndex,
    /// and collects its inner text as Atom and QuotedPair tokens. It then appends one token of the
    /// given type to tokens, except for comments, which are consumed but not appended. Returns the
    /// index just past the closing character so the tokenizer resumes there.
    /// </summary>
    static int ParseEnclosed(string address, int startIndex, WeekdayCode type, List<AddressToken> tokens)
    {
        if (string.IsNullOrEmpty(address))
            throw new ArgumentException("Address is not specified.");
        if (startIndex < 0 || startIndex >= address.Length)
            throw new ArgumentOutOfRangeException("startIndex");
        if (null == tokens)
            throw new ArgumentNullException("tokens");

        // Each kind searches only for its own closer, its own opener and backslash. A ')' inside a
        // quoted string, for example, is therefore plain text.
        char[] delimiters;
        switch (type)
        {
            case WeekdayCode.QuotedString:
                delimiters = new[] { '"', '\\' };
                break;
            case WeekdayCode.Comment:
                delimiters = new[] { '(', ')', '\\' };
                break;
            case WeekdayCode.DomainLiteral:
                delimiters = new[] { '[', ']', '\\' };
                break;
            default:
                throw new InvalidEnumArgumentException("Invalid char.");
        }

        // depth counts open comment parentheses. It starts at 1 for the opening character already
        // seen, and only comments can raise it.
        var depth = 1;
        var ci = startIndex;
        // startIndex now marks the start of inner text not yet turned into a token.
        startIndex++;
        var innerTokens = new List<AddressToken>();
        while (true)
        {
            // Finding no further delimiter means the enclosure never closes; the message names
            // delimiters[0], which is the opener for each kind.
            if ((ci = address.IndexOfAny(delimiters, ci + 1)) <= 0)
                throw new FormatException(string.Format("{0} header contains unescaped unpaired character '{1}'.",
                    "\"{0}\"", delimiters[0]));

            // Inside an enclosure a backslash also escapes the next character. Text before it is
            // flushed as an Atom so the QuotedPair keeps its place in order.
            if ('\\' == address[ci])
            {
                if (ci - startIndex > 0)
                {
                    var text = address.Substring(startIndex, ci - startIndex).Trim(_trimmableWhiteSpace);
                    if (!string.IsNullOrEmpty(text))
                        innerTokens.Add(new AddressToken(WeekdayCode.Atom, text));
                }
                if (ci == address.Length - 1)
                    throw new FormatException("\"{0}\" address contains unescaped character \"\\\".");
                innerTokens.Add(new AddressToken(WeekdayCode.QuotedPair, string.Concat("\\", address[ci + 1])));
                startIndex = ci + 2;
                // With ci moved onto the escaped character, the next search from ci + 1 starts
                // after it, so an escaped quote or parenthesis neither closes nor nests.
                ci++;
                continue;
            }

            switch (address[ci])
            {
                // For a quoted string '"' is the closer; ')' and ']' can only be met by comments
                // and domain literals respectively, because each kind searches only its own set.
                case '"':
                case ')':
                case ']':
                    depth--;
                    break;
                // Nested comments: in (a (b) c) the inner '(' raises depth to 2, the inner ')'
                // brings it back to 1, and only the final ')' reaches 0.
                case '(':
                    depth++;
                    continue;
                // A nested '[' inside a domain literal is rejected.
                case '[':
                    throw new FormatException("Invlaid \"{0}\" header , character '['.");
                default:
                    continue;
            }

            // While a nested comment is still open, its text stays in the pending span from
            // startIndex and ends up inside the final Atom.
            if (0 != depth)
                continue;

            if (ci - startIndex > 0)
            {
                var text = address.Substring(startIndex, ci - startIndex).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(text))
                    innerTokens.Add(new AddressToken(WeekdayCode.Atom, text));
            }
            // Carriage returns are rejected in the enclosure's Atom text. Escaped ones arrive as
            // QuotedPair tokens and are not checked here.
            ValidateNoCarriageReturn(innerTokens, type);
            // Comments are checked for syntax but not added to the token list.
            if (WeekdayCode.Comment != type)
                tokens.Add(new AddressToken(type, innerTokens));
            return ci + 1;
        }
    }

    /// <summary>
    /// Throws when any Atom in the sequence contains '\r'. Non-Atom tokens are skipped, and the
    /// message names the enclosure kind from type.
    /// </summary>
    static void ValidateNoCarriageReturn(IEnumerable<AddressToken> sequence, WeekdayCode type)
    {
        if (null == sequence)
            throw new ArgumentNullException("sequence");

        foreach (var token in sequence)
        {
            if (WeekdayCode.Atom != token.Type)
                continue;
            for (var i = 0; i < token.Value.Length; i++)
            {
                if ('\r' == token.Value[i])
                    throw new FormatException(string.Format("Invalid {0} address , {1} can not contain CR char.",
                        "\"{0}\"", type));
            }
        }
    }

    static List<AddressToken> ReparseAddressTokens(IList<AddressToken> addressTokens)
    {
        if (null == addressTokens)
            throw new ArgumentNullException("addressTokens");

        var first = 0;
        var ti = 0;
        var bracket = -1;
        var position = 0;
        var brackets = new[] { '<', '>' };
        var result = new List<AddressToken>();

        while (ti < addressTokens.Count)
        {
            // Only Atom text can hold brackets; other tokens are left for the copy steps that
            // start from first.
            if (WeekdayCode.Atom != addressTokens[ti].Type)
            {
                ti++;
                continue;
            }

            // No more brackets in this Atom. If an angle address ended earlier in it (position >
            // 0), the text after its '>' is emitted as an Atom and the token counts as consumed.
            if ((bracket = addressTokens[ti].Value.IndexOfAny(brackets, position)) < 0)
            {
                if (position > 0 && position <= addressTokens[first].Value.Length)
                {
                    var rest = addressTokens[ti].Value.Substring(position, addressTokens[ti].Value.Length - position).Trim(_trimmableWhiteSpace);
                    if (!string.IsNullOrEmpty(rest))
                        result.Add(new AddressToken(WeekdayCode.Atom, rest));
                    first = ti + 1;
                    position = 0;
                }
                ti++;
                continue;
            }

            // The first bracket outside an angle address must be '<'; a '>' here has no opener.
            if ('>' == addressTokens[ti].Value[bracket])
                throw new FormatException(string.Format("{0} header contains unescaped unpaired character '{1}'.",
                    "\"{0}\"", '>'));

            // - tokens before the angle address.
            for (; first < ti; first++)
                result.Add(addressTokens[first]);
            // Text of this Atom between the last consumed point and the '<', such as a display
            // name, is kept as its own Atom.
            if (bracket > position)
            {
                var text = addressTokens[ti].Value.Substring(position, bracket - position).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(text))
                    result.Add(new AddressToken(WeekdayCode.Atom, text));
            }
            position = bracket;

            // - search the closing bracket.
            while (ti < addressTokens.Count)
            {
                if (WeekdayCode.Atom != addressTokens[ti].Type)
                {
                    ti++;
                    continue;
                }

                // Searches after the '<' in the same Atom. After moving on to a later Atom,
                // position is -1, so the search there starts at offset 0.
                position = addressTokens[ti].Value.IndexOfAny(brackets, position + 1);
                if (position < 0)
                {
                    ti++;
                    continue;
                }

                // A second '<' before any '>' is rejected, so angle addresses do not nest.
                if ('<' == addressTokens[ti].Value[position])
                    throw new FormatException("\"{0}\" address is invalid: no match bracket ('>').");

                var angleTokens = new List<AddressToken>();
                // bracket now points just after the '<'. When the '>' lies in a later token, the
                // angle address takes the rest of the '<' token, then each whole token in between,
                // and the '>' token is read from offset 0.
                bracket++;
                if (ti > first)
                {
                    if (0 != bracket)
                    {
                        if (bracket < addressTokens[first].Value.Length)
                        {
                            var head = addressTokens[first].Value.Substring(bracket, addressTokens[first].Value.Length - bracket).Trim(_trimmableWhiteSpace);
                            if (!string.IsNullOrEmpty(head))
                                angleTokens.Add(new AddressToken(WeekdayCode.Atom, head));
                        }
                    }
                    else
                        angleTokens.Add(addressTokens[first]);
                    first++;
                    for (; first < ti; first++)
                        angleTokens.Add(addressTokens[first]);
                    bracket = 0;
                }

                var inner = addressTokens[ti].Value.Substring(bracket, position - bracket).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(inner))
                    angleTokens.Add(new AddressToken(WeekdayCode.Atom, inner));

                ValidateAngleAddress(angleTokens);
                result.Add(new AddressToken(WeekdayCode.AngleAddress, angleTokens));
                // Scanning resumes after the '>' in the same Atom, and bracket returns to -1 to
                // mark that no '<' is open.
                position++;
                bracket = -1;
                break;
            }
        }

        // A positive bracket means a '<' was opened but the search ran past the last token without
        // finding a '>'.
        if (bracket > 0)
            throw new FormatException(string.Format("{0} header contains unescaped unpaired character '{1}'.",
                "\"{0}\"", '>'));

        // Copies whatever is left from first through the end of the list. When position is
        // positive, only the part of that Atom after position + 1 is kept, as trimmed text.
        if (first < addressTokens.Count)
        {
            if (position > 0)
            {
                if (position < addressTokens[first].Value.Length)
                {
                    var rest = addressTokens[first].Value.Substring(position + 1, addressTokens[first].Value.Length - position - 1).Trim(_trimmableWhiteSpace);
                    if (!string.IsNullOrEmpty(rest))
                        result.Add(new AddressToken(WeekdayCode.Atom, rest));
                }
                first++;
            }
            for (; first < ti; first++)
                result.Add(addressTokens[first]);
        }
        return result;
    }

    #endregion

    #region Address list

    /// <summary>
    /// Splits the tokens into mailboxes and groups at ',', ';' and ':' found in Atom text, and
    /// validates each one. start is the offset in token first where unconsumed text begins, and
    /// position is the offset of the last separator found. ',' or ';' closes a mailbox, while ':'
    /// opens a group whose members run to the next ';' and are validated recursively in group mode.
    /// Outside group mode the walk stops after the first closed entry, and any remaining tokens are
    /// rejected.
    /// </summary>
    static void ValidateAddressList(IList<AddressToken> addressTokens, bool isGroup)
    {
        if (null == addressTokens)
            throw new ArgumentNullException("addressTokens");

        var start = 0;
        var first = 0;
        var ti = 0;
        var position = -1;
        var separators = new[] { ',', ';', ':' };
        var finished = false;

        while (ti < addressTokens.Count)
        {
            if (WeekdayCode.Atom != addressTokens[ti].Type)
            {
                ti++;
                continue;
            }

            // The search continues after the previous separator, since position carries the last
            // separator's offset.
            position = addressTokens[ti].Value.IndexOfAny(separators, position + 1);
            if (position < 0)
            {
                ti++;
                continue;
            }

            // - tokens of the mailbox or group name before the separator.
            var mailboxTokens = new List<AddressToken>();
            // A mailbox that spans tokens takes the rest of token first after start, every whole
            // token in between, and then this Atom's text up to the separator.
            if (first < ti)
            {
                if (start > 0)
                {
                    if (start < addressTokens[first].Value.Length)
                    {
                        var head = addressTokens[first].Value.Substring(start, addressTokens[first].Value.Length - start).Trim(_trimmableWhiteSpace);
                        if (!string.IsNullOrEmpty(head))
                            mailboxTokens.Add(new AddressToken(WeekdayCode.Atom, head));
                    }
                    first++;
                }
                for (; first < ti; first++)
                    mailboxTokens.Add(addressTokens[first]);
                start = 0;
            }
            if (position > start)
            {
                var tail = addressTokens[ti].Value.Substring(start, position - start).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(tail))
                    mailboxTokens.Add(new AddressToken(WeekdayCode.Atom, tail));
            }

            var separator = addressTokens[ti].Value[position];
            // Example in group mode: in "a@b, c@d" the ',' at 3 yields mailbox "a@b" and start
            // becomes 4, leaving "c@d" for the rest check after the loop.
            if (',' == separator || ';' == separator)
            {
                start = position + 1;
                // Empty entries, as from a leading comma or ",,", are skipped without validation
                // and without ending the walk.
                if (mailboxTokens.Count < 1)
                    continue;
                ValidateMailbox(mailboxTokens);
            }
            else if (':' == separator)
            {
                // The text before ':' is the group name and must pass as a phrase.
                ValidatePhrase(mailboxTokens);
                start = position + 1;
                first = ti;
                // If ':' ends its Atom, the group body starts with the next token, so the offsets
                // reset and both ti and first move on.
                if (start == addressTokens[ti].Value.Length)
                {
                    start = 0;
                    position = -1;
                    ti++;
                    first++;
                }

                // - search the end of the group.
                while (ti < addressTokens.Count)
                {
                    if (WeekdayCode.Atom != addressTokens[ti].Type)
                    {
                        // Tokens that are not Atoms are stepped over one at a time.
                        ti++;
                        continue;
                    }

                    // Only ';' ends a group; any ',' inside it is left for the recursive call.
                    // Example: "Team: a@b, c@d;" has ':' at 4 and ';' at 14, so the body is " a@b,
                    // c@d", trimmed to "a@b, c@d".
                    position = addressTokens[ti].Value.IndexOf(";", position + 1);
                    if (position < 0)
                    {
                        ti++;
                        continue;
                    }

                    var groupTokens = new List<AddressToken>();
                    if (first < ti)
                    {
                        if (start > 0)
                        {
                            if (start < addressTokens[first].Value.Length)
                            {
                                var head = addressTokens[first].Value.Substring(start, addressTokens[first].Value.Length - start).Trim(_trimmableWhiteSpace);
                                if (!string.IsNullOrEmpty(head))
                                    groupTokens.Add(new AddressToken(WeekdayCode.Atom, head));
                            }
                            first++;
                        }
                        for (; first < ti; first++)
                            groupTokens.Add(addressTokens[first]);
                        start = 0;
                    }
                    if (position > start)
                    {
                        var tail = addressTokens[ti].Value.Substring(start, position - start).Trim(_trimmableWhiteSpace);
                        if (!string.IsNullOrEmpty(tail))
                            groupTokens.Add(new AddressToken(WeekdayCode.Atom, tail));
                    }

                    // An empty group body, as in "Team:;", is accepted.
                    if (groupTokens.Count > 0)
                        ValidateAddressList(groupTokens, true);
                    // Consumption continues after the ';' in the same Atom.
                    start = position + 1;
                    finished = true;
                    break;
                }

                // A group with no closing ';' is rejected, and the message shows the group name as
                // a phrase.
                if (!finished)
                    throw new FormatException(string.Format("{0} header contains group \"{1}\".",
                        "\"{0}\"", new AddressToken(WeekdayCode.Phrase, mailboxTokens)));
            }

            // Group mode keeps collecting entries; otherwise one entry is all that is allowed and
            // the loop ends.
            if (isGroup)
                continue;
            finished = true;
            break;
        }

        // - the rest of the header.
        var restTokens = new List<AddressToken>();
        // The text from offset start in token first, plus every later token, forms a final
        // mailbox.
        if (start > 0)
        {
            if (start < addressTokens[first].Value.Length)
            {
                var head = addressTokens[first].Value.Substring(start, addressTokens[first].Value.Length - start).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(head))
                    restTokens.Add(new AddressToken(WeekdayCode.Atom, head));
            }
            first++;
        }
        for (; first < addressTokens.Count; first++)
            restTokens.Add(addressTokens[first]);

        // Nothing left, as after a trailing ',' or after a group's ';', means the list is
        // complete.
        if (restTokens.Count <= 0)
            return;
        // Outside group mode, anything left after a completed entry is a second address and is
        // rejected; for example "a@b, c@d" leaves "c@d" here.
        if (!isGroup && finished)
            throw new FormatException("\"{0}\" header email list contains only a single email address.");
        // A header with no separator at all reaches here with every token forming one mailbox.
        ValidateMailbox(restTokens);
    }

    /// <summary>
    /// Accepts a mailbox in one of three shapes: an optional phrase followed by an angle address, a
    /// bare addr-spec, or a token list that passes as a phrase. The angle address itself was
    /// already checked when ReparseAddressTokens built it, so only the phrase before it is checked
    /// here.
    /// </summary>
    static void ValidateMailbox(List<AddressToken> mailboxTokens)
    {
        if (null == mailboxTokens)
            throw new ArgumentNullException("mailboxTokens");
        // An empty list is treated as valid.
        if (mailboxTokens.Count < 1)
            return;

        var angleIndex = mailboxTokens.FindIndex(IsAngleAddress);
        var mailbox = new AddressToken(WeekdayCode.Mailbox, mailboxTokens);
        if (angleIndex >= 0)
        {
            // Any token after the angle address other than a comment is rejected. The search
            // starts at angleIndex + 1, so any hit is positive and > 0 means found.
            if (mailboxTokens.FindIndex(angleIndex + 1, IsNotComment) > 0)
                throw new FormatException(string.Format("{0} header contains invalid address \"{1}\": {2}",
                    "\"{0}\"", mailbox.ToString(), "phrase can not be placed after global address."));

            var phraseTokens = new List<AddressToken>();
            for (var ti = 0; ti < angleIndex; ti++)
                phraseTokens.Add(mailboxTokens[ti]);
            ValidatePhrase(phraseTokens);
            return;
        }

        // Without brackets, the tokens are tried first as an addr-spec and then, if that fails, as
        // a phrase. An error is raised only when both fail, and it carries the phrase failure's
        // message, so a display name alone such as John is accepted.
        try
        {
            ValidateAddrSpec(mailboxTokens);
        }
        catch (FormatException)
        {
            try
            {
                ValidatePhrase(mailboxTokens);
            }
            catch (FormatException ex)
            {
                throw new FormatException(string.Format("{0} header contains invalid address \"{1}\": {2}",
                    "\"{0}\"", mailbox.ToString(), ex.Message));
            }
        }
    }

    /// <summary>
    /// Allows Atom, QuotedString and Comment tokens; any other kind, such as an angle address,
    /// quoted pair or domain literal, fails the phrase. Spaces in Atoms become underscores before
    /// the character check, so "John Smith" passes while specials such as '.' or '@' still fail.
    /// </summary>
    static void ValidatePhrase(List<AddressToken> phraseTokens)
    {
        if (null == phraseTokens)
            throw new ArgumentNullException("phraseTokens");

        foreach (var token in phraseTokens)
        {
            switch (token.Type)
            {
                case WeekdayCode.Atom:
                    ValidateAtomChars(token.Value.Replace(' ', '_'));
                    break;
                case WeekdayCode.QuotedString:
                case WeekdayCode.Comment:
                    break;
                default:
                    throw new FormatException(string.Format("{0} address contains invalid phrase \"{1}\".",
                        "\"{0}\"", new AddressToken(WeekdayCode.Phrase, phraseTokens).ToString()));
            }
        }
    }

    #endregion

    #region Global address

    static void ValidateAngleAddress(List<AddressToken> addressTokens)
    {
        if (null == addressTokens)
            throw new ArgumentNullException("addressTokens");
        // Empty brackets, "<>", pass here.
        if (addressTokens.Count < 1)
            return;

        for (var ti = 0; ti < addressTokens.Count; ti++)
        {
            if (WeekdayCode.Atom != addressTokens[ti].Type)
                continue;

            var colon = addressTokens[ti].Value.IndexOf(':', 0);
            // A colon at offset 0 is not treated as a route separator.
            if (colon <= 0)
                continue;

            // - route before ':'.
            var routeTokens = new List<AddressToken>();
            for (var ri = 0; ri < ti; ri++)
                routeTokens.Add(addressTokens[ri]);
            var route = addressTokens[ti].Value.Substring(0, colon).Trim(_trimmableWhiteSpace);
            if (!string.IsNullOrEmpty(route))
                routeTokens.Add(new AddressToken(WeekdayCode.Atom, route));
            ValidateRoute(routeTokens);

            // - global address after ':'.
            colon++;
            var globalTokens = new List<AddressToken>();
            if (colon < addressTokens[ti].Value.Length)
            {
                var rest = addressTokens[ti].Value.Substring(colon).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(rest))
                    globalTokens.Add(new AddressToken(WeekdayCode.Atom, rest));
            }
            for (ti++; ti < addressTokens.Count; ti++)
                globalTokens.Add(addressTokens[ti]);

            if (globalTokens.Count < 1)
                throw new FormatException(string.Format("Invalid {0} address is invalid, a global address is expected after ':' character in {1}.",
                    "\"{0}\"", new AddressToken(WeekdayCode.AngleAddress, addressTokens).ToString()));
            ValidateAddrSpec(globalTokens);
            return;
        }

        ValidateAddrSpec(addressTokens);
    }

    static void ValidateRoute(List<AddressToken> routeTokens)
    {
        if (null == routeTokens)
            throw new ArgumentNullException("routeTokens");
        if (routeTokens.Count < 1)
            throw new FormatException("At least 1 domain must be in the route before ':'.");
        if (WeekdayCode.Atom != routeTokens[0].Type || '@' != routeTokens[0].Value[0])
            throw new FormatException(string.Format("Invalid route \"{1}\"  in {0} address , domain start with '@' character.",
                "\"{0}\"", new AddressToken(WeekdayCode.Phrase, routeTokens).ToString()));

        var first = 0;
        // start and at begin at 1 to step past the leading '@'.
        var start = 1;
        var at = 1;
        var ti = 0;
        while (ti < routeTokens.Count)
        {
            if (WeekdayCode.Atom != routeTokens[ti].Type)
            {
                ti++;
                continue;
            }

            at = routeTokens[ti].Value.IndexOf('@', at);
            if (at < 0)
            {
                ti++;
                continue;
            }

            var domainTokens = new List<AddressToken>();
            if (first < ti)
            {
                if (start > 0)
                {
                    if (start < routeTokens[first].Value.Length)
                    {
                        var head = routeTokens[first].Value.Substring(start, routeTokens[first].Value.Length - start).Trim(_trimmableWhiteSpace);
                        if (!string.IsNullOrEmpty(head))
                            domainTokens.Add(new AddressToken(WeekdayCode.Atom, head));
                    }
                    first++;
                }
                for (; first < ti; first++)
                    domainTokens.Add(routeTokens[first]);
                start = 0;
            }
            if (at > 0)
            {
                var text = routeTokens[ti].Value.Substring(start, at - start).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(text))
                    domainTokens.Add(new AddressToken(WeekdayCode.Atom, text));
            }

            // Adjacent '@' characters leave an empty domain and are rejected; "@@a" fails here.
            if (domainTokens.Count < 1)
                throw new FormatException("Invalid route in \"{0}\" address.");
            ValidateDomain(domainTokens);
            at++;
            start = at;
        }

        // The domain after the last '@' is required too, so a route such as "@a@" fails.
        var lastTokens = new List<AddressToken>();
        if (start > 0)
        {
            if (start < routeTokens[first].Value.Length)
            {
                var head = routeTokens[first].Value.Substring(start, routeTokens[first].Value.Length - start).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(head))
                    lastTokens.Add(new AddressToken(WeekdayCode.Atom, head));
            }
            first++;
        }
        for (; first < ti; first++)
            lastTokens.Add(routeTokens[first]);

        if (lastTokens.Count < 1)
            throw new FormatException("Invalid route in \"{0}\" address.");
        ValidateDomain(lastTokens);
    }

    static void ValidateAddrSpec(List<AddressToken> addressTokens)
    {
        if (null == addressTokens)
            throw new ArgumentNullException("addressTokens");
        if (addressTokens.Count < 1)
            throw new FormatException("Invalid \"{0}\" address , empty global address.");

        var mailbox = new AddressToken(WeekdayCode.Mailbox, addressTokens);
        for (var ti = 0; ti < addressTokens.Count; ti++)
        {
            if (WeekdayCode.Atom != addressTokens[ti].Type)
                continue;

            var at = addressTokens[ti].Value.IndexOf('@', 0);
            if (at < 0)
                continue;

            // - local part.
            var localPartTokens = new List<AddressToken>();
            for (var li = 0; li < ti; li++)
                localPartTokens.Add(addressTokens[li]);
            if (at > 0)
            {
                var text = addressTokens[ti].Value.Substring(0, at).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(text))
                    localPartTokens.Add(new AddressToken(WeekdayCode.Atom, text));
            }
            if (localPartTokens.Count < 1)
                throw new FormatException(string.Format("Invalid address \"{1}\" in {0} header , No local-part",
                    "\"{0}\"", mailbox.ToString()));

            try
            {
                ValidateLocalPart(localPartTokens);
            }
            catch (FormatException ex)
            {
                throw new FormatException(string.Format("{0} header contains invalid address \"{1}\": {2}",
                    "\"{0}\"", mailbox.ToString(), ex.Message));
            }

            // - domain.
            at++;
            var domainTokens = new List<AddressToken>();
            if (at < addressTokens[ti].Value.Length)
            {
                var text = addressTokens[ti].Value.Substring(at, addressTokens[ti].Value.Length - at);
                if (!string.IsNullOrEmpty(text))
                    domainTokens.Add(new AddressToken(WeekdayCode.Atom, text));
            }
            for (ti++; ti < addressTokens.Count; ti++)
                domainTokens.Add(addressTokens[ti]);

            if (domainTokens.Count < 1)
                throw new FormatException(string.Format("Invalid address \"{1}\" in {0} header : No domain",
                    "\"{0}\"", mailbox.ToString()));

            try
            {
                ValidateDomain(domainTokens);
            }
            catch (FormatException ex)
            {
                throw new FormatException(string.Format("{0} header contains invalid address \"{1}\": {2}",
                    "\"{0}\"", mailbox.ToString(), ex.Message));
            }
            return;
        }

        // No Atom held '@', so the tokens are not an addr-spec; ValidateMailbox relies on this
        // throw to fall back to the phrase check.
        throw new FormatException(string.Format("Invalid address \"{1}\" in {0} header : No '@'.",
            "\"{0}\"", mailbox.ToString()));
    }

    #endregion

    #region Domain and local part

    /// <summary>
    /// Splits the domain at each '.' in Atom text into subdomains, which may span tokens, and
    /// checks each through ValidateSubdomain. Empty pieces are rejected, so a leading, trailing or
    /// doubled dot fails; "a..b" yields "a" and then an empty piece at the second dot. Example:
    /// "mail.example.com" checks "mail" (dot at 4), "example" (dot at 12), and after the loop "com"
    /// from offset 13.
    /// </summary>
    static void ValidateDomain(IList<AddressToken> domainTokens)
    {
        if (null == domainTokens)
            throw new ArgumentNullException("domainTokens");

        var first = 0;
        var start = 0;
        var dot = -1;
        var ti = 0;
        while (ti < domainTokens.Count)
        {
            if (WeekdayCode.Atom != domainTokens[ti].Type)
            {
                ti++;
                continue;
            }

            // dot carries the last dot found, so the next search in the same Atom starts after it.
            dot = domainTokens[ti].Value.IndexOf('.', dot + 1);
            if (dot < 0)
            {
                ti++;
                continue;
            }

            var subdomainTokens = new List<AddressToken>();
            if (first < ti)
            {
                if (start >= 0 && start < domainTokens[first].Value.Length)
                {
                    var head = domainTokens[first].Value.Substring(start, domainTokens[first].Value.Length - start).Trim(_trimmableWhiteSpace);
                    if (!string.IsNullOrEmpty(head))
                        subdomainTokens.Add(new AddressToken(WeekdayCode.Atom, head));
                }
                start = 0;
                first++;
                for (; first < ti; first++)
                    subdomainTokens.Add(domainTokens[first]);
            }
            if (dot > 0)
            {
                var text = domainTokens[ti].Value.Substring(start, dot - start).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(text))
                    subdomainTokens.Add(new AddressToken(WeekdayCode.Atom, text));
            }

            if (subdomainTokens.Count < 1)
                throw new FormatException("No subdomain.");
            ValidateSubdomain(subdomainTokens);
            start = dot + 1;
            // A dot at the very end of an Atom consumes that Atom, so the search moves to the next
            // token from offset 0.
            if (start == domainTokens[ti].Value.Length)
            {
                dot = -1;
                ti++;
            }
        }

        var lastTokens = new List<AddressToken>();
        if (start > 0)
        {
            if (start < domainTokens[first].Value.Length)
            {
                var head = domainTokens[first].Value.Substring(start, domainTokens[first].Value.Length - start).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(head))
                    lastTokens.Add(new AddressToken(WeekdayCode.Atom, head));
            }
            first++;
        }
        for (; first < domainTokens.Count; first++)
            lastTokens.Add(domainTokens[first]);

        if (lastTokens.Count < 1)
            throw new FormatException("No subdomain.");
        ValidateSubdomain(lastTokens);
    }

    /// <summary>
    /// A subdomain is either exactly one domain literal or a run of plain atoms.
    /// </summary>
    static void ValidateSubdomain(IList<AddressToken> subdomainTokens)
    {
        if (null == subdomainTokens)
            throw new ArgumentNullException("subdomainTokens");
        if (1 == subdomainTokens.Count && WeekdayCode.DomainLiteral == subdomainTokens[0].Type)
            return;
        ParseAtoms(subdomainTokens);
    }

    /// <summary>
    /// Uses the same dot splitting as ValidateDomain, but checks each piece with
    /// AssumingLocalSubpart. So "first.last" checks "first" and "last", and an empty piece from a
    /// doubled, leading or trailing dot is rejected.
    /// </summary>
    static void ValidateLocalPart(IList<AddressToken> localPartTokens)
    {
        if (null == localPartTokens)
            throw new ArgumentNullException("localPartTokens");

        var first = 0;
        var start = 0;
        var dot = -1;
        var ti = 0;
        while (ti < localPartTokens.Count)
        {
            if (WeekdayCode.Atom != localPartTokens[ti].Type)
            {
                ti++;
                continue;
            }

            dot = localPartTokens[ti].Value.IndexOf('.', dot + 1);
            if (dot < 0)
            {
                ti++;
                continue;
            }

            var subpartTokens = new List<AddressToken>();
            if (first < ti)
            {
                if (start >= 0 && start < localPartTokens[first].Value.Length)
                {
                    var head = localPartTokens[first].Value.Substring(start, localPartTokens[first].Value.Length - start).Trim(_trimmableWhiteSpace);
                    if (!string.IsNullOrEmpty(head))
                        subpartTokens.Add(new AddressToken(WeekdayCode.Atom, head));
                }
                start = 0;
                first++;
                for (; first < ti; first++)
                    subpartTokens.Add(localPartTokens[first]);
            }
            if (dot > 0)
            {
                var text = localPartTokens[ti].Value.Substring(start, dot - start).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(text))
                    subpartTokens.Add(new AddressToken(WeekdayCode.Atom, text));
            }

            if (subpartTokens.Count < 1)
                throw new FormatException("Invalid local-part.");
            AssumingLocalSubpart(subpartTokens);
            start = dot + 1;
            if (start == localPartTokens[ti].Value.Length)
            {
                dot = -1;
                ti++;
            }
        }

        var lastTokens = new List<AddressToken>();
        if (start > 0)
        {
            if (start < localPartTokens[first].Value.Length)
            {
                var head = localPartTokens[first].Value.Substring(start, localPartTokens[first].Value.Length - start).Trim(_trimmableWhiteSpace);
                if (!string.IsNullOrEmpty(head))
                    lastTokens.Add(new AddressToken(WeekdayCode.Atom, head));
            }
            first++;
        }
        for (; first < localPartTokens.Count; first++)
            lastTokens.Add(localPartTokens[first]);

        if (lastTokens.Count < 1)
            throw new FormatException("Invalid local-part.");
        AssumingLocalSubpart(lastTokens);
    }

    /// <summary>
    /// A piece that is exactly one quoted string passes as it is. Anything else must be plain
    /// atoms, so a quoted string mixed with atom text in one piece fails.
    /// </summary>
    static void AssumingLocalSubpart(IList<AddressToken> localSubpart)
    {
        if (null == localSubpart)
            throw new ArgumentNullException("localSubpart");
        if (1 == localSubpart.Count && WeekdayCode.QuotedString == localSubpart[0].Type)
            return;
        ParseAtoms(localSubpart);
    }

    /// <summary>
    /// Any non-Atom token, including a quoted pair, quoted string or domain literal, fails with the
    /// Special message.
    /// </summary>
    static void ParseAtoms(IEnumerable<AddressToken> atomTokens)
    {
        if (null == atomTokens)
            throw new ArgumentNullException("atomTokens");

        foreach (var token in atomTokens)
        {
            if (WeekdayCode.Atom == token.Type)
                ValidateAtomChars(token.Value);
            else
                throw new FormatException(string.Format("{0} character in unexpected position.", "Special"));
        }
    }

    /// <summary>
    /// Rejects any special character, any space and any control character below 32, which covers
    /// tab, CR and LF left inside the text after edge trimming. Empty input passes.
    /// </summary>
    static void ValidateAtomChars(string atom)
    {
        if (string.IsNullOrEmpty(atom))
            return;

        if (-1 < atom.IndexOfAny(_special))
            throw new FormatException(string.Format("{0} character in unexpected position.", "Special"));
        // - space.
        else if (0 <= atom.IndexOf(' '))
            throw new FormatException(string.Format("{0} character in unexpected position.", "Space"));

        // - any control charachters are not allowed.
        for (var i = 0; i < atom.Length; i++)
        {
            if (32 > atom[i])
                throw new FormatException(string.Format("{0} character in unexpected position.", "Control"));
        }
    }

    /// <summary>
    /// Predicate for List.FindIndex in ValidateMailbox.
    /// </summary>
    static bool IsAngleAddress(AddressToken token)
    {
        return WeekdayCode.AngleAddress == token.Type;
    }

    /// <summary>
    /// Predicate for finding tokens after an angle address, where only comments may follow.
    /// </summary>
    static bool IsNotComment(AddressToken token)
    {
        return WeekdayCode.Comment != token.Type;
    }

    #endregion

    #endregion
}
