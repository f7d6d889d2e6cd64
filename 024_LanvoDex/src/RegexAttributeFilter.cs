internal class RegexAttributeFilter : ElementFilter
{
    public RegexAttributeFilter(TokenReader reader) : base(reader)
    {
    }

    internal override bool MatchesPattern(DisposableScope scope)
    {
        string pattern;
        string value;
        System.Text.RegularExpressions.Regex regex;
        bool result;
        int g = 6;

        if (!scope.Origin().RawName().Equals(LanvoDex.Actions.PdfNamedAction.b("", g)))
        {
            return false;
        }

        if (!SelectorBase.HasAttribute(scope.Origin(), LanvoDex.Actions.PdfNamedAction.b("", g)))
        {
            return false;
        }

        pattern = SelectorBase.GetAttribute(scope.Origin(), LanvoDex.Actions.PdfNamedAction.b("", g));
        if (string.IsNullOrEmpty(pattern))
        {
            return false;
        }

        if (!SelectorBase.HasAttribute(scope.Origin(), LanvoDex.Actions.PdfNamedAction.b("", g)))
        {
            return false;
        }

        value = SelectorBase.GetAttribute(scope.Origin(), LanvoDex.Actions.PdfNamedAction.b("", g));
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        try
        {
            regex = new System.Text.RegularExpressions.Regex(pattern);
            result = !regex.Match(value).Success;
        }
        catch (System.ArgumentException ex)
        {
            ErrorReporter.Handle(ex);
            result = false;
        }
        return result;
    }
}
