/*
 * Ranks selectors and declared properties with integer weights for the cascade. GetSpecificity
 * walks a selector tree and adds up fixed scores for each part. GetWeight builds on that score and
 * adds bonuses for inherited and user-origin properties. The Compare overloads order two items by
 * these numbers.
 */
using System;

static class SelectorSpecificity
{
    public static int Compare(AttributeSequence x, AttributeSequence y) {
        return GetSpecificity(x).CompareTo(GetSpecificity(y));
    }

    public static int Compare(CssProperty x, CssProperty y) {
        return GetWeight(x).CompareTo(GetWeight(y));
    }
    /// <summary>
    /// Starts from the specificity of the property's values. An inherited property adds 1000, and
    /// an inherited property from a User source adds 11000 in total. For example, a value scoring
    /// 11 that is inherited from a user sheet weighs 11011.
    /// </summary>
    public static int GetWeight(CssProperty property) {
        var weight = GetSpecificity(property.Values());
        if (property.IsInherited()) {
            weight += 1000;
            if (GetSourceType(property.Reader().StyleSheet().Source()) == StyleSource.SourceType.User) {
                weight += 10000;
            }
        }
        return weight;
    }
    
    /// <summary>
    /// Indexed sources wrap another source, so this recurses until it reaches a kind other than
    /// Indexed.
    /// </summary>
    public static StyleSource.SourceType GetSourceType(StyleSource source) {
        if(source.Kind() == StyleSource.SourceType.Indexed) {
            return GetSourceType((source as IndexedStyleSource).Source());
        }
        return source.Kind();
    }
    /// <summary>
    /// A NotRule is unwrapped once and scored by its inner selector. Any type not listed is read as
    /// a BinaryCondition, and its two sides are summed. For example, a NameMatcher joined with a
    /// ClassListMatcher gives 1 + 10 = 11.
    /// </summary>
    public static int GetSpecificity(AttributeSequence selector) {
        if (selector is NotRule) {
            selector = (selector as NotRule).GetInner();
        }
        if (selector is ElementMatchRule) {
            return 0;
        } else if (selector is NamedActionReader) {
            return 100;
        } else if (selector is ClassListMatcher) {
            return 10;
        } else if (selector is SelectorMatcher2) {
            return 10;
        } else if (selector is PseudoClassSelector) {
            return 10;
        } else if (selector is NameMatcher) {
            return 1;
        } else if (selector is PseudoElementSelector) {
            return 1;
        } else {
            var condition = selector as BinaryCondition;
            return GetSpecificity(condition.GetLeft()) + GetSpecificity(condition.GetRight());
        }
    }
}
