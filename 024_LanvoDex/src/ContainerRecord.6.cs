/*
 * Reads and writes a record made of a required leading part and data block plus up to eleven
 * optional blocks, each held in its own field with a plain getter and setter. Read first checks
 * the stream against the tag set built by CreateTagSet and then reads the leading part. It then
 * reads the data block and probes for each optional block's tag in a fixed order, creating and
 * reading a block only when its tag matches. Write emits the same sequence and skips null blocks.
 * It then seeks back and rewrites the leading part with a length computed from the bytes just
 * written.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ContainerRecord : RecordBase
{
	/// <summary>
	/// Write replaces this with a fresh value from CreateTagSet().tyy(), so a value assigned
	/// through SetLeading before writing is not the one written.
	/// </summary>
	private PackedRecord leading;
	private TrailerBlock trailer;
	/// <summary>
	/// Required: Read and Write both call into it without a null check, so it must stay non-null.
	/// </summary>
	private DataBlock data;
	/// <summary>
	/// Has no tag check of its own; Read creates it only when the data block reports aeyu() true
	/// and aeyr() false.
	/// </summary>
	private IndexBlock index;
	private StreamBlock stream;
	private PayloadBlock payload;
	private MarkerBlock marker;
	private FlagBlock flag;
	private ListBlock list;
	private ItemBlock item;
	private PairBlock pair;
	/// <summary>
	/// Filled only when a second payload tag follows the pair block, because Read probes
	/// PayloadBlock.pjk() twice; secondMarker works the same way with MarkerBlock.hrf().
	/// </summary>
	private PayloadBlock secondPayload;
	private MarkerBlock secondMarker;

	/// <summary>
	/// Only leading and data are created here. Every optional block stays null until Read finds its
	/// tag or a setter assigns it, and Write skips the null ones.
	/// </summary>
	public ContainerRecord()
	{
		this.leading = new PackedRecord();
		this.data = new DataBlock();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PackedRecord GetLeading()
	{
		PackedRecord result = this.leading;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLeading(PackedRecord value)
	{
		this.leading = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TrailerBlock GetTrailer()
	{
		TrailerBlock result = this.trailer;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTrailer(TrailerBlock value)
	{
		this.trailer = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DataBlock GetData()
	{
		DataBlock result = this.data;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetData(DataBlock value)
	{
		this.data = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IndexBlock GetIndex()
	{
		IndexBlock result = this.index;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIndex(IndexBlock value)
	{
		this.index = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public StreamBlock GetStream()
	{
		StreamBlock result = this.stream;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetStream(StreamBlock value)
	{
		this.stream = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PayloadBlock GetPayload()
	{
		PayloadBlock result = this.payload;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPayload(PayloadBlock value)
	{
		this.payload = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public MarkerBlock GetMarker()
	{
		MarkerBlock result = this.marker;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMarker(MarkerBlock value)
	{
		this.marker = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FlagBlock GetFlag()
	{
		FlagBlock result = this.flag;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFlag(FlagBlock value)
	{
		this.flag = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ListBlock GetList()
	{
		ListBlock result = this.list;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetList(ListBlock value)
	{
		this.list = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ItemBlock GetItem()
	{
		ItemBlock result = this.item;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetItem(ItemBlock value)
	{
		this.item = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PairBlock GetPair()
	{
		PairBlock result = this.pair;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPair(PairBlock value)
	{
		this.pair = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PayloadBlock GetSecondPayload()
	{
		PayloadBlock result = this.secondPayload;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSecondPayload(PayloadBlock value)
	{
		this.secondPayload = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public MarkerBlock GetSecondMarker()
	{
		MarkerBlock result = this.secondMarker;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSecondMarker(MarkerBlock value)
	{
		this.secondMarker = value;
	}

	/// <summary>
	/// Builds a new TaggedSequence on every call. Read uses it to check the start of the stream,
	/// and Write uses it to produce the leading part.
	/// </summary>
	public static TaggedSequence CreateTagSet()
	{
		TaggedSequence result = new TaggedSequence();
		result.tza(15);
		result.tyy((short)0);
		result.tyy(61444);
		return result;
	}

	protected override void Read(BinaryReader rdr)
	{
		int messageId = 19;
		// A stream that does not match this record's tag set throws before any field is read.
		if (!TaggedSequence.tyx(CreateTagSet(), rdr))
		{
			throw new Exception(PdfNamedAction.b("", messageId));
		}
		// Reads into the existing instance, so leading must be non-null when Read runs.
		this.GetLeading().__n5feceb66ffc86f38d952786c(rdr);
		// Optional blocks are probed in the same order that Write emits them, so reordering only
		// one of the two methods makes written records unreadable. A block whose tag does not
		// match keeps whatever its field already held.
		if (TaggedSequence.tyx(TrailerBlock.abrq(), rdr))
		{
			this.SetTrailer(new TrailerBlock());
			this.GetTrailer().__n5feceb66ffc86f38d952786c(rdr);
		}
		this.GetData().__n5feceb66ffc86f38d952786c(rdr);
		if (this.GetData().aeyu() && !this.GetData().aeyr())
		{
			this.SetIndex(new IndexBlock());
			this.GetIndex().__n5feceb66ffc86f38d952786c(rdr);
		}
		if (TaggedSequence.tyx(StreamBlock.aezh(), rdr))
		{
			this.SetStream(new StreamBlock());
			this.GetStream().__n5feceb66ffc86f38d952786c(rdr);
		}
		if (TaggedSequence.tyx(PayloadBlock.pjk(), rdr))
		{
			this.SetPayload(new PayloadBlock());
			this.GetPayload().__n5feceb66ffc86f38d952786c(rdr);
		}
		if (TaggedSequence.tyx(MarkerBlock.hrf(), rdr))
		{
			this.SetMarker(new MarkerBlock());
			this.GetMarker().__n5feceb66ffc86f38d952786c(rdr);
		}
		if (TaggedSequence.tyx(FlagBlock.tzt(), rdr))
		{
			this.SetFlag(new FlagBlock());
			this.GetFlag().__n5feceb66ffc86f38d952786c(rdr);
		}
		if (TaggedSequence.tyx(ListBlock.absb(), rdr))
		{
			this.SetList(new ListBlock());
			this.GetList().__n5feceb66ffc86f38d952786c(rdr);
		}
		if (TaggedSequence.tyx(ItemBlock.adjx(), rdr))
		{
			this.SetItem(new ItemBlock());
			this.GetItem().__n5feceb66ffc86f38d952786c(rdr);
		}
		if (TaggedSequence.tyx(PairBlock.adju(), rdr))
		{
			this.SetPair(new PairBlock());
			this.GetPair().__n5feceb66ffc86f38d952786c(rdr);
		}
		// The second probe for the same tag catches a payload that appears again after the pair
		// block.
		if (TaggedSequence.tyx(PayloadBlock.pjk(), rdr))
		{
			this.SetSecondPayload(new PayloadBlock());
			this.GetSecondPayload().__n5feceb66ffc86f38d952786c(rdr);
		}
		if (TaggedSequence.tyx(MarkerBlock.hrf(), rdr))
		{
			this.SetSecondMarker(new MarkerBlock());
			this.GetSecondMarker().__n5feceb66ffc86f38d952786c(rdr);
		}
	}

	protected override void Write(BinaryWriter wtr)
	{
		this.SetLeading(CreateTagSet().tyy());
		// Start offset of the record, kept so the leading part can be rewritten once the total
		// length is known.
		long position = wtr.BaseStream.Position;
		// Written here once as a placeholder so that every later block lands at its final offset.
		this.GetLeading().__n353767b239099863e13ca954(wtr);
		if (this.GetTrailer() != null)
		{
			this.GetTrailer().__n353767b239099863e13ca954(wtr);
		}
		this.GetData().__n353767b239099863e13ca954(wtr);
		if (this.GetIndex() != null)
		{
			this.GetIndex().__n353767b239099863e13ca954(wtr);
		}
		if (this.GetStream() != null)
		{
			this.GetStream().__n353767b239099863e13ca954(wtr);
		}
		if (this.GetPayload() != null)
		{
			this.GetPayload().__n353767b239099863e13ca954(wtr);
		}
		if (this.GetMarker() != null)
		{
			this.GetMarker().__n353767b239099863e13ca954(wtr);
		}
		if (this.GetFlag() != null)
		{
			this.GetFlag().__n353767b239099863e13ca954(wtr);
		}
		if (this.GetList() != null)
		{
			this.GetList().__n353767b239099863e13ca954(wtr);
		}
		if (this.GetItem() != null)
		{
			this.GetItem().__n353767b239099863e13ca954(wtr);
		}
		if (this.GetPair() != null)
		{
			this.GetPair().__n353767b239099863e13ca954(wtr);
		}
		if (this.GetSecondPayload() != null)
		{
			this.GetSecondPayload().__n353767b239099863e13ca954(wtr);
		}
		if (this.GetSecondMarker() != null)
		{
			this.GetSecondMarker().__n353767b239099863e13ca954(wtr);
		}
		long num = wtr.BaseStream.Position;
		// Seeking back requires a seekable stream; setting Position on one that cannot seek throws
		// NotSupportedException.
		wtr.BaseStream.Position = position;
		// Passes the bytes from the start of the leading part to the end of the last block, minus
		// 8; for example, a start at 100 and an end at 160 gives 160 - 100 - 8 = 52.
		this.GetLeading().wcp(num - position - 8L);
		// Overwrites the placeholder in place, so this relies on the leading part producing the
		// same number of bytes both times; a longer output would run into the first block.
		this.GetLeading().__n353767b239099863e13ca954(wtr);
		// Returns to the end so the next write follows this record instead of landing inside it.
		wtr.BaseStream.Position = num;
	}
}
