/*
 * Describes a marker record whose expected key comes from CreateMarker; Read only checks the
 * incoming stream against that key and throws if it does not match.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class MarkerRecord : TableDirectory {
	public static KeyCollection2 CreateMarker() {
		KeyCollection2 key = new KeyCollection2();
		key.SetAltShort((short) 0);
		key.AddShort(0x6e0);
		key.AddShort(0x6e1);
		key.SetInt(0xf01e);
		return key;
	}
	public override KeyCollection2 GetDefaultTags() {
		return CreateMarker();
	}
	/// <summary>
	/// The same oai().ykl() value drives this test and GetAlignmentSize, so an end marker (0x6e1)
	/// always gets size 0x21.
	/// </summary>
	protected override bool IsEndMarker() {
		return oai().ykl() == 0x6e1;
	}
	protected override int GetAlignmentSize() {
		if (oai().ykl() == 0x6e0) {
			return 0x11;
		}
		return 0x21;
	}
	protected override short GetChecksum() {
		if (oae() != null && oag() != null) {
			return (short) 0x6e1;
		}
		return (short) 0x6e0;
	}
	protected override void Read(BinaryReader reader) {
		if (!KeyCollection2.MatchesStream(CreateMarker(), reader)) {
			throw new Exception(PdfNamedAction.b("߈䞊乌!喎䔐䦒䪔", 4));
		}
	}
}
