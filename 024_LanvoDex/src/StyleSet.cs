/*
 * Turns color specs into gradient stops, resolving colors through a CssValueFactory that is
 * created lazily. When no position is given, the stop takes its position from the brush offset.
 */
using System.Drawing;
internal class StyleSet
{
   private CssTreeNode colorSource=null;
   public CssTreeNode ColorSource
        {
            get
            {
                if(colorSource==null)
                {
                   colorSource=new CssValueFactory();
                }
                return colorSource;
            }
            set
            {
                colorSource=value;
            }
        }
   private ColorBrush2 brush=new ColorBrush2();
   public ColorBrush2 Brush
        {
            get
            {
                return brush;
            }
            set
            {
                brush=value;
            }
        }
   public StyleSet Clone()
   {
      StyleSet copy=new StyleSet();
      // The color source is cloned, while the Brush is assigned as is.
      copy.ColorSource=ColorSource.Clone();
      copy.Brush=Brush;
      return copy;
   }
   public EmfBlendStop CreateStop(ColorSpec color,ColorModifier modifier)
   {
      // Position comes from Brush.Offset narrowed to float, so every stop made this way sits at
      // the brush's current offset.
      return new EmfBlendStop(ColorSource.ResolveColor(color,modifier),(float)Brush.Offset);
   }
   public EmfBlendStop CreateStop(float position,ColorSpec color,ColorModifier modifier)
   {
      return new EmfBlendStop(ColorSource.ResolveColor(color,modifier),position);
   }
}
