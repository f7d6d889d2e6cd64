/*
 * Supplies small helpers for the CSS parser: an abstract indexed sequence of DOM nodes, an
 * enumerator that pulls nodes from a component reader, an exception carrying a numeric code, a
 * wrapper that exposes a token's text and position, and static checks that classify and regroup
 * tokens. The enumerator owns its reader and disposes it with itself. The static helper's regex
 * field is built once in the static constructor before any GetPseudo call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;

#pragma warning disable 626

/// <summary>
/// Read-only indexed view of DOM nodes; the non-generic enumerator forwards to the generic one, so
/// subclasses implement only the typed version.
/// </summary>
internal abstract class DomNodeSequence : System.Collections.Generic.IEnumerable<DomNode>,
    System.Collections.IEnumerable
{
    public abstract DomNode this[int index] { get; }

    public abstract int Count { get; }

    public abstract IEnumerator<DomNode> GetEnumerator();
    IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

internal class ComponentEnumerator : IEnumerator<DomNode>, IEnumerator,
    System.IDisposable
{
    ComponentReader reader;
    DomNode current;

    /// <summary>
    /// Rejects a null reader up front so that MoveNext and Dispose can use it without checks.
    /// </summary>
    public ComponentEnumerator(ComponentReader collection)
    {
        if (collection == null)
            throw new ArgumentNullException("collection");
        this.reader = collection;
    }

    /// <summary>
    /// Disposing the enumerator also disposes the reader it was given, so the caller must not keep
    /// using that reader afterwards.
    /// </summary>
    public void Dispose()
    {
        reader.Dispose();
        reader = null;
    }
    /// <summary>
    /// Returns false once ReadNext yields null, which therefore marks the end of the sequence.
    /// </summary>
    public bool MoveNext()
    {
        current = reader.ReadNext();
        return !(current == null);
    }
    public void Reset()
    {
        reader.Position = reader.Position;
    }
    DomNode IEnumerator<DomNode>.Current {
        get { return reader.Current; }
    }
    object IEnumerator.Current {
        get { return ((IEnumerator<DomNode>)this).Current; }
    }
}

internal class CssException : System.Exception
{
    /// <summary>
    /// The code is kept as a byte, so Code reports the ExceptionCode value narrowed to that range.
    /// </summary>
    readonly byte code;

    public CssException(ExceptionCode code)
    {
        this.code = (byte)code;
    }

    public CssException(ExceptionCode code, string message)
        : base(message)
    {
        this.code = (byte)code;
    }

    public byte Code
    {
        get { return code; }
    }

    /// <summary>
    /// Helper for throwing with only a code, so callers can write a single statement instead of a
    /// throw expression.
    /// </summary>
    public static void Throw(ExceptionCode code)
    {
        throw new CssException(code);
    }
}

[DebuggerDisplay("{token}")]
internal class TokenNode
{
    CssTokenReader token;

    internal TokenNode(CssTokenReader token)
    {
        this.token = token;
    }

    internal CssTokenReader Token
    {
        get { return token; }
    }

    /// <summary>
    /// Text and the position properties are read from the wrapped token on each access rather than
    /// being stored here.
    /// </summary>
    public string Text
    {
        get { return token.ToValue(); }
    }

    public int Line
    {
        get { return token.Position.Line; }
    }

    public int Column
    {
        get { return token.Position.Column; }
    }

    public int Offset
    {
        get { return token.Position.Offset; }
    }
    public override string ToString()
    {
        return string.Format("", Token);
    }
}

internal static class CssSelectorHelper
{
    static System.Text.RegularExpressions.Regex pseudoRegex;

    /// <summary>
    /// Maps the regex match length on the token data: a length of one gives Class, two gives
    /// Element, and any other length gives Unidefined.
    /// </summary>
    public static Pseudo GetPseudo(CssTokenReader t)
    {
        int length = pseudoRegex.Match(t.Data).Length;
        if (length == 1) return Pseudo.Class;
        if (length == 2) return Pseudo.Element;

        return CssSelectorHelper.Pseudo.Unidefined;
    }

    /// <summary>
    /// Besides comments, CDO and CDC markers also count as ignorable here.
    /// </summary>
    public static bool IsCommentOrCdc(CssTokenReader token)
    {
        switch (token.Type)
        {
            case TokenType.Cdo:
            case TokenType.Cdc:
            case TokenType.BadComment:
            case TokenType.Comment: return true;

            default: return false;
        }
    }

    /// <summary>
    /// A mismatch throws UrlParseException carrying the offending token.
    /// </summary>
    public static void Expect(CssTokenReader token, TokenType type)
    {
        if (token.Type != type)
            throw new UrlParseException(token);
    }

    /// <summary>
    /// True for exactly the sixteen margin-box symbol token types listed below.
    /// </summary>
    public static bool IsBorderSymbol(CssTokenReader token)
    {
        switch (token.Type)
        {
            case TokenType.TopLeftCornerSym:
            case TokenType.TopLeftSym:
            case TokenType.TopCenterSym:
            case TokenType.TopRightSym:
            case TokenType.TopRightCornerSym:
            case TokenType.RightTopSym:
            case TokenType.RightMiddleSym:
            case TokenType.RightBottomSym:
            case TokenType.BottomRightCornerSym:
            case TokenType.BottomRightSym:
            case TokenType.BottomCenterSym:
            case TokenType.BottomLeftSym:
            case TokenType.BottomLeftCornerSym:
            case TokenType.LeftBottomSym:
            case TokenType.LeftMiddleSym:
            case TokenType.LeftTopSym: return true;

            default: return false;
        }
    }

    /// <summary>
    /// Trim strips any run of single or double quotes from both ends, not only a matching pair, so
    /// the data "a' becomes a.
    /// </summary>
    public static string UnquotedText(CssTokenReader token)
    {
        return token.Data.Trim(new char[2] { '\'', '"' });
    }

    /// <summary>
    /// Each non-Important token starts its own group and an Important token joins the group before
    /// it, so a, b, !important, c gives [a], [b, !important], [c].
    /// </summary>
    public static IList<IList<CssTokenReader>> GroupValues(IList<CssTokenReader> tokens)
    {
        var enumerator = tokens.GetEnumerator();

        var ruleList = new List<IList<CssTokenReader>>();
        var i = 0;
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Type != TokenType.Important)
            {
                ruleList.Add(new List<CssTokenReader>());
                ruleList[i].Add(enumerator.Current);
                i++;
                continue;
            }

            if (i == 0)
            {
                ruleList.Add(new List<CssTokenReader>());
                ruleList[0].Add(enumerator.Current);
            }
            else
            {
                ruleList[i - 1].Add(enumerator.Current);
            }
        }

        return ruleList;
    }
    static CssSelectorHelper()
    {
        pseudoRegex = new System.Text.RegularExpressions.Regex("", System.Text.RegularExpressions.RegexOptions.Compiled);
    }
    internal enum Pseudo
    {
        Unidefined = 0,

        Class = 1,

        Element = 2
    }
}
