/*
 * Builds an outline copy of an annotation tree for a shape effect. A visitor walks the source
 * element and mirrors each container as an emptied deep copy. Each path or image becomes a stroked
 * outline in one resolved color. A stack of copies tracks where new children go, so VisitStart and
 * VisitEnd calls must pair up. Render drives the walk and, outside Simplified mode, may wrap the
 * result in an alpha effect before passing it through an EffectRenderer.
 */
using System.Collections;
internal class EffectsVisitor:RenderState
{
   private readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore mode;
   private readonly double width;
   private readonly ActionValue color;
   private readonly PdfAnnotation root;
   /// <summary>
   /// The top of the stack is the copy that receives new children, and root sits at the bottom for
   /// the whole walk.
   /// </summary>
   private readonly Stack stack=new Stack();
   private EffectsVisitor(double width,ActionValue color,LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore mode)
   {
      this.width=width;
      this.color=color;
      this.mode=mode;
      root=new PdfAnnotation();
      // Pushing root here gives the first visited element a parent to attach to.
      stack.Push(root);
   }
   internal static PdfAnnotation Render(PdfAnnotation element,RenderContext context,IBrushProvider provider)
   {
      LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore renderingMode=provider.Pattern.RenderingMode;
      ActionValue resolved=context.ColorResolver.ResolveColor(provider.Color,null);
      // Alpha is read before the Fine branch replaces the color, so the alpha test below still
      // sees the provider's own alpha.
      int alpha=resolved.Alpha;
      // In Fine mode the outlines are stroked with a value rebuilt from 255 and the resolved
      // color, and the alpha effect further down applies any transparency to the whole tree.
      if(renderingMode==LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Fine)
      {
         resolved=new ActionValue(255,resolved);
      }
      EffectsVisitor visitor=new EffectsVisitor(context.Radius,resolved,renderingMode);
      (element as PdfElement2).Accept(visitor);
      // After a balanced walk Current is root. Simplified mode already wrapped each outline during
      // the visit, so it skips the alpha effect and the renderer.
      if(renderingMode==LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Simplified)
      {
         return visitor.Current;
      }
      PdfAnnotation effect;
      if(alpha!=255)
      {
         effect=EffectFactory.CreateEffect(visitor.Current,alpha,LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu);
      }
      else
      {
         effect=visitor.Current;
      }
      EffectRenderer renderer=new EffectRenderer(provider);
      // The cast binds before the division, so the division is integer: a radius of 9.6 becomes 9,
      // then 4, before normalizing.
      renderer.Radius=MathUtil.NormalizeRadius((int)context.Radius/2);
      return renderer.Apply(effect);
   }
   public override void VisitStart(PdfAnnotation element)
   {
      PushCopy(element);
   }
   public override void VisitEnd(PdfAnnotation element)
   {
      PopElement();
   }
   public override void Visit(GraphicsPath3 source)
   {
      // The clone leaves the source path untouched. Clearing the fill leaves only a stroke as wide
      // as the radius, with round joins.
      GraphicsPath3 outline=source.Clone(true);
      outline.Fill=null;
      outline.Stroke=new ColorBrush(color,(float)width);
      outline.Stroke.LineJoin=System.Drawing.Drawing2D.LineJoin.Round;
      // Non-Simplified modes add the bare outline, and Simplified wraps each outline on its own
      // here.
      if(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Simplified!=mode)
      Current.AddChild(outline);
      else
      Current.AddChild((PdfElement2)EffectFactory.CreateEffect(outline,width,color));
   }
   public override void Visit(ImageElement image)
   {
      // An image contributes only the outline of its bounding rectangle, stroked the same way as a
      // path.
      GraphicsPath3 outline=GraphicsPath3.FromRectangle(image.Bounds);
      outline.Stroke=new ColorBrush(color,(float)width);
      outline.Stroke.LineJoin=System.Drawing.Drawing2D.LineJoin.Round;
      if(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Simplified!=mode)
      Current.AddChild(outline);
      else
      Current.AddChild((PdfElement2)EffectFactory.CreateEffect(outline,width,color));
   }
   private void PushCopy(PdfAnnotation element)
   {
      // The copy is attached before it is pushed, so the children visited next land inside it.
      PdfAnnotation copy=CopyWithoutAppearance(element);
      Current.AddChild(copy);
      stack.Push(copy);
   }
   private void PopElement()
   {
      stack.Pop();
   }
   private PdfAnnotation CopyWithoutAppearance(PdfAnnotation element)
   {
      PdfAnnotation copy=(PdfAnnotation)element.DeepCopy();
      // Children are cleared because the walk re-adds them as outlines, and the appearance is
      // dropped as well.
      copy.SetAppearance(null);
      copy.ClearChildren();
      return copy;
   }
   private PdfAnnotation Current
   {

      get
      {
         return (PdfAnnotation)stack.Peek();
      }
   }

}
