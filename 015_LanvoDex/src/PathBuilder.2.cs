/*
 * Builds path geometry and hands it to the aaj command builder that the constructor receives.
 * Points and segment arrays are collected into currentPath, with x values shifted by the builder's
 * ᜇ or ᜈ offset. ClosePath and EndPath pass that path to CommandBuilder.ᜆ(). The AddSegment and
 * AddPaths methods wrap segments as sprỏ objects and append them to CommandBuilder.ᜀ().ᜀ(). The
 * builder therefore holds both the finished paths and the appended segments.
 */
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal class PathBuilder
{
    #region fields

    sprῬ currentPath;

    sprỬ matrix = new sprỬ();

    /// <summary>
    /// Path information command handler
    /// </summary>
    aaj pathCommandBuilder;

    #endregion

    public PathBuilder(aaj pathCommandBuilder)
    {
        currentPath = new sprῬ();
        this.pathCommandBuilder = pathCommandBuilder;

        // Every new builder is given the value 1000 through ᜀ before any coordinates are set.
        pathCommandBuilder.ᜀ(1000);
    }

    #region properties
    /// <summary>
    /// Path information command handler
    /// </summary>
    public aaj CommandBuilder
    {
        get { return pathCommandBuilder; }
    }
    #endregion

    public void SetPosition(double x, double y)
    {
        CommandBuilder.ᜂ(x);
        CommandBuilder.ᜁ(y);
    }

    public void SetExtent(double x, double y)
    {
        CommandBuilder.ᜀ(x);
        CommandBuilder.ᜃ(y);
    }

    /// <summary>
    /// Close current Path.
    /// </summary>
    public void EndPath()
    {
        // The null check lets EndPath or ClosePath be called a second time without passing a null
        // path on. After EndPath, the methods that add to currentPath need ClosePath to create a
        // new path first.
        if (currentPath != null)
            CommandBuilder.ᜆ().ᜀ(currentPath);

        currentPath = null;
    }

    /// <summary>
    /// Changes the caller's arrays in place. Entries at even indices are shifted: firstPaths by ᜇ
    /// and secondPaths by ᜈ. For example, [10, 20, 30, 40] with ᜇ = 5 becomes [15, 20, 35, 40].
    /// Odd-indexed entries are left as they are.
    /// </summary>
    public void AddSegments(double[][] firstPaths, double[][] secondPaths)
    {
        for (int Current_Path = 0; Current_Path < firstPaths.Length; Current_Path ++)
        {
            for (int PT = 0; PT < firstPaths[Current_Path].Length; PT += 2)
            {
                firstPaths[Current_Path][PT] += CommandBuilder.ᜇ;
            }
        }

        for (int Current_Path = 0; Current_Path < secondPaths.Length; Current_Path ++)
        {
            for (int PT = 0; PT < secondPaths[Current_Path].Length; PT += 2)
            {
                secondPaths[Current_Path][PT] += CommandBuilder.ᜈ;
            }
        }

        // Both shifted array sets become one sprᥔ element of the current path.
        sprᥔ p = new sprᥔ(firstPaths, secondPaths);
        currentPath.ᜀ(p);
    }

    public void AddPoint(double x, double y)
    {
        currentPath.ᜀ(new baz(x + CommandBuilder.ᜇ, y));
    }

    public void AddAlternatePoint(double x, double y)
    {
        // Same as AddPoint, but builds a bay and offsets x by ᜈ instead of ᜇ.
        currentPath.ᜀ(new bay(x + CommandBuilder.ᜈ, y));
    }

    /// <summary>
    /// Close the current Path.
    /// </summary>
    public void ClosePath()
    {
        // Unlike EndPath, this starts a fresh path right away, so points can be added again at
        // once.
        if (currentPath != null)
            CommandBuilder.ᜆ().ᜀ(currentPath);
        currentPath = new sprῬ();
    }

    public void AddSegment(vk segment)
    {
        // Each AddSegment overload wraps the segment's values in a matching sprỏ type. It links
        // currentPath through ᜀ and appends the result to the builder's collection, not to
        // currentPath.
        sprỏ path = new cbq(segment.ᜀ(), segment.ᜁ());
        path.ᜀ(currentPath);
        CommandBuilder.ᜀ().ᜀ().ᜀ(path);
    }

    public void AddSegment(sprᨆ segment)
    {
        sprỏ path = new vj(segment.ᜀ(), segment.ᜁ());
        path.ᜀ(currentPath);
        CommandBuilder.ᜀ().ᜀ().ᜀ(path);
    }

    public void AddSegment(sprᦶ segment)
    {
        sprỏ path = new aag(segment.ᜅ(), segment.ᜄ(), segment.ᜂ(), segment.ᜁ(), segment.ᜃ(), segment.ᜀ());
        path.ᜀ(currentPath);
        CommandBuilder.ᜀ().ᜀ().ᜀ(path);
    }

    public void AddSegment(ed segment)
    {
        sprỏ path = new sprỮ(segment.ᜀ(), segment.ᜁ());
        path.ᜀ(currentPath);
        CommandBuilder.ᜀ().ᜀ().ᜀ(path);
    }

    internal void AddPaths(sprᷥ source)
    {
        foreach (sprỏ path in source.ᜀ())
        {
            CommandBuilder.ᜀ().ᜀ().ᜀ(path);
        }
    }

    /// <summary>
    /// For each source path, the sprỏ returned by ᜁ receives dx and dy through ᜀ before it is
    /// appended. The source paths themselves are then not passed to the builder.
    /// </summary>
    internal void AddPaths(sprᷥ source, double dx, double dy)
    {
        sprỏ srcPath;
        foreach (sprỏ path in source.ᜀ())
        {
            srcPath = path.ᜁ();
            srcPath.ᜀ(dx, dy);
            CommandBuilder.ᜀ().ᜀ().ᜀ(srcPath);
        }
    }

}
