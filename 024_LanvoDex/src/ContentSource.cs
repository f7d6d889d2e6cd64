/// <summary>
/// Holds a MeasureValue, which starts empty, and builds a content node by wrapping the result of
/// its abib call.
/// </summary>
internal class ContentSource:ContentSourceBase
{
 private MeasureValue source;
 public MeasureValue Source
 {
  get
  {
   return this.source;
  }
  set
  {
   this.source=value;
  }
 }
 public override ContentNode CreateNode()
 {
  return new ContentNodeWrapper(this.source.abib());
 }
 public ContentSource()
 {
  this.source=new MeasureValue();
 }
}
