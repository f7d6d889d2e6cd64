/*
 * Describes an element that holds a font and a list of strings. Its Bounds sizes a box to fit the
 * widest and tallest entry, and it dispatches itself to element visitors.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General;
using LanvoDex.General.Render;
using LanvoDex.AcroForms;
using System.Drawing.Drawing2D;
internal class spr5167 : ElementBase
{
 private static FontInfo defaultFont;

 private FontInfo owner;

 private ArrayList items;

 private int position;

 static spr5167()
 {
  defaultFont = FontFactory2.GetInstance().CreateFont("", 12f, FontStyle.Regular);
 }

 public FontInfo Owner
 {
  get
  {
   return this.owner;
  }

  set
  {
   this.owner = value;
  }

 }

 public ArrayList Items
 {
  get
  {
   return this.items;
  }

 }

 public int Position
 {
  get
  {
   return this.position;
  }

 }

 public override RectangleF Bounds
 {
  get
  {
   // Both dimensions start at the font height, so an empty list still yields a square of that
   // size.
   float width = this.owner.GetHeight();
   float height = this.owner.GetHeight();
   for (int i = 0; i < this.items.Count; i++)
   {
    string text = (string)this.items[i];
    SizeF size = this.owner.MeasureString(text);
    if (size.Width > width)
    {
     width = size.Width;
    }
    if (size.Height > height)
    {
     height = size.Height;
    }
   }
   // Width gets 3.5 extra; e.g. font height 12 and one item measuring 20 by 14 gives 23.5 by 14.
   return new RectangleF(this.GetLocation(), new SizeF(width + 3.5f, height));
  }

 }

 public override void Accept(IElementVisitor visitor)
 {
  visitor.Visit(this);
 }

}
