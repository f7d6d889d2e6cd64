/*
 * Holds a list of drawing actions together with line width, scale, visibility and fill mode, and
 * turns them into a path geometry. BuildPath and ApplyFill both run RenderChildren, which executes
 * the actions in order against a canvas and splits their output into separate sub-paths. BuildPath
 * then adds an outline pen and, when the fill mode allows it, a brush derived from the fill mode.
 */
using System;
using System.Collections;

internal class RenderNode {
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode fillMode;

    private readonly ArrayList children = new ArrayList();

    /// <summary>
    /// Width and scale stay at -1 until set and are passed unchanged to the canvas's line settings.
    /// </summary>
    private double width = -1;

    private bool visible = true;

    private double scale = -1;

    public ArrayList Children {
        get {
            return this.children;
        }
    }

    public double Scale {
        get {
            return this.scale;
        }
        set {
            this.scale = value;
        }
    }

    public double Width {
        get {
            return this.width;
        }
        set {
            this.width = value;
        }
    }

    public bool Visible {
        get {
            return this.visible;
        }
        set {
            this.visible = value;
        }
    }

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode FillMode {
        get {
            return this.fillMode;
        }
        set {
            this.fillMode = value;
        }
    }

    internal void ApplyFill(PathGeometry2 target, Canvas2 canvas) {
        // Unlike BuildPath, this ignores Visible and only needs a fill mode other than None to add
        // the children to the given target.
        if (FillMode == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None) {
            return;
        }
        this.RenderChildren(canvas, target);
    }

    internal void AddChild(ActionElement child) {
        if (child == null) {
            return;
        }
        children.Add(child);
    }

    internal PathGeometry2 BuildPath(Canvas2 canvas) {
        // Nothing is built when the node is neither outlined nor filled.
        if (!this.Visible && this.FillMode == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None) {
            return null;
        }
        try {
            PathGeometry2 path = new PathGeometry2();
            this.RenderChildren(canvas, path);
            if (this.Visible) {
                path.Outline(canvas.CreatePen());
            }
            // The brush is created only while the canvas is not ready; with fill mode None the
            // style is set to null.
            if (!canvas.IsReady) {
                path.Style(this.CreateFill(canvas, path));
            }
            // A path with neither a matrix nor a style gives null, and so does any exception from
            // the steps above.
            if (path.Matrix() != null || path.Style() != null) {
                return path;
            }
            return null;
        }
        catch (Exception) {
            return null;
        }
    }

    protected virtual void RenderChildren(Canvas2 canvas, PathGeometry2 target) {
        canvas.ApplyLineSettings(this.Scale, this.Width);
        PathBuilder4 path = null;
        IEnumerator enumerator = this.Children.GetEnumerator();
        while (enumerator.MoveNext()) {
            ActionElement element = (ActionElement)enumerator.Current;
            // A new builder is started only when the next action runs after a flush, so actions
            // after a cut go into a new sub-path.
            if (path == null) {
                path = new PathBuilder4();
            }
            element.Execute(canvas, path);
            bool flush = false;
            // A graphics state change always closes the current sub-path. A point element closes
            // it only once it has segments, so a move before any segment stays in the same builder
            // as the segments after it.
            if (element is GraphicsStateSetter) {
                flush = true;
            }
            if (element is PointElement && path.SegmentCount() > 0) {
                flush = true;
            }
            if (flush) {
                this.AppendPath(target, path);
                path = null;
            }
        }
        if (path != null) {
            this.AppendPath(target, path);
        }
    }

    private ColorModifier CreateColorModifier() {
        switch (this.FillMode) {
            // Darken and DarkenLess dim with brightness factors 0.6 and 0.8, Lighten and
            // LightenLess use gamma factors 0.6 and 0.8, Norm and None use no modifier, and any
            // other value throws.
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Darken: 
                return new BrightnessFilter2(ScaledValue.FromValue(0.6));
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Norm: 
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None: 
                return null;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.DarkenLess: 
                return new BrightnessFilter2(ScaledValue.FromValue(0.8));
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Lighten: 
                return new GammaTransform(ScaledValue.FromValue(0.6));
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.LightenLess: 
                return new GammaTransform(ScaledValue.FromValue(0.8));
            default: 
                throw new System.ArgumentOutOfRangeException();
        }
    }

    private PsBrush CreateFill(Canvas2 canvas, PathGeometry2 path) {
        if (this.FillMode == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None) {
            return null;
        }
        ColorModifier modifier = this.CreateColorModifier();
        PsBrush brush = canvas.CreateBrush(modifier, path);
        return brush;
    }

    private void AppendPath(PathGeometry2 target, PathBuilder4 path) {
        // Builders with no segments are dropped instead of being added as empty sub-paths.
        if (path.SegmentCount() > 0) {
            target.Add(path);
        }
    }
}
