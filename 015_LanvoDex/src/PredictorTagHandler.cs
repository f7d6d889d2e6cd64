/*
 * Handles the predictor tag for a TIFF directory held by PdfByteHelper, keeping its value in a
 * PredictorState reached through A_0.gvu. The setter, getter and printer each handle
 * TiffTag.PREDICTOR themselves. Any other tag, and in printing the rest of the output, goes to the
 * handler returned by vpb, or to the base class when that is null. The same value 0x42 is passed
 * to gxw when the tag is set and to gxv when printing decides whether to write the predictor
 * lines.
 */
using System.IO;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Internal;

internal class PredictorTagHandler : TagHandlerBase
{
    /// <summary>
    /// 设置预测器的信息
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(PdfByteHelper A_0, TiffTag A_1, Variant[] A_2)
    {
        // A_0.gvu must be a PredictorState; otherwise ins is null and the first member call on it
        // throws NullReferenceException.
        PredictorState ins = A_0.gvu as PredictorState;
        switch (A_1)
        {
            case TiffTag.PREDICTOR:
                {
                    // Only the first Variant is read, converted with ToByte and then cast to
                    // Predictor.
                    ins.voy((Predictor)((int)A_2[0].ToByte()));
                    A_0.gxw(0x42);

                    // DIRTYDIRECT is OR-ed into gvn, so flags already set stay set.
                    A_0.gvn |= TiffFlags.DIRTYDIRECT;
                    return true;
                }
        }
        TagHandlerBase parent = ins.vpb();
        if (parent != null)
        {
            return parent.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
        }
        return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
    }

    /// <summary>
    /// 加载预测器的信息
    /// </summary>
    public override Variant[] __n5feceb66ffc86f38d952786c(PdfByteHelper A_0, TiffTag A_1)
    {
        // For the predictor tag this returns a new one-element array holding the value from vpa.
        PredictorState ins = A_0.gvu as PredictorState;
        switch (A_1)
        {
            case TiffTag.PREDICTOR:
                {
                    Variant[] insArray = new Variant[1];
                    insArray[0].SetValue(ins.vpa());
                    return insArray;
                }
        }
        TagHandlerBase parent = ins.vpb();
        if (parent != null)
        {
            return parent.__n5feceb66ffc86f38d952786c(A_0, A_1);
        }
        return base.__n5feceb66ffc86f38d952786c(A_0, A_1);
    }

    /// <summary>
    /// 打印预测器的信息
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(PdfByteHelper A_0, Stream A_1, TiffPrintFlags A_2)
    {
        TagHandlerBase ins2;
        PredictorState ins = A_0.gvu as PredictorState;
        // The predictor lines are written only when gxv(0x42) is true, but the chained print below
        // runs either way.
        if (A_0.gxv(0x42))
        {
            PdfByteHelper.gxc(A_1, PdfNamedAction.b("", 7), new object[0]);
            Predictor predictor = ins.vpa();
            // At most one of these three writes runs, for NONE, HORIZONTAL or FLOATINGPOINT. Any
            // other value writes none of them, and the last call still passes the value twice as
            // format arguments.
            if (predictor == Predictor.NONE)
            {
                PdfByteHelper.gxc(A_1, PdfNamedAction.b("", 7), new object[0]);
            }
            else if (predictor == Predictor.HORIZONTAL)
            {
                PdfByteHelper.gxc(A_1, PdfNamedAction.b("", 7), new object[0]);
            }
            else if (predictor == Predictor.FLOATINGPOINT)
            {
                PdfByteHelper.gxc(A_1, PdfNamedAction.b("", 7), new object[0]);
            }
            PdfByteHelper.gxc(A_1, PdfNamedAction.b("", 7), new object[] { predictor, predictor });
        }
        ins2 = ins.vpb();
        if (ins2 != null)
        {
            ins2.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
        }
        else
        {
            base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
        }
    }
}
