/*
 * Collects page size terms in any order into an optional named size, an optional orientation and
 * up to two lengths. Format writes them back as the size or the lengths, followed by the
 * orientation. Each term goes through Parse, which sorts it by token type. A later keyword of the
 * same kind overwrites an earlier one. CreateAuto builds the default value from a single auto
 * token.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class PageSizeValue : ValueBase
{
    private Length m_width;

    private Length m_height;

    private PageSize? m_pageSize;

    private PageOrientation? m_orientation;

    internal PageSizeValue(IList<TokenReader> terms)
        : base(TokenReader.Empty)
    {
        foreach (TokenReader term in terms)
        {
            this.Parse(term);
        }

        // A single length stands for both sides, so one "20cm" term gives a width and a height of
        // 20cm.
        if (this.m_width != null && this.m_height == null)
        {
            this.m_height = this.m_width;
        }
    }

    private void Parse(TokenReader term)
    {
        switch (term.Type)
        {
            // Auto is stored as an orientation, not as a size, so an auto-only value has no Size
            // and no Width.
            case TokenType.KeywordAuto:
            case TokenType.KeywordLandscape:
            case TokenType.KeywordPortrait:
            {
                this.m_orientation = EnumParser.GetConvertor<PageOrientation>().Convert(term);
                break;
            }
            case TokenType.KeywordA5:
            case TokenType.KeywordA4:
            case TokenType.KeywordA3:
            case TokenType.KeywordB5:
            case TokenType.KeywordB4:
            case TokenType.KeywordLetter:
            case TokenType.KeywordLegal:
            case TokenType.KeywordLedger:
            {
                this.m_pageSize = EnumParser.GetConvertor<PageSize>().Convert(term);
                break;
            }
            default:
            {
                // Lengths fill the width first and then the height, so a third length throws at
                // that term.
                Length length = new LengthParser(false).Parse(term);

                if (this.m_width == null)
                {
                    this.m_width = length;
                }
                else if (this.m_height == null)
                {
                    this.m_height = length;
                }
                else
                {
                    throw new CssParseException(term);
                }
                break;
            }
        }
    }

    public Length Width
    {
        get { return this.m_width; }
    }

    public Length Height
    {
        get { return this.m_height; }
    }

    public PageSize? Size
    {
        get { return this.m_pageSize; }
    }

    public PageOrientation? Orientation
    {
        get { return this.m_orientation; }
    }

    protected override string Format
    {
        get
        {
            StringBuilder builder = new StringBuilder();

            // A named size wins over explicit lengths when both were given, and the lengths are
            // then not written.
            if (this.m_pageSize.HasValue)
            {
                builder.Append(EnumParser.GetConvertor<PageSize>().ConvertTo(this.m_pageSize.Value));
            }
            else if (this.m_width != null)
            {
                builder.AppendFormat("{0} {1}", this.m_width, this.m_height);
            }

            if (this.m_orientation.HasValue)
            {
                // Text is added before the orientation only when a size or lengths were already
                // written, so an orientation alone starts the output.
                if (builder.Length != 0)
                {
                    builder.Append(PdfNamedAction.DecodeString("", 19));
                }
                builder.Append(EnumParser.GetConvertor<PageOrientation>().ConvertTo(this.m_orientation.Value));
            }

            return builder.ToString();
        }
    }

    internal static PageSizeValue CreateAuto
    {
        get
        {
            // The literal is only the token text, while the KeywordAuto token type is what Parse
            // switches on, so the result carries an auto orientation and no size or lengths.
            const string pageSize = "page-size";
            return new PageSizeValue(
                new TokenReader[]
                {
                    new TokenReader(
                        pageSize,
                        TokenType.KeywordAuto,
                        CssDefaultValues.EmptyLocation)
                });
        }
    }
}
