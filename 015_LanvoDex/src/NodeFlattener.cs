/*
 * Collects child tree nodes and, when visited, renders every child into one ChartSeriesElement in
 * the order the children were added.
 */
using System.Collections;

/// <summary>
/// Node that renders all of its child nodes into one element
/// </summary>
internal partial class NodeFlattener : TreeNode2
{
    #region Methods
    /// <summary>
    /// Each child's Accept result is added to a single element, and the chart's plot area shape
    /// properties are set to no fill before that element is returned.
    /// </summary>
    public override PathElement2 Accept(RenderContext3 context)
    {
        ChartSeriesElement plotArea = new ChartSeriesElement();
        foreach (TreeNode2 chartType in children)
        {
            plotArea.Add(chartType.Accept(context));
        }
        context.Chart.PlotAreaShapeProperties.NoFill();
        context.Chart.PlotAreaShapeProperties.NoFill();
        return plotArea;
    }

    public override Element2 Root()
    {
        // The root element is created on the first call, and the same instance is returned after
        // that.
        if (root == null)
        {
            root = new Element2();
        }

        return root;
    }

    internal void AddChild(TreeNode2 child)
    {
        this.children.Add(child);
    }
    #endregion

    #region Constructor
    /// <summary>
    /// AddChild and Accept both rely on the children list being created here.
    /// </summary>
    public NodeFlattener()
    {
        children = new ArrayList();
    }
    #endregion
}
