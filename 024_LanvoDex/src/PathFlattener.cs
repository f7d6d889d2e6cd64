/// <summary>
/// Turns the cells of a SampleGrid into an ActionSource of closed paths made of line and curve
/// segments. BuildPathDirectional walks cells by index from 0 up to rer(), tracking the previous
/// cell and a lastCell field that SwapLastCell replaces and returns. Each cell's flags choose
/// between a straight line, a curve to the next cell, or a curve to a computed midpoint. Whenever
/// the previous cell has its wda flag set, FlushPath closes the current builder, adds it to the
/// source, and a fresh builder continues.
/// </summary>
internal class PathFlattener {
    private const int Resolution = 1024;
    private readonly SampleGrid grid;
    private GridCell lastCell;
    
    /// <summary>
    /// The grid gets 1024 divided by steps as a float, so 8 steps give 128; steps of 0 gives
    /// positive infinity rather than an exception.
    /// </summary>
    public PathFlattener(int steps) {
        this.grid = new SampleGrid((1024f / steps));
    }
    
    public SampleGrid GetGrid() {
        return this.grid;
    }
    
    public ActionSource BuildPath() {
        return this.BuildPathDirectional(true);
    }
    
    /// <summary>
    /// With flip true, every y is negated before it goes into a segment, so y 10 becomes -10;
    /// BuildPath uses this mode.
    /// </summary>
    public ActionSource BuildPathDirectional(bool flip) {
        int points;
        ActionSource source = new ActionSource();
        PathBuilder builder = new PathBuilder();
        int dir;
        if ((flip == true)) {
            dir = -1;
        }
        else {
            dir = 1;
        }
        
        this.lastCell = this.grid.req(0);
        this.lastCell.wcz(true);
        GridCell prev;
        prev = this.lastCell;
        builder.ihh(new LineSegment(new float[] {this.lastCell.wcx(), (dir * this.lastCell.wcy())}));
        points = 1;
        // The bound is inclusive, so index rer() itself is visited, and at that index the cell
        // comes through SwapLastCell.
        while ((points <= this.grid.rer())) {
            GridCell point;
            if (((points >= this.grid.rer()) || prev.wda())) {
                point = this.SwapLastCell(this.grid.req(points));
            }
            else {
                point = this.grid.req(points);
            }
            
            if ((point.wcz() || point.wdb())) {
                builder.ihh(new LineSegment(new float[] {point.wcx(), (dir * point.wcy())}));
            }
            else {
                GridCell next;
                if ((((points + 1) >= this.grid.rer()) || point.wda())) {
                    next = this.SwapLastCell(this.grid.req((points + 1)));
                }
                else {
                    next = this.grid.req((points + 1));
                }
                
                // When next has wcz set, the curve ends on it and the index moves one extra step.
                if (next.wcz()) {
                    builder.ihh(new CurveSegment(new System.Drawing.PointF(prev.wcx(), (dir * prev.wcy())), new System.Drawing.PointF(point.wcx(), (dir * point.wcy())), new System.Drawing.PointF(next.wcx(), (dir * next.wcy()))));
                    prev = point;
                    point = next;
                    points = (points + 1);
                }
                else {
                    // Half the gap to the next cell, passed through aiyp: point x 10 and next x 20
                    // give aiyp(5), and the new cell sits at x 10 plus that result.
                    int dx = MathHelper.aiyp(((next.wcx() - point.wcx()) / 2f));
                    int dy = MathHelper.aiyp(((next.wcy() - point.wcy()) / 2f));
                    GridCell new2 = new GridCell(dx, dy, (point.wcx() + dx), (point.wcy() + dy), true, false);
                    builder.ihh(new CurveSegment(new System.Drawing.PointF(prev.wcx(), (dir * prev.wcy())), new System.Drawing.PointF(point.wcx(), (dir * point.wcy())), new System.Drawing.PointF(new2.wcx(), (dir * new2.wcy()))));
                    prev = point;
                    point = new2;
                }
            }
            
            if (prev.wda()) {
                builder = FlushPath(builder, source);
                if ((points < this.grid.rer())) {
                    point = this.grid.req(points);
                }
            }
            
            prev = point;
            points = (points + 1);
        }
        
        // Ends the last path with a line back to the current lastCell.
        if ((this.lastCell != null)) {
            builder.ihh(new LineSegment(new float[] {this.lastCell.wcx(), (dir * this.lastCell.wcy())}));
        }
        
        FlushPath(builder, source);
        return source;
    }
    
    /// <summary>
    /// Callers must use the returned builder, since the one passed in now belongs to the source.
    /// </summary>
    private static PathBuilder FlushPath(PathBuilder builder, ActionSource source) {
        builder.ntl(true);
        source.ihh(builder);
        return new PathBuilder();
    }
    
    /// <summary>
    /// Returns the old lastCell; a null cell leaves lastCell as it was.
    /// </summary>
    private GridCell SwapLastCell(GridCell cell) {
        GridCell previous = this.lastCell;
        if ((cell != null)) {
            this.lastCell = cell;
            this.lastCell.wcz(true);
        }
        
        return previous;
    }
}
