/// <summary>
/// Media conditions that compare a parsed value or length with figures taken from a MediaContext.
/// WidthValueCondition rejects a negative value when built from two tokens and uses zero when built
/// from one. A zero value matches any device number above zero; any other value matches only an
/// equal number. WidthEqualCondition tests the length in pixels for equality with the viewport
/// width. Its subclasses override this: MaxWidthCondition tests length &lt;= width and
/// MinWidthCondition tests length &gt;= width. AndCondition calls Matches on its left operand and
/// checks the right one only when the left one matches.
/// </summary>
internal class WidthValueCondition : ValueCondition, IMediaCondition
{
    public WidthValueCondition(CssToken2 token1, CssToken2 token2)
        : base(token1, token2)
    {
        if (GetValue() < 0)
        {
            throw new CssSyntaxException(token2);
        }
    }

    public WidthValueCondition(CssToken2 token1)
        : base(token1, 0)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        if (GetValue() == 0)
        {
            return context.GetDeviceValue().GetNumber() > GetValue();
        }
        return context.GetDeviceValue().GetNumber() == GetValue();
    }
}

internal class WidthEqualCondition : ComparisonCondition, IMediaCondition
{
    public WidthEqualCondition(CssToken2 token1, CssToken2 token2)
        : base(token1, token2)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return GetLength().GetPixels() == context.GetViewportSize().Width;
    }
}

internal class MaxWidthCondition : WidthEqualCondition
{
    public MaxWidthCondition(CssToken2 token1, CssToken2 token2)
        : base(token1, token2)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return GetLength().GetPixels() <= context.GetViewportSize().Width;
    }
}

internal class MinWidthCondition : WidthEqualCondition
{
    public MinWidthCondition(CssToken2 token1, CssToken2 token2)
        : base(token1, token2)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return GetLength().GetPixels() >= context.GetViewportSize().Width;
    }
}

internal class AndCondition : BinaryCondition, IMediaCondition
{
    public AndCondition(IMediaCondition left, IMediaCondition right)
    {
        this.left = left;
        this.right = right;
    }

    public override bool Evaluate(MediaContext context)
    {
        if (left.Matches(context))
        {
            return right.Matches(context);
        }
        return false;
    }

    public override string ToString()
    {
        return string.Concat(left, "", right);
    }
}
