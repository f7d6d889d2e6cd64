/*
 * Holds the settings for rendering a metafile: a rendering mode, an EMF+ dual mode and an enabled
 * flag, each with its own getter and setter. The remaining methods are derived checks that group
 * related mode values together.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal class MetafileRenderingOptions
{
    /// <summary>
    /// Both modes hold their enum's default value until a setter is called.
    /// </summary>
    private EmfPlusDualRenderingModeCore emfPlusMode;
    private MetafileRenderingModeCore renderingMode;

    [System.Runtime.CompilerServices.SpecialName]
    public MetafileRenderingModeCore RenderingMode() // MetafileRenderingMode
    {
        return renderingMode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void RenderingMode(MetafileRenderingModeCore mode) // MetafileRenderingMode
    {
        renderingMode = mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public EmfPlusDualRenderingModeCore EmfPlusMode() // EmfPlusDualRenderingMode
    {
        return emfPlusMode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void EmfPlusMode(EmfPlusDualRenderingModeCore mode) // EmfPlusDualRenderingMode
    {
        emfPlusMode = mode;
    }

    /// <summary>
    /// Rendering starts enabled and is turned off only by calling IsEnabled(false).
    /// </summary>
    private bool enabled = true;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled()
    {
        return enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsEnabled(bool value)
    {
        enabled = value;
    }

    /// <summary>
    /// Returns true for both Vector and VectorWithFallback. For example, a mode of
    /// VectorWithFallback skips the inner comparison and returns true, and any other mode returns
    /// true only when it equals Vector.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsVector() // IsVectorOrVectorWithFallback // Property
    {
        if (this.RenderingMode() != MetafileRenderingModeCore.VectorWithFallback)
        {
            return (this.RenderingMode() == MetafileRenderingModeCore.Vector);
        }
        return true;
    }

    /// <summary>
    /// Narrower than IsVector: plain Vector returns false here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsVectorWithFallback() // PropertyIsVectorWithFallback
    {
        return (this.RenderingMode() == MetafileRenderingModeCore.VectorWithFallback);
    }

    /// <summary>
    /// Same grouping as IsVector: both EmfPlus and EmfPlusWithFallback return true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEmfPlus() // IsEmfPlusOrEmfPlusDualWithFallback
    {
        if (this.EmfPlusMode() != EmfPlusDualRenderingModeCore.EmfPlusWithFallback)
        {
            return (this.EmfPlusMode() == EmfPlusDualRenderingModeCore.EmfPlus);
        }
        return true;
    }

    /// <summary>
    /// Plain EmfPlus returns false here, even though IsEmfPlus returns true for it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEmfPlusWithFallback() // PropertyIsEmfPlusDualWithFallback
    {
        return (this.EmfPlusMode() == EmfPlusDualRenderingModeCore.EmfPlusWithFallback);
    }
}
