internal partial class RotateTransform: EffectBase,IChainable{
public AngleSource Rotation{
get{
return this.rotation;
}
set{
this.rotation=value;
}
}
public override ColorValue Rotate(ColorValue color){
HslColor a=new HslColor (color);
// Hue is a fraction of a full turn, so 90 degrees adds 0.25; alpha is copied unchanged.
a.Hue=a.Hue+Rotation.GetDegrees()/360.0;
return new ColorValue (color.GetAlpha(),a.ToRgb());
}
public override IChainable Clone(){
RotateTransform a=new RotateTransform ();
a.Rotation=Rotation;
return a;
}
public RotateTransform(){
// A default angle source is created so that Rotate works before Rotation is set.
rotation=new AngleSource ();
}
}
