/*
 * A chart value of the multi-level string type that keeps label strings in the order they are
 * added. HasValue is always false, and Value is the index plus one.
 */
using System;
using System.Collections;
internal class MultiLevelLabels: ChartValue 
{
private readonly ArrayList labels=new ArrayList();
public MultiLevelLabels(int index):base(index,LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.MultiLvlString)
{
}
/// <summary>
/// Reading Text before any AddLabel call throws, because labels[0] is out of range on an empty
/// ArrayList.
/// </summary>
internal override string Text{get{return(string)labels[0];}}
internal override float Value{get{return Index+1;}}
internal override bool HasValue{get{return false;}}
protected override string[]GetLabelLines()
{
// Copies the labels into a new array, so changing the result does not change the stored list.
string[]lines=new string[labels.Count];
labels.CopyTo(lines,0);
return lines;
}
internal void AddLabel(string label)
{
labels.Add(label);
}
}
