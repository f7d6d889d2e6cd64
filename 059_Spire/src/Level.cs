/// <summary>
/// Three ordered values, Low through High, numbered zero to two.
/// </summary>
internal enum Level
{
	Low,
	Medium,
	High
}
