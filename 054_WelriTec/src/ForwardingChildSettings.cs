/// <summary>系统内部使用类</summary>
internal class ForwardingChildSettings : ForwardingBaseSettings
{
	/// <summary>构造函数</summary>
	internal ForwardingChildSettings(ChartWriter chartWriter)
		: base(chartWriter)
	{
	}
}
