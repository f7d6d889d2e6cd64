/*
 * Reads a token list into an ordered list of SourceEntry items. Each url or local-uri token starts
 * a new entry. A format token gives a format to the entry just before it, and it throws
 * ParseException2 unless a url or local token came since the last format. Tokens of other types
 * are ignored, and BuildValue joins the entries back into text.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the list of sources of a font face.
/// </summary>
internal class FontFaceSource : CssValueNode
{
    private List<SourceEntry> _sources;
    private string _format;

    /// <summary>
    /// The list needs at least one token, because the first one is passed to the base as the node's
    /// token.
    /// </summary>
    internal FontFaceSource(IList<CssToken> tokens)
        : base(tokens[0])
    {
        _sources = new List<SourceEntry>();
        var expectFormat = false;

        foreach (var token in tokens)
        {
            if (token.Type == TokenType.Url || token.Type == TokenType.KeywordLocalUri)
            {
                var entry = new SourceEntry();
                entry.SetUrl(new UrlReader().Read(token));
                entry.SetLocal(token.Type == TokenType.KeywordLocalUri);
                _sources.Add(entry);
                // A url or local token allows one following format token; the branch below clears
                // this flag again.
                expectFormat = true;
            }
            else if (token.Type == TokenType.KeywordFontFaceFormat)
            {
                // A format with no entry before it, or a second format for the same entry, fails
                // here. This also keeps the _sources index below from running past the list.
                if (!expectFormat)
                    throw new ParseException2(token);

                expectFormat = false;
                // Only the first string value the factory yields is used. If it yields none, the
                // entry keeps a null format.
                var enumerator = CssValueFactory.CreateString(token.Text);

                if (enumerator.MoveNext())
                    _sources[_sources.Count - 1].SetFormat(enumerator.Current.Value);
            }
        }
    }

    internal List<SourceEntry> Sources
    {
        get { return _sources; }
    }

    protected override string BuildValue()
    {
        var builder = new StringBuilder();

        // One piece is written per entry, with a separator between neighbours but none after the
        // last.
        for (var i = 0; i < _sources.Count; i++)
        {
            builder.AppendFormat("", _sources[i]);

            if (i != _sources.Count - 1)
                builder.Append("");
        }

        // The trailing format piece is added only when _format holds text.
        if (!string.IsNullOrEmpty(_format))
            builder.AppendFormat("", _format);

        return builder.ToString();
    }

    public string Format
    {
        get { return _format; }
    }

    /// <summary>
    /// A single source of a font face.
    /// </summary>
    internal class SourceEntry
    {
        private bool _isLocal;
        private string _url;
        private string _format;

        internal SourceEntry()
        {
        }

        public bool IsLocal
        {
            get { return _isLocal; }
        }

        internal void SetLocal(bool value)
        {
            _isLocal = value;
        }

        public string Url
        {
            get { return _url; }
        }

        internal void SetUrl(string value)
        {
            _url = value;
        }

        public string Format
        {
            get { return _format; }
        }

        internal void SetFormat(string value)
        {
            _format = value;
        }
    }
}
