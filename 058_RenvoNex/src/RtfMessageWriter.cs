/*
 * Builds MessageReader chains for a stream, either reading from an input stream into a descriptor
 * or from a descriptor into an output stream. Options set through the With* methods and the
 * accessors are kept in fields that BuildWriter and CreateReader read when a chain is built, so
 * they have to be set before Transform is called. Transform picks the text encoding. CreateReader
 * then chooses between a style-applying renderer, a chain built by BuildWriter from the stream's
 * encapsulation, and a SubdocumentWriter. BuildWriter adds HTML tokenizer stages only when the
 * encapsulation is Html.
 */
using System.IO;
using System.Text;
using RenvoNex.Implementation.IO;
using RenvoNex.Implementation.IO.Rtf;

internal partial class RtfMessageWriter : StreamCopyBase
{
	internal RtfMessageWriter()
	{
		// Defaults: bqu true sends CreateReader down the encapsulation path, bra sizes the
		// ByteBuffer, brd true selects code page 1252, and brk, brl and brm are handed to the
		// tokenizer stages.
		bqu = true;
		bra = 32768;
		brd = true;
		brh = -1;
		bri = true;
		brk = 4096;
		brl = 64;
		brm = 512;
		bro = true;
		brr = true;
		brt = true;
	}

	internal RtfMessageWriter(Encoding encoding)
	{
		bqu = true;
		bra = 32768;
		brd = true;
		brh = -1;
		bri = true;
		brk = 4096;
		brl = 64;
		brm = 512;
		bro = true;
		brr = true;
		brt = true;
		// This constructor clears brd whatever the argument is, so Transform uses brc exactly as
		// passed. The Encoding setter sets brd only when its value is null.
		brc = encoding;
		brd = false;
	}

	internal MessageReader BuildWriter(RtfEncapsulation encapsulation, FontNameLookup fontLookup, HtmlEscapingWriter output)
	{
		ContentWriter3 contentReader = null;
		HeaderFooterWriterBase headerFooter = null;
		HeaderFooterWriter htmlHeaderFooter = null;
		// For any encapsulation other than Html, the chain is a DocumentStyleApplier over an
		// HtmlRenderer. A header/footer writer is added only when primary or secondary text is
		// set.
		brg = encapsulation;
		if (encapsulation != RtfEncapsulation.Html)
		{
			if (bqx != null || bqz != null)
			{
				headerFooter = new HeaderFooterWriter(bqx, bqz, bqy, bqv, bqw);
			}
			ContentWriter writer = new ContentWriter(output, bqv, !brn);
			return new DocumentStyleApplier(fontLookup, new HtmlRenderer(writer, headerFooter as HeaderFooterWriter, bre, bqv, bqw), null, false);
		}
		if (bqx != null || bqz != null)
		{
			htmlHeaderFooter = new HeaderFooterWriter(bqx, bqz, bqy, bqv, bqw);
			// brb is a field, so once it is forced true here it stays true for later builds on
			// this instance.
			brb = true;
		}
		if (bqv || bre || bqw != null)
		{
			brb = true;
		}
		ByteBuffer buffer = new ByteBuffer(fontLookup, bra);
		if (brb)
		{
			// When brb is true, the tokenizer is wrapped in BodyWriter2 with the header/footer and
			// brk (4096 by default). Otherwise the bare tokenizer feeds HtmlTokenizer directly.
			contentReader = new BodyWriter2(new HtmlTokenizer2(buffer, false, false, brm, brl), htmlHeaderFooter, bqw != null, brk);
		}
		else
		{
			contentReader = new HtmlTokenizer2(buffer, false, false, brm, brl);
		}
		return new HtmlTokenizer(contentReader, new ContentWriter(output, bqv, brb && !brn), false, bre, bqv, bqw, brt, htmlHeaderFooter != null && htmlHeaderFooter.HasFooterText(), bri, brj, brh, brf);
	}

	private MessageReader CreateReader(Stream stream, bool isOutput, HtmlEscapingWriter output, ContentHolder holder)
	{
		FontNameLookup fontLookup = null;
		RtfEncapsulationStream encapsulationStream = null;
		HeaderFooterWriterBase headerFooter = null;
		UseBuffering = true;
		// With bqu false, the stream is wrapped straight into the style-applying renderer chain
		// and encapsulation is never inspected.
		if (!bqu)
		{
			fontLookup = new FontNameLookup(stream, isOutput, GetBufferSize(), holder);
			if (bqx != null || bqz != null)
			{
				headerFooter = new HeaderFooterWriter(bqx, bqz, bqy, bqv, bqw);
			}
			ContentWriter writer = new ContentWriter(output, bqv, !brn);
			return new DocumentStyleApplier(fontLookup, new HtmlRenderer(writer, headerFooter as HeaderFooterWriter, bre, bqv, bqw), null, false);
		}
		encapsulationStream = stream as RtfEncapsulationStream;
		// Only an unread input RtfEncapsulationStream that has both a Window and a BaseStream is
		// rebuilt from its underlying stream. Setting ReadPosition to int.MaxValue makes the
		// ReadPosition == 0 test fail on any later call for the same stream.
		if (!isOutput && encapsulationStream != null && encapsulationStream.Window != null && encapsulationStream.ReadPosition == 0 && encapsulationStream.BaseStream != null)
		{
			encapsulationStream.ReadPosition = int.MaxValue;
			fontLookup = new FontNameLookup(encapsulationStream.BaseStream, GetBufferSize(), holder, encapsulationStream.Window);
			return BuildWriter(encapsulationStream.GetEncapsulation(), fontLookup, output);
		}
		return new SubdocumentWriter(new FontNameLookup(stream, isOutput, GetBufferSize(), holder), output, this);
	}

	internal override MessageReader Transform(Stream input, ContentDescriptor descriptor)
	{
		ContentDescriptor target = descriptor;
		bool flag = false;
		bool secondFlag = false;
		// brd true (the default, or set by passing a null Encoding) forces Windows-1252. Otherwise
		// brc is used, even if it is null.
		Encoding encoding = ((!brd) ? brc : System.Text.Encoding.GetEncoding(1252));
		HtmlEscapingWriter writer = new EncodingStreamWriter(target, flag, secondFlag, encoding, brd, this, null);
		return CreateReader(input, false, writer, (ContentHolder)descriptor);
	}

	internal override MessageReader Transform(ContentDescriptor descriptor, Stream output)
	{
		Stream target = output;
		bool flag = true;
		bool secondFlag = false;
		Encoding encoding = ((!brd) ? brc : System.Text.Encoding.GetEncoding(1252));
		HtmlEscapingWriter writer = new EncodingStreamWriter(target, flag, secondFlag, encoding, brd, this, descriptor);
		// The descriptor itself is read as the source stream, and holder is null on this output
		// direction.
		return CreateReader((Stream)descriptor, true, writer, null);
	}

	internal RtfMessageWriter WithIncludeHeaders(bool value)
	{
		IncludeHeaders(value);
		return this;
	}

	internal RtfMessageWriter WithSecondaryText(string value)
	{
		SecondaryText(value);
		return this;
	}

	internal RtfMessageWriter WithPrimaryText(string value)
	{
		PrimaryText(value);
		return this;
	}

	internal RtfMessageWriter WithNote(HeaderFooterNote value)
	{
		Note(value);
		return this;
	}

	internal RtfMessageWriter WithFormatting(ElementCallback value)
	{
		Formatting(value);
		return this;
	}

	internal RtfMessageWriter WithOptionCode(int value)
	{
		// This value goes to the base SetBufferSize, not to bra. WithBufferSize is the method that
		// sets bra.
		SetBufferSize(value);
		return this;
	}

	internal RtfMessageWriter WithBufferSize(int value)
	{
		bra = value;
		return this;
	}

	internal RtfMessageWriter WithBodyPart(bool value)
	{
		HasBodyPart(value);
		return this;
	}

	internal RtfMessageWriter WithEncoding(Encoding value)
	{
		Encoding(value);
		return this;
	}

	internal RtfMessageWriter WithStreaming(bool value)
	{
		brf = value;
		return this;
	}

	internal override void ApplyParameter2(ParameterNames name, object value)
	{
		switch (name)
		{
		case ParameterNames.OutputEncoding:
			brc = (System.Text.Encoding)value;
			break;
		case ParameterNames.RtfEncapsulation:
			brg = (RtfEncapsulation)value;
			break;
		}
		// Both recognised names are stored locally, and every name, recognised or not, is also
		// passed on to the base. OutputEncoding set this way leaves brd unchanged.
		base.ApplyParameter(name, value);
	}

	internal RtfMessageWriter WithLimit(int value)
	{
		brh = value;
		return this;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsTextEncapsulated()
	{
		return brg == RtfEncapsulation.Text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool UseCompression()
	{
		return bqu;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void UseCompression(bool value)
	{
		bqu = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsHtmlEncapsulated()
	{
		return brg == RtfEncapsulation.Html;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IncludeHeaders()
	{
		return bqv;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IncludeHeaders(bool value)
	{
		bqv = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string SecondaryText()
	{
		return bqz;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SecondaryText(string value)
	{
		bqz = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string PrimaryText()
	{
		return bqx;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void PrimaryText(string value)
	{
		bqx = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal HeaderFooterNote Note()
	{
		return bqy;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Note(HeaderFooterNote value)
	{
		bqy = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ElementCallback Formatting()
	{
		return bqw;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Formatting(ElementCallback value)
	{
		bqw = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int BufferSize2()
	{
		return bra;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void BufferSize3(int value)
	{
		bra = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasBodyPart()
	{
		return brb;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void HasBodyPart(bool value)
	{
		brb = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Encoding Encoding()
	{
		return brc;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Encoding(Encoding value)
	{
		brc = value;
		// A null encoding sets brd, so Transform falls back to code page 1252 instead of using
		// brc.
		brd = value == null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsMultipart()
	{
		return bre;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsMultipart(bool value)
	{
		bre = value;
	}
}
