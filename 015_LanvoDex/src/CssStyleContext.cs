/// <summary>
/// Evaluates the style properties of one element within a cascaded style scope and exposes them for
/// lookup and enumeration. The constructor does most of the work: it applies the element's counter
/// resets and then its counter increments to the shared StyleVisitor. When settings are supplied,
/// it then looks up the node whose name matches the element's animation name and stores that node's
/// styles. Every lookup method reads from the same CascadedStyleSet, keyed by the element's first
/// sibling, so the scope must hold the cascaded values before the context is built.
/// </summary>
internal abstract class CssStyleContext : System.Collections.Generic.IEnumerable<ICssProperty>, IStyleSet
{
    private readonly CascadedStyleSet styles;

    private readonly PseudoElementNode element;

    /// <summary>
    /// Stays null when no element is given. It is passed to every scope lookup below, so those
    /// lookups then run without a sibling node.
    /// </summary>
    private readonly PseudoElementNode firstSibling;

    private StyleVisitor visitor;

    /// <summary>
    /// Stays null unless settings were passed and a node matched the animation name.
    /// </summary>
    private OrderedStyleCollection result;

    internal CascadedStyleSet CurrentScope()
    {
        return styles;
    }

    public StyleVisitor Visitor()
    {
        return visitor;
    }

    internal PseudoElementNode Element()
    {
        return element;
    }

    internal OrderedStyleCollection Result()
    {
        return result;
    }

    /// <summary>
    /// Resets are applied before increments, so when an element both resets and increments the same
    /// counter, the increment acts on the value just reset. Counters live on the visitor, which
    /// spans many contexts, so these changes carry over to later elements.
    /// </summary>
    internal CssStyleContext(CascadedStyleSet A_0, LayoutSettings A_1, PseudoElementNode A_2, StyleVisitor A_3)
    {
        styles = A_0;
        element = A_2;
        if (PseudoElementNode.IsDifferentNode(A_2, null))
        {
            firstSibling = A_2.GetFirstSibling();
        }
        visitor = A_3;
        // Falls back to the initial value when the scope has no counter-reset, and a value of none
        // skips the whole loop.
        CounterSet resets = this.GetValueOr<CounterResetProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.CounterReset, CounterResetProperty.CreateInitial()).Value();
        if (!resets.IsNone())
        {
            System.Collections.Generic.IEnumerator<CounterSet.CounterEntry> enumerator = resets.GetItems().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    CounterSet.CounterEntry current = enumerator.Current;
                    // Creates the counter on its first mention, so that the GetCounter calls below
                    // can find it.
                    if (!A_3.HasCounter(current.GetName()))
                    {
                        A_3.AddCounter(current.GetName());
                    }
                    // An entry with an explicit number resets to that number. Otherwise the
                    // parameterless Reset is used.
                    if (current.HasValue())
                    {
                        A_3.GetCounter(current.GetName()).Reset(current.GetValue());
                    }
                    else
                    {
                        A_3.GetCounter(current.GetName()).Reset();
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
        }
        CounterSet increments = this.GetValueOr<CounterIncrementDeclaration>(LanvoDex.General.Paper.Css.Model.PropertyType.CounterIncrement, CounterIncrementDeclaration.CreateDefault()).Value();
        if (!increments.IsNone())
        {
            System.Collections.Generic.IEnumerator<CounterSet.CounterEntry> enumerator2 = increments.GetItems().GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    CounterSet.CounterEntry current2 = enumerator2.Current;
                    if (!A_3.HasCounter(current2.GetName()))
                    {
                        A_3.AddCounter(current2.GetName());
                    }
                    if (current2.HasValue())
                    {
                        A_3.GetCounter(current2.GetName()).Increment(current2.GetValue());
                    }
                    else
                    {
                        A_3.GetCounter(current2.GetName()).Increment();
                    }
                }
            }
            finally
            {
                if (enumerator2 != null)
                {
                    enumerator2.Dispose();
                }
            }
        }
        // The animation lookup runs only when settings are supplied. The early return for none is
        // safe because this is the constructor's last step.
        if (A_1 != null)
        {
            AnimationSet animations = this.ResolveValue<AnimationNameProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationName, AnimationNameProperty.CreateDefault()).Value();
            if (animations.IsNone())
            {
                return;
            }
            System.Collections.Generic.IEnumerator<ContentNode> enumerator3 = A_1.GetEnumerator();
            try
            {
                while (enumerator3.MoveNext())
                {
                    ContentNode current3 = enumerator3.Current;
                    // The name comparison ignores case, and the first matching node wins because
                    // of the break.
                    if (current3.GetName().Equals(animations.GetName(), System.StringComparison.OrdinalIgnoreCase))
                    {
                        result = current3.GetStyles();
                        break;
                    }
                }
            }
            finally
            {
                if (enumerator3 != null)
                {
                    enumerator3.Dispose();
                }
            }
        }
    }

    public bool HasProperty(LanvoDex.General.Paper.Css.Model.PropertyType A_0)
    {
        // This and the lookups below all delegate to the current scope, keyed by the first
        // sibling.
        return CurrentScope().Has(A_0, firstSibling);
    }

    /// <summary>
    /// Reads by key with no default, and returns whatever the scope returns.
    /// </summary>
    internal T0 FindValue<T0>(LanvoDex.General.Paper.Css.Model.PropertyType A_0) where T0 : CssProperty
    {
        return CurrentScope().GetByKey<T0>(A_0, firstSibling);
    }

    internal T0 ResolveValue<T0>(LanvoDex.General.Paper.Css.Model.PropertyType A_0) where T0 : CssProperty
    {
        return CurrentScope().Find<T0>(A_0, firstSibling);
    }

    /// <summary>
    /// Unlike GetValueOr, this reads with GetByKey. When the found value is important and an
    /// element exists, it returns the scope's Get result for the key without the sibling argument.
    /// The default is returned only when nothing is found.
    /// </summary>
    internal T0 ResolveValue<T0>(LanvoDex.General.Paper.Css.Model.PropertyType A_0, T0 A_1) where T0 : CssProperty
    {
        T0 val = CurrentScope().GetByKey<T0>(A_0, firstSibling);
        if ((object)val != null)
        {
            if (val.IsImportant() && PseudoElementNode.IsDifferentNode(element, null))
            {
                return CurrentScope().Get<T0>(A_0);
            }
            return val;
        }
        return A_1;
    }

    /// <summary>
    /// Reads with Find rather than GetByKey, and substitutes the default when the result is null.
    /// </summary>
    internal T0 GetValueOr<T0>(LanvoDex.General.Paper.Css.Model.PropertyType A_0, T0 A_1) where T0 : CssProperty
    {
        T0 val = CurrentScope().Find<T0>(A_0, firstSibling);
        if ((object)val != null)
        {
            return val;
        }
        return A_1;
    }

    /// <summary>
    /// Looks the property up by its type alone instead of by a PropertyType key, with the same null
    /// fallback.
    /// </summary>
    internal T0 GetValueOr<T0>(T0 A_0) where T0 : CssProperty
    {
        T0 val = CurrentScope().Get<T0>(firstSibling);
        if ((object)val != null)
        {
            return val;
        }
        return A_0;
    }

    /// <summary>
    /// Enumerates the scope's properties only; the counter changes and the stored result are not
    /// included.
    /// </summary>
    public System.Collections.Generic.IEnumerator<ICssProperty> GetEnumerator()
    {
        return CurrentScope().GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
