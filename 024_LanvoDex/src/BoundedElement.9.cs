using System.Drawing;

internal partial class BoundedElement : Element2
{
  internal RectangleF Bounds
  {
    get
    {
      return this.pcc;
    }
    set
    {
      this.pcc = value;
    }
  }

  internal BoundedElement(ElementContext context)
    : base(context)
  {
    this.pcc = RectangleF.Empty;
  }

  internal override void Write(IListVisitor visitor)
  {
    visitor.__n5feceb66ffc86f38d952786c(this.hlb(), this.Bounds);
    foreach (Element2 element in this)
      element.__n5feceb66ffc86f38d952786c(visitor);
    visitor.__ne7f6c011776e8db7cd330b54();
  }
}
