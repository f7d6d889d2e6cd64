/*
 * Matches the current element when one attribute's value, split on a separator into non-empty
 * entries, holds an entry equal to this selector's raw text. The attribute name and the separator
 * both come from PdfNamedAction.b with the same key.
 */
using System;

internal class ClassListMatcher : AttributeSequence
{
    // Constructor
    internal ClassListMatcher(Token token) : base(token) { }

    internal override bool Matches(MatchContext context)
    {
        int key = 7;
        // An element without the attribute never matches, so the value read below is only fetched
        // once the attribute is known to exist.
        if (!AttributeSequence.HasAttribute(context.afst(), LanvoDex.Actions.PdfNamedAction.b("", key)))
        {
            return false;
        }

        // RemoveEmptyEntries means leading, trailing or repeated separators add no empty entries.
        string[] array = AttributeSequence.GetAttributeValue(context.afst(), LanvoDex.Actions.PdfNamedAction.b("", key)).Split(new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b("", key)
        }, StringSplitOptions.RemoveEmptyEntries);
        for (int j = 0; j < array.Length; j++)
        {
            string value = array[j];
            // The comparison is exact when context.afsq().szs() is true and ordinal
            // case-insensitive otherwise; the first equal entry returns true.
            if (context.afsq().szs())
            {
                if (RawText().Equals(value))
                {
                    return true;
                }
            }
            else if (RawText().Equals(value, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
}
