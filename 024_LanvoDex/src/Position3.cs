/// <summary>
/// Stores a three-component float position in the fields iqe, iqf and iqg, each read and written
/// through its paired accessor method. Both constructors assign all three values through those
/// setters, and the parameterless one starts at zero.
/// </summary>
internal class Position3 : Spatial
{
  public Position3()
  {
    this.X(0.0f);
    this.Y(0.0f);
    this.Z(0.0f);
  }

  public Position3(float A_0, float A_1, float A_2)
  {
    this.X(A_0);
    this.Y(A_1);
    this.Z(A_2);
  }

  [System.Runtime.CompilerServices.SpecialName]
  public float X()
  {
    return this.iqe;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void X(float A_0)
  {
    this.iqe = A_0;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public float Y()
  {
    return this.iqf;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void Y(float A_0)
  {
    this.iqf = A_0;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public float Z()
  {
    return this.iqg;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void Z(float A_0)
  {
    this.iqg = A_0;
  }

  public override void Accept(IVisitor A_0)
  {
    // The visitor receives this instance through its overload that takes a Position3.
    A_0.__n6b86b273ff34fce19d6b804e(this);
  }
}
