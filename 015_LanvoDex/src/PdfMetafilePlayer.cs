internal partial class PdfMetafilePlayer : IMetafileCanvas {
    internal PdfMetafilePlayer(RenderContext6 _context, System.Drawing.SizeF _pageSize, bool _bFlag, LayoutCache _cache)
    : base(_context, _bFlag) {
        // Only the context is stored; pageSize is kept for GetScaleTransform, which divides it by
        // the size of context.aexl().
        context = _context;
        pageSize = _pageSize;
        // The dirty state of the cache is read once here. It decides, for the player's whole life,
        // whether geometry is built as PathSegment3 or PathFactory xny/xoa/xod shapes (true) or as
        // plain polylines and xnx/xnz/xoc shapes (false).
        usesTransform = _cache.IsDirty();
        // Creates the root element that every later AddDrawable call appends to.
        InitializeTransform();
    }

    internal System.Drawing.PointF GetPosition() {

        return hym().pma();
    }

    internal void SetPosition(System.Drawing.PointF _p) {
        hym().pmb(_p);
    }

    /// <summary>
    /// Builds a scale that maps the aexl() rectangle onto the page. For example, a page 612 wide
    /// over an aexl() width of 1224 gives an X scale of 0.5, and a height ratio of 792 to 792 gives
    /// 1. The negated aexl() origin is then combined with MatrixOrder.Prepend, and the same root
    /// element is returned.
    /// </summary>
    internal DrawingElement GetScaleTransform() {
        float _nscale, _nscale2;
        _nscale = pageSize.Width / context.aexl().Width;
        _nscale2 = pageSize.Height / context.aexl().Height;
        transform.Next(new TransformMatrix(_nscale, 0, 0, _nscale2, 0, 0));
        transform.Source().agyn(-context.aexl().X, -context.aexl().Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        return transform;
    }

    /// <summary>
    /// Clears the matrix on the root element but keeps everything already recorded under it.
    /// </summary>
    internal DrawingElement ResetTransform() {
        transform.Next((TransformMatrix)null);
        return transform;
    }

    /// <summary>
    /// Replaces the root element, so every drawable recorded before this call is dropped from the
    /// output.
    /// </summary>
    public void Reset() {
        InitializeTransform();
    }

    /// <summary>
    /// The root is a new DrawingElement given a rectangle path built from context.aexl() through
    /// Fill.
    /// </summary>
    void InitializeTransform() {
        transform = new DrawingElement();
        transform.Fill(GraphicsPath2.hvq(context.aexl()));
    }

    /// <summary>
    /// When the state's text alignment has the UpdateCP bit, the passed point is ignored. The text
    /// is placed at the current position, which is then advanced by the summed layout size. The
    /// background is recorded before the text run, so the run is drawn over it.
    /// </summary>
    internal override void DrawString(System.Drawing.PointF _pt, string _string, System.Drawing.SizeF[] _asizfLayoutIn, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode _mode, float _fltAngle, float _fltDelta) {
        System.Drawing.SizeF _sizf, _rectsizf;
        GdiRenderState _sFont;
        bool _bIsUpdateCP;
        TransformMatrix _matrix;
        _sFont = hym().pmb();
        _bIsUpdateCP = !((_sFont.TextAlign() & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTextAlign.UpdateCP) == 0);
        _string = EscapeText(_string);
        if (_asizfLayoutIn == null) {
            // Without caller layout, each code point gets its measured width and a height of 0, so
            // the summed height stays 0. The box height then comes only from the font's wcx().
            _asizfLayoutIn = MeasureCharacters(_string);
        }
        _sizf = this.SumSizes(_asizfLayoutIn);
        _rectsizf = GetTextBoxSize(_sizf);
        if (_bIsUpdateCP == true) {
            _pt = hym().pma();
            hym().pmb(CommonHelpers.OffsetPoint(_pt, _sizf));
        }

        _matrix = _sFont.BuildWorldTransform(_pt, _rectsizf, _mode, _fltAngle, _fltDelta);
        DrawTextBackground(_rectsizf, _matrix);
        AddTextRun(_string, _asizfLayoutIn, _matrix, _mode, _fltAngle, _fltDelta);
    }
    /// <summary>
    /// Each code point is written through BitUtil.absu, except control code points, which are
    /// replaced by the literal text "char". MeasureCharacters does not go through this method, so
    /// it measures the unreplaced input.
    /// </summary>
    string EscapeText(string _strInput) {
        System.Text.StringBuilder _strbuilder = new System.Text.StringBuilder();
        foreach (int _nChar in new CodePointEnumerable(_strInput)) {
            _strbuilder.Append((IsControlCharacter(_nChar)) ? "char" : BitUtil.absu(_nChar));
        }
        return _strbuilder.ToString();
    }

    /// <summary>
    /// Returns true for 0 to 31 and 128 to 159, and false for negatives and everything else. For
    /// example, 10 and 150 give true, while 65 and 200 give false.
    /// </summary>
    bool IsControlCharacter(int _nAnsi) {
        if (0 > _nAnsi) {
            return false;
        } else if (31 >= _nAnsi) {
            return true;
        } else if (128 > _nAnsi) {
            return false;
        }

        return 159 >= _nAnsi;
    }

    /// <summary>
    /// Entries are in code-point order, so each index lines up with the same code point seen by
    /// EscapeText's loop.
    /// </summary>
    System.Drawing.SizeF[] MeasureCharacters(string _strText) {
        System.Collections.ArrayList _arrsizf = new System.Collections.ArrayList();
        System.Drawing.SizeF _sizf;
        foreach (int _nChar in new CodePointEnumerable(_strText)) {
            _sizf = hym().pmb().MeasureText(BitUtil.absu(_nChar));
            _arrsizf.Add(new System.Drawing.SizeF(_sizf.Width, 0));
        }
        return (System.Drawing.SizeF[])_arrsizf.ToArray(typeof(System.Drawing.SizeF));
    }

    /// <summary>
    /// Adds widths and heights component by component; an empty array yields (0, 0).
    /// </summary>
    System.Drawing.SizeF SumSizes(System.Drawing.SizeF[] _asizfLayout) {
        System.Drawing.SizeF _sizfTotal = new System.Drawing.SizeF(0, 0);

        for (int _n = 0; _n < _asizfLayout.Length; ++_n) {
            _sizfTotal += _asizfLayout[_n];
        }
        return _sizfTotal;
    }

    /// <summary>
    /// Keeps the layout width and adds the current font's wcx() to the layout height. For example,
    /// widths 5, 6 and 7 with a wcx() of 12 give a box of 18 by 12.
    /// </summary>
    System.Drawing.SizeF GetTextBoxSize(System.Drawing.SizeF _sizfLayout) {

        return new System.Drawing.SizeF(_sizfLayout.Width, _sizfLayout.Height + hym().pmb().CurrentFont().wcx());
    }

    /// <summary>
    /// The text run is placed at the local origin, and the placement comes only from the matrix on
    /// its enclosing element. AddDrawable then wraps that element once more with the clip.
    /// </summary>
    void AddTextRun(string _strText, System.Drawing.SizeF[] _asizfLayout, TransformMatrix _matrixTransform, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode _mode, float _fltAngle, float _fltDelta) {
        GdiRenderState _sFont = hym().pmb();
        DrawingElement _smatrix = new DrawingElement();
        _smatrix.Next(_matrixTransform);
        TextRun5 _stext = new TextRun5(_sFont.CurrentFont(), _sFont.TextColor(),
            ColorValue.xyu, new System.Drawing.PointF(),
            _strText,
            0
            );
        _smatrix.hvf((IDrawable)_stext);
        this.AddDrawable((IDrawable)_smatrix);
    }

    /// <summary>
    /// Nothing is recorded when the xyw() of the effective color is 0. Otherwise a rectangle of the
    /// box size is filled with that color and given the matrix's agyx().
    /// </summary>
    void DrawTextBackground(System.Drawing.SizeF _sizf, TransformMatrix _matrix) {
        if (hym().pmb().EffectiveColor().xyw() == 0)
            return;

        GraphicsPath2 _sbrush = CreateTextRectangle(new System.Drawing.PointF(), _sizf);
        _sbrush.hvo((Brush2)new ColorBrush(hym().pmb().EffectiveColor()));
        _sbrush.hvo(_matrix.agyx());
        AddDrawable((IDrawable)_sbrush);
    }

    /// <summary>
    /// The rectangle's top is moved up by the font's wcv() from the given point, so the box starts
    /// above the baseline point it is drawn from.
    /// </summary>
    GraphicsPath2 CreateTextRectangle(System.Drawing.PointF _pt, System.Drawing.SizeF _sizfIn) {
        return GraphicsPath2.hvq(new System.Drawing.RectangleF(new System.Drawing.PointF(_pt.X, _pt.Y - hym().pmb().CurrentFont().wcv())
            , _sizfIn
            ));
    }

    /// <summary>
    /// A path from the point to itself, stroked with a pen of the given color and given no brush.
    /// </summary>
    internal override void DrawPoint(System.Drawing.PointF _pt, ColorValue _color) {
        GraphicsPath2 _sdraw = GraphicsPath2.__nd6d824abba4afde81129c71d(_pt, _pt);

        DrawPath(_sdraw, new Pen2(_color), (Brush2)null);
    }

    internal override void LineTo(System.Drawing.PointF _ptEnd) {
        // Inside a path bracket, the segment from the current position to the end point is added
        // to the segment being built, and nothing is recorded yet. Outside a bracket, it is
        // recorded at once as a stroke with no fill.
        if (isPathOpen) {
            EnsurePath();

            System.Drawing.PointF[] _pts = new System.Drawing.PointF[2];
            _pts[0] = hym().pma();
            _pts[1] = _ptEnd;
            if (usesTransform == true) {
                PathSegment3.AppendSegments(ref path, _pts);
            } else {
                path.AddPolyline(_pts);
            }
        } else {
            GraphicsPath2 _sbrush = GraphicsPath2.__nd6d824abba4afde81129c71d(hym().pma(), _ptEnd);
            DrawPath(_sbrush, true, false);
        }
    }

    internal override void FillAndStrokeRectangle(System.Drawing.RectangleF _rect) {
        GraphicsPath2 _spen = GraphicsPath2.hvq(_rect);
        DrawPath(_spen, true, true);
    }

    internal override void DrawRectangle(System.Drawing.RectangleF _rect) {
        GraphicsPath2 _spen = GraphicsPath2.hvq(_rect);
        DrawPath(_spen, false, true);
    }

    /// <summary>
    /// No pen is used, and a brush, when the state has one, is swapped for a brush of the effective
    /// color.
    /// </summary>
    internal override void PaintRectangle(System.Drawing.RectangleF _rect) {
        GraphicsPath2 _spen = GraphicsPath2.hvq(_rect);
        DrawPath(_spen, false, true, true);
    }

    /// <summary>
    /// Every region rectangle becomes its own segment of one path. The caller's pen and brush are
    /// used instead of the state's.
    /// </summary>
    internal override void DrawRectangles(RegionObject _region, Pen2 _stroke, Brush2 _brush) {
        GraphicsPath2 _sdraw = new GraphicsPath2();
        for (int _n = 0; _n < _region.Rectangles().Count; ++_n) {
            _sdraw.hvf((IDrawable)PathSegment3.FromRectangle((System.Drawing.RectangleF)_region.Rectangles()[_n]));
        }
        DrawPath(_sdraw, _stroke, _brush);
    }

    internal override void DrawLines(System.Drawing.PointF[] _apoints) {
        GraphicsPath2 _sdraw;
        // An empty point array records nothing and leaves any open path unchanged.
        if (1 > _apoints.Length)
            return;

        // The points are added to the current segment without committing it, so later calls keep
        // extending the same segment until CommitPath or a fill call.
        if (isPathOpen) {
            EnsurePath();
            if (usesTransform == false) {
                path.AddPolyline(_apoints);
                return;
            }
            PathSegment3.AppendSegments(ref path, _apoints);
            return;
        }

        if (usesTransform) {
            _sdraw = PathFactory.xny(_apoints, false);
        } else {
            _sdraw = PathFactory.xnx(_apoints, false);
        }
        DrawPath(_sdraw, true, false);
    }

    internal override void DrawPolyline(System.Drawing.PointF[] _apoints) {
        GraphicsPath2 _sdraw;
        if (1 > _apoints.Length)
            return;

        // Points are added as Bezier segments. On the transform route the current position is
        // moved to the first point first, so a segment created here by EnsurePath starts there.
        if (isPathOpen) {
            if (usesTransform == false) {
                EnsurePath();
                path.AddBezierSegments(_apoints);
                return;
            }
            SetPosition(_apoints[0]);
            EnsurePath();
            PathSegment3.AppendBeziers(ref path, _apoints);
            return;
        }

        if (usesTransform) {
            _sdraw = PathFactory.xny(_apoints);
        } else {
            _sdraw = PathFactory.xnx(_apoints);
        }
        DrawPath(_sdraw, true, false);
    }

    internal override void FillPolygons(System.Drawing.PointF[][] _apointsSet) {
        GraphicsPath2 _sdraw;
        // Without the transform flag, each polygon is committed on its own as an unclosed segment.
        // With it, all polygons are added to one segment that stays open for a later commit.
        if (isPathOpen) {
            if (usesTransform == false) {
                for (int _n = 0; _n < _apointsSet.Length; ++_n) {
                    System.Drawing.PointF[] _aPoints = _apointsSet[_n];
                    EnsurePath();
                    path.AddPolyline(_aPoints);
                    CommitPath(false);
                }
                return;
            }
            EnsurePath();
            for (int _n = 0; _n < _apointsSet.GetLength(0); ++_n) {
                PathSegment3.AppendSegments(ref path, _apointsSet[_n]);
            }
            return;
        }

        if (usesTransform) {
            _sdraw = PathFactory.xny(_apointsSet, false);
        } else {
            _sdraw = PathFactory.xnx(_apointsSet, false);
        }
        // Outside a bracket, the polygons are recorded with the pen only and no brush.
        DrawPath(_sdraw, true, false);
    }

    internal override void DrawPolygon(System.Drawing.PointF[] _apoints) {
        GraphicsPath2 _sDraw;

        if (1 > _apoints.Length)
            return;

        // Inside a bracket on the polyline route, the polygon becomes its own committed, closed
        // segment. On the transform route, even inside a bracket, it is drawn at once.
        if (isPathOpen && usesTransform == false) {
            EnsurePath();
            path.AddPolyline(_apoints);
            CommitPath(true);
            return;
        }
        if (usesTransform) {
            _sDraw = PathFactory.xny(_apoints, true);
            // The first entry of the built shape is also stored as the current segment, so a later
            // EnsurePath reuses it rather than starting a new one.
            path = (PathSegment3)_sDraw[0];
        } else {
            _sDraw = PathFactory.xnx(_apoints, true);
        }

        DrawPath(_sDraw, true, true);
    }

    internal override void DrawPolygons(System.Drawing.PointF[][] _appointsSet) {
        GraphicsPath2 _sdraw;
        if (1 > _appointsSet.Length)
            return;
        // Each polygon is committed as a separate closed segment, one per entry.
        if (isPathOpen && usesTransform == false) {
            for (int _n = 0; _n < _appointsSet.Length; ++_n) {
                System.Drawing.PointF[] _aPoints = _appointsSet[_n];
                EnsurePath();
                path.AddPolyline(_aPoints);
                CommitPath(true);
            }
            return;
        }
        if (usesTransform) {
            _sdraw = PathFactory.xny(_appointsSet, true);
        } else {
            _sdraw = PathFactory.xnx(_appointsSet, true);
        }

        DrawPath(_sdraw, true, true);
    }

    internal override void StrokeArc(System.Drawing.RectangleF _rect, System.Drawing.PointF _p1, System.Drawing.PointF _p2) {
        // An empty rectangle records nothing; an arc is stroked only, while DrawArc below also
        // fills.
        if (_rect.IsEmpty) { return; }
        GraphicsPath2 _sdraw;
        if (usesTransform) {
            _sdraw = PathFactory.xoa(_rect, _p1, _p2);
        } else {
            _sdraw = PathFactory.xnz(_rect, _p1, _p2);
        }
        DrawPath(_sdraw, true, false);
    }

    internal override void DrawOval(System.Drawing.RectangleF _rect) {
        if (_rect.IsEmpty) { return; }
        GraphicsPath2 _sdraw;
        if (usesTransform) {
            _sdraw = PathFactory.xny(_rect);
        } else {
            _sdraw = PathFactory.xnx(_rect);
        }
        DrawPath(_sdraw, true, true);
    }

    internal override void DrawArc(System.Drawing.RectangleF _rect, System.Drawing.PointF _p1, System.Drawing.PointF _p2) {
        if (_rect.IsEmpty) { return; }
        GraphicsPath2 _sdraw;
        if (usesTransform) {
            _sdraw = PathFactory.xod(_rect, _p1, _p2);
        } else {
            _sdraw = PathFactory.xoc(_rect, _p1, _p2);
        }
        DrawPath(_sdraw, true, true);
    }

    internal override void DrawPie(System.Drawing.RectangleF _rect, System.Drawing.PointF _p1, System.Drawing.PointF _p2) {
        GraphicsPath2 _sdraw;
        if (usesTransform) {
            _sdraw = PathFactory.xny(_rect, _p1, _p2);
        } else {
            _sdraw = PathFactory.xnx(_rect, _p1, _p2);
        }

        DrawPath(_sdraw, true, true);
    }

    internal override void DrawEllipse(System.Drawing.RectangleF _rect, System.Drawing.SizeF _size) {
        GraphicsPath2 _sdraw;
        if (false == usesTransform) {
            _sdraw = PathFactory.xnx(_rect, _size);
        } else {
            _sdraw = PathFactory.xny(_rect, _size);
        }

        DrawPath(_sdraw, true, true);
    }

    /// <summary>
    /// The image is placed at the position and size of _region. It takes the renderer's
    /// nck().agyx() transform at the moment of the call.
    /// </summary>
    internal override void DrawImage(System.Drawing.RectangleF _rect, System.Drawing.RectangleF _region, byte[] _data) {
        DrawingElement _sbitmap = new DrawingElement();
        _sbitmap.hvf(new ImageElement(new System.Drawing.PointF(_region.Left, _region.Top),
            new System.Drawing.SizeF(_region.Width, _region.Height),
            _data
            ));
        _sbitmap.Next(hym().pmb().Renderer().nck().agyx());

        AddDrawable((IDrawable)_sbitmap);
    }

    internal override void DrawTransformedImage(System.Drawing.RectangleF _rect, System.Drawing.RectangleF _region, TransformMatrix _imageTransform, byte[] _data) {
        DrawingElement _sbitmap = new DrawingElement();
        _sbitmap.hvf(new ImageElement(new System.Drawing.PointF(_region.Left, _region.Top),
            new System.Drawing.SizeF(_region.Width, _region.Height),
            _data
            ));
        _sbitmap.Next(hym().pmb().Renderer().nck().agyx());
        // The per-image transform is combined with MatrixOrder.Prepend on top of the renderer's
        // transform.
        _sbitmap.Source().agyn(_imageTransform, System.Drawing.Drawing2D.MatrixOrder.Prepend);

        AddDrawable((IDrawable)_sbitmap);
    }

    private void DrawPath(GraphicsPath2 _path, bool _bIsApplyPen, bool _bIsApplyBrush) {

        DrawPath(_path, _bIsApplyPen, _bIsApplyBrush, false);
    }

    /// <summary>
    /// The pen is cloned so that the recorded path keeps its own Pen2 object, apart from the
    /// state's current pen. The background swap happens only when a brush was requested and one
    /// exists, so a missing brush still means no fill.
    /// </summary>
    private void DrawPath(GraphicsPath2 _path, bool _bIsApplyPen, bool _bIsApplyBrush, bool _bIsBackground) {
        GdiRenderState _splayer = hym().pmb();
        Pen2 _speen = null;
        Brush2 _sbrush = null;

        if (_bIsApplyPen) { _speen = CloneState(_splayer.CurrentPen()); }
        if (_bIsApplyBrush) { _sbrush = _splayer.CurrentBrush(); }
        if (_bIsBackground && _sbrush != null) { _sbrush = new ColorBrush(_splayer.EffectiveColor()); }

        DrawPath(_path, _speen, _sbrush);
    }

    /// <summary>
    /// Returns null for null input. The constructor argument is chosen by wbk: wbu() when it is 0,
    /// and wbv() otherwise. Any exception is swallowed, so the result may be only partly copied, or
    /// null if the constructor threw.
    /// </summary>
    public static Pen2 CloneState(Pen2 _spen) {
        Pen2 _sSpen = null;
        if (_spen == null)
            return null;

        try {
            if (_spen.wbk == 0) {
                _sSpen = new Pen2(_spen.wbu(), _spen.wbo());
            } else {
                _sSpen = new Pen2(_spen.wbv(), _spen.wbo());
            }
            if (_spen.wbv() != null) {
                _sSpen.wbo(_spen.wbv());
            }
            _sSpen.wbo(_spen.wbr());
            _sSpen.wbr(_spen.wbs());
            _sSpen.wbo(_spen.wbx());
            _sSpen.wbr(_spen.wbq());
            if (_spen.wby() != 0) {
                _sSpen.wbr(_spen.wbz());
            }
            _sSpen.wbo(_spen.wby());
            _sSpen.wbo(_spen.wbt());
            _sSpen.wbo(_spen.wbw());
            // wbk is copied last, after all the setter calls.
            _sSpen.wbk = _spen.wbk;
        } catch (System.Exception) {
        }

        return _sSpen;
    }

    private void DrawPath(GraphicsPath2 _sbrush, Pen2 _speen, Brush2 _sbrush2) {

        // With neither pen nor brush, nothing is recorded.
        if (null == _speen && null == _sbrush2)
            return;

        _sbrush.hvo(_speen);
        _sbrush.hvo(_sbrush2);

        GdiRenderState _splayer = hym().pmb();
        // The clip object built from the state's fill mode and the renderer's current transform
        // are attached when the path is recorded, so later state changes do not affect it.
        _sbrush.hvo(ClipFactory.alcf(_splayer.FillMode()));
        _sbrush.hvo(_splayer.Renderer().nck().agyx());

        AddDrawable((IDrawable)_sbrush);
    }

    internal override void SetFillMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode _mode) {
        // Only while a bracket is open, the pending path gets a clip object built from the state's
        // current FillMode(); outside a bracket the call does nothing.
        if (isPathOpen) {
            pendingPath.hvo(ClipFactory.alcf(hym().pmb().FillMode()));
        }
    }

    /// <summary>
    /// The segment is created lazily. On the transform route it starts at the current position, so
    /// the segments added next join on from that point.
    /// </summary>
    void EnsurePath() {
        if (null == path) {
            path = (usesTransform == false) ? new PathSegment3() : new PathSegment3(GetPosition());
        }
    }

    internal override void FlushRecords() {
        CommitPath(true);
    }

    /// <summary>
    /// Any segment or pending path that was not recorded before is discarded.
    /// </summary>
    internal override void BeginPath() {
        isPathOpen = true;
        pendingPath = new GraphicsPath2();
        path = null;
    }

    /// <summary>
    /// The last segment is committed unclosed. The transform step must run before the flag is
    /// cleared, because ApplyPathTransform acts only while isPathOpen is true.
    /// </summary>
    internal override void EndPath() {
        CommitPath(false);
        ApplyPathTransform();
        isPathOpen = false;
    }

    internal override void ApplyPendingClip() {
        ApplyPathTransform();
    }

    void ApplyPathTransform() {
        if (isPathOpen) {
            // The renderer's agyx() is attached only when TransformMatrix.agyp reports true for
            // the pending path's Source() against null.
            if (TransformMatrix.agyp(pendingPath.Source(), (TransformMatrix)null)) {
                pendingPath.hvo(hym().pmb().Renderer().nck().agyx());
            }
        }
    }

    /// <summary>
    /// The current segment takes the closed flag from _bEOF, moves into the pending path, and is
    /// cleared so the next EnsurePath begins a new one. A pending path is created here on demand
    /// only on the transform route.
    /// </summary>
    public override void CommitPath(bool _bEOF) {
        if (path != null) {
            path.IsClosed(_bEOF);
            if (pendingPath == null && usesTransform)
                pendingPath = new GraphicsPath2();
            pendingPath.hvf((IDrawable)path);
            path = null;
        }
    }

    internal override void FillPath() {
        Brush2 _sbrush;
        // Nothing happens without a pending path or a current brush, and the path is then kept for
        // a later call.
        if (null == pendingPath)
            return;
        _sbrush = hym().pmb().CurrentBrush();
        if (null == _sbrush)
            return;

        CommitPath(true);

        pendingPath.hvo(_sbrush);

        FlushPendingPath();
    }

    /// <summary>
    /// Uses the state's current pen rather than a brush, and commits the last segment unclosed.
    /// </summary>
    internal override void FillPathWithBrush() {
        Pen2 _spen;
        if (null == pendingPath)
            return;
        _spen = hym().pmb().CurrentPen();
        if (null == _spen)
            return;

        CommitPath(false);

        pendingPath.hvo(_spen);

        FlushPendingPath();
    }

    /// <summary>
    /// Goes ahead when at least one of brush or pen exists, and attaches both, so either may be
    /// null.
    /// </summary>
    internal override void FillAndStrokePath() {
        Brush2 _sbrush;
        Pen2 _spen;
        if (null == pendingPath)
            return;

        _sbrush = hym().pmb().CurrentBrush();
        _spen = hym().pmb().CurrentPen();
        if (null == _sbrush && null == _spen)
            return;

        CommitPath(false);

        pendingPath.hvo(_sbrush);
        pendingPath.hvo(_spen);

        FlushPendingPath();
    }

    /// <summary>
    /// After recording, the pending path is cleared. Later fill, stroke and region calls then
    /// return early until BeginPath or CommitPath creates a new one.
    /// </summary>
    void FlushPendingPath() {
        AddDrawable((IDrawable)pendingPath);
        pendingPath = null;
    }

    /// <summary>
    /// The pending path is given to the state as a clip path in the given mode instead of being
    /// drawn, and it is then cleared.
    /// </summary>
    internal override void CombineRegion(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode _mode) {
        if (null == pendingPath)
            return;

        CommitPath(true);

        hym().pmb().CombineClipPath(pendingPath, _mode);
        pendingPath = null;
    }

    /// <summary>
    /// Every drawable is wrapped in an element that holds the state's ClipRegionSource() at the
    /// time of the call. It is then appended under the root element in call order, which is the
    /// order of painting.
    /// </summary>
    private void AddDrawable(IDrawable _drawable) {
        DrawingElement _smatrix = new DrawingElement();
        _smatrix.Fill(hym().pmb().ClipRegionSource());
        _smatrix.hvf(_drawable);
        transform.hvf((IDrawable)_smatrix);
    }
}
