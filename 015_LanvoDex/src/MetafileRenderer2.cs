/*
 * Plays a metafile through two engines, both created in BeginPlayback: an EMF+ dispatcher reached
 * through MetafileContext and a plain EMF record processor. EndPlayback sends comment records to
 * the dispatcher. Other records go to the processor only when a device context is requested or the
 * host is frozen. BuildResult chooses which engine's output to return.
 */
using System.IO;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRenderer2: EmfRecordHandlerBase
{
  private EmfRecordProcessor player;
private MetafileContext context;
public MetafileRenderer2(MetafileImage image,PageRecorder recorder): base(image,recorder)
{
}
public override void Dispose(){
base .Dispose();
System.GC.Collect();
}
protected override void BeginPlayback(){
context=new MetafileContext(Stream(),Size(),Host());
player=new EmfRecordProcessor(Stream(),Size(),context.Reader(),GetContext(),Host());
}
protected override ChartSeriesElement BuildResult(){
if (!context.RenderState().IsFrozen){
return context.ResultCollector().ComputeTransform();
}
// When the state is frozen, the processor's device context wins if it is non-empty, then the
// collector's transform if it holds items, and otherwise the empty device context.
if (player.GetDeviceContext().GetCount()!=0){
return player.GetDeviceContext();
}
if (context.ResultCollector().ComputeTransform().GetCount()>0){
return context.ResultCollector().ComputeTransform();
}
return player.GetDeviceContext();
}
protected override void EndPlayback(){
GdiEmfRecordType recordType=Records.RecordType();
if (recordType ==GdiEmfRecordType.EmfGdiComment){
if (context.Dispatcher().IsDeviceContextRequested||Host().IsFrozen){
// Moves the processor's current path into the collector as a group before the comment is played.
MergeSecondaryStack();
}
context.Dispatcher().PlayRecords(Input ,IsReady());
}
else {
if (context.Dispatcher().IsDeviceContextRequested||Host().IsFrozen){
player.ProcessRecord(Records.RecordType());
// IsHidden is only ever OR-ed here, so once an unsupported record sets it, later records cannot
// clear it.
Host().IsHidden = Host().IsHidden|player.IsUnsupported();
}
}
}
private void MergeSecondaryStack(){
context.ResultCollector().AddGroup(player.GetPathContext());
player.EndPath();
}
}
