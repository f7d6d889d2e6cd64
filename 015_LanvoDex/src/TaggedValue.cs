/*
 * Bundles a page number, a text label and any payload object in public fields.
 */
using System;

internal class TaggedValue
{
    #region constructure
    public TaggedValue(int pageNumber, string label, Object payload)
    {
        this.pageNumber = pageNumber;
        this.Label = label;
        this.Payload = payload;
    }
    #endregion

    /// <summary>
    /// Label validity rests wholly on DataUtilities.IsNonEmpty.
    /// </summary>
    public bool IsLabelValid()
    {
        return DataUtilities.IsNonEmpty(Label);
    }

    #region variable

    public int pageNumber;

    public string Label;

    public Object Payload;

    #endregion

}
