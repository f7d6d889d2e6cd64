using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ItemRegistry {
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
            if (this.table.Count > FreeHSlotsThreshold) {
                i = gdiObject.PreferredIndex();
            } else {
                int slot = this.nextHSlot++;
                i = slot | GdiHandleFlagCreated;
                gdiObject.ObjectIndex(i);
            }
        } else if (gdiObject != null) {
            i = GetFreeHSlot();
        } else {
            i = this.nextHSlot++;
        }
        this.table[i] = gdiObject;
    }
    internal void Unregister(int hSlot) {
        if (this.itemsMustBeDisposed) {
            if ((hSlot & GdiHandleFlagCreated) != GdiHandleFlagCreated) {
                this.table.Remove(hSlot);
            }
        } else {
            this.table[hSlot] = null;
        }
    }
    int GetFreeHSlot() {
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
    void RegisterBrush(ColorValue color) {
        MetafileBrush brush = new MetafileBrush();
        if (ColorValue.AreEqual(color, ColorValue.Null)) {
            brush.BrushStyle = GdiBrushStyle.Null;
        } else {
            brush.ForegroundColor = color;
        }
        this.Register(brush);
    }
    void RegisterPen(ColorValue color) {
        PenObject penAdp = new PenObject();
        if (ColorValue.AreEqual(color, ColorValue.Null)) {
            penAdp.Style = GdiPenStyle.Null;
        } else {
            penAdp.Color = color;
        }
        this.Register(penAdp);
    }
    void RegisterFont(String value) {
        FontObject font = new FontObject();
        font.FaceName = value;
        this.Register(font);
    }
    void RegisterDefault() {
        DefaultRecord defaultRecord = new DefaultRecord();
        this.Register(defaultRecord);
    }

    public void PopulateSamples() {
        RegisterBrush(ColorValue.Black);
        RegisterBrush(ColorValue.White);
        RegisterBrush(ColorValue.Red);
        RegisterBrush(new ColorValue(64, 64, 64));
        RegisterBrush(ColorValue.White);
        RegisterBrush(ColorValue.Null);
        RegisterPen(ColorValue.Black);
        RegisterPen(ColorValue.White);
        RegisterPen(ColorValue.Null);
        RegisterPen(ColorValue.Null);
        RegisterFont("");
        RegisterFont("");
        RegisterFont("");
        RegisterFont("");
        RegisterFont("");
        Register(new BitmapRecord());
        RegisterFont("");
        RegisterFont("");
        RegisterDefault();
        RegisterDefault();
    }
}
