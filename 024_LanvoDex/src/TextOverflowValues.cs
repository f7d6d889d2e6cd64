/*
 * Holds a parsed text-overflow value as an ordered list of entries, each a clip keyword, an
 * ellipsis keyword or a quoted string. The token constructor walks the tokens in order and adds
 * one TextOverflowItem per token, so the list keeps source order. BuildText turns the list back
 * into text by joining each item's ToString with spaces. CreateClip builds the initial value
 * through the parameterless constructor, skipping token parsing entirely.
 */
#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

#endregion

internal class TextOverflowValues : ValueBase
{

    #region Fields (1) 


    /// <summary>
    /// Filled only by the token constructor and by CreateClip; nothing in this class removes
    /// entries, and Count and the indexer only read it.
    /// </summary>
    private IList<TextOverflowItem> items = new List<TextOverflowItem>();

    #endregion Fields

    #region Constructors (2) 

    internal TextOverflowValues()
        : base(TokenReader.CreateEmpty())
    { }

    /// <summary>
    /// The first token becomes the base token, so the list must hold at least one token before any
    /// validation runs.
    /// </summary>
    internal TextOverflowValues(IList<TokenReader> followingTokens)
        : base(followingTokens[0])
    {
        foreach (TokenReader followingToken in followingTokens)
        {
            TextOverflowItem info = new TextOverflowItem();
            switch (followingToken.Type)
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordClip:
                    {
                        info.IsClip = true;
                        items.Add(info);
                        break;
                    }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEllipsis:
                    info.IsEllipsis = true;
                    items.Add(info);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                    {
                        // Trim strips every leading and trailing single or double quote, so the
                        // token "abc" is stored as abc; ToString later wraps it in single quotes
                        // again.
                        info.Text = followingToken.Text.Trim(new char[] { '\'', '"' });
                        items.Add(info);
                        break;
                    }
                default:
                    // Any other token type aborts construction at that token, so a partly filled
                    // list is never returned.
                    throw new CssParseException(followingToken);
            }
        }
    }

    #endregion Constructors

    #region Properties (1) 


    /// <summary>
    /// <see cref="IList{T}.Count"/>
    /// </summary>
    public int Count
    {
        get { return items.Count; }
    }

    #endregion Properties


    #region Indexers (1) 


    /// <summary>
    /// <see cref="IList{T}.Item(int)"/>
    /// </summary>
    public TextOverflowItem this[int index]
    {
        get { return items[index]; }
    }

    #endregion Indexers

    #region Methods (1) 

    // Protected Methods (1) 

    protected override string BuildText()
    {
        StringBuilder result = new StringBuilder();

        for (int i = 0; i < items.Count; i++)
        {
            result.Append(items[i]);
            // The last item gets no trailing space: the items clip and 'x' give "clip 'x'".
            if (items.Count - 1 == i)
            {
                continue;
            }
            result.Append(" ");
        }
        return result.ToString();
    }

    #endregion Methods

    #region Nested Classes (1) 


    internal class TextOverflowItem
    {

        public TextOverflowItem()
        { }


        #region Fields (3) 

        private bool isClip;


        private bool isEllipsis;


        private string text;

        #endregion Fields


        #region Properties (3) 

        public bool IsClip
        {
            get { return isClip; }
            internal set { isClip = value; }
        }

        public bool IsEllipsis
        {
            get { return isEllipsis; }
            internal set { isEllipsis = value; }
        }

        public string Text
        {
            get { return text; }
            internal set { text = value; }
        }

        #endregion Properties


        #region Methods (1) 

        // Public Methods (1) 

        #region ToString

        /// <summary>
        /// <see cref="object.ToString()"/>
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();

            // Ellipsis is tested before clip, so an item with both flags set prints as ellipsis,
            // and an item with neither flag prints its Text in single quotes.
            if (this.IsEllipsis)
            {
                stringBuilder.Append("ellipsis");
            }
            else if (this.IsClip)
            {
                stringBuilder.Append("clip");
            }
            else
            {
                stringBuilder.AppendFormat("'{0}'", this.Text);
            }

            return stringBuilder.ToString();
        }

        #endregion ToString


        #endregion Methods
    }

    #endregion Nested Classes

    #region Static Methods (1) 

    /// <summary>
    /// Creates the initial value of the property, a single clip entry.
    /// </summary>
    public static TextOverflowValues CreateClip()
    {
        TextOverflowValues initial = new TextOverflowValues();
        // The private list can be reached here because this is the same class, and the object
        // initializer works because the IsClip setter is internal.
        initial.items.Add(new TextOverflowItem { IsClip = true });
        return initial;
    }

    #endregion Static Methods
}
