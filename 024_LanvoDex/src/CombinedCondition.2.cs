/*
 * Combines two conditions with a logical AND. The second condition is checked only when the first
 * one matches. The text form joins both conditions with a comma.
 */
using System.Text;

internal class CombinedCondition : ConditionGroup, ICondition
{
    public CombinedCondition(ICondition first, ICondition second)
    {
        this.first = first;
        this.second = second;
    }

    public override bool Evaluate(MediaContext context)
    {
        if (this.first.Matches(context))
        {
            return this.second.Matches(context);
        }
        return false;
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append(this.first);
        sb.Append(", ");
        sb.Append(this.second);
        return sb.ToString();
    }
}
