/// <summary>
/// Pairs a PageItem with a line width. LineWidth is stored here, while every other property and
/// query is forwarded to a PageItem method. The four-argument constructor builds that PageItem from
/// value, bounds and flags. All members are virtual, so subclasses may replace the forwarding.
/// </summary>
internal class LayoutItem {
    private PageItem item;
    private float lineWidth;
    public virtual float Height {
        get {
            return this.item.rbf();
        }
    }
    /// <summary>
    /// Leaves item null, so the forwarding members throw NullReferenceException unless a subclass
    /// overrides them.
    /// </summary>
    public LayoutItem() {
    }
    public LayoutItem(PageItem item,float lineWidth) {
        this.item=item;
        this.lineWidth=lineWidth;
    }
    public LayoutItem(float value,float lineWidth,System.Drawing.RectangleF bounds,byte flags) {
        this.item=new PageItem(value,bounds,flags);
        this.lineWidth=lineWidth;
    }
    public virtual float LineWidth {
        get {
            return this.lineWidth;
        }
    }
    public virtual System.Drawing.RectangleF Bounds {
        get {
            return this.item.rbi();
        }
    }
    public virtual float Angle {
        get {
            return this.item.rbj();
        }
    }
    public virtual bool IsLocked() {
        return this.item.rbb();
    }
    public virtual bool IsHidden() {
        return this.item.rba();
    }
    public virtual bool IsEnabled() {
        return this.item.rbe();
    }
    public virtual float Level {
        get {
            return this.item.ray();
        }
    }
    public virtual int Index {
        get {
            return this.item.raz();
        }
    }
    public virtual bool IsOpen() {
        return this.item.rbc();
    }
    public virtual bool IsClosed() {
        return this.item.rbd();
    }
}
