/*
 * A multi-level string data point. It keeps its label lines in the order they are added, returns
 * them as a new array and reports a value based on its rank.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal class MultiLevelStringValue : DataPoint2
{
    private readonly ArrayList labels;

    public MultiLevelStringValue(int index) : base(index, DmlChartValueType.MultiLvlString)
    {
        this.labels = new ArrayList();
    }

    [SpecialName]
    internal override string GetLabel()
    {
        // The first label added is used as the label, so AddLabel must run at least once first;
        // with an empty list, index 0 is out of range.
        return (string) this.labels[0];
    }

    [SpecialName]
    internal override float Value
    {
        get
        {
            // The value is based on position, not on any text: Rank 0 gives 1 and Rank 4 gives 5.
            return (this.Rank + 1);
        }
    }

    [SpecialName]
    internal override bool IsEmpty()
    {
        // It always reports that it is not empty, even when no labels were added.
        return false;
    }

    protected override string[] GetLabelLines()
    {
        string[] array = new string[this.labels.Count];
        this.labels.CopyTo(array, 0);
        return array;
    }

    internal void AddLabel(string label)
    {
        this.labels.Add(label);
    }
}
