/*
 * Builds a clip Region by merging the paths of this node's children, and of all their descendants,
 * into one GraphicsPath. The merged path is built on the first BuildRegion call and reused on
 * later calls, and each call wraps it in a new Region.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Svg.Rendering;

internal class PathClipNode : PathNode
{
    private GraphicsPath clipPath;
    private SvgClipRule clipRule;
    /// <summary>
    /// Starts true so the first BuildRegion call builds the merged path.
    /// </summary>
    private bool rebuildClipPath = true;
    private GraphicsPath path = new GraphicsPath();

    public PathClipNode()
    {
    }

    private void AppendPath(PathNode node, GraphicsPath target)
    {
        if (node != null && node.Path != null)
        {
            // Set again for each node that has a path, so the merged path keeps the mode of the
            // last such node: the default clip rule gives Winding, any other rule gives Alternate.
            target.FillMode = node.ClipRule == default(SvgClipRule) ? FillMode.Winding : FillMode.Alternate;
            GraphicsPath nodePath = node.Path;
            if (node.gnk != null)
            {
                foreach (DictionaryEntry entry in node.gnk)
                {
                    // Each matrix in gnk is applied to the path returned by node.Path before that
                    // path is added.
                    nodePath.Transform((Matrix) entry.Value);
                }
            }
            target.AddPath(nodePath, false);
        }

        foreach (PathNode child in node.gnd)
        {
            this.AppendPath(child, target);
        }
    }

    public Region BuildRegion(PathNode node)
    {
        if (this.clipPath == null || this.rebuildClipPath)
        {
            this.clipPath = new GraphicsPath();
            foreach (PathNode child in this.gnd)
            {
                this.AppendPath(child, this.clipPath);
            }
            this.rebuildClipPath = false;
        }
        return new Region(this.clipPath);
    }

    public override SvgClipRule ClipRule
    {
        get { return this.clipRule; }
    }

    public override GraphicsPath Path
    {
        get { return this.path; }
    }
}
