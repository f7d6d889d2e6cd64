/*
 * Decodes a generic region segment in a fixed order. It runs the base step, reads the flag short,
 * and reads adaptive-template offsets when the region is not MMR. It then gets the data length,
 * scanning for an end marker when the length is unknown. Next it builds an ArithmeticContext from
 * the parsed values. When useArithmeticCoding is false, the region goes to Context. Otherwise it
 * is combined into a block obtained through a BlockLoader. The hasPendingRow field carries the
 * unknown-length case through to a final 4-byte advance.
 */
using System;
using LanvoDex.General.Render.Decode.JBIG2;

/// <summary>
/// 通用区域解码
/// </summary>
internal partial class GenericRegionDecoder : DecodeProcedureBase
{
    /// <summary>
    /// 构造通用区域解码
    /// </summary>
    /// <param name="context">解码上下文</param>
    /// <param name="is_arithmetic">是否使用算术编码</param>
    public GenericRegionDecoder(DecodeContext context, bool is_arithmetic)
        : base(context)
    {
        regionFlags = new GenericRegionFlags();
        useArithmeticCoding = is_arithmetic;
    }

    /// <summary>
    /// 解码通用区域段
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();

        ReadRegionFlags();

        bool isMmr = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 8)) != 0;
        int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 8));
        short[] atX = new short[4];
        short[] atY = new short[4];

        // Offset pairs are read only for non-MMR regions. Template 0 reads four pairs and any
        // other template reads one, and unread slots stay 0.
        if (!isMmr)
        {
            // 读取自适应模板像素
            if (template != 0)
            {
                atX[0] = ReadCompressedShort();
                atY[0] = ReadCompressedShort();
            }
            else
            {
                atX[0] = ReadCompressedShort();
                atY[0] = ReadCompressedShort();
                atX[1] = ReadCompressedShort();
                atY[1] = ReadCompressedShort();
                atX[2] = ReadCompressedShort();
                atY[2] = ReadCompressedShort();
                atX[3] = ReadCompressedShort();
                atY[3] = ReadCompressedShort();
            }

            Tokens.yxg(template, (ArithmeticState)null);
            Tokens.yxh();
        }

        bool typicalPrediction = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 8)) != 0;
        // -1 signals that the length is not stored and has to be found by scanning.
        int dataLength = CurrentNode.mkj();

        if (dataLength == -1)
        {
            // 数据长度未知，查找结束标记
            hasPendingRow = true;

            short firstMarker;
            short secondMarker;

            if (isMmr)
            {
                // MMR data ends at bytes 0 then 0, and other data ends at 255 then 172.
                firstMarker = 0;
                secondMarker = 0;
            }
            else
            {
                firstMarker = 255;
                secondMarker = 172;
            }

            int consumed = 0;
            short value;

            // The inner loop reads until the first marker byte, then one more byte is read. If
            // that byte is not the second marker, scanning resumes.
            do
            {
                do
                {
                    value = Context.aktt();
                    consumed++;
                }
                while (value != firstMarker);

                value = Context.aktt();
                consumed++;
            }
            while (value != secondMarker);

            // consumed includes both marker bytes: if the marker follows 10 data bytes, consumed
            // is 12 and dataLength is 10.
            dataLength = consumed - 2;
            // Rewind to the start of the data so the region decoder reads it from the beginning.
            Context.aktr(-consumed);
        }

        ArithmeticContext region = new ArithmeticContext(ows, owt, Tokens, Buffer, Fonts);
        region.ajhh(0);
        region.ajhh(isMmr, template, typicalPrediction, false, (ArithmeticContext)null, atX, atY, isMmr ? 0 : dataLength - 18);

        if (!useArithmeticCoding)
        {
            // Without arithmetic coding, the region is tagged with the node's mki value and handed
            // to Context as is.
            region.ajhf = CurrentNode.mki();
            Context.aktl(region);
        }
        else
        {
            BlockLoader loader = Context.aktk(CurrentNode.mko());
            ArithmeticContext target = loader.Block();
            int combinationOperator = oww.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 8));

            // When the loader's length is -1 and owv + owt exceeds target.ajhh(), the target is
            // grown to owv + owt before the region is combined into it.
            if (loader.Length() == -1 && owv + owt > target.ajhh())
            {
                target.ajhg(owv + owt, loader.Flags().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 8)));
            }

            target.ajhh(region, owu, owv, (long)combinationOperator);
        }

        // Advances Context by 4 only in the case where the length was found by scanning.
        if (hasPendingRow)
        {
            Context.aktr(4);
        }
    }

    /// <summary>
    /// 读取区域段标志
    /// </summary>
    private void ReadRegionFlags()
    {
        // A single short from Context carries all the flag fields queried later.
        short buff = Context.aktt();
        regionFlags.setFlags(buff);
    }
}
