namespace LanvoDex.General.Paper.Drawing.Rendering.BasicLayout
{
	/// <summary>
	/// 空格类型实体
	/// </summary>
	internal class SpaceLayoutSpan: SpaceWords
	{
		/// <summary>
		/// 获得格式类型
		/// </summary>
		public override BasicLayoutSpanType SpanType
		{get{return BasicLayoutSpanType.Space;}}
	}
}
