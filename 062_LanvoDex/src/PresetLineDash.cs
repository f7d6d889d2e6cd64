/*
 * Maps a preset dash type onto pen dash settings. Solid and the System presets use built-in
 * DashStyle values, and the other presets pass custom patterns from the static arrays below. Clone
 * copies only the preset type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;
using System;
using System.Drawing.Drawing2D;

internal class PresetLineDash : LineDash
{
	/// <summary>
	/// Lengths alternate dash and gap, so {4, 3, 1, 3} gives a dash of 4, a gap of 3, a dot of 1
	/// and a gap of 3.
	/// </summary>
	private static readonly float[] DashDotPattern = new float[]
	{
		4f,
		3f,
		1f,
		3f
	};

	private static readonly float[] DashPattern = new float[]
	{
		4f,
		3f
	};

	private static readonly float[] DotPattern = new float[]
	{
		1f,
		3f
	};

	/// <summary>
	/// The large variants raise the dash length from 4 to 8 but keep the 1-unit dots and 3-unit
	/// gaps.
	/// </summary>
	private static readonly float[] LargeDashDotDotPattern = new float[]
	{
		8f,
		3f,
		1f,
		3f,
		1f,
		3f
	};

	private static readonly float[] LargeDashDotPattern = new float[]
	{
		8f,
		3f,
		1f,
		3f
	};

	private static readonly float[] LargeDashPattern = new float[]
	{
		8f,
		3f
	};

	private DmlPresetDashType presetType;

	public DmlPresetDashType PresetType
	{
		get
		{
			return this.presetType;
		}
		set
		{
			this.presetType = value;
		}
	}

	public override void ApplyTo(PenDashSettings settings)
	{
		// Every case returns at once. The pattern cases pass the same static array instance on
		// every call instead of building a new one.
		switch (this.PresetType)
		{
		case DmlPresetDashType.Solid:
			settings.SetDashStyle(DashStyle.Solid);
			return;
		case DmlPresetDashType.Dot:
			settings.SetDashPattern(PresetLineDash.DotPattern);
			return;
		case DmlPresetDashType.Dash:
			settings.SetDashPattern(PresetLineDash.DashPattern);
			return;
		case DmlPresetDashType.LargeDash:
			settings.SetDashPattern(PresetLineDash.LargeDashPattern);
			return;
		case DmlPresetDashType.DashDot:
			settings.SetDashPattern(PresetLineDash.DashDotPattern);
			return;
		case DmlPresetDashType.LargeDashDot:
			settings.SetDashPattern(PresetLineDash.LargeDashDotPattern);
			return;
		case DmlPresetDashType.LargeDashDotDot:
			settings.SetDashPattern(PresetLineDash.LargeDashDotDotPattern);
			return;
		case DmlPresetDashType.SystemDash:
			settings.SetDashStyle(DashStyle.Dash);
			return;
		case DmlPresetDashType.SystemDot:
			settings.SetDashStyle(DashStyle.Dot);
			return;
		case DmlPresetDashType.SystemDashDot:
			settings.SetDashStyle(DashStyle.DashDot);
			return;
		case DmlPresetDashType.SystemDashDotDot:
			settings.SetDashStyle(DashStyle.DashDotDot);
			return;
		default:
			// Any value not listed, including an integer cast to an undefined member, throws
			// ArgumentOutOfRangeException.
			throw new ArgumentOutOfRangeException();
		}
	}

	public override LineDash Clone()
	{
		PresetLineDash presetLineDash = new PresetLineDash();
		presetLineDash.PresetType = this.PresetType;
		return presetLineDash;
	}
}
