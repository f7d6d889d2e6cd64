/*
 * Reads one Escher record from a BinaryReader. It first builds a header from the reader and checks
 * the value from header.ᜄ() against the bytes left in the stream, replacing it with the remaining
 * count when it is negative or would run past the end. CreateRecord then chooses a concrete record
 * class from the header's record type. That record reads its own body through record.ᜀ, using the
 * same reader and context. Several record types share one class, and any type without a case falls
 * back to GenericEscherRecord.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using System.IO;

internal class RecordReader
{
    internal static EscherRecord Read(BinaryReader reader, EscherContext context)
    {
        sprᯬ header = new sprᯬ(reader);
        System.IO.Stream stream = reader.BaseStream;
        // For example, with Length 1000 and Position 900, a value of 250 gives 1150, which exceeds
        // 1000, so ᜀ receives 100. A negative value is replaced in the same way.
        if (header.ᜄ() < 0 || stream.Position + header.ᜄ() > stream.Length)
        {
            header.ᜀ((int)(stream.Length - stream.Position));
        }
        
        // The record is chosen before anything is read past the header, so the concrete class
        // decides how record.ᜀ reads the rest from the same reader.
        EscherRecord record = CreateRecord(header, context);
        record.ᜀ(header, reader, context);
        return record;
    }
    
    private static EscherRecord CreateRecord(sprᯬ header, EscherContext context)
    {
        EscherRecordType recordType = header.ᜅ();
        // Types are matched only by header.ᜅ(). Both shape-option types map to UnknownRecord. EMF,
        // WMF and PICT blips map to spr᷺, and JPEG, PNG, DIB and JPEG2 blips map to
        // PictureBlipRecord.
        switch (recordType)
        {
            case EscherRecordType.DggContainer:
                return new spr᤹();
            
            case EscherRecordType.BstoreContainer:
                return new BlipStoreRecord();
            
            case EscherRecordType.DgContainer:
                return new sprᷜ();
            
            case EscherRecordType.ShapeGroupContainer:
                return new sprὶ();
            
            case EscherRecordType.ShapeContainer:
                return new ShapeContainerRecord();
            
            case EscherRecordType.SolverContainer:
                return new ShapeList2();
            
            case EscherRecordType.Dgg:
                return new sprἯ();
            
            case EscherRecordType.Bse:
                return new BitmapBlipRecord();
            
            case EscherRecordType.Dg:
                return new sprἜ();
            
            case EscherRecordType.ShapeGroup:
                return new ShapeGroupRecord();
            
            case EscherRecordType.Shape:
                return new EscherChildRecord();
            
            case EscherRecordType.ShapeOptions:
            case EscherRecordType.ShapeOptionsEx:
                return new UnknownRecord();
            
            case EscherRecordType.ClientTextbox:
                return new ClientTextboxRecord();
            
            case EscherRecordType.ChildAnchor:
                return new ChildAnchorRecord();
            
            case EscherRecordType.ClientAnchor:
                return new sprὑ();
            
            case EscherRecordType.ClientData:
                return new PlainRecord();
            
            case EscherRecordType.ConnectorRule:
                return new ConnectorRuleRecord();
            
            case EscherRecordType.ArcRule:
                return new ArcRuleRecord();
            
            case EscherRecordType.CalloutRule:
                return new CalloutRuleRecord();
            
            case EscherRecordType.BlipEmf:
            case EscherRecordType.BlipWmf:
            case EscherRecordType.BlipPict:
                return new spr᷺();
            
            case EscherRecordType.BlipJpeg:
            case EscherRecordType.BlipPng:
            case EscherRecordType.BlipDib:
            case EscherRecordType.BlipJpeg2:
                return new PictureBlipRecord();
            
            case EscherRecordType.SplitMenuColors:
                return new sprᮥ();
            
            // ColorMru, DeletedPspl and RegroupItems are listed separately but yield the same
            // GenericEscherRecord as the default.
            case EscherRecordType.ColorMru:
                return new GenericEscherRecord();
            
            case EscherRecordType.DeletedPspl:
                return new GenericEscherRecord();
            
            case EscherRecordType.RegroupItems:
                return new GenericEscherRecord();
        }
        
        // Any unmatched type still produces a record object, which Read then passes to record.ᜀ
        // like every other record.
        return new GenericEscherRecord();
    }
    
    /// <summary>
    /// Read and CreateRecord are static, so this constructor creates an instance that holds no
    /// state.
    /// </summary>
    public RecordReader()
    {
    }
}
