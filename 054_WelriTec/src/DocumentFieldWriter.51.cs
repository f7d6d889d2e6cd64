/*
 * Converts character-format settings into written output. Two lookup methods turn a row kind or a
 * text effect into a string, with a final return for values that have no case. Four writer methods
 * each check for one key on a CharacterFormat and stop if it is absent. Otherwise they open a
 * "style-name" wrapper in the namespace stored under "0x1a6", write one full element chosen by an
 * enum value, and close the wrapper. Every element these methods open is closed before they
 * return, so the shared writer is left at the nesting depth where it started.
 */
#region Using Directives

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

#endregion;

internal partial class DocumentFieldWriter
{
    /// <summary>
    /// Maps a row kind to a string by switching on its numeric value rather than on named members.
    /// Any value outside 1 to 4, including 0, reaches the fallback return after the switch.
    /// </summary>
    private string FormatEffectKind(RowKind kind)
    {
        // Each case returns at once, so no case can fall through into the next one.
        switch (kind)
        {
            case (RowKind)1:
            {
                return "";
            }

            case (RowKind)2:
            {
                return "";
            }

            case (RowKind)3:
            {
                return "";
            }

            case (RowKind)4:
            {
                return "";
            }
        }

        // Reached only for kinds with no matching case. Callers get a string back for every input
        // and never an exception.
        return "";
    }

    /// <summary>
    /// Maps a text effect to a string. The switch lists six named effects, and each has its own
    /// return.
    /// </summary>
    private string FormatTextEffect(TextEffect effect)
    {
        // Every case returns directly, so no break statements are needed. Adding an effect means
        // adding a case with its own return.
        switch (effect)
        {
            case TextEffect.LasVegasLights:
            {
                return "";
            }

            case TextEffect.BlinkingBackground:
            {
                return "";
            }

            case TextEffect.SparkleText:
            {
                return "";
            }

            case TextEffect.MarchingBlackAnts:
            {
                return "";
            }

            case TextEffect.MarchingRedAnts:
            {
                return "";
            }

            case TextEffect.Shimmer:
            {
                return "";
            }
        }

        // Covers effects that are not among the six cases, such as new or out-of-range values, so
        // the method still returns a string.
        return "";
    }

    /// <summary>
    /// Writes the ligature setting only when the format holds key 0x79. The element is built from
    /// the format's LigaturesType.
    /// </summary>
    private void WriteLigatures(CharacterFormat format)
    {
        // Without this early return, a format lacking the key would still get a wrapper element
        // and a value read from LigaturesType.
        if (!format.HasKey(0x79))
        {
            return;
        }

        // Opens the wrapper before the switch. The closing EndElement comes after the switch, so
        // every path, matched or not, closes exactly what was opened here.
        this.writer.StartElementInNamespace("style-name", this.namespaceMap["0x1a6"]);
        LigatureType type = format.LigaturesType;
        // In every case, the namespace is looked up with the same key passed as the first argument
        // to WriteFullElement. To change a case, change both together.
        switch (type)
        {
            case LigatureType.None:
            {
                this.writer.WriteFullElement("0x1b5", "0x1a8", this.namespaceMap["0x1b5"], "");
                break;
            }

            case LigatureType.Standard:
            {
                this.writer.WriteFullElement("0x19d", "0x19b", this.namespaceMap["0x19d"], "");
                break;
            }

            case LigatureType.Contextual:
            {
                this.writer.WriteFullElement("0x1b4", "0x1a5", this.namespaceMap["0x1b4"], "");
                break;
            }

            case LigatureType.DefaultContextual:
            {
                this.writer.WriteFullElement("0x1b1", "0x1aa", this.namespaceMap["0x1b1"], "");
                break;
            }

            case LigatureType.Historical:
            {
                this.writer.WriteFullElement("0x1ae", "0x1ad", this.namespaceMap["0x1ae"], "");
                break;
            }

            case LigatureType.DefaultHistorical:
            {
                this.writer.WriteFullElement("0x1ab", "0x1b7", this.namespaceMap["0x1ab"], "");
                break;
            }

            case LigatureType.ContextualHistorical:
            {
                this.writer.WriteFullElement("0x1b3", "0x1a0", this.namespaceMap["0x1b3"], "");
                break;
            }

            case LigatureType.DefaultContextualHistorical:
            {
                this.writer.WriteFullElement("0x1b2", "0x1b9", this.namespaceMap["0x1b2"], "");
                break;
            }

            case LigatureType.Discretional:
            {
                this.writer.WriteFullElement("0x1a9", "0x1bb", this.namespaceMap["0x1a9"], "");
                break;
            }

            case LigatureType.DefaultDiscretional:
            {
                this.writer.WriteFullElement("0x1b0", "0x1ac", this.namespaceMap["0x1b0"], "");
                break;
            }

            case LigatureType.ContextualDiscretional:
            {
                this.writer.WriteFullElement("0x1b9", "0x1b3", this.namespaceMap["0x1b9"], "");
                break;
            }

            case LigatureType.DefaultContextualDiscretional:
            {
                this.writer.WriteFullElement("0x1b7", "0x1ab", this.namespaceMap["0x1b7"], "");
                break;
            }

            case LigatureType.HistoricalDiscretional:
            {
                this.writer.WriteFullElement("0x1b4", "0x1a5", this.namespaceMap["0x1b4"], "");
                break;
            }

            case LigatureType.DefaultHistoricalDiscretional:
            {
                this.writer.WriteFullElement("0x1b4", "0x1a5", this.namespaceMap["0x1b4"], "");
                break;
            }

            case LigatureType.ContextualHistoricalDiscretional:
            {
                this.writer.WriteFullElement("0x1b4", "0x1a5", this.namespaceMap["0x1b4"], "");
                break;
            }

            case LigatureType.All:
            {
                this.writer.WriteFullElement("0x1b4", "0x1a5", this.namespaceMap["0x1b4"], "");
                break;
            }
        }

        // Closes the wrapper opened above. A value with no case still produces the wrapper, with
        // nothing written inside it.
        this.writer.EndElement();
    }

    /// <summary>
    /// Writes the number-form setting when the format holds key 0x7a. It follows the same open,
    /// write one element, close pattern as WriteLigatures.
    /// </summary>
    private void WriteNumberForm(CharacterFormat format)
    {
        // Returns before any output, so a format without this key leaves the writer untouched.
        if (!format.HasKey(0x7a))
        {
            return;
        }

        // Uses the same wrapper name and namespace key as the other writer methods. Their output
        // therefore differs only in the inner element.
        this.writer.StartElementInNamespace("style-name", this.namespaceMap["0x1a6"]);
        NumberFormType type = format.NumberFormType;
        // Three values are handled: Default, Lining and Old. Any other value writes no inner
        // element but still gets the wrapper.
        switch (type)
        {
            case NumberFormType.Default:
            {
                this.writer.WriteFullElement("0x1b3", "0x1a0", this.namespaceMap["0x1b3"], "");
                break;
            }

            case NumberFormType.Lining:
            {
                this.writer.WriteFullElement("0x1b1", "0x1aa", this.namespaceMap["0x1b1"], "");
                break;
            }

            case NumberFormType.Old:
            {
                this.writer.WriteFullElement("0x1b2", "0x1b9", this.namespaceMap["0x1b2"], "");
                break;
            }
        }

        // Balances the StartElementInNamespace call above so the caller's nesting stays intact.
        this.writer.EndElement();
    }

    /// <summary>
    /// Writes the number-spacing setting when the format holds key 0x7b, choosing the inner element
    /// from NumberSpaceType.
    /// </summary>
    private void WriteNumberSpacing(CharacterFormat format)
    {
        // This key check is the only guard. Once past it, the method reads NumberSpaceType and
        // always emits the wrapper.
        if (!format.HasKey(0x7b))
        {
            return;
        }

        // Opens the single wrapper that the EndElement after the switch closes.
        this.writer.StartElementInNamespace("style-name", this.namespaceMap["0x1a6"]);
        NumberSpaceType type = format.NumberSpaceType;
        // Handles Default, Proportional and Tabular. For example, Tabular writes with "0x1b7" and
        // "0x1ab" and resolves its namespace under "0x1b7".
        switch (type)
        {
            case NumberSpaceType.Default:
            {
                this.writer.WriteFullElement("0x1ae", "0x1ad", this.namespaceMap["0x1ae"], "");
                break;
            }

            case NumberSpaceType.Proportional:
            {
                this.writer.WriteFullElement("0x1b5", "0x1a8", this.namespaceMap["0x1b5"], "");
                break;
            }

            case NumberSpaceType.Tabular:
            {
                this.writer.WriteFullElement("0x1b7", "0x1ab", this.namespaceMap["0x1b7"], "");
                break;
            }
        }

        // Closes the wrapper on every path, whether or not a case matched.
        this.writer.EndElement();
    }

    /// <summary>
    /// Writes the stylistic-set setting when the format holds key 0x7c. The output is nested two
    /// wrappers deep, with one inner element chosen from StylisticSetType.
    /// </summary>
    private void WriteStylisticSets(CharacterFormat format)
    {
        // Leaves the writer untouched when the key is absent, just like the other writer methods.
        if (!format.HasKey(0x7c))
        {
            return;
        }

        // Opens two wrappers with the same name and namespace. They must be matched by the two
        // EndElement calls at the end, in reverse order.
        this.writer.StartElementInNamespace("style-name", this.namespaceMap["0x1a6"]);
        this.writer.StartElementInNamespace("style-name", this.namespaceMap["0x1a6"]);
        StylisticSetType type = format.StylisticSetType;
        // Handles Default and sets 01 through 20, one element per case. An unlisted value leaves
        // both wrappers empty.
        switch (type)
        {
            case StylisticSetType.Default:
            {
                this.writer.WriteFullElement("0x1b5", "0x1a8", this.namespaceMap["0x1b5"], "");
                break;
            }

            case StylisticSetType.StylisticSet01:
            {
                this.writer.WriteFullElement("0x1b9", "0x1b3", this.namespaceMap["0x1b9"], "");
                break;
            }

            case StylisticSetType.StylisticSet02:
            {
                this.writer.WriteFullElement("0x1b5", "0x1a8", this.namespaceMap["0x1b5"], "");
                break;
            }

            case StylisticSetType.StylisticSet03:
            {
                this.writer.WriteFullElement("0x1b1", "0x1aa", this.namespaceMap["0x1b1"], "");
                break;
            }

            case StylisticSetType.StylisticSet04:
            {
                this.writer.WriteFullElement("0x1ae", "0x1ad", this.namespaceMap["0x1ae"], "");
                break;
            }

            case StylisticSetType.StylisticSet05:
            {
                this.writer.WriteFullElement("0x1a9", "0x1bb", this.namespaceMap["0x1a9"], "");
                break;
            }

            case StylisticSetType.StylisticSet06:
            {
                this.writer.WriteFullElement("0x1b3", "0x1a0", this.namespaceMap["0x1b3"], "");
                break;
            }

            case StylisticSetType.StylisticSet07:
            {
                this.writer.WriteFullElement("0x1b3", "0x1a0", this.namespaceMap["0x1b3"], "");
                break;
            }

            case StylisticSetType.StylisticSet08:
            {
                this.writer.WriteFullElement("0x1ae", "0x1ad", this.namespaceMap["0x1ae"], "");
                break;
            }

            case StylisticSetType.StylisticSet09:
            {
                this.writer.WriteFullElement("0x1b0", "0x1ac", this.namespaceMap["0x1b0"], "");
                break;
            }

            case StylisticSetType.StylisticSet10:
            {
                this.writer.WriteFullElement("0x1ab", "0x1b7", this.namespaceMap["0x1ab"], "");
                break;
            }

            case StylisticSetType.StylisticSet11:
            {
                this.writer.WriteFullElement("0x1ae", "0x1ad", this.namespaceMap["0x1ae"], "");
                break;
            }

            case StylisticSetType.StylisticSet12:
            {
                this.writer.WriteFullElement("0x1ae", "0x1ad", this.namespaceMap["0x1ae"], "");
                break;
            }

            case StylisticSetType.StylisticSet13:
            {
                this.writer.WriteFullElement("0x1b3", "0x1a0", this.namespaceMap["0x1b3"], "");
                break;
            }

            case StylisticSetType.StylisticSet14:
            {
                this.writer.WriteFullElement("0x1b5", "0x1a8", this.namespaceMap["0x1b5"], "");
                break;
            }

            case StylisticSetType.StylisticSet15:
            {
                this.writer.WriteFullElement("0x1ae", "0x1ad", this.namespaceMap["0x1ae"], "");
                break;
            }

            case StylisticSetType.StylisticSet16:
            {
                this.writer.WriteFullElement("0x1ae", "0x1ad", this.namespaceMap["0x1ae"], "");
                break;
            }

            case StylisticSetType.StylisticSet17:
            {
                this.writer.WriteFullElement("0x1ae", "0x1ad", this.namespaceMap["0x1ae"], "");
                break;
            }

            case StylisticSetType.StylisticSet18:
            {
                this.writer.WriteFullElement("0x1b2", "0x1b9", this.namespaceMap["0x1b2"], "");
                break;
            }

            case StylisticSetType.StylisticSet19:
            {
                this.writer.WriteFullElement("0x1b4", "0x1a5", this.namespaceMap["0x1b4"], "");
                break;
            }

            case StylisticSetType.StylisticSet20:
            {
                this.writer.WriteFullElement("0x1b3", "0x1a0", this.namespaceMap["0x1b3"], "");
                break;
            }
        }

        // Closes the inner wrapper first, then the outer one, so the writer returns to the depth
        // it had before this method ran.
        this.writer.EndElement();
        this.writer.EndElement();
    }
}
