/*
 * Chart data point of the multi-level string value type; its labels are appended in order through
 * AddLabel and turned into values by ChartGeometry.ᜀ.
 */
using System;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class MultiLevelStringData : DataPoint2

{
    #region 字段

    private readonly ArrayList labels = new ArrayList();

    #endregion

    #region 构造函数

    public MultiLevelStringData(int index) : base(index, DmlChartValueType.MultiLvlString)
    {
    }

    #endregion

    #region 属性由子级重写
    internal override string FirstLabel()
    {
        // Needs at least one added label, because the indexer throws on an empty list.
        return (string)labels[0];
    }
    internal override float PointCount()
    {
        // One more than ᜊ() returns, e.g. 3 when it returns 2.
        return ᜊ() + 1;
    }
    internal override bool IsHidden()
    {
        return false;
    }

    protected override Layout2 BuildValues(int level)
    {
        return ChartGeometry.ᜀ(labels);
    }

    #endregion

    #region 方法

    internal void AddLabel(String label)
    {
        labels.Add(label);
    }

    #endregion
}
