/// <summary>
/// Singleton map filled once, by the static constructor, from an embedded resource whose name ends
/// in pdfdoc.txt. Each line is split on ';'. The first field is the key. The second holds one
/// hexadecimal code or two space-separated codes, which are parsed base 16 and passed to uli as an
/// int array; any later codes are ignored.
/// </summary>
internal class UnicodeMapTable : ResourceMapBase
{
	private static UnicodeMapTable instance;

	public static UnicodeMapTable Instance
	{
		get { return instance; }
	}

	static UnicodeMapTable()
	{
		instance = new UnicodeMapTable();
	}

	private UnicodeMapTable()
	{
		string mapName = spr13207.lak + "pdfdoc.txt";
		using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(mapName))
		{
			using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream))
			{
				while (!streamReader.EndOfStream)
				{
					string text = streamReader.ReadLine();
					string[] array = text.Split(new char[1] { ';' });
					string text2 = array[1];
					if (text2.IndexOf(' ') < 0)
					{
						uli(array[0], new int[] { System.Convert.ToInt32(array[1], 16) });
						continue;
					}
					string[] array2 = text2.Split(new char[1] { ' ' });
					uli(array[0], new int[] { System.Convert.ToInt32(array2[0], 16), System.Convert.ToInt32(array2[1], 16) });
				}
			}
		}
	}
}
