/// <summary>
/// Ranks selectors by summing weights. A wrapper is unwrapped first; universal scores 0,
/// NamedActionFilter 100, class, attribute and selector-list 10, name-match and type selectors 1.
/// Any other selector is treated as a CompositeCondition whose left and right scores are added, so
/// a type plus a class gives 11. GetSelectorSpecificity adds 1000 for important declarations, and
/// 10000 more when the owner stylesheet's source kind, after following indexed sources to their
/// base, is User. The two Compare methods return CompareTo of these ranks.
/// </summary>
internal static class SpecificityComparer
{
    public static int CompareSpecificity(ActionFilterBase left, ActionFilterBase right)
    {
        return GetSpecificity(left).CompareTo(GetSpecificity(right));
    }

    public static int CompareSelectors(CssPropertyBase left, CssPropertyBase right)
    {
        return SpecificityComparer.GetSelectorSpecificity(left).CompareTo(SpecificityComparer.GetSelectorSpecificity(right));
    }

    public static int GetSelectorSpecificity(CssPropertyBase selector)
    {
        int rank;
        rank = GetSpecificity(selector.GetValueSource());
        if (selector.IsImportant())
        {
            rank += 1000;

            if (GetSourceType(selector.GetOwner().ParentStyleSheet().Source()) == CssSource.SourceType.User)
            {
                rank += 10000;
            }
        }

        return rank;
    }

    public static CssSource.SourceType GetSourceType(CssSource source)
    {
        if (source.Kind() == CssSource.SourceType.Indexed)
        {
            return GetSourceType(((IndexedSource)source).BaseSource());
        }

        return source.Kind();
    }

    public static int GetSpecificity(ActionFilterBase selector)
    {
        if (selector is WrapperSelector)
        {
            selector = ((WrapperSelector)selector).Inner();
        }

        if (selector is UniversalSelector)
        {
            return 0;
        }
        else if (selector is NamedActionFilter)
        {
            return 100;
        }
        else if (selector is ClassNameMatcher)
        {
            return 10;
        }
        else if (selector is AttributeMatcher)
        {
            return 10;
        }
        else if (selector is CssSelectorList)
        {
            return 10;
        }
        else if (selector is NameMatchSelector)
        {
            return 1;
        }
        else if (selector is TypeSelector)
        {
            return 1;
        }
        else
        {
            var language = selector as CompositeCondition;
            return GetSpecificity(language.Left()) + GetSpecificity(language.Right());
        }
    }
}
