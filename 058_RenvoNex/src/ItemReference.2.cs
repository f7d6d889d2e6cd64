/// <summary>
/// Attachment holding an exemption collection plus either a file part or a stream part; each setter
/// clears the other part, so at most one is non-null. The internal constructor shares the given
/// collection.
/// </summary>
internal sealed class ItemReference : Attachment2
{
	private ExemptionKeyedCollection exemptions;

	private EmbeddingContext filePart;

	private BlobStore streamPart;

	public ExemptionKeyedCollection Exemptions
	{
		get
		{
			return exemptions;
		}
	}

	public EmbeddingContext FilePart
	{
		get
		{
			return filePart;
		}
		set
		{
			filePart = value;
			streamPart = null;
		}
	}

	public BlobStore StreamPart
	{
		get
		{
			return streamPart;
		}
		set
		{
			streamPart = value;
			filePart = null;
		}
	}

	public ItemReference()
	{
		exemptions = new ExemptionKeyedCollection();
	}

	internal ItemReference(ExemptionKeyedCollection items)
	{
		exemptions = items;
	}
}
