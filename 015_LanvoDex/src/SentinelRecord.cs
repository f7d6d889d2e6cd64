/*
 * Encryption entry whose default value store holds fixed values. On reading, the stream must match
 * that store exactly.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class SentinelRecord : EncryptionEntry
{
	#region Methods
	public static ValueStore CreateDefault()
	{
		ValueStore store = new ValueStore();
		store.ReplaceExtraShort(0);
		store.AddShort(1764);
		store.AddShort(1765);
		store.ReplaceInt(61472);
		return store;
	}
	#endregion

	#region Overrides
	public override ValueStore CreateBuffer()
	{
		return CreateDefault();
	}

	protected override bool HasValidTag()
	{
		return (Header.Category == 1765);
	}
	
	protected override int ComputeLength()
	{
		// Category 1764 gives a length of 17, and any other category gives 33.
		return Header.Category == 1764 ? 17 : 33;
	}

	protected override short ResolveCategory()
	{
		// Category 1765 is chosen only when both Extra and Trailer are set, and only 1765 passes
		// HasValidTag.
		if (Extra != null && Trailer != null)
			return 1765;
		return 1764;
	}

	protected override void VerifySignature(BinaryReader reader)
	{
		// A fresh default store is built for each check, and any mismatch with the bytes read
		// throws.
		if (!ValueStore.ReadAndMatch(CreateDefault(), reader))
			throw new Exception(PdfNamedAction.b("w%mp]/k#p#~&jn!cw(p*ipal+igg,o-s/gtcv8p8s9.w2jp\\z0p~,bi1`cd1p1j}7`ui=t:zv.bb0hbr&hc?dmvt?qfm0oj5se:-0<td?om$g'ec ha*lh+in,{t-u}/nr0f~2ov==d0?>wc?p<gk;a>jt;j7\"b4pe#m9ol nk*:;vf,h3yi2di|os%r)z3qj7f7!&5u,b(r2nhxd3d1cz0r3(0/1?snh-ib1)#st>typ<h9-a50*p0`|2'/)/?uem-mb%i{ i{a?eu!$m}&`{a)jv?\"}8;5{ 0yapq5cbx0n4%4y)\"0d/f{+g:`df fk", 5));
	}
	#endregion
}
