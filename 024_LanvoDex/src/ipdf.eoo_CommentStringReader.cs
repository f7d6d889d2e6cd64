using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal partial class CommentStringReader : StringRecordReaderBase
{
	private CommentStringReader(byte[] data) : base(new ByteArrayStream(data),new PlayerOptions())
	{
	}
	internal static StringCollection FromBytes(byte[] data)
	{
		CommentStringReader reader = new CommentStringReader(data);
		return reader.CollectStrings();
	}
	private StringCollection CollectStrings()
	{
		pov = new StringCollection();
		kou(default(System.Drawing.SizeF),false);
		return pov;
	}
	protected override void ReadStrings()
	{
		int length = 0;
		string text;
		if(pou.adjv() == GdiEmfRecordType.EmfGdiComment)
		{
			length = pot.ReadInt32();
			text = Encoding.Unicode.GetString(pot.ReadBytes(length));
			pov.Add(text.Substring(0,text.Length - 1));
		}
	}
	protected override void Reset()
	{
	}
	protected override ElementNode3 CreateSource()
	{
		return null;
	}
}
