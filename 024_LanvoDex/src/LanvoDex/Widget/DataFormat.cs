namespace LanvoDex.Widget
{
    /// <summary>
    /// Specifies the type of the data to be exported.
    ///该类型的数据将被导出。
    /// </summary>
    public enum DataFormat
    {
        /// <summary>
		/// XML.
		/// </summary>
        Xml,
        /// <summary>
		/// FDF.
		/// </summary>
        Fdf,
        /// <summary>
		/// xFDF.
		/// </summary>
        XFdf,
    }
}
