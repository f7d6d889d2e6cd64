/// <summary>
/// Writes using a Graphics surface and a MemoryStream, with an untyped state object.
/// </summary>
internal interface IGraphicsWriter
{
	void Write(System.Drawing.Graphics graphics, System.IO.MemoryStream stream, object state);
}
