/*
 * Stores an integer position and two flags on top of a BlockSpacing built from the given mode,
 * with no checks in any setter.
 */
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
internal class FlagState : BlockSpacing
{
   /// <summary>
   /// Starts at -1 rather than 0 until Position is set.
   /// </summary>
   private int position = -1;
   private bool enabled;
   private bool visible;
   public int Position
   {
      get
      {
         return position;
      }
      set
      {
         position = value;
      }
   }
   public bool Enabled
   {
      get
      {
         return enabled;
      }
      set
      {
         enabled = value;
      }
   }
   public bool Visible
   {
      get
      {
         return visible;
      }
      set
      {
         visible = value;
      }
   }
   public FlagState(LayoutMode2 mode)
      : base(mode)
   {
   }
}
