using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Linq;

/// <summary>
/// Represents conjunction of two media conditions.
/// </summary>
internal class AndCondition : CompositeCondition, IMediaCondition
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AndCondition"/> class.
    /// </summary>
    /// <param name="left">The left condition.</param>
    /// <param name="right">The right condition.</param>
    public AndCondition(IMediaCondition left, IMediaCondition right)
    {
        this.Left = left;
        this.Right = right;
    }

    /// <summary>
    /// Verifies that specified context meets criteria of condition.
    /// </summary>
    /// <param name="context">Media context</param>
    /// <returns>Result of verification</returns>
    public override bool IsMatch(MediaContext context)
    {
        if (this.Left.Evaluate(context))
        {
            return this.Right.Evaluate(context);
        }
        return false;
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
    public override string ToString()
    {
        return string.Concat(this.Left, " and ", this.Right);
    }
}
