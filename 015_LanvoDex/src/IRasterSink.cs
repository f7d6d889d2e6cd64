/// <summary>
/// A raster target with two Write overloads that take x, y and a value; one also takes a length.
/// </summary>
internal interface IRasterSink : IRasterBase
{
	void Write(int x, int y, int length, int value);

	void Write(int x, int y, int value);
}
