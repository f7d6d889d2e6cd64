/// <summary>
/// Parses a font-face source value into a list of source entries and renders them back as text. The
/// constructor walks the tokens once: each URL or local-URI keyword token appends an entry, and a
/// following format token fills in that entry's format. SourceEntry is a plain holder whose setters
/// are internal, so only this parsing fills it.
/// </summary>
internal class FontFaceSourceList : CssValueNode
{
    private System.Collections.Generic.List<FontFaceSourceList.SourceEntry> sources;
    private string fontName;

    /// <summary>
    /// The first token becomes the node's token, so an empty list throws from the indexer.
    /// </summary>
    internal FontFaceSourceList(System.Collections.Generic.IList<CssToken> tokens) : base(tokens[0])
           {
        sources = new System.Collections.Generic.List<FontFaceSourceList.SourceEntry>();
        // True only while the last source entry has no format yet; this rejects a format token
        // with no preceding source and a second format for the same source, and both cases throw.
        bool hasSource = false;
        foreach(CssToken token in tokens)
           {
            if(token.Type() == LanvoDex.General.Paper.Css.Parser.TokenType.Url
             || token.Type() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLocalUri)
               {
                FontFaceSourceList.SourceEntry entry = new FontFaceSourceList.SourceEntry();
                entry.Url(new UrlTokenMatcher().Match(token));
                entry.IsLocalUri(
                 token.Type() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLocalUri);
                sources.Add(entry);
                hasSource = true;
                continue;
               }
            if(token.Type() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFontFaceFormat)
               {
                if(!hasSource)
                   { throw new CssUnexpectedTokenException(token); }
                hasSource = false;
                // Only the first token of the format token's value is kept; if the value tokenizes
                // to nothing, the entry's format stays null.
                CssTokenizer formatTokens = FontFamilyParser.Tokenize(token.Value());
                if(formatTokens.MoveNext())
                   { sources[sources.Count - 1].Format(formatTokens.Current().Text()); }
               }
           }
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Generic.List<FontFaceSourceList.SourceEntry> Sources()
    {
        return sources;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string RenderText()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // Every entry, local or not, is written as url('...') and entries are joined by ", ";
        // entry formats are not written, so entries a and b render as "url('a'), url('b')".
        for(int i = 0; i < sources.Count; ++i)
           {
            builder.AppendFormat("url('{0}')", sources[i].Url());
            if(i != sources.Count - 1)
               { builder.Append(", "); }
        }
        if(!string.IsNullOrEmpty(fontName))
           { builder.AppendFormat("format({0})", fontName); }
        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string FontName()
    {
        return fontName;
    }

    internal class SourceEntry
    {
        private bool isLocalUri;
        private string url;
        private string format;
        internal SourceEntry() {}

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsLocalUri()
        {
            return isLocalUri;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void IsLocalUri(bool value)
        {
            isLocalUri = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Url()
        {
            return url;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void Url(string value)
        {
            url = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Format()
        {
            return format;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void Format(string value)
        {
            format = value;
        }
    }
}
