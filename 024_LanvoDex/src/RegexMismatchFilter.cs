/*
 * Decides whether an action event is rejected by a regular-expression test. It returns true only
 * when the event passes the first check, a pattern and an input string are both read from it and
 * are non-empty, and the input contains no match. Every other path returns false, including an
 * invalid pattern.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using LanvoDex.Fields.Constraints;
using System;
using System.Text.RegularExpressions;

internal class RegexMismatchFilter : sprỊ
{
    public RegexMismatchFilter(CssTokenReader reader) : base(reader)
    {
    }

    override internal bool IsRejected(ActionEvent actionEvent)
    {
		string pattern;
		string inString;
        // The same PdfNamedAction.b result is used again below to read the pattern.
        if (!actionEvent.ᜁ().ᜄ().Equals(PdfNamedAction.b("URL", 13)))
        {
            return false;
        }
        if (!ArgumentHelper.ᜃ(actionEvent.ᜁ(), PdfNamedAction.b("URL", 13)))
        {
            return false;
        }
        pattern = ArgumentHelper.ᜀ(actionEvent.ᜁ(), PdfNamedAction.b("URL", 13));
        if (string.IsNullOrEmpty(pattern))
        {
            return false;
        }
        if (!ArgumentHelper.ᜃ(actionEvent.ᜁ(), PdfNamedAction.b("FDF", 13)))
        {
            return false;
        }
        inString = ArgumentHelper.ᜀ(actionEvent.ᜁ(), PdfNamedAction.b("FDF", 13));
        if (string.IsNullOrEmpty(inString))
        {
            return false;
        }
        try
        {
            Regex regex = new Regex(pattern);
            // Match looks for any occurrence, not a whole-string match: pattern "a" on input "cat"
            // succeeds, so the result is false.
            return !(regex.Match(inString).Success);
        }
        catch (ArgumentException ex)
        {
            // The Regex constructor throws ArgumentException for a malformed pattern; the
            // exception goes to sprỗ.ᜀ and the event is not rejected.
            sprỗ.ᜀ(ex);
            return false;
        }
    }
}
