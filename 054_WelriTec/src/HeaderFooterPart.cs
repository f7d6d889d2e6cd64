/*
 * Reads the header/footer subdocument, using Positions cast to a ComplexRunReader that EnsureStory
 * creates when absent. Initialize passes abuo to SetPageNumber. That method selects the story
 * entry, sets the header type and then creates the child reader and property lists. Setting the
 * header type seeks the source stream to that type's story offset.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderFooterPart : ChunkBase, FootnotePart
{
	public ComplexRunReader HeaderFooterStory()
	{
		return (ComplexRunReader)this.Positions;
	}

	public HeaderFooterPart(DocumentWriter writer) : base(writer)
	{
		this.Subdocument = WordSubdocument.HeaderFooter;
	}

	public override void Initialize()
	{
		base.Initialize();
		this.SetPageNumber(this.abuo);
	}

	public void SetPageNumber(int pageNumber)
	{
		// The page number is passed zero-based, so page 1 becomes 0.
		this.HeaderFooterStory().acxu(pageNumber - 1);
		this.SetHeaderType(HeaderType.EvenHeader);
		this.CreateChildReader();
		this.LoadPropertyLists();
	}

	public void SetHeaderType(HeaderType headerType)
	{
		this.abup = headerType;
		this.PositionStream();
	}

	public override void SetHeaderType(int headerType)
	{
		this.SetHeaderType((HeaderType)headerType);
	}

	public override ContentRange CreateContentRange()
	{
		int index = this.ComputeSpan(this.HeaderFooterStory().acwv(), 1);
		bool hasNoRanges = this.Document.jnc().abbb() == null;
		ContentRange result;
		if (hasNoRanges)
		{
			result = null;
		}
		else
		{
			result = this.Document.jnc().abbb().yts(this.Subdocument, index);
		}
		return result;
	}

	protected override void PositionStream()
	{
		bool hasNoStory = this.Document.jnc().abaq() == null;
		if (hasNoStory)
		{
			// With no story, the part reports DocumentEnd and marks the header type InvalidValue.
			this.ChunkType = WordChunkType.DocumentEnd;
			this.abup = HeaderType.InvalidValue;
		}
		else
		{
			this.RestorePosition();
			this.ChunkType = WordChunkType.Text;
			// The stream is seeked to the offset acxk returns for the current header type.
			this.Source.puv().Position = (long)this.HeaderFooterStory().acxk((int)this.abup);
		}
	}

	protected override void EnsureStory()
	{
		bool isMissing = this.Positions == null;
		if (isMissing)
		{
			this.Positions = new ComplexRunReader(this.Document.jnd());
		}
	}
}
