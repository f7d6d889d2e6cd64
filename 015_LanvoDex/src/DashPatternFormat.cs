/*
 * Turns a preset outline dash type into pen settings on an ElementStyle. The Dash, DashDot, Dot
 * and Large variants get a custom pattern array through SetDashPattern. Solid and the System
 * variants map to built-in GDI+ DashStyle values through SetDashStyle. CloneFormat copies only the
 * dash type, so the dash type alone determines what ApplyDashStyle does.
 */
using System;

/// <summary>
/// 轮廓的虚线类型属性（<see cref="PresetDashType"/>）是一个 <see cref="LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType"/> 类型。
/// </summary>
internal class DashPatternFormat : OutlineStyleFormat
{
	public override OutlineStyleFormat CloneFormat()
	{
		// Only PresetDashType is copied onto the new instance.
		DashPatternFormat result = new DashPatternFormat();
		result.PresetDashType = this.PresetDashType;
		return result;
	}
	#region 构造器。

	/// <summary>
	/// 缺省构造器。
	/// </summary>
	public DashPatternFormat()
	{
	}

	#endregion

	#region 虚线类型的实现。

	/// <summary>
	/// Starts at the enum's default value until a value is set.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType presetDashType;

	/// <summary>
	/// 用于获取或设置线条的虚线类型。
	/// </summary>
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType PresetDashType
	{
		get
		{
			return this.presetDashType;
		}
		set
		{
			this.presetDashType = value;
		}
	}

	/// <summary>
	/// These static arrays are shared by every instance and passed directly to SetDashPattern. Each
	/// Large pattern doubles the leading length from 4 to 8, while the gaps of 3 and the unit
	/// lengths of 1 stay the same. For example, LargeDashDot is { 8, 3, 1, 3 }, compared with
	/// DashDot's { 4, 3, 1, 3 }.
	/// </summary>
	private static readonly float[] DashDotPattern = new float[] { 4f, 3f, 1f, 3f };
	private static readonly float[] DashPattern = new float[] { 4f, 3f };
	private static readonly float[] DotPattern = new float[] { 1f, 3f };
	private static readonly float[] LargeDashDotDotPattern = new float[] { 8f, 3f, 1f, 3f, 1f, 3f };
	private static readonly float[] LargeDashDotPattern = new float[] { 8f, 3f, 1f, 3f };
	private static readonly float[] LargeDashPattern = new float[] { 8f, 3f };
	public override void ApplyDashStyle(ElementStyle style)
	{
		// Each case makes exactly one call, either to SetDashPattern or to SetDashStyle, never to
		// both.
		switch (this.PresetDashType)
		{
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Dash: // 方虚线。
				style.SetDashPattern(DashPatternFormat.DashPattern);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.DashDot: // 点划线。
				style.SetDashPattern(DashPatternFormat.DashDotPattern);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Dot: // 点线。
				style.SetDashPattern(DotPattern);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDash: // 长虚线。
				style.SetDashPattern(LargeDashPattern);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDashDot: // 大点划线。
				style.SetDashPattern(LargeDashDotPattern);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDashDotDot: // 长划点点划线。
				style.SetDashPattern(LargeDashDotDotPattern);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Solid: // 实线。
				style.SetDashStyle(System.Drawing.Drawing2D.DashStyle.Solid);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDash: // 方虚线。
				style.SetDashStyle(System.Drawing.Drawing2D.DashStyle.Dash);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDashDot: // 点划线。
				style.SetDashStyle(System.Drawing.Drawing2D.DashStyle.DashDot);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDashDotDot:
				style.SetDashStyle(System.Drawing.Drawing2D.DashStyle.DashDotDot);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDot: // 点线。
				style.SetDashStyle(System.Drawing.Drawing2D.DashStyle.Dot);
				break;
			// Any enum value not listed above throws ArgumentOutOfRangeException, and in that case
			// the style is left untouched.
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	#endregion
}
