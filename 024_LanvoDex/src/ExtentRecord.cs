/*
 * Reads and writes a record made of a header followed by a layout. On read the layout is built
 * from two header values. On write the header is emitted twice, so a size field can be filled in
 * once the layout's length is known.
 */
using System.IO;

internal partial class ExtentRecord : RecordBase {
    internal spr5655 GetLayout()
    {
        return aiax;
    }

    internal void SetLayout(spr5655 A_0)
    {
        aiax = A_0;
    }

    internal ActionStreamCodec GetHeader()
    {
        return aiay;
    }

    internal void SetHeader(ActionStreamCodec A_0)
    {
        aiay = A_0;
    }

    public ExtentRecord()
    {
        aiay = new ActionStreamCodec();
    }

    public static ActionHeader CreateDefault()
    {
        var retVal = new ActionHeader();
        retVal.vrm(3);
        retVal.vrk(61451);

        return retVal;
    }

    protected override void Read(BinaryReader A_0)
    {
        // Input whose leading header fails the vrj check against CreateDefault() is rejected
        // before the header is read.
        if (!ActionHeader.vrj(CreateDefault(), A_0))
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("\x292C\x1F19\xC659\x540D\x9321\x7F49\xBBA4\x8A57\x4DB4\x64B5\x01F4\x5183\x7374\x34F1\x181E\x97DF\xFB56\x5E53\x005B\x9C1E\x6F23\x6B17\x759D\x2F26\xEB8A\x7623\x1BF5\x6F44", 13));
        GetHeader().__n5feceb66ffc86f38d952786c(A_0);
        SetLayout(new spr5655((int) GetHeader().xzi(), (int) GetHeader().xzg()));
        GetLayout().__n5feceb66ffc86f38d952786c(A_0);
    }

    protected override void Write(BinaryWriter A_0)
    {
        SetHeader(CreateDefault().vrk());
        GetHeader().xzh((short) GetLayout().aggx().Count);
        var initPos = A_0.BaseStream.Position;
        GetHeader().__n06de973bb45531d52cdbd483(A_0);
        GetLayout().__n06de973bb45531d52cdbd483(A_0);
        var finalPos = A_0.BaseStream.Position;
        A_0.BaseStream.Position = initPos;
        // The stream must be seekable. The size leaves out 8 bytes, so a span of 40 bytes from
        // initPos writes 32, then the position returns to finalPos.
        GetHeader().xzh(finalPos - initPos - 8);
        GetHeader().__n06de973bb45531d52cdbd483(A_0);
        A_0.BaseStream.Position = finalPos;
    }
}
