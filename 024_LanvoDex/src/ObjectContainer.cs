/*
 * Assembles a container from a required header and resource map plus eleven optional parts, and
 * serializes them in one fixed sequence. Read first checks the stream against the value built by
 * CreateDefault, then reads Identity and Resources unconditionally. Each optional part is created
 * only when ConfigBuilder.tpj matches that part's own default against the reader. Write emits the
 * header, Resources and every non-null optional part in the same order, then seeks back and
 * rewrites the header stamped with the byte span written, and it skips any part that Read left
 * null.
 */
using System;
using System.IO;

internal partial class ObjectContainer : SerializableBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public PackedHeader Identity()
	{
		return agen;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Identity(PackedHeader value)
	{
		agen = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DefaultConfigProvider Catalog()
	{
		return ageo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Catalog(DefaultConfigProvider value)
	{
		ageo = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ResourceMap Resources()
	{
		return agep;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Resources(ResourceMap value)
	{
		agep = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PageTree Pages()
	{
		return ageq;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Pages(PageTree value)
	{
		ageq = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AnnotationList Annotations()
	{
		return ager;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Annotations(AnnotationList value)
	{
		ager = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public OutlineNode Outline()
	{
		return ages;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Outline(OutlineNode value)
	{
		ages = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public InfoDictionary Info()
	{
		return aget;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Info(InfoDictionary value)
	{
		aget = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ProviderBase Trailer()
	{
		return ageu;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Trailer(ProviderBase value)
	{
		ageu = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public MetadataStream Metadata()
	{
		return agev;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Metadata(MetadataStream value)
	{
		agev = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SecurityHandler Security()
	{
		return agew;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Security(SecurityHandler value)
	{
		agew = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FormSet Forms()
	{
		return agex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Forms(FormSet value)
	{
		agex = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public OutlineNode Bookmarks()
	{
		return agey;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Bookmarks(OutlineNode value)
	{
		agey = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public InfoDictionary Layout()
	{
		return agez;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Layout(InfoDictionary value)
	{
		agez = value;
	}

	/// <summary>
	/// Builds the expected ConfigBuilder description that Read uses as its opening gate and that
	/// Write turns, through tpk(), into the PackedHeader it installs as Identity.
	/// </summary>
	public static ConfigBuilder CreateDefault()
	{
		ConfigBuilder builder = new ConfigBuilder();
		builder.tpm(15);
		builder.tpk((short)0);
		builder.tpk(61444);
		return builder;
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		// A mismatch throws before any property is assigned, so a failed Read leaves the object's
		// parts as they were.
		if (!ConfigBuilder.tpj(CreateDefault(), reader))
		{
			throw new Exception("ACTION_DESERIALIZE_INVALID_ACTION_TYPE");
		}

		Identity().__n5feceb66ffc86f38d952786c(reader);
		if (ConfigBuilder.tpj(DefaultConfigProvider.CreateDefault(), reader))
		{
			Catalog(new DefaultConfigProvider());
			Catalog().__n5feceb66ffc86f38d952786c(reader);
		}

		Resources().__n5feceb66ffc86f38d952786c(reader);
		// Pages has no tpj gate of its own, and it is read only when Resources, after being read,
		// reports aeqs() true and aeqp() false.
		if (Resources().aeqs() && !Resources().aeqp())
		{
			Pages(new PageTree());
			Pages().__n5feceb66ffc86f38d952786c(reader);
		}

		if (ConfigBuilder.tpj(AnnotationList.aerf(), reader))
		{
			Annotations(new AnnotationList());
			Annotations().__n5feceb66ffc86f38d952786c(reader);
		}

		// Outline and Bookmarks share the same OutlineNode.peo() check, as do Info and Layout with
		// InfoDictionary.hmq(), so the place of each check in this sequence decides which property
		// receives the data.
		if (ConfigBuilder.tpj(OutlineNode.peo(), reader))
		{
			Outline(new OutlineNode());
			Outline().__n5feceb66ffc86f38d952786c(reader);
		}

		if (ConfigBuilder.tpj(InfoDictionary.hmq(), reader))
		{
			Info(new InfoDictionary());
			Info().__n5feceb66ffc86f38d952786c(reader);
		}

		if (ConfigBuilder.tpj(ProviderBase.tqf(), reader))
		{
			Trailer(new ProviderBase());
			Trailer().__n5feceb66ffc86f38d952786c(reader);
		}

		if (ConfigBuilder.tpj(MetadataStream.abhj(), reader))
		{
			Metadata(new MetadataStream());
			Metadata().__n5feceb66ffc86f38d952786c(reader);
		}

		if (ConfigBuilder.tpj(SecurityHandler.acyf(), reader))
		{
			Security(new SecurityHandler());
			Security().__n5feceb66ffc86f38d952786c(reader);
		}

		if (ConfigBuilder.tpj(FormSet.acyc(), reader))
		{
			Forms(new FormSet());
			Forms().__n5feceb66ffc86f38d952786c(reader);
		}

		if (ConfigBuilder.tpj(OutlineNode.peo(), reader))
		{
			Bookmarks(new OutlineNode());
			Bookmarks().__n5feceb66ffc86f38d952786c(reader);
		}

		if (ConfigBuilder.tpj(InfoDictionary.hmq(), reader))
		{
			Layout(new InfoDictionary());
			Layout().__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		// Identity is replaced on every Write, which discards any header that was read or assigned
		// earlier. BaseStream must be seekable, because Write later moves Position back.
		Identity(CreateDefault().tpk());
		long position = writer.BaseStream.Position;
		Identity().__n353767b239099863e13ca954(writer);
		if (Catalog() != null)
		{
			Catalog().__n353767b239099863e13ca954(writer);
		}

		Resources().__n353767b239099863e13ca954(writer);
		if (Pages() != null)
		{
			Pages().__n353767b239099863e13ca954(writer);
		}

		if (Annotations() != null)
		{
			Annotations().__n353767b239099863e13ca954(writer);
		}

		if (Outline() != null)
		{
			Outline().__n353767b239099863e13ca954(writer);
		}

		if (Info() != null)
		{
			Info().__n353767b239099863e13ca954(writer);
		}

		if (Trailer() != null)
		{
			Trailer().__n353767b239099863e13ca954(writer);
		}

		if (Metadata() != null)
		{
			Metadata().__n353767b239099863e13ca954(writer);
		}

		if (Security() != null)
		{
			Security().__n353767b239099863e13ca954(writer);
		}

		if (Forms() != null)
		{
			Forms().__n353767b239099863e13ca954(writer);
		}

		if (Bookmarks() != null)
		{
			Bookmarks().__n353767b239099863e13ca954(writer);
		}

		if (Layout() != null)
		{
			Layout().__n353767b239099863e13ca954(writer);
		}

		long position2 = writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		// The stamped value is the total span minus 8, so a header starting at 100 with a body
		// ending at 300 gives Stamp 192. The rewritten header must take the same number of bytes
		// as the first write, or it would overwrite the start of Catalog or Resources.
		Identity().Stamp(position2 - position - 8L);
		Identity().__n353767b239099863e13ca954(writer);
		// Restoring the end position leaves the writer after the last part, so the caller can keep
		// writing from there.
		writer.BaseStream.Position = position2;
	}

	/// <summary>
	/// Only Identity and Resources are created here, and the optional parts stay null until Read
	/// finds them or a caller assigns them.
	/// </summary>
	public ObjectContainer()
	{
		agen = new PackedHeader();
		agep = new ResourceMap();
	}
}
