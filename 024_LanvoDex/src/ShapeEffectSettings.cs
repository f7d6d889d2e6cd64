using System.Windows.Forms;
using System.Drawing.Drawing2D;

/// <summary>
/// Rendering settings for shape effects
/// </summary>
internal class ShapeEffectSettings : IEffectsRenderer
{
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore renderingMode;

	private IWarningSink style;

	/// <summary>
	/// Gets the rendering mode
	/// </summary>
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore RenderMode
	{
		get
		{
			return renderingMode;
		}
	}

	/// <summary>
	/// Sets the rendering mode
	/// </summary>
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore RenderingMode
	{
		set
		{
			renderingMode = value;
		}
	}

	/// <summary>
	/// Gets or sets the style; falls back to the default when none is set
	/// </summary>
	public IWarningSink Style
	{
		// The default is stored on first read, so setting null brings the default back on the next
		// read.
		get
		{
			if (style == null)
			{
				style = EffectStyles.Default;
			}
			return style;
		}
		set
		{
			style = value;
		}
	}
}
