/// <summary>
/// Draws a busy indicator of evenly spaced segments around the control's centre, as radial lines or
/// as dots, fading from faint to fully opaque. A lazily created timer advances a shared step index
/// on each tick and invalidates. OnPaint hands that step to PaintLine or PaintCircle, which lay out
/// the segments starting from it. StartAnimation must run for the indicator to move.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
internal class LoadingSpinner : System.Windows.Forms.Control {
    /// <summary>
    /// Current rotation step, kept in 0 to segment count minus 1 by TimerTick's modulo and reset to
    /// 0 by StopAnimation.
    /// </summary>
    private int loadingCirclePosition = 0;
    private System.Windows.Forms.Timer timer;
    private bool loading;
    private Spire.DorveLioer.Drawing.LoadingProgressStyle progressStyle;
    private int interval = 60;
    private int numberOfSpokes = 15;
    private int spokeThickness = 4;
    /// <summary>
    /// Dot size is the largest dot diameter in Circle style and the gap between each line's inner
    /// end and the outer radius in Line style.
    /// </summary>
    private int inner = 4;
    private System.Drawing.Color color = System.Drawing.Color.DodgerBlue;
    public LoadingSpinner() {
        Initialize();
        Width = 60;
        Height = 60;
    }
    public Spire.DorveLioer.Drawing.LoadingProgressStyle GetProgressStyle() {
        return progressStyle;
    }
    public void SetProgressStyle(Spire.DorveLioer.Drawing.LoadingProgressStyle value) {
        if (value != progressStyle) {
            progressStyle = value;
            Invalidate();
        }
    }
    public int GetSegmentCount() {
        return numberOfSpokes;
    }
    /// <summary>
    /// Rejects zero or negative counts because the count is a divisor in all the paint math; an
    /// unchanged value returns without repainting.
    /// </summary>
    public void SetSegmentCount(int value) {
        if (value <= 0) {
            throw new System.ArgumentOutOfRangeException(value.ToString(), "value 小于或等于 0。");
        }
        if (numberOfSpokes == value) {
            return;
        }
        numberOfSpokes = value;
        Invalidate();
    }
    public int GetLineWidth() {
        return spokeThickness;
    }
    public void SetLineWidth(int value) {
        if (value <= 0) {
            throw new System.ArgumentOutOfRangeException(value.ToString(), "value 小于或等于 0。");
        }
        if (spokeThickness == value) {
            return;
        }
        spokeThickness = value;
        Invalidate();
    }
    public int GetDotSize() {
        return inner;
    }
    public void SetDotSize(int value) {
        if (value <= 0) {
            throw new System.ArgumentOutOfRangeException(value.ToString(), "value 小于或等于 0。");
        }
        if (inner == value) {
            return;
        }
        inner = value;
        Invalidate();
    }
    public int GetTimerInterval() {
        return interval;
    }
    /// <summary>
    /// Values at or below 10 are stored as 10, so 5 becomes 10 and 60 stays 60; reading Timer
    /// creates the timer if it does not exist yet.
    /// </summary>
    public void SetTimerInterval(int value) {
        if (value == interval) {
            return;
        }
        interval = value <= 10 ? 10 : value;
        Timer.Interval = interval;
    }
    public bool IsRunning() {
        return loading;
    }
    public void SetRunning(bool value) {
        if (value == loading) {
            return;
        }
        if (!value) {
            StopAnimation();
        } else {
            StartAnimation();
        }
    }
    public System.Drawing.Color GetAccentColor() {
        return color;
    }
    public void SetAccentColor(System.Drawing.Color value) {
        color = value;
        Invalidate();
    }
    internal System.Drawing.PointF GetCenter() {
        return new System.Drawing.PointF(Width / 2f, Height / 2f);
    }
    protected override System.Drawing.Size DefaultSize {
        get {
            return new System.Drawing.Size(100, 100);
        }
    }
    private System.Windows.Forms.Timer Timer {
        get {
            if (timer == null) {
                timer = new System.Windows.Forms.Timer();
                timer.Interval = interval;
                timer.Tick += new System.EventHandler(TimerTick);
            }
            return timer;
        }
    }
    /// <summary>
    /// Does nothing when already running or in design mode, so the timer never ticks in the
    /// designer and IsRunning stays false there.
    /// </summary>
    public void StartAnimation() {
        if (!loading && !DesignMode) {
            loading = true;
            Timer.Start();
        }
    }
    public void StopAnimation() {
        if (loading) {
            Timer.Stop();
            loadingCirclePosition = 0;
            loading = false;
            Invalidate();
        }
    }
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe) {
        base.OnPaint(pe);
        System.Drawing.Graphics graphics = pe.Graphics;
        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        // The local copy gives one snapshot of the step to the paint call; any style other than
        // Line or Circle draws nothing.
        int loadingCirclePosition = this.loadingCirclePosition;
        switch (progressStyle) {
            case Spire.DorveLioer.Drawing.LoadingProgressStyle.Line:
                PaintLine(graphics, loadingCirclePosition);
                break;
            case Spire.DorveLioer.Drawing.LoadingProgressStyle.Circle:
                PaintCircle(graphics, loadingCirclePosition);
                break;
        }
    }
    private void Initialize() {
        // All drawing happens in OnPaint on a back buffer, and ResizeRedraw repaints on every
        // resize so the geometry tracks the new size.
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw
            | System.Windows.Forms.ControlStyles.SupportsTransparentBackColor | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint
            | System.Windows.Forms.ControlStyles.CacheText | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(System.Windows.Forms.ControlStyles.Opaque, false);
        UpdateStyles();
    }
    protected override void Dispose(bool disposing) {
        base.Dispose(disposing);
        if (disposing && timer != null) {
            StopAnimation();
            timer.Dispose();
            timer = null;
        }
    }
    /// <summary>
    /// Segment i is drawn at position (offset + i) mod count, and its opacity rises with i: with 15
    /// segments and step 3, the faintest line sits at position 3 and the fully opaque one at
    /// position 2.
    /// </summary>
    private void PaintLine(System.Drawing.Graphics g, int offset) {
        for (int i = 0; i < GetSegmentCount(); i++) {
            offset = offset % GetSegmentCount();
            using (System.Drawing.Pen pen = new System.Drawing.Pen(GetLineColor(i), spokeThickness)) {
                pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                System.Drawing.PointF[] points = CalculatePoints(offset);
                g.DrawLine(pen, points[0], points[1]);
            }
            offset++;
        }
    }
    private void PaintCircle(System.Drawing.Graphics g, int offset) {
        for (int i = 0; i < GetSegmentCount(); i++) {
            offset = offset % GetSegmentCount();
            // Dot diameter grows linearly with i: with dot size 4 and 15 segments it runs from
            // about 0.27 at i = 0 to 4 at i = 14.
            float size = (float)GetDotSize() * (i + 1) / GetSegmentCount();
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(GetLineColor(i))) {
                g.FillEllipse(brush, new System.Drawing.RectangleF(CreateCircle(offset), new System.Drawing.SizeF(size, size)));
            }
            offset++;
        }
    }
    private System.Drawing.PointF CreateCircle(int count) {
        System.Drawing.PointF point = GetCenter();
        // Min is taken on ints before halving: a 60 by 60 control gives 29, so dots sit at radius
        // 25 from (30,30), and step 0 lands at (55,30).
        double d = System.Math.Min(Width - 2, Height - 2) / 2f;
        double innerCircle = d - GetDotSize();
        double angle = ConvertCountToAngle(count);
        return new System.Drawing.PointF(
            point.X + (float)innerCircle * (float)System.Math.Cos(angle),
            point.Y + (float)innerCircle * (float)System.Math.Sin(angle));
    }
    private System.Drawing.Color GetLineColor(int count) {
        // Alpha rises in equal steps of 255/count, so 15 segments give 17 for count 0 up to 255
        // for count 14; the clamp keeps FromArgb within 0 to 255.
        float pieceValue = 255f / GetSegmentCount();
        int alpha = (int)System.Math.Ceiling(((count + 1) * pieceValue));
        if (alpha > 255) {
            alpha = 255;
        }
        return System.Drawing.Color.FromArgb(alpha,this.color);
    }
    private System.Drawing.PointF[] CalculatePoints(int count) {
        System.Drawing.PointF mid = GetCenter();
        // For 60 by 60 the size is 26, so with dot size 4 each line runs from radius 22 to 26.
        double size = System.Math.Min(Width - 8, Height - 8) / 2f;
        double innerCircle = size - GetDotSize();
        System.Drawing.PointF[] points = new System.Drawing.PointF[2];
        double angle = ConvertCountToAngle(count);
        points[0] = new System.Drawing.PointF(
            (float)mid.X + (float)innerCircle * (float)System.Math.Cos(angle),
            (float)mid.Y + (float)innerCircle * (float)System.Math.Sin(angle));
        points[1] = new System.Drawing.PointF(
            (float)mid.X + (float)size * (float)System.Math.Cos(angle),
            (float)mid.Y + (float)size * (float)System.Math.Sin(angle));
        return points;
    }
    private double ConvertCountToAngle(int count) {
        // Each step is 360/count degrees, converted to radians, so 15 segments give 24 degrees;
        // because y grows downward, larger angles turn clockwise from the right.
        return System.Math.PI * ((360.0 / GetSegmentCount() * count) / 180.0);
    }
    private void TimerTick(object sender, System.EventArgs e) {
        // Wraps with the current count, so with 15 segments 14 goes to 0, and a step left over
        // from a larger count falls back into range.
        loadingCirclePosition = (++loadingCirclePosition) % numberOfSpokes;
        Invalidate();
    }
}
