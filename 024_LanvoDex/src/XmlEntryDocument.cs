using System;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Package of entries stored as one XML document, each entry holding text or base64-encoded contents.
/// </summary>
internal class XmlEntryDocument : PackageBase
{
	/// Constructors.
	/// <summary>
	/// Constructs a new instance.
	/// </summary>
	public XmlEntryDocument()
	{
	}

	/// <summary>
	/// Constructs a new instance from the file.
	/// </summary>
	/// <param name="filename">The name of the file that will be loaded.</param>
	public XmlEntryDocument(string filename)
	{
		using(Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
		{
			Load(stream);
		}
	}

	/// <summary>
	/// Constructs a new instance from the stream.
	/// </summary>
	/// <param name="stream">The stream that holds the data.</param>
	public XmlEntryDocument(Stream stream)
	{
		Load(stream);
	}

	#region Implementation of PackageBase
	/// <summary>
	/// Parses the stream and builds this object.
	/// </summary>
	/// <param name="stream">A stream holding the document.</param>
	private void Load(Stream stream)
	{
		this.LoadEntries(stream);
		this.LoadEmbeddedFiles();
	}

	// Reads the entries from the stream.
	private void LoadEntries(Stream stream)
	{
		ActionSource tr = new ActionSource(stream);

		while (tr.ReadToFollowing("embedded-file"))
		{
			if (tr.GetLocalName() == "")
			{
				ActionEntry entry = XmlEntryDocument.ReadEntry(tr);
				this.GetEntries().Add(entry);
			}
			else
			{
				tr.Skip();
			}
		}
	}

	// Reads one entry with its contents.
	private static ActionEntry ReadEntry(ActionSource tr)
	{
		string filename = tr.GetAttribute("filename", "");
		string description = tr.GetAttribute("description", "");
		tr.GetAttribute("", "");

		ActionEntry entry = new ActionEntry(filename, description);
		tr.ReadToFollowing("");

		string currentNodeName = tr.GetLocalName();

		if (currentNodeName == "")
		{
			StreamWriter writer = new StreamWriter(entry.GetStream());
			tr.ReadToFollowing("");
			writer.Write(tr.ReadContent());
			writer.Flush();
		}
		else if (currentNodeName == "")
		{
			string text = tr.ReadText();
			byte[] contents = Convert.FromBase64String(text);
			entry.GetStream().Write(contents, 0, contents.Length);
		}

		entry.GetStream().Position = 0L;
		return entry;
	}

	/// <summary>
	/// Writes this object to the stream.
	/// </summary>
	/// <param name="stream">A stream to write this object to.</param>
	public override void Save(Stream stream)
	{
		ActionWriter2 w = new ActionWriter2(stream, true);
		w.GetXmlWriter().WriteStartDocument(true);
		w.GetXmlWriter().WriteProcessingInstruction("xfa", "href=");
		w.WriteStartElement("xdp");
		w.WriteAttribute("", "");

		// for each entry...
		foreach (ActionEntry entry in this.GetEntries())
		{
			// ... write it out
			entry.GetStream().Position = 0L;
			w.WriteStartElement("xdp");
			w.WriteAttribute("href", entry.GetName());
			w.WriteAttribute("", entry.GetDescription());

			if (entry.GetDescription().EndsWith(""))
			{
				StreamReader reader = new StreamReader(entry.GetStream());
				string text = reader.ReadToEnd();
				Regex regex = new Regex("");
				text = regex.Replace(text, "");
				w.WriteStartElement("");
				w.WriteCData(text);
				w.WriteEndElement();
			}
			else
			{
				w.WriteAttribute("", "");
				w.WriteStartElement("");
				w.WriteBase64(entry.GetStream());
				w.WriteEndElement();
			}

			w.WriteEndElement();
		}

		w.Close();
	}
	#endregion
}
