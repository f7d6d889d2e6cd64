using System;
using System.IO;
using System.Collections.Generic;

using WelriTec.Collections;
using WelriTec.Core;

/// <summary>
/// Field descriptor tables of the subdocuments.
/// </summary>
[CLSCompliant(false)]
internal class SubdocumentTable : RecordBase3
{
	/// <summary>
	/// Stream.
	/// </summary>
	private Stream stream;

	/// <summary>
	/// Binary reader.
	/// </summary>
	private BinaryReader tableReader;

	/// <summary>
	/// Entries being read.
	/// </summary>
	private SortedItemList<int, FieldDescriptor> currentEntries;

	/// <summary>
	/// Size of one entry.
	/// </summary>
	internal int blockSize = 2;

	/// <summary>
	/// Last position written after the entry positions.
	/// </summary>
	private int lastPosition;

	/// <summary>
	/// Gets the entries of the main subdocument.
	/// </summary>
	/// <returns>The entries, or null.</returns>
	internal SortedItemList<int, FieldDescriptor> GetMainSubdocument()
	{
		if (subdocuments.ContainsKey(WordSubdocument.Main))
		{
			return subdocuments[WordSubdocument.Main];
		}
		return null;
	}

	/// <summary>
	/// Gets the entries of the header footer subdocument.
	/// </summary>
	/// <returns>The entries, or null.</returns>
	internal SortedItemList<int, FieldDescriptor> GetHeaderFooterSubdocument()
	{
		if (subdocuments.ContainsKey(WordSubdocument.HeaderFooter))
		{
			return subdocuments[WordSubdocument.HeaderFooter];
		}
		return null;
	}

	/// <summary>
	/// Gets the entries of the footnote subdocument.
	/// </summary>
	/// <returns>The entries, or null.</returns>
	internal SortedItemList<int, FieldDescriptor> GetFootnoteSubdocument()
	{
		if (subdocuments.ContainsKey(WordSubdocument.Footnote))
		{
			return subdocuments[WordSubdocument.Footnote];
		}
		return null;
	}

	/// <summary>
	/// Gets the entries of the annotation subdocument.
	/// </summary>
	/// <returns>The entries, or null.</returns>
	internal SortedItemList<int, FieldDescriptor> GetAnnotationSubdocument()
	{
		if (subdocuments.ContainsKey(WordSubdocument.Annotation))
		{
			return subdocuments[WordSubdocument.Annotation];
		}
		return null;
	}

	/// <summary>
	/// Gets the entries of the endnote subdocument.
	/// </summary>
	/// <returns>The entries, or null.</returns>
	internal SortedItemList<int, FieldDescriptor> GetEndnoteSubdocument()
	{
		if (subdocuments.ContainsKey(WordSubdocument.Endnote))
		{
			return subdocuments[WordSubdocument.Endnote];
		}
		return null;
	}

	/// <summary>
	/// Gets the entries of the text box subdocument.
	/// </summary>
	/// <returns>The entries, or null.</returns>
	internal SortedItemList<int, FieldDescriptor> GetTextBoxSubdocument()
	{
		if (subdocuments.ContainsKey(WordSubdocument.TextBox))
		{
			return subdocuments[WordSubdocument.TextBox];
		}
		return null;
	}

	/// <summary>
	/// Gets the entries of the header text box subdocument.
	/// </summary>
	/// <returns>The entries, or null.</returns>
	internal SortedItemList<int, FieldDescriptor> GetHeaderTextBoxSubdocument()
	{
		if (subdocuments.ContainsKey(WordSubdocument.HeaderTextBox))
		{
			return subdocuments[WordSubdocument.HeaderTextBox];
		}
		return null;
	}

	/// <summary>
	/// Entries by subdocument.
	/// </summary>
	private Dictionary<WordSubdocument, SortedItemList<int, FieldDescriptor>> subdocuments = 
				new Dictionary<WordSubdocument, SortedItemList<int, FieldDescriptor>>();

	/// <summary>
	/// Initializes a new instance of the <see cref="SubdocumentTable"/> class.
	/// </summary>
	/// <param name="fib">Header holding the table positions.</param>
	/// <param name="tableReader">Table reader.</param>
	internal SubdocumentTable(FileInformationBlock fib, BinaryReader tableReader) : base()
	{
		this.subdocuments = new Dictionary<WordSubdocument, SortedItemList<int, FieldDescriptor>>();
		this.tableReader = tableReader;

		LoadSubdocument(WordSubdocument.Main, fib.Clx.Slot16.int_0, fib.Clx.Slot16.int_1);
		LoadSubdocument(WordSubdocument.HeaderFooter, fib.Clx.Slot17.int_0, fib.Clx.Slot17.int_1);
		LoadSubdocument(WordSubdocument.Footnote, fib.Clx.Slot18.int_0, fib.Clx.Slot18.int_1);
		LoadSubdocument(WordSubdocument.Annotation, fib.Clx.Slot19.int_0, fib.Clx.Slot19.int_1);
		LoadSubdocument(WordSubdocument.Endnote, fib.Clx.Slot48.int_0, fib.Clx.Slot48.int_1);
		LoadSubdocument(WordSubdocument.TextBox, fib.Clx.Slot57.int_0, fib.Clx.Slot57.int_1);
		LoadSubdocument(WordSubdocument.HeaderTextBox, fib.Clx.Slot59.int_0, fib.Clx.Slot59.int_1);
	}

	/// <summary>
	/// Initializes a new instance of the SubdocumentTable class.
	/// </summary>
	internal SubdocumentTable()
	{
	}

	/// <summary>
	/// Adds an entry to a subdocument.
	/// </summary>
	/// <param name="subdocument">Subdocument.</param>
	/// <param name="entry">Entry.</param>
	/// <param name="position">Position.</param>
	internal void AddEntry(WordSubdocument subdocument, FieldDescriptor entry, int position)
	{
        SortedItemList<int, FieldDescriptor> s;

        if (!subdocuments.ContainsKey(subdocument))
        {
            s = new SortedItemList<int, FieldDescriptor>();
            subdocuments.Add(subdocument, s);
        }

        this.subdocuments[subdocument].Add(position, entry);            
	}

	/// <summary>
	/// Gets the entries of a subdocument.
	/// </summary>
	/// <param name="subdocument">Subdocument.</param>
	/// <returns></returns>
	internal SortedItemList<int, FieldDescriptor> GetSubdocument(WordSubdocument subdocument)
	{
        return this.subdocuments[subdocument];
	}

	/// <summary>
	/// Writes the subdocuments into the specified stream.
	/// </summary>
	/// <param name="docStream">Doc stream.</param>
	/// <param name="fibWrapper">Header holding the table positions.</param>
	/// <param name="lastPosition">Last position.</param>
	internal void WriteSubdocuments(Stream docStream, FileInformationBlock fibWrapper, int lastPosition)
	{
		this.stream = docStream;
		this.lastPosition = lastPosition;

		if (subdocuments.Count >0)
		{
			//Main subdocument
			if (GetMainSubdocument() != null)
			{
				fibWrapper.Clx.Slot16.int_0 = (int)stream.Position;
				Write(GetMainSubdocument());
				fibWrapper.Clx.Slot16.int_1 = (int)(stream.Position - fibWrapper.Clx.Slot16.int_0);
			}

			//HeaderFooter subdocument
			if (GetHeaderFooterSubdocument() != null)
			{
				fibWrapper.Clx.Slot17.int_0 = (int)stream.Position;
				Write(GetHeaderFooterSubdocument());
				fibWrapper.Clx.Slot17.int_1 = (int)(stream.Position - fibWrapper.Clx.Slot17.int_0);
			}

			//Footnote subdocument
			if (GetFootnoteSubdocument() != null)
			{
				fibWrapper.Clx.Slot18.int_0 = (int)stream.Position;
				Write(GetFootnoteSubdocument());
				fibWrapper.Clx.Slot18.int_1 = (int)(stream.Position - fibWrapper.Clx.Slot18.int_0);
			}

			//Annotation subdocument
			if (GetAnnotationSubdocument() != null)
			{
				fibWrapper.Clx.Slot19.int_0 = (int)stream.Position;
				Write(GetAnnotationSubdocument());
				fibWrapper.Clx.Slot19.int_1 = (int)(stream.Position - fibWrapper.Clx.Slot19.int_0);
			}

			//Endnote subdocument
			if (GetEndnoteSubdocument() != null)
			{
				fibWrapper.Clx.Slot48.int_0 = (int)stream.Position;
				Write(GetEndnoteSubdocument());
				fibWrapper.Clx.Slot48.int_1 = (int)(stream.Position - fibWrapper.Clx.Slot48.int_0);
			}

			//TextBox subdocument
			if (GetTextBoxSubdocument() != null)
			{
				fibWrapper.Clx.Slot57.int_0 = (int)stream.Position;
				Write(GetTextBoxSubdocument());
				fibWrapper.Clx.Slot57.int_1 = (int)(stream.Position - fibWrapper.Clx.Slot57.int_0);
			}

			//Header TextBox subdocument
			if (GetHeaderTextBoxSubdocument() != null)
			{
				fibWrapper.Clx.Slot59.int_0 = (int)stream.Position;
				Write(GetHeaderTextBoxSubdocument());
				fibWrapper.Clx.Slot59.int_1 = (int)(stream.Position - fibWrapper.Clx.Slot59.int_0);
			}
		}
	}

	/// <summary>
	/// Gets the entry of a subdocument at the given position and sets its parent.
	/// </summary>
	/// <param name="subdocument">Subdocument.</param>
	/// <param name="index">Index.</param>
	/// <returns></returns>
	internal FieldDescriptor GetOrCreateEntry(WordSubdocument subdocument, int index)
	{
		FieldDescriptor entry = null;
		SortedItemList<int, FieldDescriptor> entries = subdocuments[subdocument];
		entry = entries[index];

		if (entry != null)
		{
			int position = entries.IndexOfValue(entry);

			FieldDescriptor parent = new FieldDescriptor();
			int count = position + 1;

			while(count <= position + 2)
			{
				FieldDescriptor current = entries.GetByIndex(count);

				//A field end entry has the char code 0x15
				if (current.CharCode() == 21)
				{
					parent = current;
					break;
				}

				count++;
			}

			entry.Parent(parent);
		}
		return entry;
	}

	/// <summary>
	/// Reads one entry from the table stream.
	/// </summary>
	/// <param name="reader">Reader.</param>
	/// <param name="position">Position of the entry.</param>
	/// <param name="length">Length.</param>
	private void ReadEntry(BinaryReader reader, int position, int length)
	{
		FieldDescriptor entry = new FieldDescriptor(reader);
		currentEntries[position] = entry;
	}

	/// <summary>
	/// Loads the entries of the specified subdocument.
	/// </summary>
	/// <param name="subdocument">Subdocument.</param>
	/// <param name="fc">Offset in the table stream.</param>
	/// <param name="length">Length.</param>
	private void LoadSubdocument(WordSubdocument subdocument, int fc, int length)
	{
		currentEntries = new SortedItemList<int, FieldDescriptor>();
		subdocuments[subdocument] = currentEntries;
		Stream tableStream = tableReader.BaseStream;
		if (fc < 0 || length < 0 || fc > tableStream.Length - length)
		{
			return;
		}
		tableStream.Position = fc;
		BinaryRecordReader2.ReadBlocks(tableReader, length, blockSize, new BinaryRecordReader(ReadEntry));
	}

	/// <summary>
	/// Writes the specified entries.
	/// </summary>
	/// <param name="entries">Entries.</param>
	private void Write(SortedItemList<int, FieldDescriptor> entries)
	{
		int i = 0;
		int l = entries.Count;

		while (i < l)
		{
			RecordBase3.WriteInt32(stream, entries.GetKey(i));
			i++;
		}

		RecordBase3.WriteInt32(stream, lastPosition);

		int j = 0;
        FieldDescriptor entry = null;
		IEnumerator<int> keys = entries.Keys.GetEnumerator();
		using (keys as IDisposable){ while (keys.MoveNext()){ j = keys.Current;
                    entry = entries[j];
					entry.WriteTo(stream);
        }}
	}
}
