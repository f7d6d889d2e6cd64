/*
 * Wraps a Hashtable handed in by the caller and exposes one entry from it. The integer constants
 * are keys into that table. The constructor replaces the initially created table, so the wrapper
 * reads and shares the caller's table rather than a copy.
 */
using System.Collections;

internal partial class RecordTable5 {
	private const int Key0 = 0;
	private const int Key1 = 1;
	private const int Key1200 = 1200;
	private const int Key2 = 2;
	private const int Key4 = 4;
	private const int Key3 = 3;
	private const int Key1201 = 1201;
	private const int Key1202 = 1202;
	private const int Key1203 = 1203;
	private const int Key1204 = 1204;
	private const int Key1205 = 1205;
	private const int Key1206 = 1206;
	private const int Key1207 = 1207;
	private const int Key13 = 13;
	private const int Key5 = 5;
	private const int Key1208 = 1208;
	private const int Key14 = 14;
	private const int Key15 = 15;
	private const int Key16 = 16;
	private const int Key17 = 17;
	private const int Key18 = 18;
	private const int Key1220 = 1220;
	private const int Key1221 = 1221;
	private const int Key1222 = 1222;
	private const int Key1223 = 1223;
	private const int ItemsKey = 1230;
	private readonly Hashtable table = new Hashtable();

	internal RecordTable5(Hashtable values) {
		table = values;
	}

	internal ArrayList Items {
		get {
			// A missing key gives null from the Hashtable indexer and the cast passes it through;
			// an entry of another type throws InvalidCastException.
			return (ArrayList)table[ItemsKey];
		}
	}
}
