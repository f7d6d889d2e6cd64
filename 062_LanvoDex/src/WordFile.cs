using System;
using System.IO;

class WordFile
{
	private TimingRecord fileTable = null;

    public System.IO.BinaryReader WordReader()
    {
        return this.wordReader;
    }

    System.IO.BinaryReader wordReader = null;

    public System.IO.BinaryReader TableReader()
    {
        return this.tableReader;
    }

    System.IO.BinaryReader tableReader = null;
    public System.IO.BinaryWriter WordWriter()
    {
        return this.wordWriter;
    }

    System.IO.BinaryWriter wordWriter = null;
    public System.IO.BinaryWriter TableWriter()
    {
        return this.tableWriter;
    }

    System.IO.BinaryWriter tableWriter = null;

	long startOffset = 0;
    public long StartOffset()
    {
        return this.startOffset;
    }

    public void StartOffset(long A_0)
    {
        this.startOffset = A_0;
    }

    long headerEnd = 0;
	CompoundFile compoundFile = null;
	System.IO.BinaryReader dataReader = null;
	System.IO.BinaryWriter dataWriter = null;
	internal DocumentContext Context = null;

	public WordFile() 
	{
		this.wordWriter = new BinaryWriter(new MemoryStream());
        this.tableWriter = new BinaryWriter(new MemoryStream());
        this.dataWriter = new BinaryWriter(new MemoryStream());
    }

    internal TimingRecord CurrentFileTable()
    {
        return this.fileTable;
    }

    public System.IO.BinaryReader DataReader()
    {
        return this.dataReader;
    }

    public System.IO.BinaryWriter DataWriter()
    {
        return this.dataWriter;
    }

    public void Open(string A_0)
	{
		using (FileStream fs = new FileStream(A_0, FileMode.Open))
		{
			Load(fs);
		}
	}
	/// <summary>
	/// Opens the compound file in the stream and reads its document streams
	/// </summary>
	public void Load(Stream A_0)
	{
		compoundFile = new CompoundFile(A_0);

		// read the header information	
		tableReader = new BinaryReader(compoundFile.Root().RequireStream("WordDocument"));
		tableReader.BaseStream.Position = 0;			
		fileTable = new TimingRecord();
		fileTable.ReadFrom(tableReader);

		//save the information
		headerEnd = tableReader.BaseStream.Position;
		//keep the streams open
		wordReader = new BinaryReader(compoundFile.Root().RequireStream((fileTable.IsPreloaded()) ? "1Table" : "0Table"));
		
		// load the comment blocks
		try
		{
			dataReader = new BinaryReader(compoundFile.Root().RequireStream("CompObj"));
		}
		catch (Exception e)
		{
			if (e is InvalidOperationException)
			{
				//dont have to worry if cominfo block is not found
			}
			else
			{
				throw;
			}
		}
	}
	/// <summary>
	/// Closes the open input and output streams
	/// </summary>
    public void Close2()
    {
        WordReader().Close();
        TableReader().Close();
        WordWriter().Close();
        TableWriter().Close();
    }
	/// <summary>Copies the input streams to the output streams</summary>
    public void Flush()
    {
        //position the input to the start of the streams and write the contents to the outputs
        WordReader().BaseStream.Position = 0;
        WordWriter().Write(WordReader().ReadBytes((int)WordReader().BaseStream.Length));

        //write the stream definition file changes
        int offset = (int)StartOffset() - (int)headerEnd;

        //write the file alocation table changes
        fileTable.WriteTo(TableWriter());

        //data stream changes
        TableReader().BaseStream.Position = headerEnd;
        TableWriter().Write(TableReader().ReadBytes(offset));
    }
	
	/// <summary>
	/// Adds the given stream to the document
	/// </summary>
	/// <param name="stream">the stream to add</param>
    public void WriteRecord(BinaryRecord A_0)
    {
        //add the block stream to the tail
        long addedOff = WordWriter().BaseStream.Position;
        A_0.WriteTo(WordWriter());
        long addedSize = WordWriter().BaseStream.Position - addedOff;

        if (A_0 is FormatRecord)
        {
            fileTable.ValueSlot027 = addedOff;
            fileTable.ValueSlot028 = addedSize;
        }
        else if (A_0 is ItemArrayRecord)
        {
            fileTable.ValueSlot025 = addedOff;
            fileTable.ValueSlot026 = addedSize;
        }
        else if (A_0 is FieldArrayRecord)
        {
            //record the start of field aray off, when the Table Stream is created
            fileTable.ValueSlot067 = addedOff;
        }
        else if (A_0 is ObjectListRecord)
        {
            fileTable.ValueSlot013 = addedOff;
            fileTable.ValueSlot014 = addedSize;
        }
        else if (A_0 is KeyedRecord)
        {
            fileTable.ValueSlot031 = addedOff;
            fileTable.ValueSlot032 = addedSize;
        }
        else if (A_0 is StringTableRecord)
        {
            fileTable.ValueSlot065 = addedOff;
            fileTable.ValueSlot066 = addedSize;
        }
        else if (A_0 is ObjectTable)
        {
            fileTable.ValueSlot081 = addedOff;
            fileTable.ValueSlot082 = addedSize;
        }
        else if (A_0 is NodeRecord)
        {
            fileTable.ValueSlot101 = addedOff;
            fileTable.ValueSlot102 = addedSize;
        }
        else if (A_0 is ExtensionRecord)
        {
            fileTable.ValueSlot123 = addedOff;
            fileTable.ValueSlot124 = addedSize;
        }
    }


	/// <summary>
	/// Saves the document to the given file
	/// </summary>
	/// <param name="fileName">the file name of file system</param>
	internal void Save(string A_0)
	{
		using (FileStream fs = new FileStream(A_0, 
				FileMode.Create, FileAccess.Write))
		{
			Save(fs);
			fs.Flush();
			fs.Close();
		}
	}
	/// <summary>
	/// Writes the document to the given stream
	/// </summary>
	/// <param name="stream">the stream to write the document to</param>
	internal void Save(Stream A_0)
	{
		TableWriter().BaseStream.Position = 0;
		fileTable.WriteTo(TableWriter());
		compoundFile.Root().Remove((fileTable.IsPreloaded()) ? "1Table" : "0Table");
		compoundFile.Root().Add((fileTable.IsPreloaded()) ? "1Table" : "0Table", TableWriter().BaseStream);

		string streamName = ((fileTable.IsPreloaded()) ? "1Table" : "0Table");
		compoundFile.Root().Remove(streamName);
        compoundFile.Root().Add(streamName, WordWriter().BaseStream);
		compoundFile.Root().Remove((fileTable.IsPreloaded()) ? "1Table" : "0Table");
		compoundFile.Root().Add((fileTable.IsPreloaded()) ? "1Table" : "0Table", DataWriter().BaseStream);
		
		//write the out
		compoundFile.Save(A_0);
	}
}
