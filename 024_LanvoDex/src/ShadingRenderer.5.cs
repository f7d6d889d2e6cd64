/// <summary>
/// Renders PDF axial (type 2) and radial (type 3) shadings with System.Drawing in three ways:
/// filling the Graphics clip directly (Paint), returning a Brush (CreateBrush), or building a
/// ColorSpaceHolder list of path and gradient objects (BuildPaintOperations). Both constructors
/// store their arguments and then call Initialize, which copies the shading dictionary's entries
/// into fields. Each dispatcher then reads the type number and calls the matching axial or radial
/// routine. The gradient routines get each color from EvaluateColor, which runs the cached
/// PDFFunction array and converts the result through the color space. They sample it at evenly
/// spaced parameter values to build multi-stop gradients. The GDI+ brush routines negate y
/// coordinates, and the y translation of any six-number matrix they apply.
/// </summary>
internal class ShadingRenderer {
          /// <summary>
          /// Target of the FillRegion calls in FillAxial and FillRadial. Only the first constructor
          /// sets it, so instances built with the second constructor can use BuildPaintOperations
          /// and CreateBrush but not Paint.
          /// </summary>
          private System.Drawing.Graphics graphics;
          /// <summary>
          /// Set in Initialize and overwritten every time a dispatcher reads the type number again.
          /// </summary>
          private PdfNumber shadingType;
          private PdfDictionary shadingDictionary;
          /// <summary>
          /// Two parameter bounds (t0, t1) for the axial and radial routines; CreateFunctionBrush
          /// reads four items. When absent, the brush and fill routines default to 0..1, but
          /// BuildAxialOperations and BuildRadialOperations default to 0..0.
          /// </summary>
          private PdfArray domain;
          private PdfArray bbox;
          /// <summary>
          /// Four numbers (x0 y0 x1 y1) for axial routines and six (x0 y0 r0 x1 y1 r1) for radial
          /// ones. Items are cast with `as PdfNumber`, so a non-numeric item gives null and the
          /// following FloatValue call throws.
          /// </summary>
          private PdfArray coords;
          private LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace;
          /// <summary>
          /// Kept in its raw form; GetBackgroundColor passes it through PdfCrossTable.ahix before
          /// treating it as an array.
          /// </summary>
          private IEnabledCheck background;
          /// <summary>
          /// Holds either one function whose output is the full color-space input, or one function
          /// per color component. It stays null when the dictionary yields no function, and
          /// EvaluateColor then throws on functions.Length.
          /// </summary>
          private LanvoDex.General.Render.Function.PDFFunction[] functions;
          private IEnabledCheck antiAlias;
          /// <summary>
          /// Used as a PdfArray of two PdfBoolean items: item 0 governs the start side and item 1
          /// the end side.
          /// </summary>
          private IEnabledCheck extend;
          /// <summary>
          /// Only stored and returned through GetReady and SetReady in this class.
          /// </summary>
          private bool ready;

          /// <summary>
          /// Builds a GDI+ FontSettings matrix from a six-item array taken through
          /// PdfCrossTable.ahix. Items 0 to 5 are passed in order as the six matrix elements. When
          /// the dictionary is null or the entry is absent, it returns identity (1,0,0,1,0,0). The
          /// array must hold at least six PdfNumber items, or a cast yields null and FloatValue
          /// throws. BuildAxialOperations combines this result with the graphics-state matrix.
          /// </summary>
          [System.Runtime.CompilerServices.SpecialName]
          internal FontSettings BuildShadingMatrix()
          {
                    if (shadingDictionary != null && shadingDictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 16)))
                    {
                              PdfArray matrix = PdfCrossTable.ahix(shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16))) as PdfArray;
                              return GraphicsFactory.alme((matrix.GetItemAt(0) as PdfNumber).FloatValue(), (matrix.GetItemAt(1) as PdfNumber).FloatValue(), (matrix.GetItemAt(2) as PdfNumber).FloatValue(), (matrix.GetItemAt(3) as PdfNumber).FloatValue(), (matrix.GetItemAt(4) as PdfNumber).FloatValue(), (matrix.GetItemAt(5) as PdfNumber).FloatValue(), LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus);
                    }
                    else
                              return GraphicsFactory.alme(1f, 0f, 0f, 1f, 0f, 0f, LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus);
          }

          /// <summary>
          /// Converts the background array into a color: each item becomes a float in array order,
          /// and ConvertColor maps them through the cached color space. For example, a three-item
          /// array [1 0 0] becomes values {1, 0, 0}. It returns Color.Empty when no background
          /// entry was cached, so callers can test for Empty rather than null.
          /// </summary>
          [System.Runtime.CompilerServices.SpecialName]
          internal System.Drawing.Color GetBackgroundColor()
          {
                    if (background != null)
                    {
                              int i = 0;
                              PdfArray array = PdfCrossTable.ahix(background) as PdfArray;
                              // The float array is sized from the item count, so however many
                              // components the array holds are all passed to ToRGB.
                              float[] values = new float[array.ItemCount()];
                              for (; i < array.ItemCount(); i++)
                                        values[i] = (array.GetItemAt(i) as PdfNumber).FloatValue();
                              return   ConvertColor(values, colorSpace);
                    }
                    else
                              return  System.Drawing.Color.Empty;
          }

          /// <summary>
          /// Fields are assigned before Initialize runs because Initialize reads shadingDictionary
          /// and, when the function entry is an array, colorSpace.NumComponents.
          /// </summary>
          internal ShadingRenderer(System.Drawing.Graphics graphics, PdfDictionary shadingDictionary, LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace)
          {
                    this.graphics = graphics;
                    this.shadingDictionary = shadingDictionary;
                    this.colorSpace = colorSpace;
                    Initialize();
          }

          /// <summary>
          /// Copies the shading entries into fields and resolves the function entry into the
          /// functions array. A null dictionary returns at once and leaves every field null. The
          /// dispatchers tolerate that because they test shadingDictionary first and then return
          /// null or do nothing. Each field is read with jrd and typed with `as`, so an entry of
          /// the wrong type becomes null rather than throwing.
          /// </summary>
          private void Initialize()
                    {
                              if (shadingDictionary == null)
                                        return;
                              bbox = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfArray;
                              background = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5));
                              coords = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfArray;
                              domain = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfArray;
                              // The function entry takes two shapes: a single non-array object is
                              // one function producing every component, and an array supplies one
                              // function per component.
                              IEnabledCheck function = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5));
                              if (function != null)
                              {
                                        if (!(function is PdfArray))
                                        {
                                        functions = new LanvoDex.General.Render.Function.PDFFunction[1];
                                        functions[0] = LanvoDex.General.Render.Function.PDFFunction.cpi(function);
                                        }
                                        else
                                        {
                                                  PdfArray functionArray = function as PdfArray;
                                                  // The array length must equal the color space's
                                                  // component count. For example, an RGB space with
                                                  // NumComponents 3 accepts an array of three
                                                  // functions but throws on two. A one-item array in a
                                                  // three-component space also throws, even though the
                                                  // same function given alone would be accepted.
                                                  if (functionArray.ItemCount() == colorSpace.NumComponents)
                                                  {
                                                            functions = new LanvoDex.General.Render.Function.PDFFunction[functionArray.ItemCount()];
                                                            for (int i = 0; i < functionArray.ItemCount(); i++)
                                                                      functions[i] = LanvoDex.General.Render.Function.PDFFunction.cpi(functionArray.GetItemAt(i));
                                                  }
                                                  else
                                                            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
                                        }
                              }
                              // The dispatchers read this number again, so this cached value is
                              // refreshed before each use.
                              shadingType = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfNumber;
                              antiAlias = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5));
                              extend = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5));
          }

          [System.Runtime.CompilerServices.SpecialName]
          internal bool GetReady()
          {
                    return ready;
          }

          [System.Runtime.CompilerServices.SpecialName]
          internal void SetReady(bool value)
          {
                    ready = value;
          }

          /// <summary>
          /// Builds a renderer without a Graphics, leaving graphics null, so it supports only the
          /// non-painting paths. ready is stored before Initialize runs, and colorSpace is assigned
          /// first because Initialize may read NumComponents.
          /// </summary>
          internal ShadingRenderer(PdfDictionary shadingDictionary, LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace, bool ready)
          {
                    this.shadingDictionary = shadingDictionary;
                    this.colorSpace = colorSpace;
                    this.SetReady(ready);
                    Initialize();
          }

          /// <summary>
          /// Reads the type number fresh from the dictionary and dispatches: 2 builds axial
          /// operations and 3 builds radial ones. It returns null when the dictionary is null, when
          /// the type entry is missing or not a PdfNumber, or for any other type value.
          /// </summary>
          internal ColorSpaceHolder BuildPaintOperations(GraphicsState3 graphicsState)
          {
                    ColorSpaceHolder operations = null;
                    if (shadingDictionary != null)
                    {
                              if (shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5)) != null && shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfNumber)
                              {
                                        shadingType = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfNumber;
                                        int type = shadingType.IntValue;
                                        switch (type)
                                        {
                                                  case 2:
                                                            operations = BuildAxialOperations(graphicsState);
                                                            break;
                                                  case 3:
                                                            operations = BuildRadialOperations(graphicsState);
                                                            break;
                                        }
                              }
                    }
                    return operations;
          }

          /// <summary>
          /// Builds a two-entry operation list. The first entry is the object built from rectangle
          /// p1, which spans the graphics-state area. The second is a RadialShading whose outline
          /// circle passes through that area's corners and whose two stops are the darkest and
          /// brightest of ten sampled colors. coords must hold at least six numbers and functions
          /// must be set.
          /// </summary>
          private ColorSpaceHolder BuildRadialOperations(GraphicsState3 graphicsState)
          {
                    ColorSpaceHolder tilingPattern = new ColorSpaceHolder();
                    tilingPattern.aneh();
                    FontSettings originalM = graphicsState.__nd029fa3a95e174a19934857f().__n9f14025af0065b30e47e23eb().__n4ec9599fc203d176a301536c();
                    float startValue = 0;
                    float endValue = 0;
                    // c through h are the six coords items in order.
                    float c = (coords.GetItemAt(0) as PdfNumber).FloatValue();
                    float d = (coords.GetItemAt(1) as PdfNumber).FloatValue();
                    float e = (coords.GetItemAt(2) as PdfNumber).FloatValue();
                    float f = (coords.GetItemAt(3) as PdfNumber).FloatValue();
                    float g = (coords.GetItemAt(4) as PdfNumber).FloatValue();
                    float h = (coords.GetItemAt(5) as PdfNumber).FloatValue();
                    // Without a domain both bounds stay 0, so step is 0 and all ten samples
                    // evaluate the function at 0, giving one color at both stops.
                    if (domain != null)
                    {
                              startValue = (domain.GetItemAt(0) as PdfNumber).FloatValue();
                              endValue = (domain.GetItemAt(1) as PdfNumber).FloatValue();
                    }
                    FontSettings m = GraphicsFactory.alme(1F, 0f, 0f, 1f, 0f, 0f, LanvoDex.General.Render.ViewLayer.LayerType.PS);
                    m.__n7902699be42c8a8e46fbbb45(originalM);
                    AffineMatrix reverseM = new AffineMatrix(1F, 0f, 0f, 1f, 0f, 0f);
                    m.__n7902699be42c8a8e46fbbb45(reverseM);

                    // The rectangle runs from the origin to the two graphics-state values that
                    // also size the circle below. Its built object is added first in the returned
                    // list.
                    PathBuilder2 p1 = GraphicsFactory.almg(LanvoDex.General.Render.ViewLayer.LayerType.PS);
                    p1.__n2c624232cdd221771294dfbb(0, 0);
                    p1.__n19581e27de7ced00ff1ce50b(0, graphicsState.__n7688b6ef52555962d008fff8());
                    p1.__n19581e27de7ced00ff1ce50b(graphicsState.__nc837649cce43f2729138e72c(), graphicsState.__n7688b6ef52555962d008fff8());
                    p1.__n19581e27de7ced00ff1ce50b(graphicsState.__nc837649cce43f2729138e72c(), 0);

                    PathBuilder2 p2 = GraphicsFactory.almg(LanvoDex.General.Render.ViewLayer.LayerType.PS);
                    p2.__n2c624232cdd221771294dfbb(c, d);
                    p2.__n19581e27de7ced00ff1ce50b(c, g);
                    p2.__n19581e27de7ced00ff1ce50b(f, g);
                    p2.__n19581e27de7ced00ff1ce50b(f, d);

                    GetBackgroundColor();
                    // Ten samples are taken. For a domain of 0..1, step is 0.1 and the loop
                    // evaluates at 1.0, 0.9, and so on down to 0.1.
                    const int count = 10;
                    float step = (endValue - startValue) / count;

                    ColorSample c1 = new ColorSample();
                    ColorSample cn = new ColorSample();
                    // The loop counts down from count, so the first sample (at the domain's end)
                    // seeds both c1 and cn before any comparison.
                    for (int i = count; i > 0; --i)
                    {
                              ColorSample cm = new ColorSample(EvaluateColor(new float[] { startValue + step * i }, functions, colorSpace));
                              if (i == count)
                                        c1 = cn = cm;
                              else
                              {
                                        var bcn = (System.Drawing.Color)cn.__n811786ad1ae74adfdd20dd03();
                                        float outputBrightness = bcn.GetBrightness();
                                        var bc1 = (System.Drawing.Color) c1.__n811786ad1ae74adfdd20dd03();
                                        float inputBrightness = bc1.GetBrightness();
                                        var bcm = (System.Drawing.Color)cm.__n811786ad1ae74adfdd20dd03();
                                        float colorBrightness = bcm.GetBrightness();
                                        // c1 only ever moves to a darker sample and cn only to a
                                        // brighter one, and a sample darker than c1 can never be
                                        // brighter than cn. So after the loop c1 holds the minimum
                                        // and cn the maximum GetBrightness. For example,
                                        // brightnesses 0.8, 0.5, 0.9 in that order leave c1 at 0.5
                                        // and cn at 0.9.
                                        if (inputBrightness > colorBrightness)
                                                  c1 = cm;
                                        else if (outputBrightness < colorBrightness)
                                                  cn = cm;
                              }
                    }

                    // radius2 is half the diagonal of the box from (0,0) to the two graphics-state
                    // values. For values 300 and 400 the diagonal is 500, so radius2 is 250, and
                    // the center below is (150, 200).
                    float radius2 = ((float)System.Math.Sqrt(System.Math.Pow(graphicsState.__nc837649cce43f2729138e72c(), 2) + System.Math.Pow(graphicsState.__n7688b6ef52555962d008fff8(), 2)) / 2);
                    float centerX2 = graphicsState.__nc837649cce43f2729138e72c() / 2;
                    float centerY2 = graphicsState.__n7688b6ef52555962d008fff8() / 2;
                    // These margins grow the box into a square centered on the box center with
                    // side 2 * radius2. With the example values, xRadiusLen is 100 and yRadiusLen
                    // is 50, giving bounds (-100, -50, 500, 500): a circle of radius 250 through
                    // all four box corners.
                    float xRadiusLen = radius2 - centerX2;
                    float yRadiusLen = radius2 - centerY2;

                    ActionSource path = new ActionSource();
                    System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(-xRadiusLen, -yRadiusLen, graphicsState.__nc837649cce43f2729138e72c() + xRadiusLen * 2, graphicsState.__n7688b6ef52555962d008fff8() + yRadiusLen * 2);
                    // ComputeBezierCircle writes indices 0 to 12, so the array needs exactly 13
                    // points for a closed four-segment outline.
                    System.Drawing.PointF[] pfs = new System.Drawing.PointF[13];
                    ComputeBezierCircle(bounds, pfs);
                    PathBuilder rect = new PathBuilder();
                    rect.ntm(pfs);
                    path.ihh(rect);
                    // The gradient is centered on the box center, which is also the circle's
                    // center, so the outline is concentric with the gradient origin.
                    RadialShading radialShading = new RadialShading(path, new System.Drawing.PointF(centerX2, centerY2));
                    System.Collections.Generic.List<ColorStop> colorblend = new System.Collections.Generic.List<ColorStop>();
                    // The darkest sample goes at stop position 0 and the brightest at position 1;
                    // only these two stops are used, whatever the function's shape between them.
                    colorblend.Add(new ColorStop(ArgbColor.aaow((int) c1.jvl(), (int) c1.jvm(), (int) c1.jvn()), 0f));
                    colorblend.Add(new ColorStop(ArgbColor.aaow((int)cn.jvl(), (int)cn.jvm(), (int)cn.jvn()), 1f));
                    radialShading.wbz(colorblend.ToArray());
                    // The rectangle object precedes the shading in aneg, and callers receive them
                    // in that order.
                    tilingPattern.aneg.Add(p1.__n811786ad1ae74adfdd20dd03());
                    tilingPattern.aneg.Add(radialShading);
                    return tilingPattern;
          }

          /// <summary>
          /// Writes 13 points outlining an ellipse inscribed in rect as four cubic Bezier segments.
          /// It starts at the left middle, passes through the top, right and bottom midpoints, and
          /// returns to the left middle. Points 0, 3, 6, 9 and 12 lie on the curve. The two points
          /// between each pair are control points, placed k times the width or height away from the
          /// on-curve point along the tangent. The caller must supply an array of at least 13
          /// points.
          /// </summary>
          internal static void ComputeBezierCircle(System.Drawing.RectangleF rect, System.Drawing.PointF[] points)
          {
                    // Example: for rect (0, 0, 100, 100), the offset is 27.61 in each direction.
                    // Point 1 is then (0, 22.39), point 2 is (22.39, 0) and point 3 is (50, 0).
                    float k = 0.2761424f;
                    System.Drawing.SizeF offset = new System.Drawing.SizeF(rect.Width * k, rect.Height * k);
                    System.Drawing.PointF center = new System.Drawing.PointF((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
                    points[0].X = points[1].X = points[11].X = points[12].X = rect.Left;
                    points[5].X = points[6].X = points[7].X = rect.Right;
                    points[2].X = points[10].X = center.X - offset.Width;
                    points[4].X = points[8].X = center.X + offset.Width;
                    points[3].X = points[9].X = center.X;
                    points[2].Y = points[3].Y = points[4].Y = rect.Top;
                    points[8].Y = points[9].Y = points[10].Y = rect.Bottom;
                    points[7].Y = points[11].Y = center.Y + offset.Height;
                    points[1].Y = points[5].Y = center.Y - offset.Height;
                    points[0].Y = points[12].Y = points[6].Y = center.Y;
          }

          /// <summary>
          /// Builds operations for an axial shading from four coords values. It maps the axis
          /// endpoints through the graphics-state matrix and the shading matrix, then evaluates
          /// colors at t0 and t1. AxialSegment objects for each end add their own entries through
          /// jvj. Last, a quad path spanning the two segments and a DestinationAction gradient with
          /// 51 stops are inserted at the front of the list.
          /// </summary>
          private ColorSpaceHolder BuildAxialOperations(GraphicsState3 graphicsState)
          {
                    ColorSpaceHolder tilingPattern = new ColorSpaceHolder();
                    // The list is cleared so that only the entries built below, including those
                    // the segments add, are returned.
                    tilingPattern.aneg.Clear();
                    FontSettings originalM = graphicsState.__nd029fa3a95e174a19934857f().__n9f14025af0065b30e47e23eb();
                    // Copies the six elements of the graphics state's matrix into a GDI+ matrix so
                    // it can be combined with the shading matrix.
                    FontSettings m = GraphicsFactory.alme(originalM.__n4fc82b26aecb47d2868c4efb(), originalM.__n6b51d431df5d7f141cbececc(), originalM.__n3fdba35f04dc8c462986c992(), originalM.__n8527a891e224136950ff32ca(), originalM.__ne629fa6598d732768f7c726b(), originalM.__nb17ef6d19c7a5b1ee83b907c(), LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus);

                    // Without a domain, t0 and t1 stay 0, so every stop below evaluates the
                    // function at 0 and the gradient is a single color.
                    float t0 = 0f;
                    float t1 = 0f;
                    float x0 = (coords.GetItemAt(0) as PdfNumber).FloatValue();
                    float y0 = (coords.GetItemAt(1) as PdfNumber).FloatValue();
                    float x1 = (coords.GetItemAt(2) as PdfNumber).FloatValue();
                    float y1 = (coords.GetItemAt(3) as PdfNumber).FloatValue();

                    if (domain != null)
                    {
                              t0 = (domain.GetItemAt(0) as PdfNumber).FloatValue();
                              t1 = (domain.GetItemAt(1) as PdfNumber).FloatValue();
                    }

                    // The axis endpoints become opposite corners of a rectangle: the first point
                    // added is (x0, y0) and the third is (x1, y1). This lets both be transformed
                    // together and read back by index.
                    PathBuilder2 p1 = GraphicsFactory.almg(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus);
                    p1.__n2c624232cdd221771294dfbb(x0, y0);
                    p1.__n19581e27de7ced00ff1ce50b(x0, y1);
                    p1.__n19581e27de7ced00ff1ce50b(x1, y1);
                    p1.__n19581e27de7ced00ff1ce50b(x1, y0);

                    // The combined matrix starts from identity, has the graphics-state matrix
                    // appended, and then the shading matrix (identity when absent) combined in.
                    FontSettings matrix = GraphicsFactory.alme(1f, 0f, 0f, 1f, 0f, 0f, LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus);
                    matrix.__n7902699be42c8a8e46fbbb45(m, System.Drawing.Drawing2D.MatrixOrder.Append);
                    matrix.__n7902699be42c8a8e46fbbb45(BuildShadingMatrix());
                    p1.__n19581e27de7ced00ff1ce50b(matrix);
                    System.Drawing.Drawing2D.GraphicsPath pathes = (System.Drawing.Drawing2D.GraphicsPath)p1.__n811786ad1ae74adfdd20dd03();
                    System.Drawing.PointF[] pf = pathes.PathPoints;

                    // Points 0 and 2 of the transformed path are read as the axis start and end in
                    // device space, and they replace the original coords values.
                    x0 = pf[0].X;
                    y0 = pf[0].Y;
                    x1 = pf[2].X;
                    y1 = pf[2].Y;
                    System.Drawing.Color c01 = EvaluateColor(new float[] { t0 }, functions, colorSpace);
                    System.Drawing.Color c1 = EvaluateColor(new float[] { t1 }, functions, colorSpace);
                    // Rebuilding from R, G and B alone makes both end colors fully opaque whatever
                    // alpha EvaluateColor returned.
                    System.Drawing.Color cStart = System.Drawing.Color.FromArgb((int)c01.R, (int)c01.G, (int)c01.B);
                    System.Drawing.Color cEnd = System.Drawing.Color.FromArgb((int)c1.R, (int)c1.G, (int)c1.B);
                    float deltaX = x1 - x0;
                    float deltaY = y1 - y0;
                    // With no extend array, both flags stay false.
                    bool[] extendFlags = new bool[2];
                    if (extend != null)
                              extendFlags = new bool[] { ((extend as PdfArray).GetItemAt(0) as PdfBoolean).abek(), ((extend as PdfArray).GetItemAt(1) as PdfBoolean).abek() };

                    // Each segment is anchored at the graphics-area corner on its own side of the
                    // axis. For example, when deltaX > 0 and deltaY < 0, the start segment's
                    // origin is (0, height-value) and the end segment's origin is (width-value,
                    // 0).
                    float originX = deltaX > 0f ? 0 : graphicsState.__nc837649cce43f2729138e72c();
                    float originY = deltaY > 0f ? 0 : graphicsState.__n7688b6ef52555962d008fff8();
                    AxialSegment startSegment = new AxialSegment(originX, originY, x0, y0, deltaX, deltaY, cStart);
                    // The start segment receives extend flag 0 and the end segment flag 1,
                    // matching the extend array's order.
                    startSegment.jvj(tilingPattern, graphicsState.__nc837649cce43f2729138e72c(), graphicsState.__n7688b6ef52555962d008fff8(), extendFlags[0]);
                    originX = deltaX < 0f ? 0 : graphicsState.__nc837649cce43f2729138e72c();
                    originY = deltaY < 0f ? 0 : graphicsState.__n7688b6ef52555962d008fff8();
                    AxialSegment endSegment = new AxialSegment(originX, originY, x1, y1, deltaX, deltaY, cEnd);
                    endSegment.jvj(tilingPattern, graphicsState.__nc837649cce43f2729138e72c(), graphicsState.__n7688b6ef52555962d008fff8(), extendFlags[1]);
                    // The quad joins the two points of the start segment and the two of the end
                    // segment, with the end segment's points taken in reverse order.
                    PathBuilder2 path1 = GraphicsFactory.almg(LanvoDex.General.Render.ViewLayer.LayerType.PS);
                    path1.__n2c624232cdd221771294dfbb(startSegment.jvi[0].X, startSegment.jvi[0].Y);
                    path1.__n19581e27de7ced00ff1ce50b(startSegment.jvi[1].X, startSegment.jvi[1].Y);
                    path1.__n19581e27de7ced00ff1ce50b(endSegment.jvi[1].X, endSegment.jvi[1].Y);
                    path1.__n19581e27de7ced00ff1ce50b(endSegment.jvi[0].X, endSegment.jvi[0].Y);
                    System.Drawing.Drawing2D.LinearGradientBrush xShading = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.PointF(x0, y0), new System.Drawing.PointF(x1, y1), cStart, cEnd);
                    DestinationAction sharedlestShading;
                    try
                    {
                              // The gradient rectangle spans from the transformed start point to
                              // the transformed end point, with the two opaque end colors.
                              sharedlestShading = new DestinationAction(new System.Drawing.RectangleF(x0, y0, x1 - x0, y1 - y0), ArgbColor.aaow(cStart), ArgbColor.aaow(cEnd));
                    }
                    finally
                    {
                              if (xShading != null)
                                        xShading.Dispose();
                    }
                    // 51 evenly spaced stops cover t0..t1 inclusive. For example, with t0 = 0 and
                    // t1 = 2, i = 25 evaluates t = 1 at position 0.5.
                    const int count = 50;
                    System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
                    for (int i = 0; i <= count; i++)
                    {
                              var t = t0 + i * (t1 - t0) / count;
                              var c = EvaluateColor(new float[] { t }, functions, colorSpace);
                              arrayList.Add(new ColorStop(ArgbColor.aaow((int)c.R, (int)c.G, (int)c.B), i * 1f / count));
                    }
                    sharedlestShading.wbz((ColorStop[])arrayList.ToArray(typeof(ColorStop)));
                    // Two inserts at index 0 leave the quad path's object first, the gradient
                    // second, and the segments' entries after them.
                    tilingPattern.aneg.Insert(0, sharedlestShading);
                    tilingPattern.aneg.Insert(0, path1.__n811786ad1ae74adfdd20dd03());
                    return tilingPattern;
          }

          /// <summary>
          /// Returns a new GDI+ brush for type 2 or 3, which the caller must dispose. It returns
          /// null when the dictionary or type entry is missing, when the type is another value, or
          /// when the chosen routine rejects the geometry (a zero-length axis, both radii not
          /// positive, or equal domain bounds). The matrix argument is passed on and applied only
          /// if it is a PdfArray of at least six numbers.
          /// </summary>
          internal System.Drawing.Brush CreateBrush(IEnabledCheck matrix)
          {
                    if (shadingDictionary != null && shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16)) != null && shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16)) is PdfNumber)
                    {
                              int type = (shadingType = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfNumber).IntValue;
                              switch (type)
                              {
                                        case 2:
                                                  return CreateAxialBrush(matrix);
                                        case 3:
                                                  return CreateRadialBrush(matrix);
                              }
                    }
                    return null;
          }

          /// <summary>
          /// Fills the current clip of graphics with the shading for type 2 or 3 and does nothing
          /// for other or missing types. It needs the constructor that receives a Graphics.
          /// </summary>
          internal void Paint()
          {
                    if (shadingDictionary != null && shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16)) != null && shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16)) is PdfNumber)
                    {
                              int type = (shadingType = shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfNumber).IntValue;
                              switch (type)
                              {
                                        case 2:
                                                  FillAxial();
                                                  break;
                                        case 3:
                                                  FillRadial();
                                                  break;
                              }
                    }
          }

          /// <summary>
          /// Turns parameter values into an opaque color. A single function's whole output goes
          /// through colorSpace.ToRGB and each channel is scaled by 255. With three functions, each
          /// one's first output forms a three-value input to ToRGB. With four, the first outputs go
          /// to CmykConverter.myy, bypassing the color space, and its r, g, b are cast to byte
          /// without scaling. Any other function count, including zero, yields opaque white.
          /// </summary>
          private System.Drawing.Color EvaluateColor(float[] input, LanvoDex.General.Render.Function.PDFFunction[] functions,
              LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace)
          {
                    if (functions.Length == 1)
                    {
                              float[] colorValue = functions[0].Calculate(input);
                              float[] calculate = colorSpace.ToRGB(colorValue);
                              // Scaling truncates toward zero: a converted value of 0.5 gives
                              // 127.5, which becomes byte 127.
                              return System.Drawing.Color.FromArgb(0xff, (byte)(calculate[2] * 255),
                                            (byte)(calculate[1] * 255), (byte)(calculate[0] * 255));
                    }
                    else
                    {
                              int length = functions.Length;
                              switch (length)
                              {
                                        case 3:
                                                  {
                                                      float red = functions[0].Calculate(input)[0];
                                                      float green = functions[1].Calculate(input)[0];
                                                      float blue = functions[2].Calculate(input)[0];
                                                      float[] value = colorSpace.ToRGB(new float[] { red, green, blue });
                                                      return System.Drawing.Color.FromArgb(0xff, (byte)(value[2] * 255),
                                                                    (byte)(value[1] * 255), (byte)(value[0] * 255));
                                                  }
                                        case 4:
                                                  {
                                                      float c = functions[0].Calculate(input)[0];
                                                      float m = functions[1].Calculate(input)[0];
                                                      float y = functions[2].Calculate(input)[0];
                                                      float k = functions[3].Calculate(input)[0];
                                                      double r;
                                                      double g;
                                                      double b;
                                                      CmykConverter.myy(c, m, y, k, out r, out g, out b);
                                                      return System.Drawing.Color.FromArgb(0xff, (byte) r,
                                                                    (byte) g, (byte) b);
                                                  }
                              }
                    }
                    return System.Drawing.Color.FromArgb(0xff, 0xff, 0xff, 0xff);
          }

          /// <summary>
          /// Converts explicit component values, such as the background array, with the same 255
          /// scaling as EvaluateColor's single-function branch. The value array is passed to ToRGB
          /// unchanged.
          /// </summary>
          private System.Drawing.Color ConvertColor(float[] values, LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace)
          {
                    float[] calculate = colorSpace.ToRGB(values);
                    return System.Drawing.Color.FromArgb(0xff, (byte)(calculate[2] * 255),
                                  (byte)(calculate[1] * 255), (byte)(calculate[0] * 255));
          }

          /// <summary>
          /// Projects point (px, py) onto the axis from (x0, y0) to (x1, y1) and maps the fraction
          /// s into t0..t1, clamping below 0 to t0 and above 1 to t1. Example: an axis from (0,0)
          /// to (10,0) with P = (4,3) gives s = 40 / 100 = 0.4, so the result is t0 + 0.4 * (t1 -
          /// t0). A zero-length axis gives 0/0 = NaN, which fails both comparisons and returns t1.
          /// </summary>
          private float ProjectOnAxis(float x0, float y0, float x1, float y1, float t0, float t1, float px,
              float py)
          {
                    float x = t0;
                    float dx1 = x1 - x0;
                    float dy1 = y1 - y0;
                    float dx2 = px - x0;
                    float dy2 = py - y0;

                    x = (dx1 * dx2 + dy1 * dy2) / (dx1 * dx1 + dy1 * dy1);
                    if (x < 0)
                              x = t0;
                    else if (x >= 0 && x <= 1)
                              x = t0 + (t1 - t0) * x;
                    else
                              x = t1;
                    return x;
          }

          /// <summary>
          /// Builds a unit-square linear gradient for a domain of four numbers (x0, y0, x1, y1),
          /// which default to 0, 1, 0, 1. The first color evaluates the functions at (y0, y1) and
          /// the second at (x0, x1). A six-number matrix is appended with its y translation
          /// negated. A matrix that is missing, not an array, or shorter than six items leaves
          /// identity values.
          /// </summary>
          private System.Drawing.Brush CreateFunctionBrush(IEnabledCheck matrix)
          {
                    float x0 = 0f;
                    float y0 = 1f;
                    float x1 = 0f;
                    float y1 = 1f;

                    if (domain != null)
                    {
                              x0 = (domain.GetItemAt(0) as PdfNumber).FloatValue();
                              y0 = (domain.GetItemAt(1) as PdfNumber).FloatValue();
                              x1 = (domain.GetItemAt(2) as PdfNumber).FloatValue();
                              y1 = (domain.GetItemAt(3) as PdfNumber).FloatValue();
                    }
                    // Both evaluations pass two inputs at once. With the default domain, c2 is the
                    // color at (1, 1) and c1 the color at (0, 0).
                    System.Drawing.Color c2 = EvaluateColor(new float[] { y0, y1 }, functions, colorSpace);
                    System.Drawing.Color c1 = EvaluateColor(new float[] { x0, x1 }, functions, colorSpace);
                    float scaleWidth = 1f;
                    float shearX = 0f;
                    float shearY = 0f;
                    float scaleHeight = 1f;
                    float transX = 0f;
                    float transY = 0f;
                    if (matrix != null && matrix is PdfArray)
                    {
                              PdfArray matrixArray = matrix as PdfArray;
                              if (matrixArray.ItemCount() >= 6)
                              {
                                        scaleWidth = (matrixArray.GetItemAt(0) as PdfNumber).FloatValue();
                                        shearX = (matrixArray.GetItemAt(1) as PdfNumber).FloatValue();
                                        shearY = (matrixArray.GetItemAt(2) as PdfNumber).FloatValue();
                                        scaleHeight = (matrixArray.GetItemAt(3) as PdfNumber).FloatValue();
                                        transX = (matrixArray.GetItemAt(4) as PdfNumber).FloatValue();
                                        transY = (matrixArray.GetItemAt(5) as PdfNumber).FloatValue();
                              }
                    }
                    System.Drawing.Drawing2D.LinearGradientBrush shading = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.RectangleF(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(1f, 1f)), c2, c1, 0f);
                    // Append applies the shading matrix after the brush's own unit-square
                    // geometry. transY is negated to match the flipped y direction used for GDI+
                    // brushes here.
                    shading.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(scaleWidth, shearX, shearY, scaleHeight, transX, -transY), System.Drawing.Drawing2D.MatrixOrder.Append);
                    return shading;
          }

          /// <summary>
          /// Builds a linear gradient brush from four coords values, sampling the functions at 51
          /// evenly spaced domain values. It returns null for a zero-length axis instead of
          /// building a gradient with identical endpoints. The y values are negated, and a matrix
          /// of at least six numbers is appended with its y translation negated.
          /// </summary>
          private System.Drawing.Brush CreateAxialBrush(IEnabledCheck matrix)
          {
                    float x0;
                    float y0;
                    float x;
                    float y;
                    x0 = (coords.GetItemAt(0) as PdfNumber).FloatValue();
                    y0 = (coords.GetItemAt(1) as PdfNumber).FloatValue();
                    x = (coords.GetItemAt(2) as PdfNumber).FloatValue();
                    y = (coords.GetItemAt(3) as PdfNumber).FloatValue();

                    if (x0 == x && y0 == y)
                              return null;

                    float d0 = 0f;
                    float d1 = 1f;
                    if (domain != null)
                    {
                              d0 = (domain.GetItemAt(0) as PdfNumber).FloatValue();
                              d1 = (domain.GetItemAt(1) as PdfNumber).FloatValue();
                    }
                    System.Drawing.Color color0 = EvaluateColor(new float[] { d0 }, functions, colorSpace);
                    System.Drawing.Color color1 = EvaluateColor(new float[] { d1 }, functions, colorSpace);
                    // 51 samples cover d0..d1 inclusive at positions i / 50. With the default
                    // domain, i = 10 evaluates 0.2 at position 0.2.
                    const int count = 50;
                    System.Drawing.Color[] colors = new System.Drawing.Color[count + 1];
                    float[] positions = new float[count + 1];
                    for (int i = 0; i <= count; i++)
                    {
                              float ratio = d0 + i * (d1 - d0) / count;
                              colors[i] = EvaluateColor(new float[] { ratio }, functions, colorSpace);
                              positions[i] = i * 1f / count;
                    }
                    System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
                    blend.Colors = colors;
                    blend.Positions = positions;
                    // The endpoints carry negated y values so the gradient runs in the flipped y
                    // direction. color0 and color1 set the brush's ends before InterpolationColors
                    // replaces them with the full blend.
                    System.Drawing.Drawing2D.LinearGradientBrush shading = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.PointF(x0, -y0), new System.Drawing.PointF(x, -y),
                                  color0, color1);
                    shading.InterpolationColors = blend;

                    if (matrix != null)
                    {
                              if (matrix is PdfArray)
                              {
                                        PdfArray co = matrix as PdfArray;
                                        // A matrix array with fewer than six items is ignored, and
                                        // the brush keeps its untransformed gradient.
                                        if (co.ItemCount() >= 6)
                                        {
                                                  float scaleWidth = (co.GetItemAt(0) as PdfNumber).FloatValue();
                                                  float shearX = (co.GetItemAt(1) as PdfNumber).FloatValue();
                                                  float shearY = (co.GetItemAt(2) as PdfNumber).FloatValue();
                                                  float scaleHeight = (co.GetItemAt(3) as PdfNumber).FloatValue();
                                                  float transX = (co.GetItemAt(4) as PdfNumber).FloatValue();
                                                  float transY = (co.GetItemAt(5) as PdfNumber).FloatValue();
                                                  shading.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(scaleWidth, shearX, shearY, scaleHeight, transX, -transY), System.Drawing.Drawing2D.MatrixOrder.Append);
                                        }
                              }
                    }
                    // TileFlipXY is set only for a purely vertical or horizontal axis longer than
                    // 1 unit. For example, (0,0) to (0,100) gets it, while a diagonal axis or one
                    // of length 1 or less keeps the default wrap mode.
                    if ((x0 == x && System.Math.Abs(y - y0) > 1f) || (y0 == y && System.Math.Abs(x - x0) > 1f))
                              shading.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
                    return shading;
          }

          /// <summary>
          /// Fills the whole current clip with a 51-stop linear gradient along the axis from
          /// coords. Without a domain it samples 0..1, otherwise d0..d1. Both branches build the
          /// same blend, with y negated, and dispose the brush right after filling. No shading
          /// matrix or extend setting is read here.
          /// </summary>
          private void FillAxial()
          {
                    float x0 = 0f;
                    float y0 = 0f;
                    float x1 = 0f;
                    float y1 = 0f;
                    x0 = (coords.GetItemAt(0) as PdfNumber).FloatValue();
                    y0 = (coords.GetItemAt(1) as PdfNumber).FloatValue();
                    x1 = (coords.GetItemAt(2) as PdfNumber).FloatValue();
                    y1 = (coords.GetItemAt(3) as PdfNumber).FloatValue();
                    float d0 = 0f;
                    float d1 = 1f;
                    System.Drawing.Color color0;
                    System.Drawing.Color color1;
                    if (domain == null)
                    {
                              color0 = EvaluateColor(new float[] { d0 }, functions, colorSpace);
                              color1 = EvaluateColor(new float[] { d1 }, functions, colorSpace);
                              const int count = 50;
                              System.Drawing.Color[] colors = new System.Drawing.Color[count + 1];
                              float[] positions = new float[count + 1];
                              for (int i = 0; i <= count; i++)
                              {
                                        float ratio = d0 + i * (d1 - d0) / count;
                                        colors[i] = EvaluateColor(new float[] { ratio }, functions, colorSpace);
                                        positions[i] = i * 1f / count;
                              }
                              System.Drawing.Drawing2D.ColorBlend colorblend = new System.Drawing.Drawing2D.ColorBlend();
                              colorblend.Colors = colors;
                              colorblend.Positions = positions;
                              System.Drawing.Drawing2D.LinearGradientBrush shading = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.PointF(x0, -y0), new System.Drawing.PointF(x1, -y1),
                                            color0, color1);
                              shading.InterpolationColors = colorblend;
                              // Filling graphics.Clip paints the entire current clip area, so the
                              // gradient's wrap behavior decides the color beyond the axis
                              // endpoints.
                              graphics.FillRegion(shading, graphics.Clip);
                              shading.Dispose();
                              return;
                    }
                    d0 = (domain.GetItemAt(0) as PdfNumber).FloatValue();
                    d1 = (domain.GetItemAt(1) as PdfNumber).FloatValue();
                    color0 = EvaluateColor(new float[] { d0 }, functions, colorSpace);
                    color1 = EvaluateColor(new float[] { d1 }, functions, colorSpace);
                    const int count1 = 50;
                    System.Drawing.Color[] colors1 = new System.Drawing.Color[count1 + 1];
                    float[] positions1 = new float[count1 + 1];
                    for (int i = 0; i <= count1; i++)
                    {
                              float ratio = d0 + i * (d1 - d0) / count1;
                              colors1[i] = EvaluateColor(new float[] { ratio }, functions, colorSpace);
                              positions1[i] = i * 1f / count1;
                    }
                    System.Drawing.Drawing2D.ColorBlend colorblend1 = new System.Drawing.Drawing2D.ColorBlend();
                    colorblend1.Colors = colors1;
                    colorblend1.Positions = positions1;
                    System.Drawing.Drawing2D.LinearGradientBrush shading1 =
                                  new System.Drawing.Drawing2D.LinearGradientBrush(
                                                new System.Drawing.PointF(x0, -y0), new System.Drawing.PointF(x1, -y1),
                                                color0, color1);
                    shading1.InterpolationColors = colorblend1;
                    graphics.FillRegion(shading1, graphics.Clip);
                    shading1.Dispose();
          }

          /// <summary>
          /// Adds a circle of the given radius centered on (x, y) as an ellipse in its bounding
          /// square. A zero or negative radius adds nothing, so the path can end up with fewer
          /// figures than the samples that produced them. Example: (10, 10, 5) adds an ellipse in
          /// the box (5, 5, 10, 10).
          /// </summary>
          private void AddCircle(float x, float y, float radius, System.Drawing.Drawing2D.GraphicsPath
              path)
          {
                    if (radius > 0)
                              path.AddEllipse(x - radius, y - radius, 2 * radius, 2 * radius);
          }

          /// <summary>
          /// Chooses a value from start and end using t0 and t1. When t0 is 0 it returns start.
          /// Otherwise, when t1 is 0 it returns end. In every other case it returns end - (end -
          /// start) / (t1 - t0). Example: start 0, end 10, t0 1, t1 3 gives 10 - 10 / 2 = 5.
          /// </summary>
          private float Interpolate(float start, float end, float t0, float t1)
          {
                    float x = 0;
                    if (t0 != 0)
                    {
                              if (t1 != 0)
                                        x = end - (end - start) / (t1 - t0);
                              else
                                        x = end;
                    }
                    else
                              x = start;
                    return x;
          }

          /// <summary>
          /// Builds a PathGradientBrush from a series of interpolated circles between the start and
          /// end circles in coords, one surround color per sample. It returns null when neither
          /// radius is positive or when the domain bounds are equal. A matrix of at least six
          /// numbers replaces the brush transform, with its y translation negated.
          /// </summary>
          private System.Drawing.Brush CreateRadialBrush(IEnabledCheck matrix)
          {
                    float d0 = 0f;
                    float d1 = 1f;
                    if (domain != null)
                    {
                              d0 = (domain.GetItemAt(0) as PdfNumber).FloatValue();
                              d1 = (domain.GetItemAt(1) as PdfNumber).FloatValue();
                    }

                    float x0 = (coords.GetItemAt(0) as PdfNumber).FloatValue();
                    float y0 = (coords.GetItemAt(1) as PdfNumber).FloatValue();
                    float r0 = (coords.GetItemAt(2) as PdfNumber).FloatValue();
                    float x1 = (coords.GetItemAt(3) as PdfNumber).FloatValue();
                    float y1 = (coords.GetItemAt(4) as PdfNumber).FloatValue();
                    float r1 = (coords.GetItemAt(5) as PdfNumber).FloatValue();

                    // The equal-bounds check also protects the pos division below, whose divisor
                    // is d1 - d0.
                    if (!(r0 > 0f) && !(r1 > 0f))
                              return null;
                    if (d1 == d0)
                              return null;

                    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                    const int maxSteps = 1000;
                    // The sample count follows the larger of the x and y distances between the
                    // centers, capped at 1000 and raised to at least 50. For example, centers
                    // (0,0) and (200,30) give 200 samples plus one. When both differences are
                    // negative, the count falls back to 50.
                    int maxRadius = (int) System.Math.Min(System.Math.Max(x1 - x0, y1 - y0), (float) maxSteps);
                    maxRadius = System.Math.Max(maxRadius, 50);
                    System.Drawing.Color[] colors = new System.Drawing.Color[maxRadius + 1];
                    int i = 0;
                    for (; i <= maxRadius; i++)
                    {
                              // pos always equals i / maxRadius, running 0..1 whatever the domain.
                              // Center and radius move linearly from the start circle to the end
                              // circle, and the color is evaluated at pos. With 50 samples, i = 25
                              // gives pos 0.5: the midpoint center and radius (r0 + r1) / 2.
                              float ratio = d0 + i * (d1 - d0) / maxRadius;
                              float pos = (ratio - d0) / (d1 - d0);
                              float x = x0 + pos * (x1 - x0);
                              float y = y0 + pos * (y1 - y0);
                              float r = r0 + pos * (r1 - r0);
                              System.Drawing.Color c = EvaluateColor(new float[] { pos }, functions, colorSpace);
                              colors[i] = c;
                              AddCircle(x, y, r, path);
                    }
                    System.Drawing.Drawing2D.PathGradientBrush shading = new System.Drawing.Drawing2D.PathGradientBrush(path);
                    // A zero start radius puts the gradient center at the start point with the
                    // color at d0; otherwise a zero end radius uses the end point and d1. When
                    // both radii are nonzero, the brush keeps its default center point and color.
                    if (r0 == 0f)
                    {
                              shading.CenterColor = EvaluateColor(new float[] { d0 }, functions, colorSpace);
                              shading.CenterPoint = new System.Drawing.PointF(x0, y0);
                    }
                    else if (r1 == 0f)
                    {
                              shading.CenterColor = EvaluateColor(new float[] { d1 }, functions, colorSpace);
                              shading.CenterPoint = new System.Drawing.PointF(x1, y1);
                    }
                    // Colors stay in sample order, from the start circle's color to the end
                    // circle's.
                    shading.SurroundColors = colors;
                    if (matrix != null)
                    {
                              if (matrix is PdfArray)
                              {
                                        PdfArray co = matrix as PdfArray;
                                        if (co.ItemCount() >= 6)
                                        {
                                                  float scaleWidth = (co.GetItemAt(0) as PdfNumber).FloatValue();
                                                  float shearX = (co.GetItemAt(1) as PdfNumber).FloatValue();
                                                  float shearY = (co.GetItemAt(2) as PdfNumber).FloatValue();
                                                  float scaleHeight = (co.GetItemAt(3) as PdfNumber).FloatValue();
                                                  float transX = (co.GetItemAt(4) as PdfNumber).FloatValue();
                                                  float transY = (co.GetItemAt(5) as PdfNumber).FloatValue();
                                                  // Transform is replaced outright, not appended, so
                                                  // any earlier transform on the brush is discarded.
                                                  shading.Transform = new System.Drawing.Drawing2D.Matrix(scaleWidth, shearX, shearY, scaleHeight, transX, -transY);
                                        }
                              }
                    }
                    return shading;
          }

          /// <summary>
          /// Builds the same circle-sampled PathGradientBrush as CreateRadialBrush, then paints it
          /// over the whole current clip. It returns without drawing when neither radius is
          /// positive or the domain bounds are equal. When extend is an array, it may first fill
          /// the clip with a solid end color.
          /// </summary>
          private void FillRadial()
          {
                    float d0 = 0f;
                    float d1 = 1f;
                    if (domain != null)
                    {
                              d0 = (domain.GetItemAt(0) as PdfNumber).FloatValue();
                              d1 = (domain.GetItemAt(1) as PdfNumber).FloatValue();
                    }
                    float x0 = (coords.GetItemAt(0) as PdfNumber).FloatValue();
                    float y0 = (coords.GetItemAt(1) as PdfNumber).FloatValue();
                    float r0 = (coords.GetItemAt(2) as PdfNumber).FloatValue();
                    float x1 = (coords.GetItemAt(3) as PdfNumber).FloatValue();
                    float y1 = (coords.GetItemAt(4) as PdfNumber).FloatValue();
                    float r1 = (coords.GetItemAt(5) as PdfNumber).FloatValue();

                    if (!(r0 > 0f) && !(r1 > 0f))
                              return;
                    if (d1 == d0)
                              return;

                    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                    const int maxSteps = 1000;
                    int maxRadius = (int) System.Math.Min(System.Math.Max(x1 - x0, y1 - y0), (float) maxSteps);
                    maxRadius = System.Math.Max(maxRadius, 50);
                    System.Drawing.Color[] colors = new System.Drawing.Color[maxRadius + 1];
                    for (int i = 0; i <= maxRadius; i++)
                    {
                              float ratio = d0 + i * (d1 - d0) / maxRadius;
                              float pos = (ratio - d0) / (d1 - d0);
                              float x = x0 + pos * (x1 - x0);
                              float y = y0 + pos * (y1 - y0);
                              float r = r0 + pos * (r1 - r0);
                              System.Drawing.Color c = EvaluateColor(new float[] { pos }, functions, colorSpace);
                              colors[i] = c;
                              AddCircle(x, y, r, path);
                    }
                    System.Drawing.Drawing2D.PathGradientBrush shading1 = new System.Drawing.Drawing2D.PathGradientBrush(path);
                    if (r0 == 0f)
                    {
                              shading1.CenterColor = EvaluateColor(new float[] { d0 }, functions, colorSpace);
                              shading1.CenterPoint = new System.Drawing.PointF(x0, y0);
                    }
                    else if (r1 == 0f)
                    {
                              shading1.CenterColor = EvaluateColor(new float[] { d1 }, functions, colorSpace);
                              shading1.CenterPoint = new System.Drawing.PointF(x1, y1);
                    }
                    shading1.SurroundColors = colors;
                    // The solid fill runs before the gradient so the gradient paints on top of it.
                    // It happens only when the end circle is larger than the start circle. Extend
                    // flag 1 takes precedence and fills with the color at d1; otherwise flag 0
                    // fills with the color at d0. Example: r0 = 10, r1 = 50 and extend [false
                    // true] fill the clip with the d1 color first.
                    if ((extend as PdfArray) != null)
                    {
                              System.Drawing.Color extendColor = System.Drawing.Color.Empty;
                              if (r1 > r0)
                              {
                                        if (((extend as PdfArray).GetItemAt(1) as PdfBoolean).abek())
                                                  extendColor = EvaluateColor(new float[] { d1 }, functions, colorSpace);
                                        else if (((extend as PdfArray).GetItemAt(0) as PdfBoolean).abek())
                                                  extendColor = EvaluateColor(new float[] { d0 }, functions, colorSpace);
                              }
                              // Color.Empty marks that neither flag applied, so no extra fill is
                              // drawn.
                              if (extendColor != System.Drawing.Color.Empty)
                                        graphics.FillRegion(new System.Drawing.SolidBrush(extendColor), graphics.Clip);
                    }
                    graphics.FillRegion(shading1, graphics.Clip);
          }

          /// <summary>
          /// Reads decoding parameters and walks a stream of flagged records. Three optional
          /// integer entries are read through StreamDecoder.pkv; the first two default to 8 and the
          /// third value is discarded. Records are read only when the dictionary is a
          /// ContentStream.
          /// </summary>
          private void ReadMeshData()
          {
                    int bitsPerCoordinate = 8;
                    if (shadingDictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                              bitsPerCoordinate = StreamDecoder.pkv(shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 4))).IntValue();
                    int bitsPerSample = 8;
                    if (shadingDictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                              bitsPerSample = StreamDecoder.pkv(shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 4))).IntValue();
                    if (shadingDictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                              StreamDecoder.pkv(shadingDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 4))).IntValue();
                    if (shadingDictionary is ContentStream)
                    {
                              ContentStream pdfStream = shadingDictionary as ContentStream;
                              pdfStream.snw();
                              // The stream position is reset to 0 before wrapping it, so reading
                              // starts at the first byte whatever position earlier use left.
                              pdfStream.snq().Position = 0L;
                              pdfStream.sns();
                              ByteReader2 stream = new ByteReader2(pdfStream.snq());
                              // The reader gets the two bit widths read above, which stay at 8
                              // when their entries are absent.
                              StreamDecoder2 reader = new StreamDecoder2(stream, bitsPerCoordinate, bitsPerSample);
                              DecodeBuffer current = new DecodeBuffer();
                              byte type = reader.xgr();
                              // Each flag byte selects how the next record is read: 0 reads one on
                              // its own, and 1, 2 and 3 each pass the current record to a
                              // different reader call. Since a byte cannot be negative, the loop
                              // ends only at the first flag above 3.
                              while (type <= 3)
                              {
                                        switch (type)
                                        {
                                                  case 0:
                                                            current = reader.xgs();
                                                            break;
                                                  case 1:
                                                            current = reader.xgs(current);
                                                            break;
                                                  case 2:
                                                            current = reader.xgr(current);
                                                            break;
                                                  case 3:
                                                            current = reader.xgt(current);
                                                            break;
                                        }
                                        type = reader.xgr();
                              }
                    }
          }
}
