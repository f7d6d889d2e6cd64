/*
 * Reads a FileShortCharacterLocation, then a run of FoundReference entries whose count and read
 * mode come from version fields inside that location. For that reason the location must be read
 * first. Writing emits the location, then each entry in the list, straight to the writer.
 */
using System;
using System.Collections;
using System.IO;

internal class FibRgFcLcb97 : FileRecord
{
	#region Fields: Internal

    private FileShortCharacterLocation styleSheet = new FileShortCharacterLocation();
    private ArrayList footnoteReferences = new ArrayList();

    #endregion

    #region Properties: Public

    public FileShortCharacterLocation StyleSheet
    {
        get
        {
            return styleSheet;
        }
        set
        {
            styleSheet = value;
        }
    }

    public ArrayList FootnoteReference
    { 
        get
        {
            return footnoteReferences;
        }
        set
        {
            footnoteReferences = value;
        }
    }

    #endregion

    #region Methods: Protected

    protected override void ReadContent(BinaryReader reader)
    {
        this.StyleSheet.Read(reader);

        ushort fcPlcffndRefSize = this.StyleSheet.FibBase.Version.FootnoteReferenceCount;
        // The entries are read through this Position4x1 over the reader's base stream, cast to
        // BinaryReader, with a flag that is true when BufferExcludesTableStreams is above zero.
        Position4x1 plcffndRef = new Position4x1(reader.BaseStream, (styleSheet.FibBase.Version.BufferExcludesTableStreams > 0));
        
        for (int i = 0; i < fcPlcffndRefSize; i++)
        {
            FoundReference fnr = new FoundReference();
            fnr.Read((BinaryReader)plcffndRef);
            // Entries are appended to the existing list, which is not cleared first.
            this.FootnoteReference.Add(fnr);
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        this.StyleSheet.Write(writer);
        
        foreach (FoundReference fnr in this.FootnoteReference)
            fnr.Write(writer);
    }

    #endregion
}
