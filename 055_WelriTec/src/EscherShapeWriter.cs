/*
 * Reads and writes an Office drawing shape container. ReadContainer walks the child records within
 * a given byte length. It keeps every header and fills shapeData, properties and anchor from the
 * record types it handles, skipping the rest. WriteShape ignores what was read: it rebuilds a
 * fixed four-entry option table, then writes the container header sized by ContentSize, the shape
 * record, the option table and a client anchor. ContentSize and GetOptionTableSize must stay in
 * step with what the write methods emit, because the container length is written before its
 * children.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Core.Escher;
using WelriTec.Core;
using WelriTec.Collections;
using WelriTec.Base;

/// <summary>
/// Defines the shape container record.
/// </summary>
internal class EscherShapeWriter : EscherRecordBase {

#line hidden
    /// <summary>
    /// Defines the spMaxLenData
    /// </summary>
    private const int SpMaxLenData = 0x08;
    /// <summary>
    /// Defines the OPT_DATA_SIZE
    /// </summary>
    private const int OptDataSize = 8;
    /// <summary>
    /// Defines the FOPT_SIZE
    /// </summary>
    private const int FoptSize = 6;
    /// <summary>
    /// Defines the FOPT_COUNT
    /// </summary>
    private const int FoptCount = 4;
    /// <summary>
    /// Defines the shape data
    /// </summary>
    private EscherShapeData shapeData;
    /// <summary>
    /// Defines the arFOPTE
    /// </summary>
    private List<EscherProperty2> properties;//FOPTEArray
    /// <summary>
    /// Defines the anchor
    /// </summary>
    private EscherChildAnchor anchor;
    /// <summary>
    /// Defines the record headers
    /// </summary>
    private List<BlipRecordReader> headers;

#line default
    /// <summary>Creates an empty shape record.
    /// </summary>
    public EscherShapeWriter() :
            base() {
        // ReadOptions appends to this list, so it must exist before ReadContainer runs; WriteShape
        // replaces it.
        this.properties = new List<EscherProperty2>();
    }

    // Methods
    /// <summary>The x, y, w and h dimension of the shape.
    /// </summary>
    /// <returns>Anchor.
    /// </returns>
    [System.Runtime.CompilerServices.SpecialName]
    public EscherChildAnchor ChildAnchor() {
        return anchor;
    }

    /// <summary>The size of this record in bytes.
    /// </summary>
    /// <returns>Size.
    /// </returns>
    [System.Runtime.CompilerServices.SpecialName]
    public int ContentSize() {
        // The 16 is the shape record, an 8-byte header plus the 8 bytes WriteShapeRecord declares;
        // the 12 is the client anchor header plus its 4 declared bytes. With the default options
        // and n bytes of file name data this gives 16 + (32 + n) + 12 = 60 + n.
        int buffer = 0;
        buffer += 16;
        buffer += this.GetOptionTableSize();
        buffer += 12;
        return buffer;
    }

    /// <summary>Reads the records of the container from the specified stream.
    /// </summary>
    /// <param name="dataStream">dataStream.</param>
    /// <param name="containerPosition">The container length.
    /// </param>
    public void ReadContainer(Stream dataStream, uint containerPosition) {
        // Every header read is kept in order, including those of records that are skipped.
        this.headers = new List<BlipRecordReader>();

        // Despite its name the parameter is a length: the loop ends at the current position plus
        // that many bytes.
        uint containterLength = (uint)dataStream.Position + containerPosition;

        while (dataStream.Position < containterLength) {
            BlipRecordReader header = new BlipRecordReader();
            header.Read(dataStream);

            this.headers.Add(header);

            MSOFBT hdr = header.GetRecordType();

            switch (hdr) {
                case MSOFBT.msofbtSp:
                    this.shapeData = new EscherShapeData();
                    this.shapeData.Read(dataStream);
                    break;

                case MSOFBT.msofbtOPT:
                    this.ReadOptions(dataStream, header);
                    break;

                case MSOFBT.msofbtAnchor:
                case MSOFBT.msofbtChildAnchor:
                case MSOFBT.msofbtClientAnchor:
                    this.anchor = new EscherChildAnchor();
                    this.anchor.Read(dataStream);
                    break;

                case MSOFBT.msofbtTextbox:
                case MSOFBT.msofbtClientTextbox:
                default:
                    // Unhandled records, text boxes included, are skipped by moving past their
                    // declared length without reading the body.
                    dataStream.Position += header.GetLength();
                    break;
            }
        }
    }

    /// <summary>Serializes the shape to the specified stream.
    /// </summary>
    /// <param name="stm">stm.</param>
    public void WriteShape(Stream stm) {
        // Create default Options
        this.CreateDefaultOptions();

        // CreateDefaultOptions runs first because the container length written here depends on the
        // option table it builds.
        BlipRecordReader header = new BlipRecordReader();
        header.SetRecordType(MSOFBT.msofbtSpContainer);
        header.SetInstance(0x00);
        header.SetLength((uint)this.ContentSize());
        header.SetVersion(0x0F);
        header.Write(stm);

        this.WriteShapeRecord(stm);
        this.WriteOptions(stm);

        // Any anchor read earlier is replaced by a fresh one with anchor data 120.
        this.anchor = new EscherChildAnchor();
        this.anchor.SetAnchorData(120);

        header = new BlipRecordReader();

        header.SetRecordType(MSOFBT.msofbtClientAnchor);
        header.SetLength(4);
        header.SetInstance(0);
        header.SetVersion(0);
        header.Write(stm);
        this.anchor.Write(stm);
    }

    /// <summary>Creates the default Options.
    /// </summary>
    private void CreateDefaultOptions() {
        properties = new List<EscherProperty2>();

        EscherProperty2 foptePib = new EscherProperty2();
        foptePib.SetIsBlip(true);
        foptePib.SetIsComplex(false);
        // The ids and values here are written as given; only the file name entry carries extra
        // data.
        foptePib.SetId(0x0104);
        foptePib.SetValue(1);
        this.properties.Add(foptePib);

        EscherProperty2 BlipFileName = new EscherProperty2();
        BlipFileName.SetIsBlip(true);
        BlipFileName.SetIsComplex(true);
        BlipFileName.SetId(0x0105);

        byte[] fileName = Encoding.Unicode.GetBytes(ColumnCollection.GetString("", 5));
        BlipFileName.SetData(fileName);
        // For a complex entry the value holds its data length in bytes, which GetOptionTableSize
        // adds to the table size.
        BlipFileName.SetValue((uint)BlipFileName.GetData().Length);
        this.properties.Add(BlipFileName);

        EscherProperty2 foptePib2 = new EscherProperty2();
        foptePib2.SetIsBlip(false);
        foptePib2.SetIsComplex(false);
        foptePib2.SetId(0x0106);
        foptePib2.SetValue(2);
        this.properties.Add(foptePib2);

        EscherProperty2 foptePib3 = new EscherProperty2();
        foptePib3.SetIsBlip(false);
        foptePib3.SetIsComplex(false);
        foptePib3.SetId(0x01ff);
        foptePib3.SetValue(0x80000);
        this.properties.Add(foptePib3);
    }

    /// <summary>Writes the shape record.
    /// </summary>
    /// <param name="stm">stm.</param>
    private void WriteShapeRecord(Stream stm) {
        BlipRecordReader header = new BlipRecordReader();
        header.SetRecordType(MSOFBT.msofbtSp);
        header.SetInstance(75);
        header.SetVersion(0x02);
        // This length is counted in the fixed 16 bytes of ContentSize, so changing what sp.Write
        // emits means updating both.
        header.SetLength(8);
        header.Write(stm);

        EscherShapeData sp = new EscherShapeData();
        sp.SetShapeId(1026);

        sp.SetFlags(2560);

        sp.Write(stm);
    }

    /// <summary>Writes the option table.
    /// </summary>
    /// <param name="stm">stm.</param>
    private void WriteOptions(Stream stm) {
        BlipRecordReader header = new BlipRecordReader();
        header.SetRecordType(MSOFBT.msofbtOPT);
        header.SetLength((uint)this.GetOptionTableSize());
        // Instance 4 matches the four entries CreateDefaultOptions always builds.
        header.SetInstance(4);
        header.SetVersion(3);
        header.Write(stm);

        // All fixed-size entries come first and the complex data follows in the same order;
        // ReadOptions expects this layout.
        for (int loop = 0; loop < this.properties.Count; loop++) {
            this.properties[loop].Write(stm);
        }

        for (int loop = 0; loop < this.properties.Count; loop++) {
            if (this.properties[loop].IsComplex()) {
                stm.Write(this.properties[loop].GetData(), 0, this.properties[loop].GetData().Length);
            }
        }
    }

    /// <summary>Reads the option table from the specified stream.
    /// </summary>
    /// <param name="dataStream">dataStream.</param>
    /// <param name="Header">Header.</param>
    private void ReadOptions(Stream dataStream, BlipRecordReader Header) {

        // At most length/6 entries are read, and reading also stops once the bytes returned by
        // Read reach the record length. Example: a 30-byte record allows up to five entries.
        int arrLen = (int)Header.GetLength() / 6;
        int OPT_ENTRY_BYTECNT = 0;
        for (int optCount = 0; optCount < arrLen && OPT_ENTRY_BYTECNT < Header.GetLength(); ) {
            EscherProperty2 option = new EscherProperty2();
            OPT_ENTRY_BYTECNT += option.Read(dataStream);
            this.properties.Add(option);

            optCount++;
        }

        // Complex data follows all the entries and is read into each complex entry's data buffer
        // in list order, up to that buffer's length.
        for (int loop = 0; loop < this.properties.Count; loop++) {
            if (this.properties[loop].IsComplex()) {
                dataStream.Read(this.properties[loop].GetData(), 0, this.properties[loop].GetData().Length);
            }
        }
    }

    /// <summary>Finds the size of the option table.
    /// </summary>
    /// <returns>Result.
    /// </returns>
    private int GetOptionTableSize() {
        int bufferLen = 0;

        // With no list the table counts as zero bytes. Otherwise it is 8 header bytes plus 6 per
        // entry plus each complex entry's data length. For example, 4 entries with 10 bytes of
        // file name data give 8 + 24 + 10 = 42.
        if (this.properties != null) {
            bufferLen += 8;
            for (int loop = 0; loop < this.properties.Count; loop++) {
                if (this.properties[loop].IsComplex()) {
                    bufferLen += (int)(this.properties[loop].GetValue() + 6);
                }
                else {
                    bufferLen += 6;
                }
            }
        }

        return bufferLen;
    }
}
