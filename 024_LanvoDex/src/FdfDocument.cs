/*
 * Parses an XML stream into a list of parts, each with a source path, an entry name and a byte
 * buffer, and can write that list back as XML. Reading walks the elements and turns each
 * WordDocument element into a ZipArchiveBuilder. Its buffer is filled either with the inner XML as
 * text or with decoded base64, and the part is added to the collection from vkb(); vke() runs
 * after all parts are read. WriteTo rewinds each buffer and emits .xml entries as text under
 * Mhtml:PropDelta and any other entry under Mhtml:Binding.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

internal class FdfDocument: ArchiveBase2 {
	public FdfDocument() {}
	public FdfDocument(string path) {
		// The file closes as soon as Load returns, so loading must copy every part's bytes into
		// its own buffer first.
		using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
			this.Load(stream);
		}
	}
	public FdfDocument(Stream stream) {
		this.Load(stream);
	}
	private void Load(Stream stream) {
		this.ReadParts(stream);
		this.vke();
	}
	private void ReadParts(Stream stream) {
		XmlStreamReader reader = new XmlStreamReader(stream);
		while (reader.ReadUntilElement(" ")) {
			if (reader.LocalName == "WordDocument") {
				ZipArchiveBuilder part = FdfDocument.ReadPart(reader);
				this.vkb().Add(part);
			}
			else {
				reader.SkipCurrent();
			}
		}
	}
	private static ZipArchiveBuilder ReadPart(XmlStreamReader reader) {
		string sourcePath = reader.GetAttribute(" ", "");
		string entryName = reader.GetAttribute(" ", "");
		reader.GetAttribute(" ", " ");
		ZipArchiveBuilder part = new ZipArchiveBuilder(sourcePath, entryName);
		reader.ReadUntilElement(" ");
		// When the child element matches neither case, the part keeps an empty buffer.
		switch (reader.LocalName) {
			case " ":
				StreamWriter writer = new StreamWriter(part.Buffer);
				reader.ReadUntilElement(" ");
				writer.Write(reader.ReadNonWhitespaceXml());
				writer.Flush();
				break;
			
			case "0":
				string text = reader.ReadText();
				byte[] data = System.Convert.FromBase64String(text);
				part.Buffer.Write(data, 0, data.Length);
				break;
		}
		part.Buffer.Position = 0;
		return part;
	}
	public override void WriteTo(Stream stream) {
		PdfCanvas3 canvas = new PdfCanvas3(stream, true);
		canvas.alsy().WriteStartDocument(true);
		canvas.alsy().WriteProcessingInstruction("mso-application", "progid=\'Word.Document\'");
		canvas.alsy("Mhtml:Document");
		canvas.galtenix("Mhtml", " ");
		foreach (ZipArchiveBuilder part in this.vkb()) {
			// The rewind is needed because loading or an earlier WriteTo leaves the position at
			// the end, which would produce an empty body.
			part.Buffer.Position = 0;
			canvas.alsy(" ");
			canvas.galtenix(" ", part.SourcePath);
			canvas.galtenix(" ", part.EntryName);
			if (part.EntryName.EndsWith(".xml")) {
				StreamReader reader = new StreamReader(part.Buffer);
				string content = reader.ReadToEnd();
				Regex pattern = new Regex(" ");
				content = pattern.Replace(content, "");
				canvas.alsy("Mhtml:PropDelta");
				canvas.altf(content);
				canvas.altb();
			} else {
				canvas.galtenix("Mhtml", " ");
				canvas.alsy("Mhtml:Binding");
				canvas.alth(part.Buffer);
				canvas.altb();
			}
			canvas.altb();
		}
		canvas.galtenix();
	}
}
