/*
 * Extends NamedElement with a Label string property backed by a plain field, which stays null
 * until it is set.
 */
using System.Diagnostics.CodeAnalysis;

class LabeledItem : NamedElement
{
    #region 
    private string label;
    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }
    #endregion
}
