/*
 * Serves as a base for visitors over layout and drawing node types, with empty virtual Visit and
 * Leave hooks that subclasses override. It also holds two flags, three lists and an image format
 * for export work.
 */
#pragma warning disable 1591

internal partial class ExportState
{
    private bool active;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsActive()
    {
        return active;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetActive(bool A_0)
    {
        active = A_0;
    }

    /// <summary>
    /// Every hook body is empty, so a subclass overrides only the node types it handles, and any
    /// other node is passed over silently.
    /// </summary>
    public virtual void Visit(TreeNode A_0)
    {
    }

    public virtual void Visit(PageSizeItem A_0)
    {
    }

    public virtual void Leave(PageSizeItem A_0)
    {
    }

    public virtual void Visit(PsHyperlink A_0)
    {
    }

    public virtual void Visit(LayoutElement2 A_0)
    {
    }

    public virtual void Leave(LayoutElement2 A_0)
    {
    }

    public virtual void Visit(PageTextNode A_0)
    {
    }

    public virtual void Visit(LineShape A_0)
    {
    }

    public virtual void Leave(LineShape A_0)
    {
    }

    public virtual void Visit(PdfPath2 A_0)
    {
    }

    public virtual void Leave(PdfPath2 A_0)
    {
    }

    public virtual void Visit(PointPath A_0)
    {
    }

    public virtual void Visit(BezierPointList A_0)
    {
    }

    public virtual void Visit(BezierElement A_0)
    {
    }

    public virtual void Visit(BezierSegment A_0)
    {
    }

    public virtual void Visit(PaperImage A_0)
    {
    }

    public virtual void Visit(ClippedShape A_0)
    {
    }

    public virtual void Visit(ContentControlPart A_0)
    {
    }

    public virtual void Visit(MultiLineText A_0)
    {
    }

    public virtual void Visit(ArcSegment2 A_0)
    {
    }

    public virtual void Visit(TextBlockElement A_0)
    {
    }

    public virtual void Visit(LineElement A_0)
    {
    }

    /// <summary>
    /// This is the only hook that returns a value, and it returns true unless overridden.
    /// </summary>
    public virtual bool Visit(ValueHolder2 A_0)
    {
        return true;
    }

    /// <summary>
    /// Empty hook for a subclass to run final steps in.
    /// </summary>
    public virtual void Finish()
    {
    }

    private bool locked;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLocked()
    {
        return locked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLocked(bool A_0)
    {
        locked = A_0;
    }

    /// <summary>
    /// Items, Pending and History are untyped lists, so nothing checks the type of the elements
    /// added to them.
    /// </summary>
    public System.Collections.ArrayList Items = new System.Collections.ArrayList();

    public System.Collections.ArrayList Pending = new System.Collections.ArrayList();

    public System.Collections.ArrayList History = new System.Collections.ArrayList();
    /// <summary>
    /// Defaults to EMF until changed.
    /// </summary>
    internal System.Drawing.Imaging.ImageFormat ImageFormat = System.Drawing.Imaging.ImageFormat.Emf;

    /// <summary>
    /// Empties only Items; Pending, History, both flags and ImageFormat are left unchanged.
    /// </summary>
    public void ClearItems()
    {
        Items.Clear();
    }
}
