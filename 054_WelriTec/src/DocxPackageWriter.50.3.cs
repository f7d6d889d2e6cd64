using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Docx package writer.
/// </summary>
internal partial class DocxPackageWriter : IDisposable
{
    #region Private Methods

    private string EmphasisName(Emphasis emphasis)
    {
        switch (emphasis)
        {
            case Emphasis.Dot:
                return "dot";
            case Emphasis.CommaAbove:
                return "dot";
            case Emphasis.CircleAbove:
                return "circle";
            case Emphasis.DotBelow:
                return "dot";
            default:
                return string.Empty;
        }
    }

    private string TextEffectName(TextEffect textEffet)
    {
        switch (textEffet)
        {
            case TextEffect.LasVegasLights:
                return "lights";
            case TextEffect.BlinkingBackground:
                return "blinkBackground";
            case TextEffect.SparkleText:
                return "sparkle";
            case TextEffect.MarchingBlackAnts:
                return "antsBlack";
            case TextEffect.MarchingRedAnts:
                return "antsRed";
            case TextEffect.Shimmer:
                return "shimmer";
            default:
                return "none";
        }
    }

    private void WriteLigatures(CharacterFormat format)
    {
        if (!format.HasKey(121))
            return;
        this.writer.WriteStartElement("", this.namespaceMap[""]);
        LigatureType type = format.LigaturesType;
        switch (type)
        {
            case LigatureType.None:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.Standard:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.Contextual:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.DefaultContextual:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.Historical:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.DefaultHistorical:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.ContextualHistorical:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.DefaultContextualHistorical:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.Discretional:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.DefaultDiscretional:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.ContextualDiscretional:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.DefaultContextualDiscretional:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.HistoricalDiscretional:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.DefaultHistoricalDiscretional:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.ContextualHistoricalDiscretional:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case LigatureType.All:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
        }
        this.writer.End();
    }

    private void WriteNumberForm(CharacterFormat format)
    {
        if (!format.HasKey(122))
            return;
        this.writer.WriteStartElement("", this.namespaceMap[""]);
        NumberFormType numberFormType = format.NumberFormType;
        switch (numberFormType)
        {
            case NumberFormType.Default:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case NumberFormType.Lining:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case NumberFormType.Old:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
        }
        this.writer.End();
    }

    private void WriteNumberSpacing(CharacterFormat format)
    {
        if (!format.HasKey(123))
            return;
        this.writer.WriteStartElement("", this.namespaceMap[""]);
        NumberSpaceType numberSpaceType = format.NumberSpaceType;
        switch (numberSpaceType)
        {
            case NumberSpaceType.Default:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case NumberSpaceType.Proportional:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case NumberSpaceType.Tabular:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
        }
        this.writer.End();
    }

    private void WriteStylisticSets(CharacterFormat format)
    {
        if (!format.HasKey(124))
            return;
        this.writer.WriteStartElement("", this.namespaceMap[""]);
        this.writer.WriteStartElement("", this.namespaceMap[""]);
        StylisticSetType stylisticSetType = format.StylisticSetType;
        switch (stylisticSetType)
        {
            case StylisticSetType.Default:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet01:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet02:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet03:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet04:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet05:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet06:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet07:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet08:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet09:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet10:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet11:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet12:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet13:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet14:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet15:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet16:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet17:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet18:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet19:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
            case StylisticSetType.StylisticSet20:
                this.writer.AddAttribute("w", "val", this.namespaceMap["w"], "");
                break;
        }
        this.writer.End();
        this.writer.End();
    }

    #endregion
}
