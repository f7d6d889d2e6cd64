using System.Windows.Forms;

  /// <summary>
  /// Passes the style and the entries of an element collection on to a writer.
  /// </summary>
  internal class ForwardingSink : ElementList3
  {
      /// <summary>
      /// Keeps the collection itself, so later changes to it show up in WriteTo.
      /// </summary>
      internal ForwardingSink(ElementCollection A_0)
      {
          huu = A_0;
      }


      internal override void WriteTo(sprḦ A_0)
      {
          // Style and entries are read fresh on every write.
          A_0.ApplyProperties(huu.Style(), huu.Entries());
      }

  }
