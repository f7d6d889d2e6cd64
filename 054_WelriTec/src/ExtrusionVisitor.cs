/*
 * Walks a path tree and builds a new container of connector shapes from it. Each connector gets a
 * fresh layer group. Each coordinate path opens a render group that point paths and sampled
 * animation curves fill with vertices at depth -ᜃ(). When a coordinate path ends, its group's ᜂ()
 * result is offset in z and each vertex is paired with its own ᜂ() result. When a connector ends,
 * a rotation is added and a shape is built from either a view matrix or a positioned one.
 */
using System;
using System.Linq;
using System.Drawing;

internal class ExtrusionVisitor : PathVisitor
{
  private ViewportState viewport;
      private bool useViewMatrix;
   internal  ExtrusionVisitor(sprῼ A_0)
  {
    // Every shape built in CreateShape receives this dash pattern.
    this.ᜄ = new DashPattern(ColorTranslator2.ᜋ, 0.15f);
    this.viewport = new ViewportState(A_0);
  }

   internal __n485a3a962c001edef4762ea5 Build(__n485a3a962c001edef4762ea5 A_0, bool A_1)
  {
    // Must be set before dispatch, because ᜂ(ConnectorShape) reads it to choose between the two
    // shape builders.
    this.useViewMatrix = A_1;
    ((sprᮡ) A_0).ᜀ(this);
    return this.gle;
  }

  public override void ᜀ(__n485a3a962c001edef4762ea5 A_0)
  {
    // A new container for each root visit, so Build returns only this traversal's shapes.
    this.gle = new __n485a3a962c001edef4762ea5();
    base.ᜀ(A_0);
  }

  public override void ᜀ(ConnectorShape A_0)
  {
    this.gld = new LayerGroup();
    base.ᜀ(A_0);
  }

  public override void ᜂ(ConnectorShape A_0)
  {
    this.AddRotationTransform();
    if (this.useViewMatrix)
      ((sprἙ) this.gle).ᜁ((sprᮡ) this.CreateViewShape());
    else
      ((sprἙ) this.gle).ᜁ((sprᮡ) this.CreatePositionedShape());
    base.ᜂ(A_0);
  }

  private void AddRotationTransform()
  {
    sprᴠ A_0 = new sprᴠ();
    // Translate, rotate, translate back: the rotation pivots about the viewport point ᜄ() rather
    // than the origin.
    A_0.ᜀ(-this.viewport.ᜄ().X, -this.viewport.ᜄ().Y, 0.0f);
    A_0.ᜀ(this.viewport.ᜇ(), this.viewport.ᜅ());
    A_0.ᜀ(this.viewport.ᜄ().X, this.viewport.ᜄ().Y, 0.0f);
    ((ItemList) this.gld).ᜀ(A_0);
  }

  public override void ᜀ(CoordinatePath A_0)
  {
    ((ItemList) this.gld).ᜀ((sprᰥ) new RenderGroup());
    base.ᜀ(A_0);
  }

  public override void ᜁ(CoordinatePath A_0)
  {
    ItemList dc = (ItemList) this.gld;
    // The last item is the render group added by ᜀ(CoordinatePath) and filled by the point and
    // curve visits.
    RenderGroup index = (RenderGroup) ((ItemList) dc).ᜀ(((ItemList) dc).ᜀ() - 1);
    RenderGroup childElement = (RenderGroup) ((sprᰥ) index).ᜂ();
    sprᴠ A_2 = new sprᴠ();
    // The vertices were placed at -ᜃ(), so this shift is added on top of that.
    A_2.ᜀ(0.0f, 0.0f, this.viewport.ᜃ() + this.viewport.ᜈ());
    ((ItemList) childElement).ᜀ(A_2);
    ((ItemList) this.gld).ᜀ((sprᰥ) childElement);
    int index1 = 0;
    while ((long) index1 < (long) ((ItemList) index).ᜀ())
    {
      RenderGroup ce = new RenderGroup();
      Vertex3 vertex = (Vertex3) ((sprᰥ) ((ItemList) index).ᜀ(index1)).ᜂ();
      Vertex3 coreElement = (Vertex3) ((sprᰥ) vertex).ᜂ();
      // Each pair joins a vertex to its ᜂ() result shifted by ᜈ().
      coreElement.ᜂ(this.viewport.ᜈ());
      ((ItemList) ce).ᜀ((sprᰥ) vertex);
      ((ItemList) ce).ᜀ((sprᰥ) coreElement);
      ((ItemList) this.gld).ᜀ((sprᰥ) ce);
      ++index1;
    }
    base.ᜁ(A_0);
  }

  public override void ᜀ(PointPath A_0)
  {
    int index = 0;
    while (index < A_0.ᜀ().Count)
    {
      PointF point = (PointF) A_0.ᜀ()[index];
      Vertex3 vertex = new Vertex3(point.X, point.Y, -this.viewport.ᜃ());
      ((ItemList) (RenderGroup)
        ((ItemList) this.gld).ᜀ(((ItemList) this.gld).ᜀ() - 1))
        .ᜀ((sprᰥ) vertex);
      ++index;
    }
    base.ᜀ(A_0);
  }

  public override void ᜀ(AnimationParams A_0)
  {
    // Step shrinks as the measure grows: a value of 25 gives (25-5)/10=2, then 0.25/3≈0.083. It is
    // floored at 0.05.
    float num1 = 0.25f / ((int) ((PathMath.ᜀ(A_0.ᜀ()) - 5.0) / 10.0) + 1);
    if (num1 < 0.05f)
      num1 = 0.05f;
    float r = 0.25f;
    float num2 = 0.0f;
    while (num2 <= 1f)
    {
      double curvature = PathMath.ᜁ(A_0.ᜀ(), num2);
      r += num1;
      // r starts at 0.25, so t=0 is always emitted; after that a point is emitted on high
      // curvature, on 0.25 of accumulated step, or at the end.
      if (curvature > 0.005 || r >= 0.25f || num2 == 1f)
      {
        PointF point = PathMath.ᜀ(A_0.ᜀ(), num2);
        Vertex3 vertex = new Vertex3(point.X, point.Y, -this.viewport.ᜃ());
        ((ItemList) (RenderGroup)
          ((ItemList) this.gld).ᜀ(((ItemList) this.gld).ᜀ() - 1))
          .ᜀ((sprᰥ) vertex);
        r = 0.0f;
      }
      // Clamps to 1 so the endpoint is sampled once; the next step then exceeds 1 and ends the
      // loop.
      num2 = (num2 < 1f && num2 + num1 > 1f) ? 1f : num2 + num1;
    }
    base.ᜀ(A_0);
  }

  private ConnectorShape CreateViewShape()
  {
    sprᴠ A_0 = sprᴠ.ᜂ(this.viewport.ᜆ());
    return this.CreateShape(A_0);
  }

  private ConnectorShape CreatePositionedShape() => this.CreateShape(sprᴠ.ᜀ(new Vertex3(this.viewport.ᜉ(), this.viewport.ᜀ(), this.viewport.ᜁ()), this.viewport.ᜂ()));

  private ConnectorShape CreateShape(sprᴠ A_0)
  {
    __ne53f4610edc552145acae19b layer = new __ne53f4610edc552145acae19b(A_0);
    ((sprᰥ) this.gld).ᜀ((ILayerItem) layer);
    layer.ᜁ().ᜀ(this.ᜄ);
    return layer.ᜁ();
  }
}
