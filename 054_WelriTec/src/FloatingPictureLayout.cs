/// <summary>
/// Floating-picture layout that exposes its owner as a Document2 and stores a ColumnBalancer
/// context set from outside.
/// </summary>
internal class FloatingPictureLayout : LayoutBase2
{
	public Document2 Owner
	{
		get
		{
			// The as cast yields null when the stored owner is not a Document2.
			return ovw as Document2;
		}
	}
	public FloatingPictureLayout(Document2 doc, LayoutElement modelElement) 
		: base( doc, modelElement)
	{
		int keyIndex = 7;
		// The regex is compiled once for each new layout instance.
		advc = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("찌쁗쀱컓繹洧㎥㤳獠猩㢠ⶁ᜶톹읓㕼㜾灁㵠᜵톹꾓鄵㜹茻᫼嫾ᗶ㔲㔸猿傻㡻", keyIndex));
	}
	internal ColumnBalancer Context
	{
		get
		{
			return this.advd;
		}
		set
		{
			this.advd = value;
		}
	}
}
