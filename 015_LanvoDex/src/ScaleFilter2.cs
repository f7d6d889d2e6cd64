internal partial class ScaleFilter2: ShapeWriterBase{
public Measurement Scale{
get{
return this.scale;
}
set{
this.scale=value;
}
}
public override IMetricProvider CreateFilter(){
return new ScalingVisitor2 (scale.GetValue());
}
public ScaleFilter2(){
// The default factor is 1. CreateFilter reads the value each time it is called.
scale=Measurement.FromValue(1d);
}
}
