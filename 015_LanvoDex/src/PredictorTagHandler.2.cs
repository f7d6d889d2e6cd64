/// <summary>
/// Handles the TIFF PREDICTOR tag within a chain of tag handlers, with one overload each to set it,
/// read it and print it. Each overload reads PredictorSettings from directory.gvr and deals with
/// PREDICTOR itself. Any other tag goes to the parent handler from vju, or to the base class when
/// there is no parent.
/// </summary>
internal class PredictorTagHandler :
TagHandlerBase
{
    public override bool __n5feceb66ffc86f38d952786c(StreamHelper directory,
    LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag tag,
    ValueWrapper[] values)
    {
        PredictorSettings settings = directory.gvr as PredictorSettings;
        TagHandlerBase parent;

        switch (tag)
        {
            // Only values[0] is used; it is read as a byte and converted through int to Predictor,
            // so byte 2 becomes Predictor value 2.
            case LanvoDex.General.Render.Decode.
            Tiff.Enums.TiffTag.PREDICTOR:
                settings.vjr((LanvoDex.General.Render.Decode.
                Tiff.Enums.Predictor)(int)values[0].AsByte());
                // 66 is the same number that the print overload passes to gxs.
                directory.gxt(66);
                // ORing keeps any flags already set on gvk.
                directory.gvk |=
                LanvoDex.General.Render.Decode.
                Tiff.Internal.TiffFlags.DIRTYDIRECT;

                return true;
        }

        // Only tags other than PREDICTOR reach this point, and the parent handler takes precedence
        // over the base class.
        parent = settings.vju();

        if (parent != null)
        {
            return parent.__n5feceb66ffc86f38d952786c(directory, tag, values);
        }

        return base.__n5feceb66ffc86f38d952786c(directory, tag, values);
    }

    public override ValueWrapper[] __n5feceb66ffc86f38d952786c(StreamHelper directory,
    LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag tag)
    {
        PredictorSettings settings = directory.gvr as PredictorSettings;
        ValueWrapper[] result;
        TagHandlerBase parent;

        switch (tag)
        {
            case LanvoDex.General.Render.Decode.
            Tiff.Enums.TiffTag.PREDICTOR:
                result = new ValueWrapper[1];
                // The array holds exactly one value, the current predictor from vjt.
                result[0].SetValue(settings.vjt());

                return result;
        }

        parent = settings.vju();

        if (parent != null)
        {
            return parent.__n5feceb66ffc86f38d952786c(directory, tag);
        }

        return base.__n5feceb66ffc86f38d952786c(directory, tag);
    }

    public override void __n5feceb66ffc86f38d952786c(StreamHelper directory,
    System.IO.Stream stream, LanvoDex.General.Render.Decode.
    Tiff.Enums.TiffPrintFlags flags)
    {
        PredictorSettings settings = directory.gvr as PredictorSettings;
        TagHandlerBase parent;
        LanvoDex.General.Render.Decode.Tiff.Enums.Predictor predictor;
        int key = 8;

        if (directory.gxs(66))
        {
            StreamHelper.WriteFormatted(stream, LanvoDex.Actions.PdfNamedAction.b("", key), new object[0]);
            predictor = settings.vjt();

            // Only NONE, HORIZONTAL and FLOATINGPOINT write a line here. Any other value skips to
            // the final line, which gets the predictor twice as format arguments.
            switch (predictor)
            {
                case LanvoDex.General.Render.Decode.Tiff.Enums.Predictor.NONE:
                    StreamHelper.WriteFormatted(stream, LanvoDex.Actions.PdfNamedAction.b("", key), new object[0]);
                    break;

                case LanvoDex.General.Render.Decode.Tiff.Enums.Predictor.HORIZONTAL:
                    StreamHelper.WriteFormatted(stream, LanvoDex.Actions.PdfNamedAction.b("", key), new object[0]);
                    break;

                case LanvoDex.General.Render.Decode.Tiff.Enums.Predictor.FLOATINGPOINT:
                    StreamHelper.WriteFormatted(stream, LanvoDex.Actions.PdfNamedAction.b("", key), new object[0]);
                    break;
            }

            StreamHelper.WriteFormatted(stream, LanvoDex.Actions.PdfNamedAction.b("", key), new object[] { predictor, predictor });
        }

        // Unlike set and get, printing does not return after handling PREDICTOR, so the parent's
        // or base class's output always follows.
        parent = settings.vju();

        if (parent != null)
        {
            parent.__n5feceb66ffc86f38d952786c(directory, stream, flags);

            return;
        }

        base.__n5feceb66ffc86f38d952786c(directory, stream, flags);
    }
}
