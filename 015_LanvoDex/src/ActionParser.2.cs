/*
 * Parses effect elements from an XML reader into renderer objects. ReadEffect stores the reader,
 * looks the element's local name up in a shared name-to-code table, and sends codes 0–4 to the
 * private builders. Codes 5–16 go to SkipUnsupported, and null or unlisted names go to
 * SkipUnknown; every skipped element returns null. Nested child elements are read back through
 * Target(), which is an ActionBuilder over the same source unless AssignTarget supplied another
 * context first.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ActionParser : ActionBase2, IEffectReader
{
    /// <summary>
    /// Stays null until Target() or AssignTarget sets it; all nested child elements are parsed
    /// through it.
    /// </summary>
    private ElementContext target;

    public ActionParser(IElementSource source)
        : base(source)
    {
    }

    public ElementContext Target()
    {
        // Built on first use over the same source, so later calls reuse that one instance.
        if (target == null)
        {
            target = new ActionBuilder(Source());
        }
        return target;
    }

    public void AssignTarget(ElementContext value)
    {
        target = value;
    }

    public IEffectSource ReadEffect(XmlElementReader reader)
    {
        // The private builders and skip helpers read from this stored reader through Reader, so it
        // must be set before dispatch.
        SetReader(reader);
        string value;
        // A null local name cannot be matched to a code, so the element is skipped and no effect
        // is produced.
        if ((value = reader.LocalName) == null)
        {
            SkipUnknown();
            return null;
        }
        // The table is static and built once, on the first call by any parser. After that every
        // instance shares it. Its 17 entries map names to codes 0–16, matching the capacity given.
        if (ActionCodeTable.Codes == null)
        {
            ActionCodeTable.Codes = new Dictionary<string, int>(17)
            {
                {
                    PdfNamedAction.Decode("ࠧ", 10),
                    0
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    1
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    2
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    3
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    4
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    5
                },
                {
                    PdfNamedAction.Decode("࠾ࡶ", 10),
                    6
                },
                {
                    PdfNamedAction.Decode("࠼࠳ࡹ࡯ࡢ", 10),
                    7
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    8
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    9
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    10
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    11
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    12
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    13
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    14
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    15
                },
                {
                    PdfNamedAction.Decode("࠹ࠫ", 10),
                    16
                }
            };
        }
        // Names missing from the table are skipped and yield null.
        if (!ActionCodeTable.Codes.TryGetValue(value, out int code))
        {
            SkipUnknown();
            return null;
        }
        switch (code)
        {
            case 0:
                return ReadRadiusEffect();
            case 1:
                return ReadColorChange();
            case 2:
                return ReadGrayScale();
            case 3:
                return ReadLuminance();
            case 4:
                return ReadShapeEffect();
            // These names are recognised but have no builder here, so they take the unsupported
            // skip path rather than the unknown one.
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                SkipUnsupported();
                return null;
            // Reached only if the table holds a code outside 0–16.
            default:
                SkipUnknown();
                return null;
        }
    }

    private RadiusEffectRenderer ReadRadiusEffect()
    {
        // The radius comes from a single attribute, with 0.0 passed as the fallback.
        return new RadiusEffectRenderer(Source().Container())
        {
            Radius = new Measurement(Reader.GetAttributeDouble(PdfNamedAction.Decode("࠶ࠨ", 3), 0.0))
        };
    }

    private ColorChangeEffectRenderer ReadColorChange()
    {
        int key = 18;
        var renderer = new ColorChangeEffectRenderer(Source().Container());
        // True is passed as the fallback when reading the inversion flag.
        renderer.IsInverted = Reader.GetAttributeBool(PdfNamedAction.Decode("࠶ࠨ", key), true);
        string text = Reader.LocalName();
        // Passing the starting element's own name keeps the loop inside its children. A recognised
        // child is read by Target into StartColor or EndColor, and a repeated child overwrites the
        // earlier value. Any other child is skipped.
        while (Reader.MoveToNamedElement(text))
        {
            string value;
            if ((value = Reader.LocalName()) == null)
            {
                SkipUnknown();
            }
            else if (value == PdfNamedAction.Decode("࠶ࠨ", key))
            {
                renderer.StartColor = Target().ReadEffect(Reader);
            }
            else if (value == PdfNamedAction.Decode("࠵࠭࠶ࠨ", key))
            {
                renderer.EndColor = Target().ReadEffect(Reader);
            }
            else
            {
                SkipUnknown();
            }
        }
        return renderer;
    }

    private GrayScaleEffect2 ReadGrayScale()
    {
        // This effect reads no attributes or children; it needs only the container.
        return new GrayScaleEffect2(Source().Container());
    }

    private LuminanceEffectRenderer ReadLuminance()
    {
        int key = 12;
        // Both scales pass 0.0 as their fallback.
        return new LuminanceEffectRenderer(Source().Container())
        {
            HorizontalScale = new Measurement(Reader.GetAttributeDouble(PdfNamedAction.Decode("ࡢࡡ࡫ࡥࡳࡳࡡࡳࡦࡵࡧࡣ࡭࡫ࡡࡣࡹࡲࡦࡣࡴࡧࡶࡨ࡫࡮࡬ࡢࡹࡲࡦࡣࡶࡴࡹࡻ࠺࠱࡫ࡥࡳࡳࡡࡱࡴࡪ࠶࠻ࠨ࡫ࡥࡳࡳࡡࡱࡴࡪ࠶࠻࡫ࡥࡳࡳࡡࡳࡦࡵࡧࡣ࡭࡫ࡡࡧࡪࡹࡳࡧࡤࡰࡥࡦࡤࡡࡣࡩࡷࡵࡤࡶࡷࡩࡵ࠰࠵ࡩࡸࡹ࠭࠷ࡩࡥࡩࡲࡪࡳࡳ࠷ࡦࡶࡺ࡫࠸࠰࠶ࡹࡳࡨࡩ࡭ࡵ࠳ࡨࡵࡲࡹࡹ࡭ࡲࡤ࠳ࡨࡣࡩࡷࡵࡤࡶࡷࡩࡵ࠭ࡩࡹࡶࡲ࠯ࡩ࠲ࡢࡤࡪࡸࡶࡥࡷࡸࡪࡶࡣ࡭࡫ࡡࡱࡴࡪ࠶ࡰ࠰ࡨࡵࡲࡹࡹ࡭ࡲࡤࡥࡳࡳࡡࡳࡦࡵࡧࡣ࡭࡫ࡡࡣࡩࡷࡵࡤࡶࡷࡩࡵ࠱ࡵ࡬ࡲࡲ࠲ࡳ࠴ࡤࡦࡥࡳࡱࡧࡹࡺࡥࡱ࠯ࡳࡪࡰࡰࡤࡧࡰࡱࡩࡱࡧࡩࡀࡳ࡯ࡳࡧ࠯ࡤࡱ࡮ࡵࡼࡰࡵࡧࡤࡣࡱࡸࡦࡱࡵࡨ࠰ࡴ࡯ࡴࡢ࡯࡭ࡥࡲࡢࡺࡦࡹࡩ࡯ࡶࠪࡥࡱࡲ࠵ࡱࡩࡷࡵࡤࡶ࡮ࡼ࠴ࡲ࡯ࡵ࡮࡚࡭ࡳࡪ࡯ࡸࡴࡶࠪࡦࡢࡦ࡯ࡧࡰࡰࡣ࡯ࡦࡪࡴࡷ࡭ࡳࡺࡡࡳࡷࡪ࠲ࡹࡵࡪࡥࡵࡷࡩࡵࡢࡧࡦࡦࡤࡶࡺ࡬ࡲࡰࡺࡷ࠯ࡴࡧࡦࡳࡳࡪࡵࡲ࡫ࡡࡦ࡯ࡩࡱࡢࡰࡱࡩࡣ࡯ࡦࡦࡢࡣࡱࡸࡦࡱࡵࡨࠠࡱࡴࡲࡸ࠰࠰ࡰࡲࠪࠨࡱࡳࠬࠪࠪࡺࡩࡵࡂࡲࡰ࠷࡙ࡸࡵࡦࠩࡩࡩࡧࡲࡶ࡯࡬ࡦࠢࡩࡧࡶࡸ࠳࠳ࡳࡵ࡛࠭ࠕ࡜࠳ࡤࡪࡥࠍࡺࡸࡤࡦࡷ࡮ࡶࠧࡧࡧࡥࡷࡴ࡭ࡪࡽࠡࡨࡦࡵࡷ࠲࠲ࡲࡴ࠳ࡡࡳࡦࡵࡧࡣ࡭࡫ࡡࡥ࡮ࡨࡷࡸࡧࡶࡌࡸࡵࡩࡊࡰࡺࡥࡩࡷ࠮ࡶࡤࡸࡦࡳࡱࡲࡥࡒࡩ࡯࡯࠻ࠨࡳࡣࡥࡩࡱ࠰ࡤࡱ࡮ࡵࡼࡰࡵࡧࡥࡳࡥ࡮ࡢ࡮࡫ࡹࡥࠍࡼࡸࡡࡣࡧ࡯࠶࡫ࡸ࡮ࡵࡵࡩࡵࡵࡪࡧࡴࡪࡱࡱࡥࡷࡧࡱࠠࡥ࡫ࡶࡴࡳࡥࡤࡨࡵࡨࡿࠬ࡫࡯ࡥ࡯࠽࠳ࡱࡪࡼࡨࡵࡶࡵ࠱᯳", key), 0.0)),
            VerticalScale = new Measurement(Reader.GetAttributeDouble(PdfNamedAction.Decode("", key), 0.0))
        };
    }

    private EffectfulShape ReadShapeEffect()
    {
        var shape = new EffectfulShape(Source().Container());
        string text = Reader.LocalName();
        // Children are taken by position, not by name: the first becomes Fill and the second
        // becomes Outline. With only one child, Outline stays unset.
        if (Reader.MoveToNamedElement(text))
        {
            shape.Fill = Target().ReadDestinationType(Reader);
        }
        if (Reader.MoveToNamedElement(text))
        {
            shape.Outline = Target().ReadDestinationType(Reader);
        }
        return shape;
    }
}
