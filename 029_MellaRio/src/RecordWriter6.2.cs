/*
 * Wraps one inner packet in a record that carries its own 2129 tag. Most Write methods build a
 * different packet type from their arguments and pass it to WritePacket. WritePacket replaces this
 * object's data with an eight-byte header followed by the inner packet's payload. Each call
 * overwrites the previous content, so an instance holds one wrapped packet at a time. WriteBlank
 * and WriteDefault instead set fixed 12-byte buffers directly.
 */
using System;
internal class RecordWriter6 : PacketBase
{
    internal RecordWriter6()
    {
        Tag((short) 2129 );
    }
    internal void WriteCellReference( ExcelFont font, SheetContext sheet) 
    {
        MergeRecordBuilder builder = new MergeRecordBuilder();
        builder.aslt( font, sheet);
        WritePacket( builder);
    }
    internal void WriteHyperlink( ChangeEntry entry) 
    {                         
        RectanglePacket packet = new RectanglePacket();
        packet.SetRectangle( entry);
        WritePacket( packet);
    }
    internal void WriteRowRange( CellFormat15 range, CellFormat2 format, SheetContext sheet) 
    {
        FormulaData data = new FormulaData( sheet);
        data.aata( range, format);
        WritePacket( data);
    }
    /// <summary>
    /// Sets a fixed 12-byte buffer directly instead of wrapping a packet.
    /// </summary>
    internal void WriteBlank() 
    {                        
        Size((short) 12 );
        data = new byte[]{81, 8, 0, 0, 51, 16, 0, 0, 0, 0, 0, 0};
    }
    internal void WriteCellFormat( CellFormat2 format) 
    {
        ColumnInfo info = new ColumnInfo(false);
        info.agjk( format);
        WritePacket( info);
    }
    /// <summary>
    /// A non-null font overrides the passed index with its own. An index of -1 writes nothing,
    /// leaves data unchanged and returns false. With a null font and index 5, an IndexRecord(5) is
    /// wrapped and true is returned.
    /// </summary>
    internal bool WriteCellIfPresent( ExcelFont font, int fontIndex)
    {
        if (font != null)
            fontIndex = font.GetIndex();
        if (fontIndex == -1)
        {
            return false;
        }
        IndexRecord record = new IndexRecord(fontIndex);
        WritePacket( record);
        return true;
    }
    internal void WriteBytes( byte[] data) 
    {
        SheetRecord record = new SheetRecord();
        record.SetPayload( data);
        WritePacket( record);
    }
    internal void WriteSheetName( SheetContext sheet, string name) 
    {         
        StringRecord2 record = new StringRecord2( sheet, name);
        WritePacket( record);
    }
    /// <summary>
    /// The flag only chooses the constructor argument, 3 when extended and 2 otherwise.
    /// </summary>
    internal void WritePalette( bool extended, Book2 book) 
    {
        SstContinue record;
        if (extended)
            record = new SstContinue( 3);
        else
            record = new SstContinue( 2);
        record.auof( book);
        WritePacket( record);
    }
    internal void WriteChartSeries( CellValue4 value, SheetContext sheet, Palette palette) 
    {
        ChartRecordBuilder builder = new ChartRecordBuilder( sheet, palette);
        builder.aysn( value, false);
        WritePacket( builder);
    }
    internal void WriteFontRecord( FillFormat2 fill, SheetContext sheet, Palette palette) 
    {
        FontBuilder builder = new FontBuilder( sheet, palette);
        builder.lua( fill);
        WritePacket( builder);
    }
    internal void WriteFontContext( FillFormat2 fill, Palette palette, BinaryStreamWriter writer) 
    {
        // Nothing is written when fill is null, reports no fill, or its details give zero from
        // akst().
        if (fill == null)
            return;
        if (!fill.HasFill() || (int) fill.Details().akst() == 0)
            return;
        ExternalNameRecord2 record = new ExternalNameRecord2();
        record.auoa( fill.Details());
        WritePacket( record);
        __n5feceb66ffc86f38d952786c( writer);
    }
    internal void WritePrintSetup() 
    {        
        PrintSetupRecord record = new PrintSetupRecord();
        record.anfm((byte) 12, 0, 0);
        WritePacket( record);
    }
    /// <summary>
    /// Like WriteBlank, this sets a fixed 12-byte buffer and bypasses WritePacket.
    /// </summary>
    internal void WriteDefault() 
    {                                 
        Size((short) 12 );
        data = new byte[]{81, 8, 0, 0, 52, 16, 0, 0, 0, 0, 0, 0};
    }
    /// <summary>
    /// Bytes 0 to 1 are fixed, bytes 2 to 3 stay zero, bytes 4 to 5 hold the inner tag, bytes 6 to
    /// 7 the inner size, and the payload starts at 8. An inner size of 20 gives 28 bytes. A size
    /// under 4 still gives a 12-byte record, and the bytes after the copied payload stay zero.
    /// </summary>
    private void WritePacket( PacketBase packet) 
    {
        if (packet.Size() < 4)
            Size((short) 12 );
        else
            Size((short) ( 8 + packet.Size() ) );
        data = new byte[(int) Size()];
        data[0] = 81;
        data[1] = 8;
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((short) packet.Tag() ), 0, (System.Array)data, 4, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((short) packet.Size() ), 0, (System.Array)data, 6, 2);
        System.Array.Copy((System.Array)packet.Payload(), 0, (System.Array)data, 8, (int)packet.Size());
    }
}
