using System;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{
#if WELRITEC_DOCXPACKAGEWRITER502_STYLEKEY_UNNAMED // the character effect key over AlignmentKind2 (AllSmallCaps/DoubleStrike/Emboss/Engrave), a type no file declares (the other files name AlignmentKind2 for Horizontal/Vertical); called by no file
    string GetStyleKey(AlignmentKind2 kind)
    {
        switch (kind)
        {
            case AlignmentKind2.AllSmallCaps:
                return "";
            case AlignmentKind2.DoubleStrike:
                return "";
            case AlignmentKind2.Emboss:
                return "";
            case AlignmentKind2.Engrave:
                return "";

            default:
                return "";
        }
    }
#endif

    string GetTextEffectKey(TextEffect effect)
    {
        switch (effect)
        {
            case TextEffect.LasVegasLights:
                return "";
            case TextEffect.BlinkingBackground:
                return "";
            case TextEffect.SparkleText:
                return "";
            case TextEffect.MarchingBlackAnts:
                return "";
            case TextEffect.MarchingRedAnts:
                return "";
            case TextEffect.Shimmer:
                return "";

            default:
                return "";
        }
    }
    void WriteLigatures(WelriTec.Formatting.CharacterFormat format)
    {
        if (format.HasKey(121))
        {
            writer.aexu("", namespaceMap[""]);
            switch (format.LigaturesType)
            {
                case WelriTec.Documents.LigatureType.None:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.Standard:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.Contextual:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.DefaultContextual:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.Historical:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.DefaultHistorical:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.ContextualHistorical:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.DefaultContextualHistorical:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.Discretional:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.DefaultDiscretional:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.ContextualDiscretional:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.DefaultContextualDiscretional:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.HistoricalDiscretional:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.DefaultHistoricalDiscretional:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.ContextualHistoricalDiscretional:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.LigatureType.All:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
            }
            writer.aexs();
        }
    }
    void WriteNumberForm(WelriTec.Formatting.CharacterFormat format)
    {
        if (format.HasKey(122))
        {
            writer.aexu("", namespaceMap[""]);
            switch (format.NumberFormType)
            {
                case WelriTec.Documents.NumberFormType.Lining:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.NumberFormType.Old:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.NumberFormType.Default:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
            }
            writer.aexs();
        }
    }
    void WriteNumberSpacing(WelriTec.Formatting.CharacterFormat format)
    {
        if (format.HasKey(123))
        {
            writer.aexu("", namespaceMap[""]);
            switch (format.NumberSpaceType)
            {
                case WelriTec.Documents.NumberSpaceType.Proportional:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.NumberSpaceType.Tabular:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.NumberSpaceType.Default:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
            }
            writer.aexs();
        }
    }
    void WriteStylisticSets(WelriTec.Formatting.CharacterFormat format)
    {
        if (format.HasKey(124))
        {
            writer.aexu("", namespaceMap[""]);
            writer.aexu("", namespaceMap[""]);
            switch (format.StylisticSetType)
            {
                case WelriTec.Documents.StylisticSetType.StylisticSet01:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet02:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet03:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet04:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet05:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet06:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet07:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet08:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet09:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet10:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet11:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet12:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet13:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet14:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet15:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet16:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet17:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet18:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet19:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.StylisticSet20:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
                case WelriTec.Documents.StylisticSetType.Default:
                    {
                        writer.aexs("", "", namespaceMap[""], "");
                        break;
                    }
            }
            writer.aexs();
            writer.aexs();
        }
    }
}
