/// <summary>
/// Four values, First through Fourth, numbered zero to three.
/// </summary>
internal enum Quadrant
{
	First,
	Second,
	Third,
	Fourth
}
