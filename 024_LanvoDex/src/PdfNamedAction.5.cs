/*
 * Holds two binary-format helpers. RectangleBlock stores a header and six long coordinates, read
 * and written through BinaryHelpers in the same order. EmbeddedStreamProcessor acts only on
 * spr1680 objects: it makes sure a keyword entry exists, reads byte ranges from the first stream
 * item, runs that item through a parser, loader and renderer, then hands the item's stream bytes
 * to returnData.
 */
using System.IO;

internal partial class RectangleBlock : RecordBase2
{
    public RectangleBlock()
    {
        header = new ActionModel();
    }

    internal ActionModel Header
    {
        get { return header; }
    }

    #region Properties
    public long Left
    {
        get { return left; }
        set { left = value; }
    }

    public long Top
    {
        get { return top; }
        set { top = value; }
    }

    public long Right
    {
        get { return right; }
        set { right = value; }
    }

    public long Bottom
    {
        get { return bottom; }
        set { bottom = value; }
    }

    public long Width
    {
        get { return width; }
        set { width = value; }
    }

    public long Height
    {
        get { return height; }
        set { height = value; }
    }
    #endregion

    /// <summary>
    /// Fields are read in the order WriteFields writes them; changing one order without the other
    /// breaks round trips.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader A_0)
    {
        Header.__n5feceb66ffc86f38d952786c(A_0);
        Left = BinaryHelpers.hvw(A_0);
        Top = BinaryHelpers.hvw(A_0);
        Right = BinaryHelpers.hvw(A_0);
        Bottom = BinaryHelpers.hvw(A_0);
        Width = BinaryHelpers.hvw(A_0);
        Height = BinaryHelpers.hvw(A_0);
    }

    protected override void WriteFields(System.IO.BinaryWriter A_0)
    {
        Header.__n06de973bb45531d52cdbd483(A_0);
        BinaryHelpers.hvv(A_0, Left);
        BinaryHelpers.hvv(A_0, Top);
        BinaryHelpers.hvv(A_0, Right);
        BinaryHelpers.hvv(A_0, Bottom);
        BinaryHelpers.hvv(A_0, Width);
        BinaryHelpers.hvv(A_0, Height);
    }
}

internal class EmbeddedStreamProcessor : PdfObjectBase
{

    /// <summary>
    /// Returns at once unless adko is an spr1680.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        if (!(adko is spr1680))
        {
            return;
        }
        spr1680 embedded = adko as spr1680;
        using (spr4898 returnData = new spr4898(adkp, false))
        {
            byte[] buff;

            spr1680 embedded2 = (spr1680)(embedded);
            spr6582 destInfo = (spr6582)(embedded.__n3fdba35f04dc8c462986c992());
            // Adds the keyword only when afsw reports it missing, so repeated runs add no
            // duplicate.
            if (!embedded2.__n6b51d431df5d7f141cbececc().afsw(FontKeywords.tgg))
            {
                embedded2.__n6b51d431df5d7f141cbececc().Add(FontKeywords.tgg);
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (spr1989 file = new spr1989(embedded.__n5f9c4ab08cac7457e9111a30().veb()[0].adkh(), 0))
                {
                    spr3154 doc = new spr3154();
                    buff = file.xjx(destInfo.alla().ziv().ahei());
                    memoryStream.Write(buff, 0, buff.Length);
                    // This length counts both ends: aokg 10 and aokh 19 give 10 bytes.
                    buff = file.xjx((int)(destInfo.alla().zix().aokh() - destInfo.alla().zix().aokg() + 1));
                    memoryStream.Write(buff, 0, buff.Length);

                    spr804 parser = new spr804(file);
                    spr3665 loader = new spr3665();
                    parser.arfp(loader);
                    spr2483 renderer = new spr2483();
                    renderer.kvx(doc, loader);
                }
            }

            // buff is replaced here, so zik receives these bytes rather than the ranges read
            // above; the count requested is the stream's Length cast to int.
            using (BinaryReader binaryReader = new BinaryReader(embedded.__n5f9c4ab08cac7457e9111a30().veb()[0].adkh().__nd4735e3a265e16eee03f5971()))
            {
                buff = binaryReader.ReadBytes((int)(embedded.__n5f9c4ab08cac7457e9111a30().veb()[0].adkh().__nd4735e3a265e16eee03f5971().Length));
            }
            returnData.zik(buff);
        }
    }
}
