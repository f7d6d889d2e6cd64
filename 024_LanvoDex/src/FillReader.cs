/*
 * Parses a fill element into an ActionResult. Read checks the current element, attaches the reader
 * and creates the result. ReadFill then stores the top-level attributes and walks the child
 * elements, turning each recognised kind into a fill element appended to the result. The result
 * field is shared between Read and ReadFill, so ReadFill relies on Read having set it, and each
 * Read call replaces the previous result. Link children are parsed by ReadLink, which the
 * container readers call only after confirming the element name.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class FillReader : ActionBase2, IFillSource
{
    private ActionResult result;

    public FillReader(ActionContext context) : base(context)
    {
    }

    public ActionResult Read(XmlReaderBase reader)
    {
        // Any other element yields null before the reader is attached or anything is read.
        if (reader.CurrentLocalName() != "fill")
        {
            return null;
        }
        Attach(reader);
        result = new ActionResult();
        ReadFill();
        return result;
    }

    private void ReadFill()
    {
        // Missing numeric attributes fall back to -1 and a missing flag to true, so a bare fill
        // element still produces a complete result.
        result.SetPrimaryValue(ReaderSource.GetAttributeDoubleOrDefault("value1", -1d));
        result.SetSecondaryValue(ReaderSource.GetAttributeDoubleOrDefault("value2", -1d));
        result.SetFlag(ReaderSource.GetAttributeBoolOrDefault("flag", true));
        result.SetFillMode(ReadPathFillMode());

        // Loops while ReadToElement finds another element inside fill; unnamed or unrecognised
        // children are skipped so they don't stop the parse.
        while (ReaderSource.ReadToElement("fill"))
        {
            string name = ReaderSource.CurrentLocalName();
            if (name == null)
            {
                SkipElement();
                continue;
            }
            switch (name)
            {
                case "kind0":
                    result.AddFill(ReadNoFill());
                    break;
                case "kind1":
                    result.AddFill(ReadOffsetElement());
                    break;
                case "kind2":
                    result.AddFill(ReadStopPair());
                    break;
                case "kind3":
                    result.AddFill(ReadShapeOffset());
                    break;
                case "kind4":
                    result.AddFill(ReadTriangle());
                    break;
                case "kind5":
                    result.AddFill(ReadGradientList());
                    break;
                default:
                    SkipElement();
                    break;
            }
        }
    }

    private DmlPathFillMode ReadPathFillMode()
    {
        // A missing mode attribute gives the empty string, which falls through to the default
        // branch and yields Norm, the same as mode4 or any unrecognised value.
        string mode = ReaderSource.GetAttributeOrDefault("mode", string.Empty);
        if (mode == null)
        {
            return DmlPathFillMode.Norm;
        }
        switch (mode)
        {
            case "mode0":
                return DmlPathFillMode.Darken;
            case "mode1":
                return DmlPathFillMode.DarkenLess;
            case "mode2":
                return DmlPathFillMode.Lighten;
            case "mode3":
                return DmlPathFillMode.LightenLess;
            case "mode4":
                return DmlPathFillMode.Norm;
            case "mode5":
                return DmlPathFillMode.None;
            default:
                return DmlPathFillMode.Norm;
        }
    }

    private ElementBase ReadGradientList()
    {
        // Holds at most two links; further link elements are skipped and unfilled slots stay null,
        // so a list with one link gives [link, null].
        AnnotationLink[] links = new AnnotationLink[2];
        int count = 0;
        while (ReaderSource.ReadToElement("list"))
        {
            string name = ReaderSource.CurrentLocalName();
            if (name == null || !(name == "link"))
            {
                SkipElement();
                continue;
            }
            if (count >= links.Length)
            {
                SkipElement();
            }
            else
            {
                links[count] = ReadLink();
                count++;
            }
        }
        return new GradientList(links);
    }

    private ElementBase ReadTriangle()
    {
        // Uses the same pattern as the gradient list but with three slots, so a fourth link is
        // skipped and fewer than three leave trailing nulls.
        AnnotationLink[] links = new AnnotationLink[3];
        int count = 0;
        while (ReaderSource.ReadToElement("triangle"))
        {
            string name = ReaderSource.CurrentLocalName();
            if (name == null || !(name == "link"))
            {
                SkipElement();
                continue;
            }
            if (count >= links.Length)
            {
                SkipElement();
            }
            else
            {
                links[count] = ReadLink();
                count++;
            }
        }
        return new TriangleShape(links);
    }

    private ElementBase ReadShapeOffset()
    {
        ShapeOffset offset = new ShapeOffset();
        offset.SetFirst(new ColorStopAnchor(ReaderSource.GetAttributeOrDefault("anchor1", "")));
        offset.SetSecond(new ColorStopAnchor(ReaderSource.GetAttributeOrDefault("anchor2", "")));
        offset.SetSecond(new PointOffset(ReaderSource.GetAttributeOrDefault("offset1", "")));
        offset.SetFirst(new PointOffset(ReaderSource.GetAttributeOrDefault("offset2", "")));
        return offset;
    }

    private ElementBase ReadNoFill()
    {
        return new NoFillElement();
    }

    private ElementBase ReadOffsetElement()
    {
        OffsetElement element = new OffsetElement();
        // Each link child replaces Target, so with several links the last one read is kept, and
        // with none Target is never assigned here.
        while (ReaderSource.ReadToElement("offset"))
        {
            string name = ReaderSource.CurrentLocalName();
            if (name == null || !(name == "link"))
            {
                SkipElement();
                continue;
            }
            element.Target = ReadLink();
        }
        return element;
    }

    private AnnotationLink ReadLink()
    {
        // Guards against being called on anything but a link element; missing first or second
        // attributes become empty strings.
        if (ReaderSource.CurrentLocalName() != "link")
        {
            throw new InvalidOperationException("Unexpected element.");
        }
        string first = ReaderSource.GetAttributeOrDefault("first", string.Empty);
        string second = ReaderSource.GetAttributeOrDefault("second", string.Empty);
        return new AnnotationLink(first, second);
    }

    private ElementBase ReadStopPair()
    {
        StopPairElement element = new StopPairElement();
        while (ReaderSource.ReadToElement("stopPair"))
        {
            string name = ReaderSource.CurrentLocalName();
            if (name == null || !(name == "link"))
            {
                SkipElement();
                continue;
            }
            // Only the first link child is read, and the method returns as soon as it is stored.
            element.Link = ReadLink();
            return element;
        }
        return element;
    }
}
