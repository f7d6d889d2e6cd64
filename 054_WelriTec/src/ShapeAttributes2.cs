/*
 * Wraps a ShapeBase and exposes typed get/set pairs for shape attributes kept under integer keys.
 * Every accessor goes through GetProperty and SetProperty, which forward to the wrapped object, so
 * each getter unboxes whatever its matching setter stored under the same key. Width is kept as a
 * float scaled by ten and passes through SetWidthCore before it is stored, and both width setters
 * share that path.
 */
using System.Drawing;
using WelriTec;
using Color = System.Drawing.Color;
using SD = WelriTec;
internal class ShapeAttributes2
{
    /// <summary>
    /// The wrapped attribute store that every read and write in this class goes to; it is fixed at
    /// construction.
    /// </summary>
    private readonly WelriTec.Fields.Shape.ShapeBase properties;
    internal static readonly Color DefaultLineColor;

    internal ShapeAttributes2(WelriTec.Fields.Shape.ShapeBase propertyBag)
    {
        this.properties = propertyBag;
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsVisible()
    {
        for (;;) {
            // The cast unboxes to bool, so the value under key 948 must be a boxed bool, which
            // SetIsVisible writes.
            return (bool) this.GetProperty(948);
        }
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal void SetIsVisible(bool flag)
    {
        for (;;) {
            this.SetProperty(948, flag);
            return;
        }
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsLocked()
    {
        for (;;) {
            return (bool) this.GetProperty(947);
        }
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal void SetIsLocked(bool flag)
    {
        for (;;) {
            this.SetProperty(947, flag);
            return;
        }
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsAnchored()
    {
        for (;;) {
            return (bool) this.GetProperty(946);
        }
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal void SetIsAnchored(bool flag)
    {
        for (;;) {
            this.SetProperty(946, flag);
            return;
        }
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal SD.ShapeHorizontalAlignment GetHorizontalAlignment()
    {
        for (;;) {
            return (SD.ShapeHorizontalAlignment) this.GetProperty(916);
        }
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal void SetHorizontalAlignment(SD.ShapeHorizontalAlignment alignment)
    {
        for (;;) {
            this.SetProperty(916, alignment);
            return;
        }
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal double GetWidth()
    {
        for (;;) {
            // Stored values are tenths, so a stored 125f reads back as 12.5. The (float) cast
            // needs a boxed float under key 915, which ToStorage supplies.
            return (float) this.GetProperty(915) / 10f;
        }
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal void SetWidth(double width)
    {
        for (;;) {
            this.SetWidthCore(width, true);
            return;
        }
    }

    internal void AssignWidth(double width)
    {
        for (;;) {
            this.SetWidthCore(width, false);
            return;
        }
    }

    /// <summary>
    /// The width first goes through ClampToRange with the bounds 0.0 and 100.0 and the flag, then
    /// is scaled by ten. SetWidth passes true for the flag and AssignWidth passes false.
    /// </summary>
    private void SetWidthCore(double width, bool isFromWordML)
    {
        width = SupportUtils.ClampToRange(width, 0.0, 0.0, 100.0, 100.0, isFromWordML, BookmarkStart.b("", 0));
        this.SetProperty(915, ToStorage(width));
    }

    private static float ToStorage(double width)
    {
        for (;;) {
            return (float) (width * 10.0);
        }
    }

    private object GetProperty(int index)
    {
        for (;;) {
            return this.properties.GetShapeAttr(index);
        }
    }

    private void SetProperty(int index, object value)
    {
        for (;;) {
            this.properties.__n5feceb66ffc86f38d952786c(index, value);
            return;
        }
    }
    static ShapeAttributes2()
    {
        for (;;) {
            DefaultLineColor = Color.Gray;
            return;
        }
    }
}
