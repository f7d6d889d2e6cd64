/*
 * Converts between Connector values and strings using two static hashtables, which the static
 * constructor fills before either lookup method can run.
 */
using System.Collections;
using WelriTec;

internal class EnumStringMap
{
	private static readonly Hashtable kindByName;

	private static readonly Hashtable nameByKind;

	internal static Connector ParseKind(string name)
	{
		return (Connector)CollectionUtil.uhi(kindByName, name, (Connector)0);
	}

	internal static string FormatKind(Connector kind)
	{
		return (string)CollectionUtil.uhi(nameByKind, kind, string.Empty);
	}

	static EnumStringMap()
	{
		int stringKey = 13;
		kindByName = new Hashtable();
		nameByKind = new Hashtable();
		// The array alternates a string from BookmarkStart.b with a Connector value, four pairs in
		// all, and is passed together with both tables.
		CollectionUtil.uhh(new object[8]
		{
			BookmarkStart.b("", stringKey),
			(Connector)1,
			BookmarkStart.b("", stringKey),
			(Connector)0,
			BookmarkStart.b("", stringKey),
			(Connector)2,
			BookmarkStart.b("", stringKey),
			(Connector)3
		}, kindByName, nameByKind);
	}
}
