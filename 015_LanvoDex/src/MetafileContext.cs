/*
 * Holds the collaborators shared by one metafile playback. It opens a MetafileReader over the
 * image's base stream and wraps it in an EmfPlusRecordReader. It then builds the item table, path
 * parser, page renderer, record builder, player and unit converter, handing itself to most of them
 * so that each can reach the others through its accessors. The warning helpers and
 * MarkRecordApplied all set the recorder's IsHidden flag.
 */
using System.Drawing;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileContext
{
  private readonly MetafileRecordBuilder painter;
private readonly PageRecorder renderState;
private readonly PageRenderer resultCollector;
private readonly MetafileImage document;
private readonly ItemTable2 recordHandler;
private readonly EmfPlusPathParser pathHandler;
private readonly MetafileReader reader;
private readonly EmfPlusRecordReader parser;
private readonly MetafilePlayer3 dispatcher;
private readonly UnitConverter2 unitConverter;
private bool isComplete=false;
public MetafileContext(MetafileImage image,SizeF size,PageRecorder recorder){
document =image ;
renderState =recorder ;
// The reader must exist before the parser, because the parser is built on top of it.
reader =new MetafileReader(image .GetBaseStream());
parser =new EmfPlusRecordReader(reader );
// These objects receive this while the constructor is still running, so any accessor they call
// during their own construction returns null for fields assigned further down, such as Painter(),
// Dispatcher() or UnitConverter().
recordHandler =new ItemTable2(this);
pathHandler =new EmfPlusPathParser(this);
resultCollector =new PageRenderer(this,size);
painter =new MetafileRecordBuilder(this);
dispatcher =new MetafilePlayer3(this);
unitConverter =new UnitConverter2();
// The completion flag starts from the recorder's IsCollecting value and can later be changed
// through IsComplete(bool).
isComplete =recorder .IsCollecting;
}
public bool IsComplete(){
return isComplete ;
}
public void IsComplete(bool value){
isComplete=value ;
}
public MetafileRecordBuilder Painter(){
return painter ;
}
public PageRecorder RenderState(){
return renderState ;
}
public MetafilePlayer3 Dispatcher(){
return dispatcher ;
}
public PageRenderer ResultCollector(){
return resultCollector ;
}
public EmfPlusRecordReader Parser(){
return parser ;
}
public MetafileReader Reader(){
return reader ;
}
public ItemTable2 RecordHandler(){
return recordHandler ;
}
public EmfPlusPathParser PathHandler(){
return pathHandler ;
}
public IWarningReporter WarningLog(){
return RenderState().GetWarningReporter();
}
public MetafileImage Document(){
return document ;
}
public UnitConverter2 UnitConverter(){
return unitConverter ;
}
/// <summary>
/// Sets IsHidden on the recorder whenever an EMF+ record is reported as applied here.
/// </summary>
public void MarkRecordApplied(GdiEmfPlusRecordType recordType){
MetafileRecordNames.GetEmfPlusRecordName(recordType);
RenderState().IsHidden = true;
}
/// <summary>
/// Logs the message as a layout warning from the metafile source, and also hides the page.
/// </summary>
public void ReportWarning(string message){
WarningLog().Warn(WarningTypeCore.Layout,WarningSourceCore.Metafile,message);
RenderState().IsHidden = true;
}
public void ReportWarning(string message,string argument){
WarningLog().Warn(WarningTypeCore.Layout,WarningSourceCore.Metafile,message ,argument);
RenderState().IsHidden = true;
}
public void ValidateRecord(GdiEmfPlusRecordType recordType){
}
}
