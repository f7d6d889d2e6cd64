/*
 * Holds the metafile and EMF+ rendering modes and a compatibility flag, and turns each mode into
 * yes-or-no checks for the rendering code.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

class RenderingOptions
{
    private EmfPlusDualRenderingModeCore emfPlusDualRenderingMode;

    private MetafileRenderingModeCore metafileRenderingMode;

    /// <summary>
    /// Compatibility starts enabled, unlike the two modes, which start at their enum defaults.
    /// </summary>
    private bool useCompatibility = true;

    public MetafileRenderingModeCore MetafileRenderingMode
    {
        get
        {
            return this.metafileRenderingMode;
        }
        set
        {
            this.metafileRenderingMode = value;
        }
    }

    public EmfPlusDualRenderingModeCore EmfPlusDualRenderingMode
    {
        get
        {
            return this.emfPlusDualRenderingMode;
        }
        set
        {
            this.emfPlusDualRenderingMode = value;
        }
    }

    public bool UseCompatibility
    {
        get
        {
            return this.useCompatibility;
        }
        set
        {
            this.useCompatibility = value;
        }
    }

    internal bool IsVectorRendering
    {
        get
        {
            // The enum's default value counts as Vector, so a new instance with the mode unset
            // reports vector rendering.
            return this.MetafileRenderingMode == default(MetafileRenderingModeCore) || this.MetafileRenderingMode == MetafileRenderingModeCore.Vector;
        }
    }

    internal bool IsVectorWithFallback
    {
        get
        {
            // True only when the mode was set to exactly VectorWithFallback.
            return this.MetafileRenderingMode == MetafileRenderingModeCore.VectorWithFallback;
        }
    }

    internal bool IsEmfPlus
    {
        get
        {
            // As with IsVectorRendering, the default value counts as EmfPlus, so an unset mode
            // reports EMF+.
            return this.EmfPlusDualRenderingMode == default(EmfPlusDualRenderingModeCore) || this.EmfPlusDualRenderingMode == EmfPlusDualRenderingModeCore.EmfPlus;
        }
    }

    internal bool IsEmfPlusWithFallback
    {
        get
        {
            // True only when the dual mode was set to exactly EmfPlusWithFallback.
            return this.EmfPlusDualRenderingMode == EmfPlusDualRenderingModeCore.EmfPlusWithFallback;
        }
    }
}
