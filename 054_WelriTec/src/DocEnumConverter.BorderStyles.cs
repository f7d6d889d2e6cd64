using System;
using System.Collections.Generic;
using System.Resources;
using WelriTec;

internal partial class DocEnumConverter
{
#if WELRITEC_UNCALLED_ENUM_NAMES // GetLineDashing..GetBorderStyleName: called by no file (ApplyBorderStyle over the reader-rendering DocumentWriter)
    internal static WelriTec.LineDashing GetLineDashing(string name, BorderSpec spec)
    {
        string key;
        int index;
        if (name == BookmarkStart.DecodeString("海餧慢楟㼁", 14))
        {
            return WelriTec.LineDashing.Solid;
        }
        if ((name != BookmarkStart.DecodeString("", 14)) || (spec == null))
        {
            return WelriTec.LineDashing.Solid;
        }
        key = string.Format(BookmarkStart.DecodeString("珢㡤楦晨栧敢杦㠧", 14), new object[] { FormatOptionalName(spec.GetStyle()), FormatOptionalName(spec.GetWidth()), FormatOptionalName(spec.GetColor()), FormatOptionalName(spec.GetSpace()), FormatOptionalName(spec.GetShadow()).Trim() });
        if (LookupTables.LineDashingCodes == null)
        {
            LookupTables.LineDashingCodes = new Dictionary<string, int>(0x10) { { BookmarkStart.DecodeString("杢畤敲䉟䍤䥦噩噫⃬፭钯", 14), 0 }, { BookmarkStart.DecodeString("牍氨畲立焎昐焒畔呖栘㿚", 14), 1 }, { BookmarkStart.DecodeString("猰楲捳㼁灩猫㼁䕩䵭塯", 14), 2 }, { BookmarkStart.DecodeString("亱䅳乵海仹䡻ㅽ⑿❁⭃", 14), 3 }, { BookmarkStart.DecodeString("洪㕬洮捰泲呴搶漸智晼", 14), 4 }, { BookmarkStart.DecodeString("済㑬潮佰勲側桶北噼", 14), 5 }, { BookmarkStart.DecodeString("佑䅓乕浗传塙丛", 14), 6 }, { BookmarkStart.DecodeString("伡厣债欥䘧嘩卫句匯", 14), 7 }, { BookmarkStart.DecodeString("䋱嗳塵啷倹澻婽头", 14), 8 }, { BookmarkStart.DecodeString("桰ㅲ楴数訶䅸橺䱼嚾岀", 14), 9 }, { BookmarkStart.DecodeString("塑䍳働䩥昧権填䱭䥯慱", 14), 10 }, { BookmarkStart.DecodeString("匯ㅱ右丵样戹附世吽", 14), 11 }, { BookmarkStart.DecodeString("僰呲却制朸吺升哾䵀厂", 14), 12 }, { BookmarkStart.DecodeString("䔱噳兵条呹䤻傽䐿䔁䀃", 14), 13 }, { BookmarkStart.DecodeString("吰呲僴制砸区卼哾受圀䬂䜄䄆", 14), 14 }, { BookmarkStart.DecodeString("⑰搲⡴敶數⭺昼䍾⡀≂≄", 14), 15 } };
        }
        if (LookupTables.LineDashingCodes.TryGetValue(key, out index))
        {
            switch (index)
            {
                case 0:
                {
                    return WelriTec.LineDashing.DashDotDot;
                }
                case 1:
                {
                    return WelriTec.LineDashing.LongDashGEL;
                }
                case 2:
                {
                    return WelriTec.LineDashing.DashDotDot;
                }
                case 3:
                {
                    return WelriTec.LineDashing.Dot;
                }
                case 4:
                {
                    return WelriTec.LineDashing.LongDashDotGEL;
                }
                case 5:
                case 6:
                {
                    return WelriTec.LineDashing.Dash;
                }
                case 7:
                case 8:
                {
                    return WelriTec.LineDashing.DashDotDot;
                }
                case 9:
                case 10:
                {
                    return WelriTec.LineDashing.Dot;
                }
                case 11:
                case 12:
                {
                    return WelriTec.LineDashing.Dash;
                }
                case 13:
                {
                    return WelriTec.LineDashing.Dot;
                }
                case 14:
                case 15:
                {
                    return WelriTec.LineDashing.Dash;
                }
            }
        }
        return WelriTec.LineDashing.Solid;
    }

    internal static void ApplyBorderStyle(DocumentWriter writer, string name, ShapeAttributes attributes, bool isVertical)
    {
        string key;
        int index;
        AnchorKind2 anchor;
        BorderInfo info = (BorderInfo)writer.Factory().Find(DocumentFormatHelper.SanitizeIdentifier(name), null, false, false);
        if (info == null)
        {
            return;
        }
        anchor = AnchorKind2.Start;
        key = string.Format(BookmarkStart.DecodeString("䩦爨気瀳䭵♷桹桻橽", 1), info.GetKind(), info.GetSubKind());
        if (LookupTables.AnchorKindCodes == null)
        {
            LookupTables.AnchorKindCodes = new Dictionary<string, int>(12) { { BookmarkStart.DecodeString("洦猨創瀫業楯楱", 1), 0 }, { BookmarkStart.DecodeString("瑦瑨汢湤湦潨摪奬", 1), 1 }, { BookmarkStart.DecodeString("偦湨䱪湬條汰", 1), 2 }, { BookmarkStart.DecodeString("䉦潨嵪湬摮堰", 1), 3 }, { BookmarkStart.DecodeString("杦湨楪潬噮捰汲", 1), 4 }, { BookmarkStart.DecodeString("䱦湨句央潮潰湲", 1), 5 }, { BookmarkStart.DecodeString("慦湨株堬漮猰", 1), 6 }, { BookmarkStart.DecodeString("倦湨倪湬獮漰䙲ㅴ", 1), 7 }, { BookmarkStart.DecodeString("牦湨割潫䅭✯桱", 1), 8 }, { BookmarkStart.DecodeString("书湨䵪億潮匰", 1), 9 }, { BookmarkStart.DecodeString("䱦湨ṫ䅭❯", 1), 10 }, { BookmarkStart.DecodeString("ᑦ畧ꥩ汫汭", 1), 11 } };
        }
        if (LookupTables.AnchorKindCodes.TryGetValue(key, out index))
        {
            switch (index)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                {
                    anchor = AnchorKind2.Start;
                    break;
                }
                case 6:
                case 7:
                {
                    anchor = AnchorKind2.End;
                    break;
                }
                case 8:
                {
                    attributes.SetAttr(isVertical ? 0x1d3 : 0x1d5, AttrFlag.None);
                    attributes.SetAttr(isVertical ? 0x1d2 : 0x1d4, AttrSize.Relative);
                    anchor = AnchorKind2.Inside;
                    break;
                }
                case 9:
                {
                    anchor = AnchorKind2.Inside;
                    break;
                }
                case 10:
                {
                    anchor = AnchorKind2.Outside;
                    break;
                }
                case 11:
                {
                    anchor = AnchorKind2.Center;
                    break;
                }
            }
        }
        attributes.SetAttr(isVertical ? 0x1d0 : 0x1d1, anchor);
    }

    internal static string GetPropertyValueTypeName(WelriTec.PropertyValueType type)
    {
        switch (type)
        {
            case WelriTec.PropertyValueType.Date:
            {
                return BookmarkStart.DecodeString("ݍ匏匑ë᥍", 0x10);
            }
            case WelriTec.PropertyValueType.Boolean:
            {
                return BookmarkStart.DecodeString("莍苏ë᥍", 0x10);
            }
            case WelriTec.PropertyValueType.Double:
            case WelriTec.PropertyValueType.Int:
            {
                return BookmarkStart.DecodeString("ฏ", 0x10);
            }
        }
        return null;
    }

    internal static FillKind ParseBorderStyleCode(string name, BorderBuilder builder)
    {
        if (name == null)
        {
            return FillKind.None;
        }
        if (name == BookmarkStart.DecodeString("ᑣᑥ嵧", 0x11))
        {
            return FillKind.Pattern;
        }
        if (name == BookmarkStart.DecodeString("ᑑᑓ媕", 0x11))
        {
            return GetBorderStyleCodeFromSource(builder);
        }
        return FillKind.None;
    }

    private static FillKind GetBorderStyleCodeFromSource(BorderBuilder builder)
    {
        string key;
        int index;
        if ((builder == null) || ((key = builder.GetStyleName()) == null))
        {
            return FillKind.Solid;
        }
        if (LookupTables.BorderStyleCodes == null)
        {
            LookupTables.BorderStyleCodes = new Dictionary<string, int>(6) { { BookmarkStart.DecodeString("暰史吴䈶洸", 8), 0 }, { BookmarkStart.DecodeString("睰史吴䈶昸䴺", 8), 1 }, { BookmarkStart.DecodeString("瑰史吴匶漸整米弾渀", 8), 2 }, { BookmarkStart.DecodeString("塰史吴团歲塴猶堸㨺", 8), 3 }, { BookmarkStart.DecodeString("椰史吴匶歲炴砶䜸", 8), 4 }, { BookmarkStart.DecodeString("䕰史吴唶", 8), 5 } };
        }
        if (LookupTables.BorderStyleCodes.TryGetValue(key, out index))
        {
            switch (index)
            {
                case 0:
                case 1:
                {
                    return FillKind.Picture;
                }
                case 2:
                {
                    return FillKind.Texture;
                }
                case 3:
                case 4:
                case 5:
                {
                    return FillKind.Gradient;
                }
            }
        }
        return FillKind.Solid;
    }

    internal static string GetBorderStyleTitle(FillKind kind)
    {
        switch (kind)
        {
            case FillKind.None:
            {
                return BookmarkStart.DecodeString("渧㵩湫", 12);
            }
            case FillKind.Pattern:
            {
                return BookmarkStart.DecodeString("氧㵩湫湭", 12);
            }
            case FillKind.Solid:
            case FillKind.Gradient:
            case FillKind.Texture:
            case FillKind.Picture:
            case FillKind.Shade:
            {
                return BookmarkStart.DecodeString("淧㵩湫湭", 12);
            }
        }
        return null;
    }

    internal static string GetBorderStyleName(FillKind kind)
    {
        switch (kind)
        {
            case FillKind.Solid:
            case FillKind.Texture:
            {
                return BookmarkStart.DecodeString("汳兵", 10);
            }
            case FillKind.Gradient:
            {
                return BookmarkStart.DecodeString("", 10);
            }
            case FillKind.Picture:
            case FillKind.Shade:
            {
                return BookmarkStart.DecodeString("河兵", 10);
            }
        }
        return null;
    }
#endif

    internal static string GetRestartRuleName(WelriTec.FootnoteRestartRule rule)
    {
        return (((rule == WelriTec.FootnoteRestartRule.RestartPage) ? BookmarkStart.DecodeString("椯ᙱ楳ㅵ㥷", 4) : null));
    }

    internal static WelriTec.FootnoteRestartRule ParseRestartRule(string name)
    {
        if ((name != null) && (name == BookmarkStart.DecodeString("樯ᑱ欳㉵", 7)))
        {
            return WelriTec.FootnoteRestartRule.RestartPage;
        }
        return WelriTec.FootnoteRestartRule.DoNotRestart;
    }

#if WELRITEC_UNCALLED_ENUM_NAMES // GetCodeName/ParseCode: called by no file; AlignmentKind3 declared nowhere
    internal static string GetCodeName(AlignmentKind3 kind)
    {
        return (string)CollectionUtil.GetValueOrDefault(CodeNames, kind, "");
    }

    internal static AlignmentKind3 ParseCode(string name)
    {
        return (AlignmentKind3)CollectionUtil.GetValueOrDefault(CodeByName, name, AlignmentKind3.None);
    }
#endif

    internal static string GetFontPitchName(WelriTec.Documents.FontPitch pitch)
    {
        return (string)CollectionUtil.GetValueOrDefault(FontPitchNames, pitch, "");
    }

    internal static WelriTec.Documents.FontPitch ParseFontPitch(string name)
    {
        return (WelriTec.Documents.FontPitch)CollectionUtil.GetValueOrDefault(FontPitchByName, name, WelriTec.Documents.FontPitch.Default);
    }

    internal static WelriTec.FootnotePosition ParseFootnotePosition(string name)
    {
        return (WelriTec.FootnotePosition)CollectionUtil.GetValueOrDefault(FootnotePositionByName, name, WelriTec.FootnotePosition.PrintAtBottomOfPage);
    }

    internal static string GetFootnotePositionName(WelriTec.FootnotePosition position)
    {
        return (string)CollectionUtil.GetValueOrDefault(FootnotePositionNames, position, "");
    }
}
