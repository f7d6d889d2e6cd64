/// <summary>
/// Holds 3D view settings that default to perspective 100, height 100 percent, depth 30 percent and
/// zero rotations. Each integer setter ignores values outside its inclusive range and keeps the old
/// value: perspective 20 to 2000, height 5 to 500, depth 0 to 100, X rotation -90 to 90 and Y
/// rotation 0 to 360.
/// </summary>
internal class View3DFormat
{
public View3DFormat()
{

}
internal int Perspective
{
get{return perspective;}
set
{
if(value<20)return;
if(value>2000)return;
perspective=value;
}
}
internal int HeightPercent
{
get{return heightPercent;}
set
{
if(value<5)return;
if(value>500)return;
heightPercent=value;
}
}
internal int DepthPercent
{
get{return depthPercent;}
set
{
if(value<0)return;
if(value>100)return;
depthPercent=value;
}
}
internal bool RightAngleAxes
{
get{return rightAngleAxes;}
set{rightAngleAxes=value;}
}
internal int RotationX
{
get{return rotationX;}
set
{
if(value<-90)return;
if(value>90)return;
rotationX=value;
}
}
internal int RotationY
{
get{return rotationY;}
set
{
if(value<0)return;
if(value>360)return;
rotationY=value;
}
}
private int perspective=100;
private int heightPercent=100;
private int depthPercent=30;
private int rotationX;
private int rotationY;
private bool rightAngleAxes;
}
