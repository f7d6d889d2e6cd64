internal partial class ShapeNode : spr1772, spr4422
{
  private TransformMatrix transformMatrix;
  private NamedRect fill;
  private ChartBuilder group;

  public NamedRect Fill
  {
    get
    {
      return this.fill;
    }
    set
    {
      this.fill = value;
    }
  }

  public spr8588 Layout
  {
    get
    {
      return this.afwo;
    }
    set
    {
      this.afwo = value;
    }
  }

  public TransformMatrix TransformMatrix
  {
    get
    {
      return this.transformMatrix;
    }
    set
    {
      this.transformMatrix = value;
    }
  }

  public ChartBuilder Group
  {
    get
    {
      return this.group;
    }
    set
    {
      this.group = value;
    }
  }

  /// <summary>
  /// Without a Layout, the node is always visited: enter, then children, then exit. If abor holds,
  /// the node is visited and its matrix is then reset. If abot fails, the node is skipped and only
  /// the matrix is reset. Otherwise the node is visited, and the matrix is kept while abop exceeds
  /// aboq.
  /// </summary>
  public override void Accept(spr10077 visitor)
  {
    if (this.Layout == null)
    {
      visitor.__n9400f1b21cb527d7fa3d3eab(this);
      base.__nad57366865126e55649ecb23(visitor);
      visitor.ikq(this);
      return;
    }
    if (this.Layout.abor(visitor.ikl))
    {
      visitor.__n9400f1b21cb527d7fa3d3eab(this);
      base.__nad57366865126e55649ecb23(visitor);
      visitor.ikq(this);
      if (TransformMatrix.aidi(this.TransformMatrix, (TransformMatrix) null))
        this.TransformMatrix = null;
      return;
    }
    if (!this.Layout.abot(visitor.ikl))
    {
      if (TransformMatrix.aidi(this.TransformMatrix, (TransformMatrix) null))
        this.TransformMatrix = null;
      return;
    }
    // The first pass sets abop from abos and sets aboq to 1. For example, a count of 3 gives abop
    // 3 and adds the node to ikk, so its matrix survives. A count of 0 or 1 gives 1 and 1.
    if (this.Layout.abop == 0)
    {
      int count = this.Layout.abos(visitor.ikl);
      if (count <= 1)
      {
        this.Layout.abop = 1;
        this.Layout.aboq = 1;
      }
      else
      {
        this.Layout.abop = count;
        this.Layout.aboq = 1;
        visitor.ikk.Add(this);
      }
    }
    visitor.__n9400f1b21cb527d7fa3d3eab(this);
    base.__nad57366865126e55649ecb23(visitor);
    visitor.ikq(this);
    if (this.Layout.abop > this.Layout.aboq)
      return;
    if (TransformMatrix.aidi(this.TransformMatrix, (TransformMatrix) null))
      this.TransformMatrix = null;
  }

  public ShapeNode Clone()
  {
    // MemberwiseClone is shallow, so the clone shares the matrix, Fill and Group objects with this
    // node.
    return (ShapeNode) this.MemberwiseClone();
  }

  public override CanvasElement DeepClone()
  {
    ShapeNode clone = (ShapeNode) base.DeepClone();
    // The matrix and Group get their own copies, while Fill is left to whatever base.DeepClone
    // copied.
    if (TransformMatrix.aidi(this.TransformMatrix, (TransformMatrix) null))
      clone.TransformMatrix = this.TransformMatrix.aids();
    if (this.Group != null)
      clone.Group = (ChartBuilder) this.Group.DeepClone();
    return clone;
  }
}
