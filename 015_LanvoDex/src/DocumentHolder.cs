/// <summary>
/// Declares a setter taking PenSettings and a getter returning a DocumentHolder.
/// </summary>
internal abstract class DocumentHolder
{
    public abstract void  SetDocument(PenSettings  document);
    
    public abstract DocumentHolder  GetDocument();
}
