/// <summary>
/// Matches tests a single value. Because Matcher2 is itself a Combinator2, matchers can be combined
/// into larger trees. Or wraps this matcher and another combinator in an OrCombinator, And wraps
/// them in an AndCombinator, and Not wraps this matcher in a NotPredicate. The |, &amp; and ~
/// operators simply forward to Or, And and Not.
/// </summary>
internal abstract class Matcher2<T0>: Combinator2<T0>
{
    public abstract bool Matches(T0 o);

    public static Combinator2<T0> operator |(Matcher2<T0> arg0, Matcher2<T0> arg1)
    {
        return arg0.Or(arg1);
    }

    public static Combinator2<T0> operator &(Matcher2<T0> arg0, Matcher2<T0> arg1)
    {
        return arg0.And(arg1);
    }

    public static Combinator2<T0> operator ~(Matcher2<T0> arg0)
    {
        return arg0.Not();
    }

    public static bool operator false(Matcher2<T0> arg0)
    {
        return false;
    }

    public static bool operator true(Matcher2<T0> arg0)
    {
        return false;
    }


    public Combinator2<T0> Or(Combinator2<T0> other)
    {
        return new OrCombinator<T0>(this, other);
    }

    public Combinator2<T0> And(Combinator2<T0> other)
    {
        return new AndCombinator<T0>(this, other);
    }

    public Combinator2<T0> Not()
    {
        return new NotPredicate<T0>(this);
    }
}
