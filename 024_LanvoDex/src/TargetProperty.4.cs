/*
 * Turns the tokens of a target animation property into matcher components, sorting each token by
 * its type into one of three matcher kinds, and supplies a default list. It does this through
 * overrides of AnimationPropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetProperty : AnimationPropertyBase {
    internal TargetProperty(ComponentValue token, IList<ComponentValue> relatedTokens) : base(PropertyType.Target, token, relatedTokens) {
    }

    private TargetProperty() {
    }

    /// <summary>
    /// Each token becomes its own one-token matcher, added to the passed-in list in input order, so
    /// the tokens front and "x" give a CurrentTargetMatcher and then a NamedTargetMatcher. The
    /// first token of any other type throws CssParseException, and matchers added before it stay in
    /// values.
    /// </summary>
    protected override ComponentList ParseTargetList(IList<ComponentValue> tokens, ComponentList values) {
        foreach (var token in tokens) {
            switch (token.GetTokenType()) {
                case TokenType.KeywordFront:
                case TokenType.KeywordBack:
                case TokenType.KeywordAbove:
                case TokenType.KeywordBehind:
                    values.Add(new CurrentTargetMatcher(GetToken(), new [] { token }));
                    break;
                case TokenType.String:
                case TokenType.KeywordNew:
                case TokenType.KeywordCurrent:
                case TokenType.KeywordRoot:
                case TokenType.KeywordParent:
                case TokenType.KeywordModal:
                    values.Add(new NamedTargetMatcher(GetToken(), new [] { token }));
                    break;
                case TokenType.KeywordNone:
                case TokenType.KeywordWindow:
                case TokenType.KeywordTab:
                    values.Add(new WindowTargetMatcher(GetToken(), new [] { token }));
                    break;
                default:
                    throw new CssParseException(token);
            }
        }
        return values;
    }
    
    /// <summary>
    /// Builds one default matcher of each kind: named first, then window, then current.
    /// </summary>
    protected override ComponentList CreateDefaultTargets() {
        var values = new ComponentList();
        values.Add(NamedTargetMatcher.CreateDefault());
        values.Add(WindowTargetMatcher.CreateDefault());
        values.Add(CurrentTargetMatcher.CreateDefault());
        return values;
    }

    /// <summary>
    /// Returns a fresh instance made through the private parameterless constructor.
    /// </summary>
    protected override ComponentFactory<AnimationComponentBase> CreateFactory() {
        return new TargetProperty();
    }
}
