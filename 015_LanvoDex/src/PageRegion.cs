/*
 * Holds a rectangle and a table that maps ElementKey values to integer indices, and returns fixed
 * neutral values for its other sprḒ properties. Enumeration goes through GetEnumerator, which
 * walks the Indices hashtable, so foreach yields DictionaryEntry pairs. MoveNext, Reset and
 * Current throw InvalidOperationException, so the region cannot be stepped as its own enumerator.
 * Render draws nothing.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PageRegion : sprḒ , IEnumerable ,IEnumerator
{
   /// <summary>
   /// Starts empty. Only the Location setter changes it, so the size stays zero and Center equals
   /// Location.
   /// </summary>
   private RectangleF bounds ;
   private ShapeBuilder format ;
   private Hashtable indices ;

   internal PageRegion() { indices =new System .Collections .Hashtable (); 
      format =new ShapeBuilder();
      bounds =RectangleF.Empty;}
   
   
   internal override  PointF Location
   {
      get
      {
         return bounds .Location ;
      }
      set
      {
         // Writes straight into the field; because Bounds has no setter, this is the only change
         // the rectangle gets after construction.
         bounds .Location =value ;
      }
   }
   
   internal override  RectangleF Bounds
   {
      get
      {
         return bounds ;
      }
   }
   internal override string Caption
   {
      get
      {
         return "";
      }
   }
   internal override float Margin
   {
      get
      {
         return 0;
      }
   }
   internal override  PointF Center
   {
      get
      {
         return new PointF (Bounds .Width /2 +Bounds .X ,Bounds .Height /2 +Bounds .Y );
      }
   }
   
   internal override  float Indent
   {
      get
      {
         return 0;
      }
   }
   internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
   {
      get
      {
         return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
      }
   }
   internal override  string Tag
   {
      get
      {
         return "";
      }
   }
   internal override float Scale
   {
      get
      {
         return 1.0f;
      }
   }
   
   
   public override IEnumerator GetEnumerator()
   {
      return Indices .GetEnumerator();
   }
   
   /// <summary>
   /// The explicit interface members forward to the overrides, so both entry points behave the
   /// same.
   /// </summary>
   IEnumerator IEnumerable.GetEnumerator()
   {
      return ((sprḒ )this ).GetEnumerator();
   }
   public override bool MoveNext()
   {
      // Stepping the region directly always fails; callers must enumerate through GetEnumerator
      // instead.
      throw new InvalidOperationException ("以xpl/secure //Collection class can" +
         "not impelment current") ;
   }
   bool IEnumerator .MoveNext()
   {
      return ((sprḒ )this ).MoveNext();
   }
   
   public override void Reset()
   {
      throw new InvalidOperationException ();
   }
   void IEnumerator .Reset()
   {
      ((sprḒ )this ).Reset();
   }
   
   internal override void Render(RenderContext context )
   {
   }
   internal void Register(ElementKey key ,int index )
   {
      // Hashtable.Add throws ArgumentException for a key already registered and
      // ArgumentNullException for a null key, so each key maps to exactly one index.
      Indices .Add(key ,index );
   }
   internal ShapeBuilder Format
   {
      get
      {
         return format;
      }
      set
      {
         format =value;
      }
   }
   internal override bool IsCollapsed
   {
      get
      {
         return false ;
      }
   }
   
   public override object Current
   {
      get
      {
         throw new InvalidOperationException ();
      }
   }
   internal override  float Weight
   {
      get
      {
         return 0;
      }
   }
   internal override bool IsFixed
   {
      get
      {
         return false ;
      }
   }
   
   internal System .Collections .Hashtable Indices
   {
      get
      {
         return indices;
      }
   }
}
