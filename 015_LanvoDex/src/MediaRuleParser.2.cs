/*
 * Turns a media text into one StylesheetRuleParser per media item, using the items
 * MediaTypes.Split returns with the stored references flag. Invalid media text yields an empty
 * array. Any exception raised during splitting or the array conversion also yields an empty array.
 */
using System;
using System.Collections;

internal class MediaRuleParser : RuleParser
{
    private readonly string mediaText;
    private readonly bool allowReferences;

    public MediaRuleParser(string mediaText, bool allowReferences)
    {
        this.mediaText = mediaText;
        this.allowReferences = allowReferences;
    }

    public string MediaText()
    {
        return this.mediaText;
    }

    public bool AllowReferences()
    {
        return this.allowReferences;
    }

    internal override RuleItem[] GetValues()
    {
        ArrayList parsers;
        try
        {
            if (!MediaTypes.IsValid(this.mediaText))
            {
                return new RuleItem[0];
            }

            parsers = new ArrayList();

            foreach (string mediaItem in MediaTypes.Split(this.mediaText, this.allowReferences))
            {
                parsers.Add(new StylesheetRuleParser(mediaItem));
            }

            // ToArray with typeof(RuleItem) requires every element to be a RuleItem. If the
            // conversion fails, the catch below returns an empty array.
            return (RuleItem[])parsers.ToArray(typeof(RuleItem));
        }
        catch (Exception)
        {
            return new RuleItem[0];
        }
    }
}
