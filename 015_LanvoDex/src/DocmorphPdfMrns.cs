using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class DefaultProvider : FilterBase {

    public override ColorModifier Create() {
        return new DefaultProvider();
    }
}

internal class WordSpanLayout : SpanLayoutBase {

    public override BasicLayoutSpanType GetSpanType() {
        return BasicLayoutSpanType.Word;
    }
}

internal class ChildNodeList : NodeListBase {

    private readonly DomNode parent;

    public ChildNodeList(DomNode parent) {
        this.parent = parent;
    }

    public override DomNode this[int index] {
        get {
            if (index < 0) {
                return null;
            }

            DomNode node = parent.gmn();
            while (node != null) {
                if (index == 0) {
                    return node;
                }

                node = node.ᜥ();
                index--;
            }

            return null;
        }
    }

    public override int Count {
        get {
            int count = 0;
            DomNode node = parent.gmn();
            while (node != null) {
                count++;
                node = node.ᜥ();
            }

            return count;
        }
    }

    public override IEnumerator<DomNode> GetEnumerator() {
        return new NodeEnumerator2(parent);
    }
}

#if LANVODEX_CSS_WORD_GROUP
internal class RangeValidator : RuleBase, IAspectMatcher {

    public RangeValidator(TokenReader reader, TokenReader token)
        : base(reader, token) {
        if (ᜀ() != 0 && ᜀ() != 1) {
            throw new ParseException(token);
        }
    }

    public RangeValidator(TokenReader reader)
        : base(reader, 1) {
    }

    public override bool IsSatisfied(CssValue value) {
        if (ᜀ() == 1 && value.ᜃ()) {
            return true;
        }

        if (ᜀ() == 0) {
            return !value.ᜃ();
        }

        return false;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class AspectRatioCondition2 : CssPropertyParser, IAspectMatcher {

    private float ratioWidth;
    private float ratioHeight;

    public AspectRatioCondition2(TokenReader reader, TokenReader token)
        : base(reader, token) {
        if (token.ᜅ() != TokenType.AspectRatio) {
            throw new ParseException(token);
        }

        using (TokenEnumerator numbers = NumericHelper.ᜀ(token.ᜄ(), NumericHelper.NumberType.Number)) {
            numbers.MoveNext();
            ratioWidth = new CssLengthParser(true).ᜀ(numbers.ᜂ()).ᜇ();
            numbers.MoveNext();
            ratioHeight = new CssLengthParser(true).ᜀ(numbers.ᜂ()).ᜇ();
        }
    }

    public override bool MatchesAspectRatio(CssValue value) {
        return ratioWidth / ratioHeight == (float)value.ᜆ().Width / (float)value.ᜆ().Height;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class VerticalAlignParser : sprᴉ<VerticalAlign> {

    public override string ToCssKeyword(VerticalAlign value) {
        switch (value) {
            case VerticalAlign.Baseline:
                return PdfNamedAction.b("", 15);
            case VerticalAlign.Sub:
                return PdfNamedAction.b("", 15);
            case VerticalAlign.Super:
                return PdfNamedAction.b("", 15);
            case VerticalAlign.Top:
                return PdfNamedAction.b("", 15);
            case VerticalAlign.TextTop:
                return PdfNamedAction.b("", 15);
            case VerticalAlign.Middle:
                return PdfNamedAction.b("", 15);
            case VerticalAlign.Bottom:
                return PdfNamedAction.b("", 15);
            case VerticalAlign.TextBottom:
                return PdfNamedAction.b("", 15);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 15));
        }
    }

    public override bool TryParseToken(TokenReader reader, out VerticalAlign result) {
        switch (reader.ᜅ()) {
            case TokenType.KeywordTop:
                result = VerticalAlign.Top;
                return true;
            case TokenType.KeywordBottom:
                result = VerticalAlign.Bottom;
                return true;
            case TokenType.KeywordBaseline:
                result = VerticalAlign.Baseline;
                return true;
            case TokenType.KeywordMiddle:
                result = VerticalAlign.Middle;
                return true;
            case TokenType.KeywordSub:
                result = VerticalAlign.Sub;
                return true;
            case TokenType.KeywordSuper:
                result = VerticalAlign.Super;
                return true;
            case TokenType.KeywordTextTop:
                result = VerticalAlign.TextTop;
                return true;
            case TokenType.KeywordTextBottom:
                result = VerticalAlign.TextBottom;
                return true;
            default:
                result = VerticalAlign.Baseline;
                return false;
        }
    }

    public override bool TryParseKeyword(string value, out VerticalAlign result) {
        string keyword = value.ToLower();
        if (keyword == PdfNamedAction.b("", 7)) {
            result = VerticalAlign.Baseline;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 7)) {
            result = VerticalAlign.Middle;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 7)) {
            result = VerticalAlign.Sub;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 7)) {
            result = VerticalAlign.Super;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 7)) {
            result = VerticalAlign.TextTop;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 7)) {
            result = VerticalAlign.TextBottom;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 7)) {
            result = VerticalAlign.Top;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 7)) {
            result = VerticalAlign.Bottom;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("", 7));
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class TargetPositionParser : sprᴉ<TargetPosition> {

    public override string ToCssKeyword(TargetPosition value) {
        switch (value) {
            case TargetPosition.Above:
                return PdfNamedAction.b("", 13);
            case TargetPosition.Behind:
                return PdfNamedAction.b("", 13);
            case TargetPosition.Front:
                return PdfNamedAction.b("", 13);
            case TargetPosition.Back:
                return PdfNamedAction.b("", 13);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 13));
        }
    }

    public override bool TryParseToken(TokenReader reader, out TargetPosition result) {
        switch (reader.ᜅ()) {
            case TokenType.KeywordBehind:
                result = TargetPosition.Behind;
                return true;
            case TokenType.KeywordAbove:
                result = TargetPosition.Above;
                return true;
            case TokenType.KeywordFront:
                result = TargetPosition.Front;
                return true;
            case TokenType.KeywordBack:
                result = TargetPosition.Back;
                return true;
            default:
                result = TargetPosition.Above;
                return false;
        }
    }

    public override bool TryParseKeyword(string value, out TargetPosition result) {
        string keyword = value.ToLower();
        if (keyword == PdfNamedAction.b("", 14)) {
            result = TargetPosition.Above;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 14)) {
            result = TargetPosition.Behind;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 14)) {
            result = TargetPosition.Front;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 14)) {
            result = TargetPosition.Back;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("", 14));
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class RubyPositionParser : sprᴉ<RubyPosition> {

    public override string ToCssKeyword(RubyPosition value) {
        switch (value) {
            case RubyPosition.Before:
                return PdfNamedAction.b("", 1);
            case RubyPosition.After:
                return PdfNamedAction.b("", 1);
            case RubyPosition.InterCharacter:
                return PdfNamedAction.b("", 1);
            case RubyPosition.Inline:
                return PdfNamedAction.b("", 1);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 1));
        }
    }

    public override bool TryParseToken(TokenReader reader, out RubyPosition result) {
        switch (reader.ᜅ()) {
            case TokenType.KeywordInline:
                result = RubyPosition.Inline;
                return true;
            case TokenType.KeywordBefore:
                result = RubyPosition.Before;
                return true;
            case TokenType.KeywordAfter:
                result = RubyPosition.After;
                return true;
            case TokenType.KeywordInterCharacter:
                result = RubyPosition.InterCharacter;
                return true;
            default:
                result = RubyPosition.Before;
                return false;
        }
    }

    public override bool TryParseKeyword(string value, out RubyPosition result) {
        string keyword = value.ToLower();
        if (keyword == PdfNamedAction.b("", 5)) {
            result = RubyPosition.Before;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 5)) {
            result = RubyPosition.After;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 5)) {
            result = RubyPosition.InterCharacter;
            return true;
        }

        if (keyword == PdfNamedAction.b("", 5)) {
            result = RubyPosition.Inline;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("", 5));
    }
}
#endif
