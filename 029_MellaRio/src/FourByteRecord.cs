/// <summary>
/// Record set up by eml(89) and emh(4), with a zeroed four-byte emd body.
/// </summary>
internal class FourByteRecord : RecordBase
{
	internal FourByteRecord()
	{
		eml(89);
		emh(4);
		emd = new byte[4];
	}
}
