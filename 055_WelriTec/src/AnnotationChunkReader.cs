/*
 * Reads chunks of the annotation subdocument, whose type the constructor sets. Each accessor looks
 * up position kgi in the collection from exs.ᜃ().ᜉ(). ReadChunkType reports DocumentEnd when
 * exs.ᜄ().ᜀ().ᜉ().ᜇ() equals kgi + 1.
 */
using WelriTec.Core;

[System.CLSCompliant(false)]
internal class AnnotationChunkReader : ChunkReaderBase
{
	public bool HasMoreContent()
	{
		int length = ᜄ(ᜊ().ᜇ(), exu.Length);
		return exs.ᜄ().ᜀ().ᜉ().ᜉ(length);
	}

	public AnnotationChunkReader(DocumentContext4 context)
		: base(context)
	{
		exy = WordSubdocument.Annotation;
	}

	public sprἺ GetCurrentChunk()
	{
		return exs.ᜃ().ᜉ().ᜃ(kgi);
	}

	public string GetChunkText()
	{
		return exs.ᜃ().ᜉ().ᜄ(kgi);
	}

	public int GetChunkStart()
	{
		return exs.ᜃ().ᜉ().ᜁ(kgi);
	}

	public int GetChunkEnd()
	{
		return exs.ᜃ().ᜉ().ᜀ(kgi);
	}

	public override WordChunkType ReadChunkType()
	{
		base.ReadChunkType();
		if (exs.ᜄ().ᜀ().ᜉ().ᜇ() == kgi + 1)
		{
			exv = WordChunkType.DocumentEnd;
		}
		return exv;
	}

	public int GetChunkIndex()
	{
		return exs.ᜃ().ᜉ().ᜂ(kgi);
	}

	protected override void Initialize()
	{
		// exx is assigned before the call, so it already holds its new value while base.Initialize
		// executes.
		exx = new sprộ(exs.ᜄ());
		base.Initialize();
	}
}
