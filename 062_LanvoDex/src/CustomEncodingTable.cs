/*
 * Builds a two-way map between glyph names and integer codes from an embedded resource, once, in
 * the static constructor. It then answers lookups in either direction from the two static tables,
 * which are never changed afterwards.
 */
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.ColorSpace;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.HtmlConverter.Qt;
using LanvoDex.Security;
using LanvoDex.Texts;

internal class CustomEncodingTable : EncodingMap
{
	private static readonly System.Collections.Hashtable namesByCode;

	private static readonly System.Collections.Hashtable codesByName;

	static CustomEncodingTable()
	{
		int stringId = 9;
		namesByCode = new System.Collections.Hashtable();
		codesByName = new System.Collections.Hashtable();
		using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(PdfNamedAction.DecryptString("", stringId)))
		{
			using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream))
			{
				// The first line of the resource is skipped as a header. A resource with no
				// further lines leaves both tables empty.
				if (!streamReader.EndOfStream)
				{
					streamReader.ReadLine();
				}
				while (!streamReader.EndOfStream)
				{
					string line = streamReader.ReadLine();
					GlyphCodeEntry entry = new GlyphCodeEntry(line);
					int value = entry.Code();
					// The entry's integer is turned back into its decimal text and passed to
					// ParseOctal. The result is the code used as the key in one table and as the
					// value in the other.
					int code = EncodingMap.ParseOctal(value.ToString());
					string name = entry.Label();
					// Hashtable.Add throws on a key that is already present, so a repeated code or
					// name in the resource makes the static constructor fail.
					namesByCode.Add(code, name);
					codesByName.Add(name, code);
				}
			}
		}
	}

	public override string GetName(int code)
	{
		if (namesByCode.ContainsKey(code))
		{
			return (string)namesByCode[code];
		}
		// Codes missing from the table give string.Empty rather than null, and GetCode below gives
		// 0 for unknown names.
		return string.Empty;
	}

	public override int GetCode(string name)
	{
		if (codesByName.ContainsKey(name))
		{
			return (int)codesByName[name];
		}
		return 0;
	}
}
