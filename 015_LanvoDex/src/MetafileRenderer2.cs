using System.IO;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRenderer2: EmfRecordHandlerBase
{
  private MetafilePlayer player;
private MetafileContext context;
public MetafileRenderer2(MetafileImage image,PageRecorder recorder): base(image,recorder)
{
}
public override void Dispose2(){
base .Dispose2();
System.GC.Collect();
}
protected override void Initialize(){
context=new MetafileContext(GetResource(),GetSize(),GetHost());
player=new MetafilePlayer(GetResource(),GetSize(),context.Reader(),GetSurface(),GetHost());
}
protected override ChartSeriesElement GetResult(){
if (!context.RenderState().IsFrozen()){
return context.ResultCollector().ComputeTransform();
}
if (player.GetPrimaryStack().GetCount()!=0){
return player.GetPrimaryStack();
}
if (context.ResultCollector().ComputeTransform().GetCount()>0){
return context.ResultCollector().ComputeTransform();
}
return player.GetPrimaryStack();
}
protected override void OnEnd(){
GdiEmfRecordType recordType=RecordReader.RecordType();
if (recordType ==GdiEmfRecordType.EmfGdiComment){
if (context.Dispatcher().IsDeviceContextRequested()||GetHost().IsFrozen()){
MergeSecondaryStack();
}
context.Dispatcher().PlayRecords(StreamReader ,IsFrozen());
}
else {
if (context.Dispatcher().IsDeviceContextRequested()||GetHost().IsFrozen()){
player.ProcessRecord(RecordReader.RecordType());
GetHost().IsHidden(GetHost().IsHidden()|player.HasWarnings());
}
}
}
private void MergeSecondaryStack(){
context.ResultCollector().AddGroup(player.GetSecondaryStack());
player.ClearCanvas();
}
}
