/// <summary>
/// Fills a RangeTable from the encoder. It first passes the encoder a value taken from the context,
/// then reads a flag byte and uses the flag to size the data array. Flag 0 takes the length from
/// the context, flag 3 uses three times a count read from the encoder plus two, and any other flag
/// gives an empty array. It then reads that many bytes into the array.
/// </summary>
class CMapSerializer 
{
	#region Fields
	private EntryEncoder encoder ;
	private DocumentContext context ;
	#endregion

	#region Constructor
	/// <summary>
	/// 初始化<see cref="CMapSerializer"/>的新實例。
	/// </summary>
	public CMapSerializer(DocumentContext context, EntryEncoder encoder) : base() {
		this.encoder = encoder;
		this.context = context ;
	}
	#endregion

	#region Public Methods
	public void Serialize(RangeTable table) {
		encoder.xwq(context.amgu().amfx().zyj);
		table.Flag(encoder.xwr());
		int i = 0 ;
		byte b = table.Flag() ;
		if (b == 0) {
			i = (int)context.__n6f4b6612125fb3a0daecd279().__n6b86b273ff34fce19d6b804e();
		} else if (b == 3) {
			i = (encoder.xws() * 3 + 2);
		}
		table.Data(new byte [i]);
		for (int j = 0 ; j < table.Data( ).Length ; j++) {
			table.Data()[j] = encoder.xwr();
		}
	}
	#endregion
}
