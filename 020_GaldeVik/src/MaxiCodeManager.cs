/// <summary>
/// Maxicode管理类
/// </summary>
internal class MaxiCodeManager : ManagerBase, IManager
{
	/// <summary>
	/// 绘图实现的相关方法
	/// </summary>
	/// <param name="g">绘图对象</param>
	/// <param name="BaseCode">指向待处理的文本</param>
	public void Render(object g, CodeText BaseCode)
	{
		MaxiCodeEncoder.Encode(BaseCode.GetText());
	}

	/// <summary>
	/// 创建Maxicode条码对象BaseCode
	/// </summary>
	/// <param name="BarcodeItem">需要被创建的条码对象</param>
	public void Register(BarcodeItem BarcodeItem)
	{
		BarcodeItem.SetManager(new MaxiCodeManager());
	}
}
