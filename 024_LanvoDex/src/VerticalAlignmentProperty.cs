/*
 * Stores one vertical-justification value and exposes it as a single attribute with no children.
 * On ApplyToTarget it writes one ActionEntry to the ElementWriter, chosen by that stored value.
 * The nested enum gives each member a Description text.
 */
using System;
using System.ComponentModel;

internal class VerticalAlignmentProperty : ActionBase4 {
    private OmlverticalJustificationType justification;

    internal VerticalAlignmentProperty(OmlverticalJustificationType justification) {
        this.justification = justification;
    }

    public ChildNode[] GetAttributes() {
        // The cast to System.Enum passes the value boxed as an Enum, and that decides which
        // ChildNode constructor overload receives it.
        ChildNode[] attributes = {(new ChildNode(LanvoDex.Utilities.FontEncoding.name, ((System.Enum)(this.justification))))};
        return attributes;
    }

    public FormField[] GetChildren() {
        FormField[] children = (new FormField[0]);
        return children;
    }

    /// <summary>
    /// The context argument is not read; the entry written depends only on the justification given
    /// to the constructor.
    /// </summary>
    internal void ApplyToTarget(ElementWriter writer, RenderContext2 context) {
        OmlverticalJustificationType current = this.justification;
        switch (current) {
            case OmlverticalJustificationType.Top:
                writer.akem((new ActionEntry(LanvoDex.Utilities.FontEncoding.name, LanvoDex.Utilities.FontEncoding.name)));
                break;
            case OmlverticalJustificationType.Center:
                writer.akem((new ActionEntry(LanvoDex.Utilities.FontEncoding.name, LanvoDex.Utilities.FontEncoding.name)));
                break;
            case OmlverticalJustificationType.Both:
                writer.akem((new ActionEntry(LanvoDex.Utilities.FontEncoding.name, LanvoDex.Utilities.FontEncoding.name)));
                break;
            case OmlverticalJustificationType.Bottom:
                writer.akem((new ActionEntry(LanvoDex.Utilities.FontEncoding.name, LanvoDex.Utilities.FontEncoding.name)));
                break;
            // NullValue, and any integer cast to the enum outside its declared members, falls
            // through to this default case.
            default:
                writer.akem((new ActionEntry(LanvoDex.Utilities.FontEncoding.name, LanvoDex.Utilities.FontEncoding.name)));
                break;
        }
    }


    /// <summary>
    /// The members run from 0 to 4, and NullValue is the only one without its own case in
    /// ApplyToTarget.
    /// </summary>
    internal enum OmlverticalJustificationType {

        [Description("top")]
        Top = 0,

        [Description("center")]
        Center = 1,

        [Description("both")]
        Both = 2,

        [Description("bottom")]
        Bottom = 3,

        [Description("null value")]
        NullValue = 4,
    }

}
