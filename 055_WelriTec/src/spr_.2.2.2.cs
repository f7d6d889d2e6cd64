/*
 * Holds an Escher drawing record header, reads and writes it, and turns it into the matching
 * record object. ReadHeader unpacks the first int read into version, instance and type, and takes
 * the second int as the length. WriteHeader packs the fields back the same way.
 * CreateContentRecord picks a record class by type. ReadRecord chains header reading, that choice
 * and the record's ᜀ call, and gives null when ᜀ returns false.
 */
using WelriTec;
using WelriTec.Commom;
using WelriTec.Core.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class sprḃ : sprᴘ
{
    internal const int ContainerVersion = 0xF;
    int version;
    int instance;
    int recordType;
    int length;

    internal Document Document;

    internal int Instance
    {
        get
        {
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    /// <summary>
    /// A version of 0xF marks a container record. The setter only ever sets it; assigning false
    /// leaves the version unchanged, so clearing it needs Version.
    /// </summary>
    internal bool IsContainer
    {
        get
        {
            return version == 0xF;
        }
        set
        {
            if (value)
            {
                version = 0xF;
            }
        }
    }

    internal int Length
    {
        get
        {
            return length;
        }
        set
        {
            length = value;
        }
    }

    internal MSOFBT RecordType
    {
        get
        {
            return (MSOFBT)recordType;
        }
        set
        {
            recordType = (int)value;
        }
    }

    internal int Version
    {
        get
        {
            return version;
        }
        set
        {
            version = value;
        }
    }

    internal sprḃ(Document A_0)
    {
        Document = A_0;
    }

    /// <summary>
    /// Reads the header at once, so the stream must be positioned at the start of a record header.
    /// </summary>
    internal sprḃ(Stream A_0, Document A_1)
        : this(A_1)
    {
        ReadHeader(A_0);
    }

    internal void ReadHeader(Stream A_0)
    {
        // Bits 0-3 give the version, bits 4-15 the instance and bits 16-31 the record type. For
        // example, 0xF004000F gives version 0xF, instance 0 and type 0xF004.
        int num = sprᴘ.ᜁ(A_0);
        version = (num & 0xF);
        instance = (int)((num & 65520) >> 4);
        // The int is widened to long before the mask with 0xFFFF0000L, so a type of 0x8000 or more
        // still comes out positive.
        recordType = (int)((num & 0xFFFF0000L) >> 16);
        length = sprᴘ.ᜁ(A_0);
    }

    internal void WriteHeader(Stream A_0)
    {
        // Fields are OR-ed without masking, so the version must fit in 4 bits and the instance in
        // 12, or they spill into the next field.
        int num = 0;
        num |= version;
        num |= instance << 4;
        num |= recordType << 16;
        sprᴘ.ᜁ(A_0, num);
        sprᴘ.ᜁ(A_0, length);
    }

    internal spr᫄ CreateContentRecord()
    {
        MSOFBT mSOFBT = RecordType;
        // Types without a case of their own, including those listed just before default, become
        // EscherContainer when the version is 0xF and sprḸ otherwise.
        switch (mSOFBT)
        {
            case MSOFBT.msofbtSp:
                return new sprḫ(Document);
            case MSOFBT.msofbtOPT:
                return new EscherOptRecord(Document);
            case MSOFBT.msofbtChildAnchor:
                return new sprḂ(Document);
            case MSOFBT.msofbtClientAnchor:
                return new EscherClientAnchorRecord(Document);
            case MSOFBT.msofbtClientData:
                return new EscherClientDataRecord(Document);
            case MSOFBT.msofbtClientTextbox:
                return new ClientTextboxRecord(Document);
            case MSOFBT.msofbtBlipEMF:
            case MSOFBT.msofbtBlipWMF:
                return new EmfBlip(Document);
            case MSOFBT.msofbtBlipJPEG:
            case MSOFBT.msofbtBlipPNG:
            case MSOFBT.msofbtBlipDIB:
                return new sprᤫ(Document);
            case MSOFBT.msofbtDggContainer:
                return new DrawingContainer(Document);
            case MSOFBT.msofbtDgg:
                return new DrawingGroupContainer(Document);
            case MSOFBT.msofbtBstoreContainer:
                return new DataContainer(Document);
            case MSOFBT.msofbtSpgrContainer:
                return new sprᮢ(Document);
            case MSOFBT.msofbtSpContainer:
                return new ShapeContainer(Document);
            case MSOFBT.msofbtDgContainer:
                return new sprᰶ(Document);
            case MSOFBT.msofbtSolverContainer:
                return new sprᴍ(Document);
            case MSOFBT.msofbtSecondaryFOPT:
                return new sprᤲ(Document);
            case MSOFBT.msofbtTertiaryFOPT:
                return new sprẲ(Document);
            case MSOFBT.msofbtREGROUPItems:
                return new sprḸ(Document);
            case MSOFBT.msofbtDg:
                return new DrawingGroupRecord(Document);
            case MSOFBT.msofbtBSE:
                return new BlipRecord(Document);
            case MSOFBT.msofbtSpgr:
                return new spr᷆(Document);
            case MSOFBT.msofbtAnchor:
            case MSOFBT.msofbtTextbox:
            case MSOFBT.msofbtConnectorRule:
            case MSOFBT.msofbtAlignRule:
            case MSOFBT.msofbtArcRule:
            case MSOFBT.msofbtClientRule:
            case MSOFBT.msofbtCalloutRule:
            case MSOFBT.msofbtBlipFirst:
            case MSOFBT.msofbtCLSID:
            default:
                if (IsContainer)
                {
                    return new EscherContainer(Document);
                }
                return new sprḸ(Document);
        }
    }

    /// <summary>
    /// Creates a shallow copy of this record header
    /// </summary> 
    internal sprḃ Clone()
    {
        // The copy has its own header fields, so editing its version, instance, type or length
        // leaves this header untouched; both share one Document.
        var local = (sprḃ)MemberwiseClone();

        local.Document = Document;
        return local;
    }

    internal static spr᫄ ReadRecord(Stream A_0, Document A_1)
    {
        var header = new sprḃ(A_0, A_1);
        var local = header.CreateContentRecord();
        // The record's ᜀ receives the header and the stream; a false result makes ReadRecord
        // return null instead of the record.
        var flag = local.ᜀ(header, A_0);

        if (!flag)
        {
            return null;
        }
        return local;
    }
}
