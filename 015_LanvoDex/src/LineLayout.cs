/*
 * Lays runs out left to right on one line, tracking the width used so far and the height of the
 * tallest run.
 */
#region Using directives

using System;
using System.Drawing;

#endregion

internal partial class LineLayout
{
	#region Fields

	private SizeF size;

	private float offset;

	#endregion

	#region Constructors

	internal LineLayout()
	{
        this.size = SizeF.Empty;
		this.runs = new DrawingElement();
	}
	#endregion

	#region Properties
    internal DrawingElement Runs
    {
        get
        {
            return this.runs;
        }
    }

    internal SizeF TotalSize
    {
        get
        {
            return this.size;
        }
    }
	#endregion

	#region Methods

    /// <summary>
    /// Each run is shifted right by the total width of the runs before it. For example, runs of
    /// 10×8 and 15×12 place the second run at x=10 and give a total size of 25×12.
    /// </summary>
    internal void AddRun(DrawingElement run, SizeF runSize)
    {
        run.Next(new TransformMatrix());
        run.Source.Translate(this.offset, 0f);
        this.runs.Add(run);
        this.offset += runSize.Width;
        this.size = new SizeF(this.offset, Math.Max(this.size.Height, runSize.Height));
    }
    #endregion
}
