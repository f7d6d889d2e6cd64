/// <summary>
/// Derives two offsets from a frame and a length. Start is length minus Background and Palette; End
/// moves back from Start by GetOwner when that is at least 0, and otherwise forward by Background.
/// Through the interface, the first read of Start returns End and every later read returns Start.
/// </summary>
internal class LabelPlacement: ILabelPlacement 
{
private readonly double end;
private readonly double start;
private bool first=true;
public LabelPlacement(PlacementFrame frame,double length)
{
start=length-frame.Background-frame.Palette;
if(frame.GetOwner()>=0)
{
end=start-frame.GetOwner();
}
else
{
end=start+frame.Background;
}
}
public double End{get{return end;}}
public double Start{get{return start;}}
public double Advance()
{
if(first)
{
first=false;
return End;
}
return Start;
}
double ILabelPlacement.Start{get{return Advance();}}
}
