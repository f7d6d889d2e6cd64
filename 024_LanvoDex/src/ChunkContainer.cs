/*
 * Holds the parts of a container record and moves them to and from a binary stream. Read requires
 * a leading header that matches CreateDefault. It then fills the header and index that the
 * constructor creates, and adds each optional part only when that part's default header comes
 * next. Write emits the same parts in the same order, skipping null ones, and then goes back to
 * patch the header's length.
 */
using System;
using System.IO;

internal partial class ChunkContainer : SerializableBase {
	public HeaderRecord Header() {
		return header;
	}

	public void SetHeader(HeaderRecord value) {
		header = value;
	}

	public FooterRecord Footer() {
		return footer;
	}

	public void SetFooter(FooterRecord value) {
		footer = value;
	}

	public IndexRecord Index() {
		return index;
	}

	public void SetIndex(IndexRecord value) {
		index = value;
	}

	public TableRecord Table() {
		return table;
	}

	public void SetTable(TableRecord value) {
		table = value;
	}

	public MetaRecord Meta() {
		return meta;
	}

	public void SetMeta(MetaRecord value) {
		meta = value;
	}

	public StyleRecord Style() {
		return style;
	}

	public void SetStyle(StyleRecord value) {
		style = value;
	}

	public ExtraRecord Extra() {
		return extra;
	}

	public void SetExtra(ExtraRecord value) {
		extra = value;
	}

	public BodyRecord Body() {
		return body;
	}

	public void SetBody(BodyRecord value) {
		body = value;
	}

	public ThumbnailRecord Thumbnail() {
		return thumbnail;
	}

	public void SetThumbnail(ThumbnailRecord value) {
		thumbnail = value;
	}

	public PreviewRecord Preview() {
		return preview;
	}

	public void SetPreview(PreviewRecord value) {
		preview = value;
	}

	public SignatureRecord Signature() {
		return signature;
	}

	public void SetSignature(SignatureRecord value) {
		signature = value;
	}

	public StyleRecord Trailer() {
		return trailer;
	}

	public void SetTrailer(StyleRecord value) {
		trailer = value;
	}

	public ExtraRecord Extension() {
		return extension;
	}

	public void SetExtension(ExtraRecord value) {
		extension = value;
	}

	/// <summary>
	/// Builds the header that marks this container, with version 15, instance 0 and record type
	/// 61444; Read checks for it, and Write derives the written header from it.
	/// </summary>
	public static RecordHeader CreateDefault() {
		RecordHeader recordHeader = new RecordHeader(
			);
		recordHeader.SetVersion(15);
		recordHeader.SetInstance((short)0);
		recordHeader.SetRecordType(61444);
		return recordHeader;
	}

	protected override void Read(BinaryReader reader) {
		int stringKey = 1;
		// Anything other than the expected header at the start stops the read with an exception.
		if (!RecordHeader.IsNext(CreateDefault(), reader)) {
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecodeString(
				"", stringKey));
		}
		Header().Deserialize(reader);
		if (RecordHeader.IsNext(FooterRecord.CreateDefault(), reader)) {
			SetFooter(new FooterRecord(
				));
			Footer().Deserialize(reader);
		}
		Index().Deserialize(reader);
		// The table is read only when the index reports a group that is not the root; otherwise it
		// stays as it was.
		if (Index().IsGroup() && !Index().IsRoot()) {
			SetTable(new TableRecord(
				));
			Table().Deserialize(reader);
		}
		if (RecordHeader.IsNext(MetaRecord.CreateDefault(), reader)) {
			SetMeta(new MetaRecord(
				));
			Meta().Deserialize(reader);
		}
		if (RecordHeader.IsNext(StyleRecord.CreateDefault(), reader)) {
			SetStyle(new StyleRecord(
				));
			Style().Deserialize(reader);
		}
		if (RecordHeader.IsNext(ExtraRecord.CreateDefault(), reader)) {
			SetExtra(new ExtraRecord(
				));
			Extra().Deserialize(reader);
		}
		if (RecordHeader.IsNext(BodyRecord.CreateDefault(), reader)) {
			SetBody(new BodyRecord(
				));
			Body().Deserialize(reader);
		}
		if (RecordHeader.IsNext(ThumbnailRecord.CreateDefault(), reader)) {
			SetThumbnail(new ThumbnailRecord(
				));
			Thumbnail().Deserialize(reader);
		}
		if (RecordHeader.IsNext(PreviewRecord.CreateDefault(), reader)) {
			SetPreview(new PreviewRecord(
				));
			Preview().Deserialize(reader);
		}
		if (RecordHeader.IsNext(SignatureRecord.CreateDefault(), reader)) {
			SetSignature(new SignatureRecord(
				));
			Signature().Deserialize(reader);
		}
		// The StyleRecord and ExtraRecord defaults are tested a second time here, after Style and
		// Extra have taken the first matches, so a second matching record becomes the trailer or
		// the extension. These checks must stay after the earlier ones.
		if (RecordHeader.IsNext(StyleRecord.CreateDefault(), reader)) {
			SetTrailer(new StyleRecord(
				));
			Trailer().Deserialize(reader);
		}
		if (RecordHeader.IsNext(ExtraRecord.CreateDefault(), reader)) {
			SetExtension(new ExtraRecord(
				));
			Extension().Deserialize(reader);
		}
	}

	protected override void Write(BinaryWriter writer) {
		// The header is rebuilt from the default on each write, so any header read earlier is
		// replaced.
		SetHeader(CreateDefault().ToHeaderRecord());
		// The start offset lets the header be rewritten once the total size is known, which needs
		// a seekable stream.
		long start = writer.BaseStream.Position;
		Header().Serialize(writer);
		if (Footer() != null) {
			Footer().Serialize(writer);
		}
		Index().Serialize(writer);
		if (Table() != null) {
			Table().Serialize(writer);
		}
		if (Meta() != null) {
			Meta().Serialize(writer);
		}
		if (Style() != null) {
			Style().Serialize(writer);
		}
		if (Extra() != null) {
			Extra().Serialize(writer);
		}
		if (Body() != null) {
			Body().Serialize(writer);
		}
		if (Thumbnail() != null) {
			Thumbnail().Serialize(writer);
		}
		if (Preview() != null) {
			Preview().Serialize(writer);
		}
		if (Signature() != null) {
			Signature().Serialize(writer);
		}
		if (Trailer() != null) {
			Trailer().Serialize(writer);
		}
		if (Extension() != null) {
			Extension().Serialize(writer);
		}
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		// The length counts every byte written after the first 8 from start; if 108 bytes were
		// written, it is set to 100.
		Header().SetLength(end - start - 8L);
		// Writing the header again over its first copy and then restoring the position leaves the
		// writer just past the container.
		Header().Serialize(writer);
		writer.BaseStream.Position = end;
	}

	public ChunkContainer(
		) {
		header = new HeaderRecord(
			);
		index = new IndexRecord(
			);
	}
}
