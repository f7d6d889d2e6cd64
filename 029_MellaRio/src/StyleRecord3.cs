/*
 * Reads and writes a fixed-layout record made of a 32-bit Signature and a 16-bit Version, followed
 * by thirteen 16-bit values only when the signature is 0x10000. A signature of 0x5000 marks a
 * header-only record, and the constructor throws NotSupportedException for any other signature.
 * WriteTo emits the fields in the same order the constructor reads them, so the two must be
 * changed together to keep records round-tripping. ToStream runs WriteTo into a new MemoryStream.
 */
using System;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class StyleRecord3
{
    internal uint Signature;
    internal ushort Version;

    internal ushort FirstValue;
    internal ushort SecondValue;
    internal ushort ThirdValue;
    internal ushort FourthValue;
    internal ushort FifthValue;
    internal ushort SixthValue;
    internal ushort SeventhValue;
    internal ushort EighthValue;
    internal ushort NinthValue;
    internal ushort TenthValue;
    internal ushort EleventhValue;
    internal ushort TwelfthValue;
    internal ushort ThirteenthValue;

    internal StyleRecord3(EndianReader input)
    {
        Signature = input.afjr();
        Version = input.afjt();
        // Returning here leaves all thirteen values at zero.
        if (Signature == 0x5000u) 
            return;     
        
        if (Signature != 0x10000u)
            throw new NotSupportedException(CellsColor.b("ηεςςδελ?δζε?α?αρζεμςθΡΰίλΟλΜΟα?ΰΧΧςιλμηεΰελε?θηαρΡΰμηςλα?ΰΞεΑχ", 14));

        FirstValue = input.afjt();
        SecondValue = input.afjt();
        ThirdValue = input.afjt();
        FourthValue = input.afjt();
        FifthValue = input.afjt();
        SixthValue = input.afjt();
        SeventhValue = input.afjt();
        EighthValue = input.afjt();
        NinthValue = input.afjt();
        TenthValue = input.afjt();
        EleventhValue = input.afjt();
        TwelfthValue = input.afjt();
        ThirteenthValue = input.afjt();
    }
    
    internal void WriteTo(RecordWriter7 output)
    {
        output.afjm(Signature);
        output.afjm(Version);

        // Mirrors the constructor's early return, so a header-only record is written back as a
        // header only.
        if (Signature == 0x5000u)
            return;

        output.afjm(FirstValue);
        output.afjm(SecondValue);
        output.afjm(ThirdValue);
        output.afjm(FourthValue);
        output.afjm(FifthValue);
        output.afjm(SixthValue);
        output.afjm(SeventhValue);
        output.afjm(EighthValue);
        output.afjm(NinthValue);
        output.afjm(TenthValue);
        output.afjm(EleventhValue);
        output.afjm(TwelfthValue);
        output.afjm(ThirteenthValue);
    }

    internal MemoryStream ToStream()
    {
        MemoryStream stream = new MemoryStream();
        RecordWriter7 writer = new RecordWriter7(stream);
        WriteTo(writer);

        // afjn is called after all fields are written and before the stream is handed back.
        writer.afjn();
        return stream;
    }
}
