/*
 * Parses a font-face src value from a token list into SourceItem entries and renders them back as
 * text. The constructor walks the tokens once. Each Url or KeywordLocalUri token starts a new
 * item, marked local in the second case, and a following KeywordFontFaceFormat token sets that
 * item's format. BuildValue joins the items as src entries separated by semicolons.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class FontFaceSrc : ValueNode
{
    private List<SourceItem> sources;
    private string localName;

    /// <summary>
    /// tokens needs at least one element, because the first becomes the base declaration; token
    /// types other than the three handled are skipped.
    /// </summary>
    internal FontFaceSrc(IList<CssToken2> tokens) : base(tokens[0])
    {
        this.sources = new List<SourceItem>();
        // This is true only right after a source item is added, so each source accepts one format
        // keyword and the format always has a last item to attach to.
        bool expectFormat = false;
        foreach (CssToken2 current in tokens)
        {
            if (current.zdu() == TokenType.Url || current.zdu() == TokenType.KeywordLocalUri)
            {
                SourceItem item = new SourceItem();
                item.Uri(new ValueFactory().__n5feceb66ffc86f38d952786c(current));
                item.IsLocal(current.zdu() == TokenType.KeywordLocalUri);
                this.sources.Add(item);
                expectFormat = true;
            }
            else if (current.zdu() == TokenType.KeywordFontFaceFormat)
            {
                // A format with no source before it, or a second format for the same source,
                // throws.
                if (!expectFormat)
                    throw new CssSyntaxException(current);
                expectFormat = false;
                // The format token's zdr text names the string enumerator, and the format is set
                // only when MoveNext yields an item; otherwise the source keeps no format.
                TokenEnumerator format = CssTokenPatterns.CreateString(current.zdr());
                if (format.MoveNext())
                    this.sources[this.sources.Count - 1].Format(format.__nd4735e3a265e16eee03f5971().zdt());
            }
        }
    }

    [SpecialName]
    internal List<SourceItem> Sources()
    {
        return this.sources;
    }

    [SpecialName]
    protected override string BuildValue()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Semicolons go only between items: two items give " src: A; src: B", with A and B being
        // the items' string forms, and an empty list gives an empty string.
        for (int index = 0; index < this.sources.Count; index++)
        {
            stringBuilder.AppendFormat(" src: {0}", this.sources[index]);
            if (index != this.sources.Count - 1)
                stringBuilder.Append(";");
        }
        if (!string.IsNullOrEmpty(this.localName))
            stringBuilder.AppendFormat(" src: {0};", this.localName);
        return stringBuilder.ToString();
    }

    [SpecialName]
    public string LocalName()
    {
        return this.localName;
    }

    internal class SourceItem
    {
        private bool isLocal;
        private string uri;
        private string format;

        internal SourceItem()
        {
        }

        [SpecialName]
        public bool IsLocal()
        {
            return this.isLocal;
        }

        [SpecialName]
        internal void IsLocal(bool value)
        {
            this.isLocal = value;
        }

        [SpecialName]
        public string Uri()
        {
            return this.uri;
        }

        [SpecialName]
        internal void Uri(string value)
        {
            this.uri = value;
        }

        [SpecialName]
        public string Format()
        {
            return this.format;
        }

        [SpecialName]
        internal void Format(string value)
        {
            this.format = value;
        }
    }
}
