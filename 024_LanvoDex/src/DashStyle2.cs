/*
 * Sets a pen's dash style from a stored preset dash type. Solid and the four System presets go to
 * pen.ᜀ as built-in DashStyle values. The six other presets go to pen.ᜁ as fixed float arrays.
 * Clone copies only the preset into a fresh instance.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

internal class DashStyle2 : LineStyleList
{
	private static readonly float[] DashDotPattern = new float[4] { 4f, 3f, 1f, 3f };

	private static readonly float[] DashPattern = new float[2] { 4f, 3f };

	private static readonly float[] DotPattern = new float[2] { 1f, 3f };

	/// <summary>
	/// Each Large pattern matches its plain counterpart except that the first length is 8 instead
	/// of 4, e.g. LargeDashDot {8,3,1,3} versus DashDot {4,3,1,3}.
	/// </summary>
	private static readonly float[] LargeDashDotDotPattern = new float[6] { 8f, 3f, 1f, 3f, 1f, 3f };

	private static readonly float[] LargeDashDotPattern = new float[4] { 8f, 3f, 1f, 3f };

	private static readonly float[] LargeDashPattern = new float[2] { 8f, 3f };

	/// <summary>
	/// Holds the enum's default value until the setter overload is called.
	/// </summary>
	private DmlPresetDashType dashType;

	public DmlPresetDashType DashType()
	{
		return dashType;
	}

	public void DashType(DmlPresetDashType value)
	{
		dashType = value;
	}

	public override void ApplyTo(PenDefinition pen)
	{
		switch (DashType())
		{
		case DmlPresetDashType.Solid:
			pen.ᜀ(DashStyle.Solid);
			break;
		case DmlPresetDashType.Dash:
			pen.ᜁ(DashPattern);
			break;
		case DmlPresetDashType.DashDot:
			pen.ᜁ(DashDotPattern);
			break;
		case DmlPresetDashType.Dot:
			pen.ᜁ(DotPattern);
			break;
		case DmlPresetDashType.LargeDash:
			pen.ᜁ(LargeDashPattern);
			break;
		case DmlPresetDashType.LargeDashDot:
			pen.ᜁ(LargeDashDotPattern);
			break;
		case DmlPresetDashType.LargeDashDotDot:
			pen.ᜁ(LargeDashDotDotPattern);
			break;
		case DmlPresetDashType.SystemDash:
			pen.ᜀ(DashStyle.Dash);
			break;
		case DmlPresetDashType.SystemDashDot:
			pen.ᜀ(DashStyle.DashDot);
			break;
		case DmlPresetDashType.SystemDashDotDot:
			pen.ᜀ(DashStyle.DashDotDot);
			break;
		case DmlPresetDashType.SystemDot:
			pen.ᜀ(DashStyle.Dot);
			break;
		// Any preset outside the eleven listed cases makes ApplyTo throw instead of leaving the
		// pen unchanged.
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	public override LineStyleList Clone()
	{
		DashStyle2 dashStyle = new DashStyle2();
		// Only dashType is state here, so copying it gives an independent equal style.
		dashStyle.DashType(DashType());
		return dashStyle;
	}

	public DashStyle2()
	{
	}
}
