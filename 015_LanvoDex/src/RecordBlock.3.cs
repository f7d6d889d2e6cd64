/*
 * Binary record made of a header, two runs of spr᳞ entries and a trailer, read in that order. The
 * getters return the live lists and objects, so callers can change them in place. Writing throws
 * NotSupportedException.
 */
using System.Collections;

internal class RecordBlock : sprᩯ
{
	private RecordHeader header = new RecordHeader();

	private ArrayList primaryEntries = new ArrayList();

	private ArrayList secondaryEntries = new ArrayList();

	private RecordTrailer trailer = new RecordTrailer();

	public RecordHeader GetHeader()
	{
		return header;
	}

	public void SetHeader(RecordHeader A_0)
	{
		header = A_0;
	}

	public ArrayList GetPrimaryEntries()
	{
		return primaryEntries;
	}

	public void SetPrimaryEntries(ArrayList A_0)
	{
		primaryEntries = A_0;
	}

	public ArrayList GetSecondaryEntries()
	{
		return secondaryEntries;
	}

	public void SetSecondaryEntries(ArrayList A_0)
	{
		secondaryEntries = A_0;
	}

	public RecordTrailer GetTrailer()
	{
		return trailer;
	}

	public void SetTrailer(RecordTrailer A_0)
	{
		trailer = A_0;
	}

	protected override void ᜀ(System.IO.BinaryReader A_0)
	{
		header.ᜉ(A_0);
		// The header's ᜄ() gives the byte length of the primary run, and entries are read until
		// the position reaches its end. With the header ending at 100 and a length of 24, reading
		// stops at 124 or later; an entry that crosses the boundary is still kept.
		long num = A_0.BaseStream.Position + header.ᜄ();
		while (A_0.BaseStream.Position < num)
		{
			spr᳞ entry = new spr᳞();
			entry.ᜉ(A_0);
			primaryEntries.Add(entry);
		}
		// The secondary run starts where the primary loop actually stopped, and its length comes
		// from the header's ᜂ().
		long num2 = A_0.BaseStream.Position + header.ᜂ();
		while (A_0.BaseStream.Position < num2)
		{
			spr᳞ entry2 = new spr᳞();
			entry2.ᜉ(A_0);
			secondaryEntries.Add(entry2);
		}
		trailer.ᜉ(A_0);
	}

	protected override void ᜀ(System.IO.BinaryWriter A_0)
	{
		throw new System.NotSupportedException();
	}
}
