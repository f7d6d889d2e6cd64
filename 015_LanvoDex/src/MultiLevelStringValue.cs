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
        return (string) this.labels[0];
    }

    [SpecialName]
    internal override float __n5feceb66ffc86f38d952786c()
    {
        return (this.get_Rank() + 1);
    }

    [SpecialName]
    internal override bool IsEmpty()
    {
        return false;
    }

    protected override string[] __nef2d127de37b942baad06145()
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
