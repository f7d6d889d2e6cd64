/*
 * Builds a configuration node whose constructor fills ten inherited lists, each made of strings
 * returned by repeated PdfNamedAction.b calls, and which reports a clip rule and a clip path
 * through two read-only overrides. The lists are made anew for each instance, so every node owns
 * its own ArrayList objects and a caller that changes one node's list leaves other nodes
 * untouched. The clip properties only return the two private fields below and never compute
 * anything.
 */
using System.Drawing.Drawing2D;
using System.Collections;

internal class NamedActionTable2 : ConfigNode
{
    /// <summary>
    /// Backing field returned by ClipRule; the class offers no setter for it, so only code inside
    /// this class could change it.
    /// </summary>
    private LanvoDex.General.Paper.Svg.Rendering.SvgClipRule uej;
    /// <summary>
    /// Created empty when the node is built; ClipPath hands out this one object, so figures a
    /// caller adds to it stay on the node and are seen by every later reader.
    /// </summary>
    private GraphicsPath uek = new GraphicsPath();

    /// <summary>
    /// Replaces each inherited list with a new ArrayList filled from a string array, so each list
    /// keeps its entries in the order the calls appear in its initializer.
    /// </summary>
    public NamedActionTable2()
    {
    	// Shared second argument for every PdfNamedAction.b call below, so changing it changes
    	// every entry of every list at once.
    	int m = 4;
        // Five entries; the ArrayList copies the elements out of the temporary array, so later
        // changes to the list do not touch that array.
        irb = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
        irc = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
        ird = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
        ire = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
        // The shortest list, with two entries.
        irf = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
        irj = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
        irk = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
        irl = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
        // Built like the others, only longer; index positions follow the order of the calls
        // written here, so inserting or removing a call shifts every later index.
        irm = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
        irn = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m), LanvoDex.Actions.PdfNamedAction.b("", m) });
    }

    /// <summary>
    /// Read-only override that returns uej exactly as stored.
    /// </summary>
    public override LanvoDex.General.Paper.Svg.Rendering.SvgClipRule ClipRule
    {
        get
        { return uej; }
    }

    /// <summary>
    /// Read-only override that returns the same GraphicsPath object on every call rather than a
    /// copy, so a caller that must not alter the node's clip should clone it first.
    /// </summary>
    public override GraphicsPath ClipPath
    {
        get
        { return uek; }
    }
}
