/*
 * Bundles the rendering state for one primitive: its owning ParserContext, a LayoutMetrics created
 * along with it, and a separately stored size. The measured values are read from the metrics box
 * on every access. Size is never derived from them.
 */
using System.Drawing;

/// <summary>
/// 基元的一个渲染上下文。
/// </summary>
/// <remarks>
/// 对象包含了渲染某个基元需要的一些变量。
/// </remarks>
internal class LayoutContext
{
	private readonly ParserContext owner;
	private readonly LayoutMetrics metrics;
	private System.Drawing.SizeF size;
	/// <summary>
	/// 初始化 LayoutContext 类的新实例。
	/// </summary>
	public LayoutContext(ParserContext owner)
	{
		this.owner = owner;
		this.metrics = new LayoutMetrics();
	}
	/// <summary>
	/// 基元对象。
	/// </summary>
	public ParserContext Owner
	{
		get
		{
			return this.owner;
		}
	}
	public LayoutMetrics Metrics
	{
		get
		{
			return this.metrics;
		}
	}
	/// <summary>
	/// These getters re-read Metrics.GetBox() on every call rather than caching a value.
	/// </summary>
	public double MeasuredWidth
	{
		get
		{
			return this.Metrics.GetBox().GetWidth();
		}
	}
	public double MeasuredHeight
	{
		get
		{
			return this.Metrics.GetBox().GetHeight();
		}
	}
	public double MeasuredBaseline
	{
		get
		{
			return this.Metrics.GetBox().GetBaseline();
		}
	}
	/// <summary>
	/// 基元的实际大小。
	/// </summary>
	public System.Drawing.SizeF Size
	{
		get
		{
			return this.size;
		}
		// Setting Size does not update the metrics or the measured values, and the metrics do not
		// update Size.
		set
		{
			this.size = value;
		}
	}
}
