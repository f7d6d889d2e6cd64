internal class ScaleEffect : Effect
{
	/// <summary>
	///       <para>按比例缩放布局数据</para>
	///     </summary>
	/// <param name="layout">原布局数据</param>
	/// <returns>
	///       <para>缩放后的布局数据</para>
	///     </returns>
	public override ElementLayout Scale(ElementLayout layout)
	{
		double size = layout.GetSize();
		// Only the size is multiplied by the factor and rounded; offset, alignment and flags are
		// passed through unchanged into a new layout instance.
		return new ElementLayout(layout.GetOffset(), MathUtil.Round(size * GetScale().GetValue()), layout.GetAlignment(), layout.GetFlags());
	}

	/// <summary>
	///       <para>Effect工厂方法</para>
	///     </summary>
	/// <returns>
	///       <para>当前对象克隆对象</para>
	///     </returns>
	protected override Effect Clone()
	{
		// Returns a fresh instance with no copied state.
		return new ScaleEffect();
	}
}
