/// <summary>
/// Wraps a store of chart data-label attributes, each read or written through a key, and turns the
/// flags in that store into label text for a data point. Typed properties cast whatever the store
/// holds for their key. ShapeProperties and TextFormat create their object the first time they are
/// read. AppendLabelText fills Text once, through BuildLabelText, which joins the enabled parts in
/// a fixed order, with AppendSeparator placed between them.
/// </summary>
internal class DataLabelAccessor
{
    /// <summary>
    /// 属性存储
    /// </summary>
    private readonly DataLabelDefaults labelStore;
    /// <summary>
    /// 初始化一个新的实例
    /// </summary>
    internal DataLabelAccessor(DataLabelDefaults defaults)
    {
        // Builds its own store from the given defaults instead of keeping the passed instance, and
        // LabelStore exposes that new store.
        labelStore = new DataLabelDefaults(defaults);
    }

    /// <summary>
    /// 获取或设置数据标签是否被删除
    /// </summary>
    internal bool Delete
    {
        // Each getter casts the stored value directly, so the store must already hold a value of
        // the property's type for this key.
        get { return (bool)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Delete); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Delete, value); }
    }
    /// <summary>
    /// 获取或设置数据标签位置
    /// </summary>
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition Position
    {
        get { return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.DLblPos); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.DLblPos, value); }
    }
    /// <summary>
    /// 获取或设置数据标签的索引
    /// </summary>
    internal int Index
    {
        // Index picks the item that BuildLabelText reads from each of the point's label, category
        // and value lists.
        get { return (int)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Idx); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Idx, value); }
    }
    /// <summary>
    /// 获取或设置布局
    /// </summary>
    internal PlotLayout Layout
    {
        get { return (PlotLayout)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Layout); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Layout, value); }
    }

    /// <summary>
    /// 获取或设置数字格式
    /// </summary>
    internal NamedActionState NumberFormat
    {
        // When unset, NumberFormatName yields an empty name, and shown values fall back to their
        // plain text.
        get { return (NamedActionState)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.NumFmt); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.NumFmt, value); }
    }
    /// <summary>
    /// Inserted between label parts by AppendSeparator; it is never placed before the first part.
    /// </summary>
    internal string Separator
    {
        get { return (string)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Separator); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Separator, value); }
    }
    /// <summary>
    /// Each Show flag adds one part in BuildLabelText, in this order: series name, category name,
    /// value, bubble size, then percent.
    /// </summary>
    internal bool ShowBubbleSize
    {
        get { return (bool)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowBubbleSize); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowBubbleSize, value); }
    }
    internal bool ShowCatName
    {
        get { return (bool)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowCatName); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowCatName, value); }
    }
    internal bool ShowLegendKey
    {
        get { return (bool)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowLegendKey); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowLegendKey, value); }
    }
    internal bool ShowPercent
    {
        get { return (bool)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowPercent); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowPercent, value); }
    }
    internal bool ShowSerName
    {
        get { return (bool)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowSerName); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowSerName, value); }
    }
    internal bool ShowVal
    {
        get { return (bool)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowVal); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowVal, value); }
    }
    /// <summary>
    /// 获取形状属性
    /// </summary>
    internal ElementConfig ShapeProperties
    {
        get
        {
            // Creates and stores an empty object on first read, so callers can edit the returned
            // instance and the change stays in the store.
            if (labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.SpPr) == null)
                labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.SpPr, new ElementConfig());
            return (ElementConfig)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.SpPr);
        }
    }
    /// <summary>
    /// 获取或设置文本
    /// </summary>
    internal SeriesTextSource Text
    {
        get { return (SeriesTextSource)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Tx); }
        set { labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Tx, value); }
    }
    /// <summary>
    /// 获取文本属性
    /// </summary>
    internal ChartDocument2 TextFormat
    {
        get
        {
            // Created lazily in the same way as ShapeProperties, so repeated reads return the same
            // stored instance.
            if (labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.TxPr) == null)
                labelStore.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.TxPr, new ChartDocument2());

            return (ChartDocument2)labelStore.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.TxPr);
        }
    }
    /// <summary>
    /// 获取属性存储
    /// </summary>
    internal DataLabelDefaults LabelStore
    {
        get
        {
            return labelStore;
        }
    }
    /// <summary>
    /// 获取数字格式名称
    /// </summary>
    private string NumberFormatName
    {
        get
        {
            // Returning an empty string rather than null lets BuildLabelText test the name with
            // DataUtilities.IsNonEmpty alone.
            return NumberFormat == null ? "" : NumberFormat.Name();
        }
    }
    /// <summary>
    /// 根据数据点生成标签文本
    /// </summary>
    internal void AppendLabelText(DataPoint point)
    {
        // Text that is already set is kept, so calling this again, or after Text was assigned,
        // leaves the label unchanged.
        if (Text == null)
            Text = TextLayoutHelper.CreateTextContainer(BuildLabelText(point));
    }
    /// <summary>
    /// 生成数据标签文本
    /// </summary>
    private string BuildLabelText(DataPoint point)
    {
        // With every Show flag false, the builder stays empty and the label text is an empty
        // string.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (ShowSerName)
        {
            AppendSeparator(builder);
            builder.Append(point.BuildLabel());
        }
        if (ShowCatName)
        {
            AppendSeparator(builder);
            // The category part comes from GetLabels, while value and percent read GetCategories,
            // all at the same Index.
            builder.Append(point.GetLabels().ItemAt(Index).ToText());
        }
        if (ShowVal)
        {
            AppendSeparator(builder);
            string valueText;
            // A named format makes the value go through a float conversion and be formatted with
            // that name; without one, the item's own text is used unchanged.
            if (DataUtilities.IsNonEmpty(NumberFormatName))
            {
                float value = point.GetCategories().ItemAt(Index).ToNumber();
                // float.ToString(format) uses the current culture, so the formatted number can
                // differ between machines.
                valueText = value.ToString(NumberFormatName);
            }
            else
            {
                valueText = point.GetCategories().ItemAt(Index).ToText();
            }
            builder.Append(valueText);
        }
        if (ShowBubbleSize)
        {
            AppendSeparator(builder);
            // Bubble size is taken as text from GetValues at Index, with no number formatting.
            string size = point.GetValues().ItemAt(Index).ToText();
            builder.Append(size);
        }
        if (ShowPercent)
        {
            AppendSeparator(builder);
            float total = 0f;
            int i = 0;
            // The total covers the first GetValueCount items. For example, items 2, 3 and 5 with
            // Index 1 give 3 / 10 = 0.3.
            for (i = 0; i < point.GetValueCount(); i++)
            {
                total += point.GetCategories().ItemAt(i).ToNumber();
            }
            float percent = point.GetCategories().ItemAt(Index).ToNumber() / total;
            // The format string passed to AppendFormat comes from PdfNamedAction.GetString, and
            // percent is its only argument.
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.GetString("\u0017\t\u000e\u0016\u0011YYW\u001c\u0016\u0011\u0016R\u0003\u0007\u000e\u0017\t\u0016\u0011", 10), percent);
        }
        return builder.ToString();
    }

    private void AppendSeparator(System.Text.StringBuilder builder)
    {
        // Checking the builder length puts the separator between parts and never before the first
        // one. For example, with only ShowSerName and ShowVal set, the separator appears once,
        // between the name and the value.
        if (builder.Length != 0)
        {
            builder.Append(Separator);
            // A second fixed piece from PdfNamedAction.GetString follows the Separator each time.
            builder.Append(LanvoDex.Actions.PdfNamedAction.GetString("\u0017\t\u000e\u0016\u0011YYW\u001f\u0014\u0011\u000b\u000f\u0016", 18));
        }
    }
}
