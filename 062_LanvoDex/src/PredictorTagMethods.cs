/*
 * Handles the PREDICTOR tag for an image whose CodecState is a PredictorInfo, and passes every
 * other tag on. SetField, GetField and PrintField each check for PREDICTOR first. Otherwise they
 * forward to the parent methods held in the PredictorInfo, or to the base class when there are
 * none. SetField stores the predictor and marks field bit 66, and PrintField prints only when that
 * bit is set, so the two stay in step through PredictorFieldBit.
 */
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Internal;

/// <summary>
/// Tag methods that handle the predictor tag of a TIFF directory.
/// </summary>
internal class PredictorTagMethods : TiffTagMethods
{
    private const int PredictorFieldBit = 66;

    public override bool SetField(ByteArrayUtil image, TiffTag tag, TiffFieldValue[] values)
    {
        // CodecState must be a PredictorInfo; otherwise info is null and the calls on it below
        // fail.
        PredictorInfo info = image.CodecState as PredictorInfo;
        if (tag == TiffTag.PREDICTOR)
        {
            // Only the first value is used, read as a byte and cast to Predictor.
            info.SetPredictor((Predictor)values[0].ToByte());
            image.SetFieldBit(PredictorFieldBit);
            // Besides the field bit, the image gets the DIRTYDIRECT flag.
            image.Flags |= TiffFlags.DIRTYDIRECT;
            return true;
        }

        TiffTagMethods parent = info.GetParentMethods();
        if (parent == null)
        {
            return base.SetField(image, tag, values);
        }
        return parent.SetField(image, tag, values);
    }

    public override TiffFieldValue[] GetField(ByteArrayUtil image, TiffTag tag)
    {
        PredictorInfo info = image.CodecState as PredictorInfo;
        if (tag == TiffTag.PREDICTOR)
        {
            // The predictor comes back as a one-element array.
            TiffFieldValue[] result = new TiffFieldValue[1];
            result[0].SetValue(info.GetPredictor());
            return result;
        }

        TiffTagMethods parent = info.GetParentMethods();
        if (parent == null)
        {
            return base.GetField(image, tag);
        }
        return parent.GetField(image, tag);
    }

    public override void PrintField(ByteArrayUtil image, Stream stream, TiffPrintFlags flags)
    {
        int key = 8;
        PredictorInfo info = image.CodecState as PredictorInfo;
        if (image.IsFieldBitSet(PredictorFieldBit))
        {
            ByteArrayUtil.Fprintf(stream, PdfNamedAction.DecryptString("", key), new object[0]);
            Predictor predictor = info.GetPredictor();
            // A predictor outside these three cases gets no name line, but the following line
            // still prints its value.
            switch (predictor)
            {
                case Predictor.NONE:
                    ByteArrayUtil.Fprintf(stream, PdfNamedAction.DecryptString("", key), new object[0]);
                    break;
                case Predictor.HORIZONTAL:
                    ByteArrayUtil.Fprintf(stream, PdfNamedAction.DecryptString("", key), new object[0]);
                    break;
                case Predictor.FLOATINGPOINT:
                    ByteArrayUtil.Fprintf(stream, PdfNamedAction.DecryptString("", key), new object[0]);
                    break;
            }
            ByteArrayUtil.Fprintf(stream, PdfNamedAction.DecryptString(" ", key), new object[] { predictor, predictor });
        }

        // The parent chain runs even after the predictor is printed, so the other fields are
        // printed after it.
        TiffTagMethods parent = info.GetParentMethods();
        if (parent == null)
        {
            base.PrintField(image, stream, flags);
            return;
        }
        parent.PrintField(image, stream, flags);
    }
}
