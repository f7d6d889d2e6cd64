using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.Xmp;

#if LANVODEX_015_CSSVALUECONVERTER_COPIES
// Out: the compiled LineStackingStrategyConverter is 015 LineStackingStrategyConverter.cs (ValueParser2<T>, the registry's converter base); this copy is on CssValueConverter<T>, held by no folder.
internal class LineStackingStrategyConverter : CssValueConverter<LineStackingStrategy>
{
    public override string Format(LineStackingStrategy value)
    {
        switch (value)
        {
            case LineStackingStrategy.InlineLineHeight:
                return PdfNamedAction.b("", 9);
            case LineStackingStrategy.BlockLineHeight:
                return PdfNamedAction.b("", 9);
            case LineStackingStrategy.MaxHeight:
                return PdfNamedAction.b("", 9);
            case LineStackingStrategy.GridHeight:
                return PdfNamedAction.b("", 9);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 9));
        }
    }

    public override bool TryParse(TokenReader reader, out LineStackingStrategy result)
    {
        switch (reader.Kind)
        {
            case TokenType.KeywordInlineLineHeight:
                result = LineStackingStrategy.InlineLineHeight;
                return true;
            case TokenType.KeywordBlockLineHeight:
                result = LineStackingStrategy.BlockLineHeight;
                return true;
            case TokenType.KeywordMaxHeight:
                result = LineStackingStrategy.MaxHeight;
                return true;
            case TokenType.KeywordGridHeight:
                result = LineStackingStrategy.GridHeight;
                return true;
            default:
                result = LineStackingStrategy.InlineLineHeight;
                return false;
        }
    }

    public override bool TryParse(string text, out LineStackingStrategy result)
    {
        string lower = text.ToLower();
        if (lower == PdfNamedAction.b("", 8))
        {
            result = LineStackingStrategy.InlineLineHeight;
            return true;
        }
        if (lower == PdfNamedAction.b("", 8))
        {
            result = LineStackingStrategy.BlockLineHeight;
            return true;
        }
        if (lower == PdfNamedAction.b("", 8))
        {
            result = LineStackingStrategy.MaxHeight;
            return true;
        }
        if (lower == PdfNamedAction.b("", 8))
        {
            result = LineStackingStrategy.GridHeight;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 8));
    }
}
#endif

internal class FontVariantPositionConverter : ValueParser2<FontVariantPosition>
{
    public override string Format(FontVariantPosition value)
    {
        switch (value)
        {
            case FontVariantPosition.Normal:
                return PdfNamedAction.b("", 2);
            case FontVariantPosition.Sub:
                return PdfNamedAction.b("", 2);
            case FontVariantPosition.Super:
                return PdfNamedAction.b("", 2);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 2));
        }
    }

    public override bool TryParse(string text, out FontVariantPosition result)
    {
        string lower = text.ToLower();
        if (lower == PdfNamedAction.b("", 0))
        {
            result = FontVariantPosition.Normal;
            return true;
        }
        if (lower == PdfNamedAction.b("", 0))
        {
            result = FontVariantPosition.Sub;
            return true;
        }
        if (lower == PdfNamedAction.b("", 0))
        {
            result = FontVariantPosition.Super;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 0));
    }

    public override bool TryParse(TokenReader reader, out FontVariantPosition result)
    {
        TokenType tokenType = reader.Kind;
        if (tokenType == TokenType.KeywordNormal)
        {
            result = FontVariantPosition.Normal;
            return true;
        }
        switch (tokenType)
        {
            case TokenType.KeywordSub:
                result = FontVariantPosition.Sub;
                return true;
            case TokenType.KeywordSuper:
                result = FontVariantPosition.Super;
                return true;
        }
        result = FontVariantPosition.Normal;
        return false;
    }
}

internal class EmptyCellsConverter : ValueParser2<EmptyCells>
{
    public override string Format(EmptyCells value)
    {
        switch (value)
        {
            case EmptyCells.Show:
                return PdfNamedAction.b("", 15);
            case EmptyCells.Hide:
                return PdfNamedAction.b("", 15);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 15));
        }
    }

    public override bool TryParse(string text, out EmptyCells result)
    {
        string lower = text.ToLower();
        if (lower == PdfNamedAction.b("", 4))
        {
            result = EmptyCells.Hide;
            return true;
        }
        if (lower == PdfNamedAction.b("", 4))
        {
            result = EmptyCells.Show;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 4));
    }

    public override bool TryParse(TokenReader reader, out EmptyCells result)
    {
        switch (reader.Kind)
        {
            case TokenType.KeywordShow:
                result = EmptyCells.Show;
                return true;
            case TokenType.KeywordHide:
                result = EmptyCells.Hide;
                return true;
            default:
                result = EmptyCells.Show;
                return false;
        }
    }
}

internal class CaptionSideConverter : ValueParser2<CaptionSide>
{
    public override string Format(CaptionSide value)
    {
        switch (value)
        {
            case CaptionSide.Top:
                return PdfNamedAction.b("", 11);
            case CaptionSide.Bottom:
                return PdfNamedAction.b("", 11);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 11));
        }
    }

    public override bool TryParse(string text, out CaptionSide result)
    {
        string lower = text.ToLower();
        if (lower == PdfNamedAction.b("", 2))
        {
            result = CaptionSide.Bottom;
            return true;
        }
        if (lower == PdfNamedAction.b("", 2))
        {
            result = CaptionSide.Top;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }

    public override bool TryParse(TokenReader reader, out CaptionSide result)
    {
        switch (reader.Kind)
        {
            case TokenType.KeywordTop:
                result = CaptionSide.Top;
                return true;
            case TokenType.KeywordBottom:
                result = CaptionSide.Bottom;
                return true;
            default:
                result = CaptionSide.Top;
                return false;
        }
    }
}

internal class BookmarkStateConverter : ValueParser2<BookmarkState>
{
    public override string Format(BookmarkState value)
    {
        switch (value)
        {
            case BookmarkState.Open:
                return PdfNamedAction.b("", 6);
            case BookmarkState.Closed:
                return PdfNamedAction.b("", 6);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 6));
        }
    }

    public override bool TryParse(string text, out BookmarkState result)
    {
        string lower = text.ToLower();
        if (lower == PdfNamedAction.b("", 5))
        {
            result = BookmarkState.Open;
            return true;
        }
        if (lower == PdfNamedAction.b("", 5))
        {
            result = BookmarkState.Closed;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 5));
    }

    public override bool TryParse(TokenReader reader, out BookmarkState result)
    {
        TokenType tokenType = reader.Kind;
        if (tokenType == TokenType.KeywordOpen)
        {
            result = BookmarkState.Open;
            return true;
        }
        if (tokenType == TokenType.KeywordClosed)
        {
            result = BookmarkState.Closed;
            return true;
        }
        result = BookmarkState.Open;
        return false;
    }
}

internal class XmpBasicJobTicketSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.BasicJobTicketSchema; }
    }

    protected override string Prefix
    {
        get { return PdfNamedAction.b("", 9); }
    }

    protected override string NamespaceUri
    {
        get { return PdfNamedAction.b("", 6); }
    }

    public XmpArray JobRefs
    {
        get { return GetArray(PdfNamedAction.b("", 6), XmpArrayType.Bag); }
    }

    protected internal XmpBasicJobTicketSchema(XmpMetadata metadata) : base(metadata)
    {
    }
}
