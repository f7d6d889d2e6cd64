/// <summary>
/// An abstract holder of short constants, several of which equal the record versions PictureRecord
/// assigns. The value 1130 appears under two names.
/// </summary>
internal abstract class RecordSizes
{
	public const short Size0 = 0;

	public const short Size534 = 534;

	public const short Size980 = 980;

	public const short Size1346 = 1346;

	public const short Size1760 = 1760;

	public const short Size1130 = 1130;

	public const short Size1130Alt = 1130;

	public const short Size1960 = 1960;

	public const short Size2048 = 2048;
}
