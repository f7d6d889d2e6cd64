internal partial class TransformMatrix : TransformBase
{
/// <summary>
/// Stores the six values exactly as passed, with no check for NaN or infinity; each is read back
/// only through the virtual getters below.
/// </summary>
public TransformMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
{
this.m11 = m11;
this.m12 = m12;
this.m21 = m21;
this.m22 = m22;
this.offsetX = offsetX;
this.offsetY = offsetY;
}

private double m11;

public virtual double GetM11()
{
return m11;
}

private double m12;

public virtual double GetM12()
{
return m12;
}

private double m21;

public virtual double GetM21()
{
return m21;
}

private double m22;

public virtual double GetM22()
{
return m22;
}

private double offsetX;

public virtual double GetOffsetX()
{
return offsetX;
}

private double offsetY;

public virtual double GetOffsetY()
{
return offsetY;
}
}
