/*
 * Collects strings in insertion order for a multi-level string chart item; FirstValue reads the
 * first one added, and ToArray copies all of them into a new array.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

class StringListValue : ChartItem
{
    public StringListValue(int index) : 
            base(index, DmlChartValueType.MultiLvlString)
    {
    }
    
    internal override string FirstValue()
    {
        // Throws if nothing has been added yet.
        return (string)values[0];
    }
    
    internal override float GetNextIndex()
    {
        // Returns the index after this item's own, as a float; index 3 gives 4.
        return GetIndex() + 1;
    }
    
    internal override bool IsHidden()
    {
        return false;
    }
    
    protected override string[] ToArray()
    {
        string[] result = new string[values.Count];
        values.CopyTo(result, 0);
        return result;
    }
    
    internal void Add(string value)
    {
        values.Add(value);
    }
    
    private readonly System.Collections.ArrayList values = new System.Collections.ArrayList();
}
