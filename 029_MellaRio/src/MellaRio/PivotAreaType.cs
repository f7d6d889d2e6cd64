namespace MellaRio
{
    /// <summary>
    /// Values come from declaration order, so All is 0.
    /// </summary>
    public enum PivotAreaType
    {
        /// <summary>
        /// 数据透视表的全部单元格。
        /// </summary>
        All,
        /// <summary>
        /// 按钮列。
        /// </summary>
        FieldButton,
        /// <summary>
        /// 数据透视表中的数据单元格。
        /// </summary>
        Data,
        None,
        Normal,
        Orgin,
        TopEnd
    }
}
