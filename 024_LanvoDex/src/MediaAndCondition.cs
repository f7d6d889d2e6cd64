/*
 * Combines two conditions with a logical and, checking each through Validate and rendering both
 * around a decoded separator.
 */
using LanvoDex.Actions;

/// <summary>
/// Represents two media conditions that must both match.
/// </summary>
internal partial class MediaAndCondition : MediaCompoundCondition, IMediaCondition
{
    public MediaAndCondition(IMediaCondition first, IMediaCondition second)
    {
        firstCondition = first;
        secondCondition = second;
    }

    public override bool Evaluate(MediaEvaluationContext context)
    {
        // The second condition is validated only when the first passes, so a failing first
        // condition short-circuits the check.
        if (firstCondition.Validate(context))
        {
            return secondCondition.Validate(context);
        }

        return false;
    }

    public override string ToString()
    {
        int key = 6;
        return string.Concat(firstCondition, PdfNamedAction.DecodeString("", key), secondCondition);
    }
}
