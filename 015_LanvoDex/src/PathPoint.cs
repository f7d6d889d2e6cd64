/// <summary>
/// Mutable point with X, Y and an optional TransformCollection reference. Translate shifts it in
/// place, ApplyTransform lets the PointTransform overwrite both coordinates through out parameters,
/// and Duplicate and Clone return new points with equal coordinates but no transform collection.
/// </summary>
internal class PathPoint : PathSegment
{
public PathPoint(double x, double y)
{
this.x = x;
this.y = y;
}

private double x;

public virtual double GetX()
{
return this.x ;
}

public virtual void SetX(double A_0)
{
this.x = A_0 ;
}

private double y;

public virtual double GetY()
{
return this.y ;
}

public virtual void SetY(double A_0)
{
this.y = A_0 ;
}

private TransformCollection transform;

public virtual TransformCollection GetTransform()
{
return this.transform ;
}

public virtual void SetTransform(TransformCollection A_0)
{
this.transform = A_0 ;
}

public PathSegment Duplicate()
{
return new PathPoint(x, y);
}

public void Translate(double dx, double dy)
{
x += dx;
y += dy;
}

public void ApplyTransform(PointTransform transform)
{
transform.ᜁ(x, y, out x, out y);
}

public object Clone()
{
return new PathPoint(x, y);
}

}
