/*
 * Holds metafile rendering settings and turns its two mode enums into yes/no checks. In the
 * Is...Mode checks Auto counts as a match, while each fallback check matches its own value alone.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal class MetafileRenderingOptions
{
	private EmfPlusDualRenderingModeCore emfPlusMode;

	private MetafileRenderingModeCore renderingMode;

	/// <summary>
	/// Enabled starts true, and both mode fields start at their enum's default value.
	/// </summary>
	private bool enabled = true;

	public MetafileRenderingModeCore RenderingMode()
	{
		return renderingMode;
	}

	public void RenderingMode(MetafileRenderingModeCore value)
	{
		renderingMode = value;
	}

	public EmfPlusDualRenderingModeCore EmfPlusMode()
	{
		return emfPlusMode;
	}

	public void EmfPlusMode(EmfPlusDualRenderingModeCore value)
	{
		emfPlusMode = value;
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void Enabled(bool value)
	{
		enabled = value;
	}

	/// <summary>
	/// Auto gives true. Any other mode gives true only for Vector, so VectorWithFallback returns
	/// false here and is tested separately by IsVectorWithFallback.
	/// </summary>
	internal bool IsVectorMode()
	{
		if (RenderingMode() != MetafileRenderingModeCore.Auto)
		{
			return RenderingMode() == MetafileRenderingModeCore.Vector;
		}
		return true;
	}

	internal bool IsVectorWithFallback()
	{
		return RenderingMode() == MetafileRenderingModeCore.VectorWithFallback;
	}

	internal bool IsEmfPlusMode()
	{
		if (EmfPlusMode() != EmfPlusDualRenderingModeCore.Auto)
		{
			return EmfPlusMode() == EmfPlusDualRenderingModeCore.EmfPlus;
		}
		return true;
	}

	internal bool IsEmfPlusWithFallback()
	{
		return EmfPlusMode() == EmfPlusDualRenderingModeCore.EmfPlusWithFallback;
	}
}
