/*
 * Reads the child entries of a chart element into a new ChartAttributeReader. Each entry name is
 * looked up in a static name-to-index table, and a switch sends either its "val" attribute or the
 * whole entry (through ElementHelper) to the matching setter on the result. ogi must run on the
 * reader before the loop, and apuc runs once every entry is consumed, just before the result is
 * returned.
 */
using System.Collections.Generic;

internal class ActionStateLoader : ActionParserBase
{
    private ElementHelper helper;

    public ActionStateLoader(ParseContext context) : base(context)
    {
    }

    /// <summary>
    /// Creates the ElementHelper over ogh on first access and reuses it afterwards, so a read whose
    /// entries never need the helper never builds one.
    /// </summary>
    private ElementHelper Helper
    {
        get
        {
            if (null == helper)
            {
                helper = new ElementHelper(ogh);
            }

            return helper;
        }
    }

    internal ChartAttributeReader ReadState(ElementReader reader)
    {
        ogi(reader);
        ChartAttributeReader result = new ChartAttributeReader();
        while (ogf.rui())
        {
            string name = ogf.oan();
            if (name == null)
            {
                ogk();
                continue;
            }

            // The table is static, so the first name read by any instance fills it and every later
            // call reuses it; it maps 21 names to indexes 0 to 20.
            if (ActionIndex.auns == null)
            {
                ActionIndex.auns = new Dictionary<string, int>(21)
                {
                    {"axId", 0}, {"legendPos", 1}, {"majorTickMark", 2}, {"minorTickMark", 3}, {"visible", 4}, {"gapWidth", 5}, {"overlap", 6}, {"chartTrackingRefBased", 7}, {"varyColors", 8}, {"invertIfNegative", 9}, {"bubble3D", 10}, {"showNegBubbles", 11}, {"showPercent", 12}, {"showVal", 13}, {"showCatName", 14}, {"separator", 15}, {"delete", 16}, {"rotation", 17}, {"vertical", 18}, {"txPr", 19}, {"dLbls", 20}
                };
            }

            int index;
            // A name missing from the table goes to ogk just like an unnamed entry, so an unknown
            // child does not stop the loop.
            if (!ActionIndex.auns.TryGetValue(name, out index))
            {
                ogk();
                continue;
            }

            // For example, "gapWidth" maps to 5, so its val attribute is read with the default
            // true and passed to aptj. Indexes 7 and 8 share a branch, as do 9 and 10.
            switch (index)
            {
                case 0:
                    result.aptj(ogf.oao("val", 0));
                    break;
                case 1:
                    result.aptl(ogf.oao("val", 0));
                    break;
                case 2:
                    result.apty().ydd(ogf.oao("val", 0));
                    break;
                case 3:
                    result.apty().ydd(ogf.oao("val", true));
                    break;
                case 4:
                    result.apty().ydc(ogf.oao("val", true));
                    break;
                case 5:
                    result.aptj(ogf.oao("val", true));
                    break;
                case 6:
                    result.aptj(ChartEnumParser.amnv(ogf.oao("val", "")));
                    break;
                case 7:
                case 8:
                    Helper.ydv(ogf, result.aptp());
                    break;
                case 9:
                case 10:
                    Helper.ydv(ogf, result.aptq());
                    break;
                case 11:
                    Helper.ydv(ogf, result.aptl());
                    break;
                case 12:
                    result.aptj(Helper.yel(ogf));
                    break;
                case 13:
                    Helper.ydv(ogf, result.apty().ydf());
                    break;
                case 14:
                    result.aptj(Helper.ydw(ogf));
                    break;
                case 15:
                    result.aptz().raj(Helper.yek(ogf));
                    break;
                case 16:
                    result.apty().ydc(Helper.yea(ogf));
                    break;
                case 17:
                    result.aptj(Helper.ydy(ogg));
                    break;
                case 18:
                    result.aptj(Helper.ydu(ogf));
                    break;
                case 19:
                    Helper.ydw(ogf, result.apty().ydh());
                    break;
                // dLbls is the only name routed to ogj rather than to a setter on the result.
                case 20:
                    ogj();
                    break;
                default:
                    ogk();
                    break;
            }
        }

        result.apuc();
        return result;
    }
}
