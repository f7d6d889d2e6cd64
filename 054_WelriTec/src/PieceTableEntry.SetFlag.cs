// Written from its caller (WordBinaryDocument's one-piece table of a new text stream) and [MS-DOC] Pcd:
// the flag the caller sets is fNoParaLast, bit 0 of the flags word (the twin 055 WordBinaryReader sets the same descriptor's
// NoParagraphEnd).

internal partial class PieceTableEntry
{
	// fNoParaLast: the piece's text holds no paragraph mark.
	internal void SetFlag(bool value)
	{
		flags = (ushort)(value ? flags | 0x0001 : flags & 0xFFFE);
	}
}
