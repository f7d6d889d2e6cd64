// Written from its callers (055 SubdocumentWriters.cs, the .doc save subdocument writers over SubdocumentWriter2): the
// members they call on their bases and on the FIB.
using System;

#if WELRITEC_DOC_WRITER_UNUSED // parts and FIB setters called only by 055 SubdocumentWriters.cs, out with the unreached .doc writer family
internal abstract partial class SubdocumentWriter2
{
	// Called when a new note/comment story starts; only the note and comment writers record a start position.
	public virtual void ResetPosition()
	{
	}
}

internal abstract partial class ChunkWriter
{
	// The text box id counter that NextTextBoxId advances (the header writer starts it at its own base).
	protected int TextBoxIdCounter
	{
		set { m_textBoxIdCounter = value; }
	}
}

internal partial class FileInformationBlock
{
	internal void SetFootnoteTextLength(int value)
	{
		FcChpxBte = value;
	}

	internal void SetHeaderTextLength(int value)
	{
		FcPapxBte = value;
	}

	internal void SetAnnotationTextLength(int value)
	{
		FcPlcfpad = value;
	}

	internal void SetEndnoteTextLength(int value)
	{
		FcPlcfphe = value;
	}

	internal void SetTextBoxTextLength(int value)
	{
		FcSttbfglsy = value;
	}

	// ccpHdrTxbx, the field HeaderTextBoxTextLength() reads.
	internal int HeaderTextBoxLength
	{
		get { return FcPlcfglsy; }
		set { FcPlcfglsy = value; }
	}
}
#endif
