/*
 * Maps integer slots to GDI objects in a Hashtable. The constructor flag picks one of two schemes,
 * and it changes both Register and Unregister.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ItemRegistry {
    /// <summary>
    /// This is the sign bit, so flagged slots are negative keys.
    /// </summary>
    private const int GdiHandleFlagCreated = 1 << 31;
    private const int FreeHSlotsThreshold = 19;
    readonly bool itemsMustBeDisposed;
    int nextHSlot;
    readonly Hashtable table = new Hashtable();

    internal ItemRegistry(bool disposeItems) {
        this.itemsMustBeDisposed = disposeItems;
    }
    internal IGdiObject this[int hSlot] {
        get {
            return (IGdiObject)table[hSlot];
        }
    }
    internal void Register(IGdiObject gdiObject) {
        int i;
        if (this.itemsMustBeDisposed) {
            // In dispose mode, the first 20 objects in a new registry, counts 0 through 19, get
            // flagged sequential slots and have that handle set on them. Later objects are keyed
            // by their own Handle().
            if (this.table.Count > FreeHSlotsThreshold) {
                i = gdiObject.Handle();
            } else {
                int slot = this.nextHSlot++;
                i = slot | GdiHandleFlagCreated;
                gdiObject.SetHandle(i);
            }
        } else if (gdiObject != null) {
            // A non-null object takes the lowest slot that holds null, so ReserveSlots must
            // already have added null slots. nextHSlot isn't advanced here.
            i = GetFreeHSlot();
        } else {
            i = this.nextHSlot++;
        }
        this.table[i] = gdiObject;
    }
    internal void Unregister(int hSlot) {
        if (this.itemsMustBeDisposed) {
            // Flagged slots stay in the table. In the other mode, the slot is nulled rather than
            // removed, so GetFreeHSlot can reuse it.
            if ((hSlot & GdiHandleFlagCreated) != GdiHandleFlagCreated) {
                this.table.Remove(hSlot);
            }
        } else {
            this.table[hSlot] = null;
        }
    }
    int GetFreeHSlot() {
        // Scans keys 0 through Count-1 and throws if a key is missing or none of them holds null.
        for (int i = 0; i < this.table.Count; i++) {
            if (!this.table.ContainsKey(i)) {
                throw new InvalidOperationException("");
            }
            if (this.table[i] == null) {
                return i;
            }
        }
        throw new InvalidOperationException("");
    }
    public void ReserveSlots(int objectCount) {
        for (uint i = 0; i < objectCount; i++) {
            this.Register(null);
        }
    }
    void RegisterBrush(ArgbColor color) {
        MetafileBrush brush = new MetafileBrush();
        if (ArgbColor.AreEqual(color, ArgbColor.Null)) {
            brush.BrushStyle = GdiBrushStyle.Null;
        } else {
            brush.ForegroundColor = color;
        }
        this.Register(brush);
    }
    void RegisterPen(ArgbColor color) {
        PenObject penAdp = new PenObject();
        if (ArgbColor.AreEqual(color, ArgbColor.Null)) {
            penAdp.SetPenStyle(GdiPenStyle.Null);
        } else {
            penAdp.SetBrush(color);
        }
        this.Register(penAdp);
    }
    void RegisterFont(String value) {
        FontObject font = new FontObject();
        font.FaceName(value);
        this.Register(font);
    }
    void RegisterDefault() {
        CurrentObject defaultRecord = new CurrentObject();
        this.Register(defaultRecord);
    }

    /// <summary>
    /// Registers 20 objects in a fixed order: 6 brushes, 4 pens, 7 fonts, a palette and 2 default
    /// objects. Their slots follow this order.
    /// </summary>
    public void PopulateSamples() {
        RegisterBrush(ArgbColor.Black);
        RegisterBrush(ArgbColor.White);
        RegisterBrush(ArgbColor.PredefinedColor114);
        RegisterBrush(new ArgbColor(64, 64, 64));
        RegisterBrush(ArgbColor.White);
        RegisterBrush(ArgbColor.Null);
        RegisterPen(ArgbColor.Black);
        RegisterPen(ArgbColor.White);
        RegisterPen(ArgbColor.Null);
        RegisterPen(ArgbColor.Null);
        RegisterFont("");
        RegisterFont("");
        RegisterFont("");
        RegisterFont("");
        RegisterFont("");
        Register(new PaletteObject());
        RegisterFont("");
        RegisterFont("");
        RegisterDefault();
        RegisterDefault();
    }
}
