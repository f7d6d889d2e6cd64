/// <summary>
/// Declares a record type deriving from og, with only a parameterless constructor.
/// </summary>
internal class PlainRecord : og
{
	public PlainRecord()
	{
	}
}
