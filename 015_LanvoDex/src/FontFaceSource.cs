/*
 * Parses the token list of a font-face source value into SourceEntry records, each holding a URL,
 * a local flag and an optional format. The constructor walks the tokens once. URL and local tokens
 * start a new entry, and a format token attaches to the entry just before it. BuildText renders
 * the entries back with separators, followed by the font name when one is set.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class FontFaceSource : CssExpression {
    private List<SourceEntry> entries;
    private string fontName;

    /// <summary>
    /// tokens must hold at least one token, since the first one is handed to the base as the
    /// source.
    /// </summary>
    internal FontFaceSource(IList<Token> tokens)
        : base(tokens[0]) {
        this.entries = new List<SourceEntry>();
        bool hasSource = false;
        foreach (Token token in tokens) {
            // Both token kinds produce an entry; the URL text comes from UrlValueParser, and
            // IsLocal records which kind it was.
            if ((token.Kind == TokenType.Url) || (token.Kind == TokenType.KeywordLocalUri)) {
                SourceEntry item = new SourceEntry();
                item.Url(new UrlValueParser().Parse(token));
                item.IsLocal(token.Kind == TokenType.KeywordLocalUri);
                this.entries.Add(item);
                hasSource = true;
                continue;
            }
            if (token.Kind != TokenType.KeywordFontFaceFormat) {
                continue;
            }
            // hasSource means an entry has been added since the last format token and is cleared
            // after use, so the sequence url, format, format throws on the second format, as does
            // a format before any URL.
            if (!hasSource) {
                throw new UnexpectedTokenException(token);
            }
            hasSource = false;
            // The format token's value is tokenized again and only the first resulting token's
            // normalized value is stored; an empty result leaves the entry's format unset.
            TokenStream values = CssValues.CreateString(token.Value);
            if (values.MoveNext()) {
                this.entries[this.entries.Count - 1].Format(values.__n4e07408562bedb8b60ce05c1().NormalizedValue());
            }
        }
    }

    internal List<SourceEntry> Entries()
    {
        return this.entries;
    }

    protected override string BuildText()
    {
        int num;
        StringBuilder builder = new StringBuilder();
        for (num = 0; num < this.entries.Count; num++)
        {
            builder.AppendFormat(PdfNamedAction.b("", 4), this.entries[num]);
            if (num != (this.entries.Count - 1))
            {
                builder.Append(PdfNamedAction.b("", 4));
            }
        }
        if (!string.IsNullOrEmpty(this.fontName))
        {
            builder.AppendFormat(PdfNamedAction.b("", 4), this.fontName);
        }
        return builder.ToString();
    }

    public string FontName()
    {
        return this.fontName;
    }

    internal class SourceEntry {
        private bool isLocal;
        private string url;
        private string format;

        internal SourceEntry()
        {
        }

        public bool IsLocal()
        {
            return this.isLocal;
        }

        internal void IsLocal(bool value)
        {
            this.isLocal = value;
        }

        public string Url()
        {
            return this.url;
        }

        internal void Url(string value)
        {
            this.url = value;
        }

        public string Format()
        {
            return this.format;
        }

        internal void Format(string value)
        {
            this.format = value;
        }
    }
}
