/// <summary>
/// Presents six page settings as enum properties, each kept in the view's key store under one
/// ushort key. A getter reads with axnz(key, n) and casts the int to its enum. The matching setter
/// writes with axoa(key, DefaultKey.None, value), using the same key. The alignment keys 464 and
/// 465 pass 0 as the second read argument, and keys 466 to 469 pass 1. Values go through int in
/// both directions, so an enum member must keep its number for stored data to read back the same.
/// Nothing is cached, so every call goes to GetView.
/// </summary>
internal class PageSetup4 : CellStyle9
{
	internal PageSetup4(SheetContext2 A_0) : base(A_0, RecordKind.PageSetup, A_0)
	{
	}

	internal void CopyFrom(PageSetup4 A_0, CopyOptions A_1)
	{
		base.CopyFrom(A_0, A_1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AlignmentKind7 HorizontalAlignment()
	{
		return (AlignmentKind7)GetView().atyx().axnz((ushort)464, 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void HorizontalAlignment(AlignmentKind7 A_0)
	{
		GetView().atyx().axoa((ushort)464, DefaultKey.None, (int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArrowWidth TopMargin()
	{
		return (ArrowWidth)GetView().atyx().axnz((ushort)466, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void TopMargin(ArrowWidth A_0)
	{
		GetView().atyx().axoa((ushort)466, DefaultKey.None, (int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AngleValue BottomMargin()
	{
		return (AngleValue)GetView().atyx().axnz((ushort)467, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void BottomMargin(AngleValue A_0)
	{
		GetView().atyx().axoa((ushort)467, DefaultKey.None, (int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AlignmentKind7 VerticalAlignment()
	{
		return (AlignmentKind7)GetView().atyx().axnz((ushort)465, 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void VerticalAlignment(AlignmentKind7 A_0)
	{
		GetView().atyx().axoa((ushort)465, DefaultKey.None, (int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArrowWidth LeftMargin()
	{
		return (ArrowWidth)GetView().atyx().axnz((ushort)468, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void LeftMargin(ArrowWidth A_0)
	{
		GetView().atyx().axoa((ushort)468, DefaultKey.None, (int)A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AngleValue RightMargin()
	{
		return (AngleValue)GetView().atyx().axnz((ushort)469, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RightMargin(AngleValue A_0)
	{
		GetView().atyx().axoa((ushort)469, DefaultKey.None, (int)A_0);
	}
}
