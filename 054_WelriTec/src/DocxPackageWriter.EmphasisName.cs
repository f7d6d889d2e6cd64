/*
 * Turns emphasis and text-effect enum values into the short lowercase strings this writer uses,
 * with one switch per enum and a fixed fallback for any value not listed.
 */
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

    /// <summary>
    /// Several emphasis values return the same string, so a result cannot be traced back to a
    /// single enum value.
    /// </summary>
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

    /// <summary>
    /// The parameter is read only by the switch below, and each listed effect has its own distinct
    /// string.
    /// </summary>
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
            // Any effect not listed above maps to "none" instead of throwing.
            default:
                return "none";
        }
    }

    #endregion
}
