/*
 * Presents an spr᳣ layout as an ElementGroup. Bounds and Position read the source rectangle on
 * each call, while Frame holds a separate RectangleF copy taken at construction. The Position
 * setter discards writes, and IsVisible reports false.
 */
using System.Drawing;

partial class LayoutElementWrapper : ElementGroup
{
  internal LayoutElementWrapper ( spr᳣ source )
  {
    this.sourceLayout = source;
    this.sourceLayout.ᜀ ( (ElementGroup) this );
    this.storedFrame = this.sourceLayout.ᜅ ();
  }

  internal override void Attach ( spr᷈ target )
  {
    base.Attach ( target );
    // Runs after base.Attach and adds a path over the current Bounds, filled with ColorValue.ដ, to
    // the target.
    BrushedPath data = BrushedPath.ᜂ ( this.Bounds );
    data.ᜀ ( new SolidFill2 ( ColorValue.ដ ) );
    target.ᜁ ( (ContentNode) data );
  }

  internal spr᳣ Source
  {
    get
    {
      return this.sourceLayout;
    }
  }

  internal override RectangleF Bounds
  {
    get
    {
      return this.sourceLayout.ᜅ ();
    }
  }

  internal override PointF Position
  {
    get
    {
      return this.sourceLayout.ᜅ ().Location;
    }
    set
    {
    }
  }

  internal override bool IsVisible
  {
    get
    {
      return false;
    }
  }

  internal RectangleF Frame
  {
    get
    {
      return this.storedFrame;
    }
    set
    {
      this.storedFrame = value;
    }
  }
}
