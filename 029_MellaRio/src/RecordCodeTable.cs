/// <summary>
/// Wraps a caller-supplied Hashtable and exposes its entry under key 1230, the value of
/// RecordListCode, as an ArrayList.
/// </summary>
internal class RecordCodeTable
{
	private const int Code0 = 0;

	private const int Code1 = 1;

	private const int Code1200 = 1200;

	private const int Code2 = 2;

	private const int Code4 = 4;

	private const int Code3 = 3;

	private const int Code1201 = 1201;

	private const int Code1202 = 1202;

	private const int Code1203 = 1203;

	private const int Code1204 = 1204;

	private const int Code1205 = 1205;

	private const int Code1206 = 1206;

	private const int Code1207 = 1207;

	private const int Code13 = 13;

	private const int Code5 = 5;

	private const int Code1208 = 1208;

	private const int Code14 = 14;

	private const int Code15 = 15;

	private const int Code16 = 16;

	private const int Code17 = 17;

	private const int Code18 = 18;

	private const int Code1220 = 1220;

	private const int Code1221 = 1221;

	private const int Code1222 = 1222;

	private const int Code1223 = 1223;

	private const int RecordListCode = 1230;

	private readonly System.Collections.Hashtable records = new System.Collections.Hashtable();


	/// <summary>
	/// The given table replaces the one made by the field initializer and is kept as a reference.
	/// </summary>
	internal RecordCodeTable(System.Collections.Hashtable table) { records = table; }

	internal System.Collections.ArrayList RecordList
	{
		// A missing key yields null, which casts to a null list; a value of any other type throws
		// InvalidCastException.
		get { return (System.Collections.ArrayList)records[1230]; }
	}
}
