/*
 * Maps the code returned by a record header's yll to one of nine record types. PeekKind and
 * ReadAction each read a RecordHeader4 and then move the stream back 8 bytes, so the record can be
 * read again from its start. CreateFromCode builds the matching Child from a code already in hand.
 * All three accept the same nine codes, and both 0xf01d and 0xf02a map to PageAction.
 */
using System;
using System.IO;
using System.Security;
using Microsoft.Win32;

internal class ActionFactory : PersistentChildHolder {
    /// <summary>
    /// Returns true only for the nine codes that ReadAction and CreateFromCode handle. The reader
    /// must be on a seekable stream, because its position is moved back after the header is read.
    /// </summary>
    internal static bool PeekKind(BinaryReader A_0)
    {
        RecordHeader4 header 
= new RecordHeader4();
        header.__n5feceb66ffc86f38d952786c(A_0);
        bool result;
        switch (header.yll())
        {
            case 0xf007:
            case 0xf01a:
            case 0xf01b:
            case 0xf01c:
            case 0xf01d:
            case 0xf01e:
            case 0xf01f:
            case 0xf029:
            case 0xf02a:
                result = true;
                break;

            default:
                result = false;
                break;
        }
        (A_0.BaseStream).Position = (A_0.BaseStream).Position - 0x8L;
        return result;
    }

    public static RecordHeader3 ReadAction(BinaryReader A_0)
    {
        RecordHeader4 header 
= new RecordHeader4();
        header.__n5feceb66ffc86f38d952786c(A_0);
        (A_0.BaseStream).Position = (A_0.BaseStream).Position - 0x8L;
        switch (header.yll())
        {
            case 0xf007:
                return BlipRecord.acnk();

            case 0xf029:
                return FirstPageAction.wgm();

            case 0xf01e:
                return JpegBlip.aetp();

            case 0xf01c:
                return ResetAction.obu();

            case 0xf01a:
                return ExportAction.obs();

            case 0xf01b:
                return SubmitAction.obt();

            case 0xf01d:
            case 0xf02a:
                return PageAction.udy();

            case 0xf01f:
                return LaunchAction.udz();
        }
        // An unmatched code does not throw here; it yields a RecordHeader3 whose fields are set to
        // -1 through the wfl and wfm overloads.
        RecordHeader3 empty 

= new RecordHeader3();
        empty.wfl(-1);
        empty.wfm(-1L);
        empty.wfm(-1);
        empty.wfm((short) -1);
        return empty;
    }

    protected override void CreateFromCode(int A_0)
    {
        switch (A_0)
        {
            case 0xf007:
                this.Child = new BlipRecord();
                return;

            case 0xf029:
                this.Child = new FirstPageAction();
                return;

            case 0xf01e:
                this.Child = new JpegBlip();
                return;

            case 0xf01c:
                this.Child = new ResetAction();
                return;

            case 0xf01a:
                this.Child = new ExportAction();
                return;

            case 0xf01b:
                this.Child = new SubmitAction();
                return;

            case 0xf01d:
            case 0xf02a:
                this.Child = new PageAction();
                return;

            case 0xf01f:
                this.Child = new LaunchAction();
                return;
        }
        // Any code outside the nine cases throws, so Child is never left unset by this method.
        throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
    }
}
