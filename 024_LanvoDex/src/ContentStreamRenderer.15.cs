/*
 * Interprets one parsed content stream and draws it through a GraphicsEngine. RenderContentStreams
 * switches the thread to the invariant culture and draws an annotation array from the resources in
 * two passes, one before and one after the content. Between the passes, ProcessOperator looks up
 * each operator name in a static table and dispatches it to a handler that parses the string
 * operands and forwards them to the engine. Nested content such as XObjects, field values,
 * appearance streams, Type 3 glyphs and soft masks is drawn by ContentElement or child
 * ContentStreamRenderer instances that share the same engine, so every SaveState must be matched
 * by a RestoreState across them. Text handlers keep textMatrixChanged, flipMatrix and type3Matrix
 * in step so a Type 3 show can continue from the previous one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Threading;

internal class ContentStreamRenderer : IDrawingOptions, System.IDisposable
{
    private LanvoDex.General.Render.ImageQualityMode imageQuality;
    private System.Drawing.PointF currentPoint;
    private GraphicsEngine renderer;
    /// <summary>
    /// Set to true by ApplyTextMatrix and passed to RenderString as applyWidth, where it decides
    /// whether font.swx() is added as extra width to the measured run.
    /// </summary>
    internal bool PendingTransform;
    private ContentElementList contentElements;
    /// <summary>
    /// Written only by SetFont, from the second-to-last operand with every '/' removed.
    /// </summary>
    private string fontName;
    /// <summary>
    /// Written only by SetFont and never zero there, because zero is replaced by 0.001. A negative
    /// value, together with negative a and d in the text matrix, turns on the sign flips in
    /// SetTextMatrix and MoveText.
    /// </summary>
    private float fontSize;
    /// <summary>
    /// Recreated as identity on each SetTextMatrix call. It holds the unflipped a, b, c and d with
    /// zero offsets only when the font size and both diagonal entries are negative. MoveText and
    /// the Type 3 branch of ShowText read it.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix flipMatrix;
    /// <summary>
    /// True after any operator that moves or re-parameterises the text position. While it is false,
    /// the Type 3 branch of ShowText reapplies type3Matrix so consecutive shows continue from the
    /// last glyph run.
    /// </summary>
    private bool textMatrixChanged;
    /// <summary>
    /// Built after a Type 3 show from flipMatrix and the font's fnd offset. It is set to null (not
    /// disposed) by operator cases 4 and 5 and released in Dispose2.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix type3Matrix;
    private bool useShapeMask;
    private ResourceDictionary2 resources;
    private ResourceDictionary2 parentResources;
    /// <summary>
    /// When true, operator case 30 uses the ContentElement.xgo overload that returns a
    /// Type3FontGraphics, stores it in type3Graphics and hands it this renderer's content list.
    /// </summary>
    private bool isInCacheMode;
    private LanvoDex.General.Render.Font.Type3FontGraphics type3Graphics;
    /// <summary>
    /// Passed to element.xgm by DrawXObject unless suspended. When true, the opacity entries in
    /// ApplyGraphicsStateEntry scale their alpha by fillAlpha.
    /// </summary>
    private bool skipRendering;
    private bool isSuspended;
    internal PdfDictionary CurrentFontDict;
    private bool isFilling;
    /// <summary>
    /// The last brush built by ApplyPattern or ApplyTilingPattern. SetColor checks it for null
    /// right after ApplyPattern to decide whether to fall back to white.
    /// </summary>
    private System.Drawing.Brush patternBrush;
    /// <summary>
    /// Characters removed from an operator name in ProcessOperator before the table lookup.
    /// </summary>
    private char[] brackets;
    private float charSpacing;
    /// <summary>
    /// Initialised to 100 only by the first constructor. The other constructors leave it at 0. It
    /// is read back through Opacity().
    /// </summary>
    private float horizontalScale;
    private ClipRegion clipRegion;
    private float leading;
    internal PageImageRenderer page;
    private Dictionary<string, object> fontResources;
    private Dictionary<string, object> xObjectResources;
    /// <summary>
    /// Created only by the first constructor. Under the other two it stays null, and the FillColor
    /// setter then does nothing.
    /// </summary>
    private ColorState colorState;
    /// <summary>
    /// Set from text rendering mode 3 in operator case 17. While true, case 7 is skipped, and
    /// ShowText and RenderString treat Type 3 fonts like other fonts.
    /// </summary>
    internal bool IsSuppressed;
    /// <summary>
    /// Set from text rendering mode 7 in operator case 17. The next case 30 or 31 only clears it
    /// and draws nothing.
    /// </summary>
    private bool isPaintingPath;
    private bool isTextClipping;
    private bool isOutlineMode;
    private ContentStreamRenderer parentRenderer;
    /// <summary>
    /// Copied from the RenderContentStreams argument and read back through IsDashed.
    /// </summary>
    private bool renderFlag;
    private bool isClipPending;
    private bool disposed;
    private float lineScale = 1f;
    internal string PendingName = "";
    /// <summary>
    /// Alpha in the 0 to 255 range. ApplyGraphicsStateEntry multiplies new opacity alphas by it
    /// when skipRendering is set.
    /// </summary>
    private int fillAlpha = 255;
    private int strokeAlpha = 255;

    // constructor
    public ContentStreamRenderer(ContentElementList contentToken, ResourceDictionary2 resources, PageImageRenderer documentPage, bool page) : base()
    {
        this.brackets = new char[] { '(', ')', '[', ']', '<', '>' };
        this.charSpacing = 0F;
        this.horizontalScale = 100F;
        this.colorState = new ColorState();
        this.contentElements = contentToken;
        this.resources = resources;
        this.currentPoint = System.Drawing.PointF.Empty;
        this.page = documentPage;
        this.renderer = new GraphicsEngine(documentPage, new RenderSurface(), page);
        this.renderer.ally(true);
    }
    // constructor2
    public ContentStreamRenderer(ContentElementList contentToken, ResourceDictionary2 resources, GraphicsEngine graph, PageImageRenderer page, bool section, ResourceDictionary2 all) : base()
    {
        this.brackets = new char[] { '(', ')', '[', ']', '<', '>' };
        this.charSpacing = 0F;
        this.contentElements = contentToken;
        this.resources = resources;
        this.parentResources = all;
        this.currentPoint = System.Drawing.PointF.Empty;
        this.page = page;
        this.renderer = graph;
        this.renderer.ally(true);
    }
    // constructor3
    public ContentStreamRenderer(ContentElementList contentToken, ResourceDictionary2 resources, PageImageRenderer page) : base()
    {
        this.contentElements = contentToken;
        this.resources = resources;
        this.page = page;
    }

    internal bool IsClipPending()
    {
        return this.isClipPending;
    }
    internal void IsClipPending(bool value)
    {
        this.isClipPending = value;
    }
    internal LanvoDex.General.Render.ImageQualityMode ImageQuality()
    {
        return this.imageQuality;
    }
    internal void ImageQuality(LanvoDex.General.Render.ImageQualityMode value)
    {
        this.imageQuality = value;
    }
    public bool IsDashed()
    {
        return this.renderFlag;
    }
    public void Opacity(bool value)
    {
        this.renderFlag = value;
    }
    internal bool SkipRendering()
    {
        return this.skipRendering;
    }
    internal void SkipRendering(bool value)
    {
        this.skipRendering = value;
    }
    internal bool IsSuspended()
    {
        return this.isSuspended;
    }
    internal void IsSuspended(bool value)
    {
        this.isSuspended = value;
    }
    internal int FillAlpha()
    {
        return this.fillAlpha;
    }
    internal void FillAlpha(int value)
    {
        this.fillAlpha = value;
    }
    internal int StrokeAlpha()
    {
        return this.strokeAlpha;
    }
    internal bool IsInCacheMode()
    {
        return this.isInCacheMode;
    }
    internal void IsInCacheMode(bool value)
    {
        this.isInCacheMode = value;
    }
    internal LanvoDex.General.Render.Font.Type3FontGraphics Type3Graphics()
    {
        return this.type3Graphics;
    }
    internal void Type3Graphics(LanvoDex.General.Render.Font.Type3FontGraphics value)
    {
        this.type3Graphics = value;
    }
    public ResourceDictionary2 ParentResources()
    {
        return this.parentResources;
    }
    public ResourceDictionary2 Dash()
    {
        return this.resources;
    }
    internal bool IsFilling()
    {
        return this.isFilling;
    }
    internal void IsFilling(bool value)
    {
        this.isFilling = value;
    }
    public System.Drawing.PointF Center()
    {
        return this.currentPoint;
    }
    public void CurrentPoint(System.Drawing.PointF value)
    {
        this.currentPoint = value;
    }
    /// <summary>
    /// Returns a new Matrix built from the six components of alma().__n59e19706d51d39f66711c265(),
    /// so each call allocates a matrix that the caller owns and can dispose.
    /// </summary>
    public System.Drawing.Drawing2D.Matrix GetTextMatrix()
    {
        return new System.Drawing.Drawing2D.Matrix(this.Renderer().alma().__n59e19706d51d39f66711c265().__n4fc82b26aecb47d2868c4efb(), this.Renderer().alma().__n59e19706d51d39f66711c265().__n6b51d431df5d7f141cbececc(), this.Renderer().alma().__n59e19706d51d39f66711c265().__n3fdba35f04dc8c462986c992(), this.Renderer().alma().__n59e19706d51d39f66711c265().__n8527a891e224136950ff32ca(), this.Renderer().alma().__n59e19706d51d39f66711c265().__ne629fa6598d732768f7c726b(), this.Renderer().alma().__n59e19706d51d39f66711c265().__nb17ef6d19c7a5b1ee83b907c());
    }
    /// <summary>
    /// Reads the double held by alma().__n785f3ec7eb32f30b90cd0fcf, the same member MoveText
    /// overwrites with the absolute font size. ShowText multiplies the Type 3 offset by this value.
    /// </summary>
    public float Thickness()
    {
        return (float)this.Renderer().alma().__n785f3ec7eb32f30b90cd0fcf();
    }
    public void Thickness(float value)
    {
        this.Renderer().alma().__n785f3ec7eb32f30b90cd0fcf((double)value);
    }
    internal float LineScale()
    {
        return this.lineScale;
    }
    internal void LineScale(float value)
    {
        this.lineScale = value;
    }
    internal bool UseShapeMask()
    {
        return this.useShapeMask;
    }
    internal void UseShapeMask(bool value)
    {
        this.useShapeMask = value;
    }
    /// <summary>
    /// Replaces an empty colour with opaque black (alpha 255, RGB 0,0,0) before returning, so
    /// callers never receive Color.Empty. This getter reads colorState without a null check.
    /// </summary>
    internal System.Drawing.Color FillColor()
    {
        if (this.colorState.pmj().IsEmpty) {
            this.colorState.pmk(System.Drawing.Color.FromArgb(255, 0, 0, 0));
        }
        return this.colorState.pmj();
    }
    internal void FillColor(System.Drawing.Color value)
    {
        if (this.colorState != null) {
            this.colorState.pmk(value);
        }
    }
    internal ColorState GraphicsState()
    {
        return this.colorState;
    }
    public GraphicsEngine Renderer()
    {
        return this.renderer;
    }
    /// <summary>
    /// Casts the colour held by allz().__n0e17daca5f3e175f448bacac(). SetColor copies this value
    /// into FillColor just before it applies a pattern named in a fourth operand.
    /// </summary>
    public System.Drawing.Color Tint()
    {
        return (System.Drawing.Color)this.Renderer().allz().__n0e17daca5f3e175f448bacac().__n811786ad1ae74adfdd20dd03();
    }
    public void StrokeColor(System.Drawing.Color value)
    {
        this.Renderer().allz().__nf5ca38f748a1d6eaf726b8a4((FontReference)new ColorHolder(value));
    }
    internal float CharSpacing()
    {
        return this.charSpacing;
    }
    internal void CharSpacing(float value)
    {
        this.charSpacing = value;
    }
    public float Opacity()
    {
        return this.horizontalScale;
    }
    public void HorizontalScale(float value)
    {
        this.horizontalScale = value;
    }
    internal float Leading()
    {
        return this.leading;
    }
    internal void Leading(float value)
    {
        this.leading = value;
    }
    /// <summary>
    /// Built once from the page resources' "$" category and cached for the life of this renderer,
    /// so later edits to the page resources are not seen.
    /// </summary>
    internal Dictionary<string, object> FontResources()
    {
        if (this.fontResources == null) {
            this.fontResources = this.GetResourceCategory((PdfDictionary)this.page.Page().GetResources(), "$");
        }
        return this.fontResources;
    }
    /// <summary>
    /// Same lazy cache as FontResources, but for the "%" category.
    /// </summary>
    internal Dictionary<string, object> XObjectResources()
    {
        if (this.xObjectResources == null) {
            this.xObjectResources = this.GetResourceCategory((PdfDictionary)this.page.Page().GetResources(), "%");
        }
        return this.xObjectResources;
    }
    internal bool IsPaintingPath()
    {
        return this.isPaintingPath;
    }
    internal PageImageRenderer CurrentPage()
    {
        return this.page;
    }
    internal bool IsTextClipping()
    {
        return this.isTextClipping;
    }
    internal void IsTextClipping(bool value)
    {
        this.isTextClipping = value;
    }
    internal bool IsOutlineMode()
    {
        return this.isOutlineMode;
    }
    internal void IsOutlineMode(bool value)
    {
        this.isOutlineMode = value;
    }
    internal ContentStreamRenderer ParentRenderer()
    {
        return this.parentRenderer;
    }
    internal void ParentRenderer(ContentStreamRenderer value)
    {
        this.parentRenderer = value;
    }

    /// <summary>
    /// Uses the graphics context from allx() and throws InvalidOperationException if it is null.
    /// float.Parse follows the thread culture, which RenderContentStreams sets to invariant before
    /// any operator runs.
    /// </summary>
    private void AppendBezier(string[] operands)
    {
        PdfGraphicsContext context = this.Renderer().allx().__n81b8a03f97e8787c53fe1a86();
        if (context == null) {
            throw new System.InvalidOperationException();
        }
        context.__n2c624232cdd221771294dfbb(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]), float.Parse(operands[4]), float.Parse(operands[5]));
    }
    /// <summary>
    /// Same guard as AppendBezier, but passes four parsed operands to a different context member.
    /// </summary>
    private void AppendBezierToEnd(string[] operands)
    {
        PdfGraphicsContext context = this.Renderer().allx().__n81b8a03f97e8787c53fe1a86();
        if (context == null) {
            throw new System.InvalidOperationException();
        }
        context.__n7902699be42c8a8e46fbbb45(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]));
    }
    /// <summary>
    /// Calls the same context member as AppendBezier, through its four-argument overload.
    /// </summary>
    private void AppendBezierFromStart(string[] operands)
    {
        PdfGraphicsContext context = this.Renderer().allx().__n81b8a03f97e8787c53fe1a86();
        if (context == null) {
            throw new System.InvalidOperationException();
        }
        context.__n2c624232cdd221771294dfbb(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]));
    }
    /// <summary>
    /// Passes the first two operands as a point to the context. Missing operands throw
    /// IndexOutOfRangeException, and non-numeric ones throw FormatException.
    /// </summary>
    private void AppendPoint(string[] operands)
    {
        PdfGraphicsContext context = this.Renderer().allx().__n81b8a03f97e8787c53fe1a86();
        if (context == null) {
            throw new System.InvalidOperationException();
        }
        context.__n19581e27de7ced00ff1ce50b(float.Parse(operands[0]), float.Parse(operands[1]));
    }
    /// <summary>
    /// Converts every operand to float. One non-numeric token makes ConvertAll throw before
    /// anything reaches the engine.
    /// </summary>
    private void SetOperandArray(string[] operands)
    {
        float[] array = Array.ConvertAll<string, float>(operands, new Converter<string, float>(float.Parse));
        this.Renderer().ally(array);
    }
    /// <summary>
    /// Only the first operand, the bracketed array text, is parsed. Any further operand is not
    /// read.
    /// </summary>
    private void SetDashPattern(string[] operands)
    {
        if (operands != null && operands.Length > 0) {
            this.Renderer().alml(this.ParseDashArray(operands[0]));
        }
    }
    /// <summary>
    /// Removes the brackets, turns tabs into spaces and splits on single spaces, so repeated spaces
    /// produce empty parts that are skipped. Only positive numbers are kept, and unparsable parts
    /// are dropped silently. For example, "[3 0 2]" gives {3, 2}, "[4]" becomes {4, 4} because a
    /// single entry is duplicated, and "[]" gives an empty array.
    /// </summary>
    private float[] ParseDashArray(string value)
    {
        float[] array = new float[0];
        string text = value.TrimStart(new char[] { '[' });
        value = text.TrimEnd(new char[] { ']' });
        value = value.Replace("\t", " ");
        string[] parts = value.Split(new char[] { ' ' });
        List<float> list = new List<float>();
        if (parts.Length <= 0) {
            return array;
        }
        for (int i = 0; i < parts.Length; i++) {
            string part = parts[i];
            if (part == "") {
                continue;
            }
            try
            {
                float item = float.Parse(part);
                if (item > 0F) {
                    list.Add(item);
                }
            }
            catch (System.Exception)
            {
            }
        }
        if (list.Count == 1) {
            list.Add(list[0]);
        }
        array = new float[list.Count];
        for (int i = 0; i < list.Count; i++) {
            array[i] = list[i];
        }
        return array;
    }
    /// <summary>
    /// The sign flip applies only when SetTextMatrix recorded a flipped matrix for a negative font
    /// size. In that case both offsets are negated, so "5 10" moves by -5,-10, and the engine
    /// member read by Thickness receives the absolute font size.
    /// </summary>
    private void MoveText(string[] operands, bool setLeading)
    {
        float num = float.Parse(operands[0]);
        float num2 = float.Parse(operands[1]);
        if (this.fontSize < 0F && this.flipMatrix != null && this.flipMatrix.Elements[0] < 0F && this.flipMatrix.Elements[3] < 0F) {
            num = -num;
            num2 = -num2;
            this.Renderer().alma().__n785f3ec7eb32f30b90cd0fcf((double)System.Math.Abs(this.fontSize));
        }
        // Operator case 11 passes true and goes to almd, and case 12 passes false and goes to
        // almc. Both carry the same two-element offset.
        if (setLeading) {
            this.Renderer().almd(new float[] { num, num2 });
        } else {
            this.Renderer().almc(new float[] { num, num2 });
        }
    }
    /// <summary>
    /// Calls the argument-less almd, which operator cases 6 and 7 use before any text is shown.
    /// </summary>
    private void NextLine()
    {
        this.Renderer().almd();
    }
    /// <summary>
    /// Operands are x, y, width and height in that order. After the rectangle is added, the current
    /// point becomes its x, y corner.
    /// </summary>
    private void AppendRectangle(string[] operands)
    {
        float num = float.Parse(operands[0]);
        float num2 = float.Parse(operands[1]);
        float num3 = float.Parse(operands[2]);
        float num4 = float.Parse(operands[3]);
        this.Renderer().ally(num, num2, num3, num4);
        this.CurrentPoint(new System.Drawing.PointF(num, num2));
    }
    /// <summary>
    /// This setter and those up to SetRenderingIntent each parse only the first operand and forward
    /// it unchanged. Extra operands are ignored, and a missing one throws IndexOutOfRangeException.
    /// </summary>
    private void SetWordSpacing(string[] operands)
    {
        float num = float.Parse(operands[0]);
        this.Renderer().ally((double)num);
    }
    private void SetLineWidth(string[] operands)
    {
        float num = float.Parse(operands[0]);
        this.Renderer().almk(num);
    }
    private void SetStrokeValue(string[] operands)
    {
        float num = float.Parse(operands[0]);
        this.Renderer().almc(num);
    }
    private void SetLineCap(string[] operands)
    {
        int num = int.Parse(operands[0]);
        this.Renderer().ally(num);
    }
    private void SetLineJoin(string[] operands)
    {
        int num = int.Parse(operands[0]);
        this.Renderer().ally(num);
    }
    private void SetMiterLimit(string[] operands)
    {
        float num = float.Parse(operands[0]);
        this.Renderer().alml(num);
    }
    private void SetFlatness(string[] operands)
    {
        float num = float.Parse(operands[0]);
        this.Renderer().almf(num);
    }
    private void SetRenderingIntent(string[] operands)
    {
        this.Renderer().ally(operands[0]);
    }
    /// <summary>
    /// Removes every '/' from the first operand and resolves the name against the page resources,
    /// this renderer's resources and parentResources. Any exception is swallowed and yields null,
    /// which sends SetColor down its no-colour-space branch.
    /// </summary>
    private LanvoDex.General.Render.ColorSpace.PDFColorSpace ResolveColorSpace(string[] operands)
    {
        string text = operands[0];
        text = text.Replace("/", string.Empty);
        LanvoDex.General.Render.ColorSpace.PDFColorSpace result = null;
        try
        {
            result = LanvoDex.General.Render.ColorSpace.PDFColorSpace.avgf((PdfObject)new PdfName(text), (PdfDictionary)this.page.Page().GetResources(), this.resources, this.parentResources);
        }
        catch (System.Exception)
        {
        }
        return result;
    }
    /// <summary>
    /// Components are expected in the 0 to 1 range and are scaled by 255, then cast through byte:
    /// index 2 becomes red and index 0 becomes blue. For {0.2, 0.5, 1.0}, red is 255, green is 127
    /// (127.5 truncated) and blue is about 51. A non-stroking colour takes its alpha from the
    /// style's current value, while FillColor and the stroking colour are stored opaque.
    /// </summary>
    private void ApplyRgbColor(bool nonStroking, float[] rgb)
    {
        float red = rgb[2] * 255f;
        float green = rgb[1] * 255f;
        float blue = rgb[0] * 255f;
        if (nonStroking) {
            this.Renderer().almd(System.Drawing.Color.FromArgb((int)this.Renderer().allz().__n1a6562590ef19d1045d06c40().__n785f3ec7eb32f30b90cd0fcf(), (int)(byte)red, (int)(byte)green, (int)(byte)blue));
            this.FillColor(System.Drawing.Color.FromArgb(255, (int)(byte)red, (int)(byte)green, (int)(byte)blue));
        } else {
            this.Renderer().ally(System.Drawing.Color.FromArgb(255, (int)(byte)red, (int)(byte)green, (int)(byte)blue));
        }
    }
    /// <summary>
    /// Picks the current space for the requested side: almc() for non-stroking and ally() for
    /// stroking. It needs at least one operand, because an empty joined string makes Substring
    /// throw.
    /// </summary>
    private void SetColor(string[] operands, bool nonStroking)
    {
        bool patternApplied = false;
        float[] array = new float[3];
        LanvoDex.General.Render.ColorSpace.PDFColorSpace pDFColorSpace;
        if (nonStroking) {
            pDFColorSpace = this.Renderer().almc();
        } else {
            pDFColorSpace = this.Renderer().ally();
        }
        // With an RGB space and neither three nor four operands, a leading '/' is treated as a
        // pattern name. The method returns here in every case, so no solid colour is set.
        if (operands.Length != 3 && operands.Length != 4 && pDFColorSpace != null && pDFColorSpace.avge == LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB) {
            string text = string.Join("", operands);
            if (text.Substring(0, 1) == "/") {
                this.ApplyPattern(text.TrimStart(new char[] { '/' }));
            }
            return;
        }
        // Without a resolved space, a pattern name leaves the colour black unless no pattern brush
        // exists at all, in which case it is white. Otherwise the first operand is used as gray
        // for all three channels, and a failed TryParse counts as 0.
        if (pDFColorSpace == null) {
            string text2 = string.Join("", operands);
            if (text2.Substring(0, 1) == "/") {
                this.ApplyPattern(text2.TrimStart(new char[] { '/' }));
                if (this.patternBrush == null) {
                    array = new float[] { 1f, 1f, 1f };
                }
            } else {
                float[] values = new float[operands.Length];
                for (int i = 0; i < operands.Length; i++) {
                    float.TryParse(operands[i], out values[i]);
                }
                array = new float[] { values[0], values[0], values[0] };
            }
        } else {
            // Forces the invariant culture again because SetColor can be reached from callers
            // other than RenderContentStreams. The previous culture is put back only at the end of
            // this branch.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            float[] array2 = new float[operands.Length];
            for (int i = 0; i < operands.Length; i++) {
                float.TryParse(operands[i], out array2[i]);
            }
            if (pDFColorSpace.ColorSpace != LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB) {
                array = pDFColorSpace.ToRGB(array2);
            } else if (array2.Length == 1 || pDFColorSpace is LanvoDex.General.Render.ColorSpace.CalRGBColor || pDFColorSpace.NumComponents == 2 || pDFColorSpace.NumComponents == 4) {
                array = pDFColorSpace.ToRGB(array2);
            } else {
                array[2] = array2[0];
                array[1] = array2[1];
                array[0] = array2[2];
            }
            // A fourth operand starting with '/' names a pattern. The base colour is applied and
            // copied into FillColor first, and patternApplied stops the colour from being applied
            // a second time below.
            if (operands != null && operands.Length == 4 && operands[3][0] == '/') {
                this.ApplyRgbColor(nonStroking, array);
                this.FillColor(this.Tint());
                this.ApplyPattern(operands[3].TrimStart(new char[] { '/' }));
                patternApplied = true;
            }
            Thread.CurrentThread.CurrentCulture = currentCulture;
        }
        if (!patternApplied) {
            this.ApplyRgbColor(nonStroking, array);
        }
    }
    /// <summary>
    /// Returns silently when the name is not in this renderer's resources. The lookup result is
    /// used as a ContentElement without a null check.
    /// </summary>
    private void ApplyPattern(string name)
    {
        if (this.resources == null || !this.resources.anel(name)) {
            return;
        }
        ContentElement pattern = this.resources.anem(name) as ContentElement;
        ResourceDictionary2 patternResources = pattern.xgt();
        // This branch renders the pattern once into a premultiplied bitmap sized by ClampTileSize
        // and measured in points. It then wraps the bitmap in a TextureBrush scaled by Matrix
        // entries 0 and 3, and only stores the brush; it does not install it on the engine.
        if (patternResources.anel(LanvoDex.Actions.PdfNamedAction.b("", 4)) && patternResources.anek()[LanvoDex.Actions.PdfNamedAction.b("", 4)] is PdfDictionary) {
            PdfDictionary tile = patternResources.anek()[LanvoDex.Actions.PdfNamedAction.b("", 4)] as PdfDictionary;
            int tileWidth = this.ClampTileSize((tile.jqk("TilingType") as PdfNumber).adkv(), this.page.GetBounds().Width);
            int tileHeight = this.ClampTileSize((tile.jqk("YStep") as PdfNumber).adkv(), this.page.GetBounds().Height);
            Bitmap bitmap = new Bitmap(tileWidth, tileHeight, PixelFormat.Format32bppPArgb);
            Graphics gfx = Graphics.FromImage(bitmap);
            try
            {
                gfx.PageUnit = GraphicsUnit.Point;
                pattern.xgl(gfx, this.resources, this.CurrentPage());
            }
            finally
            {
                if (gfx != null)
                {
                    ((System.IDisposable)gfx).Dispose();
                }
            }
            TextureBrush texturePattern = new TextureBrush(bitmap);
            PdfObject matrixObject = pattern.xgr("Matrix");
            if (matrixObject is PdfArray) {
                PdfArray matrix = matrixObject as PdfArray;
                texturePattern.ScaleTransform((matrix.aovl(0) as PdfNumber).adkw(), (matrix.aovl(3) as PdfNumber).adkw());
            }
            this.patternBrush = texturePattern;
            return;
        }
        if (!pattern.xgs().jqs(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 4)))) {
            return;
        }
        PdfDictionary patternDictionary = pattern.xgs();
        PdfNumber patternType = patternDictionary.jqj(new PdfName("PatternType")) as PdfNumber;
        // For pattern type 2, the Shading entry may be direct or a reference. It must carry a
        // ColorSpace that is a name, which is resolved through ResolveColorSpace. The resulting
        // brush is stored and also installed on allx().
        if (patternType != null && patternType.adkv() == 2) {
            PdfDictionary shading;
            if (patternDictionary.jqk("Shading") is PdfReference) {
                shading = (patternDictionary.jqk("Shading") as PdfReference).algz() as PdfDictionary;
            } else {
                shading = patternDictionary.jqk("Shading") as PdfDictionary;
            }
            if (!shading.jqv("ColorSpace")) {
                return;
            }
            PdfName colorSpaceName = shading.jqk("ColorSpace") as PdfName;
            if (!PdfName.AreNotEqual(colorSpaceName, null)) {
                return;
            }
            LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace = this.ResolveColorSpace(new string[] { colorSpaceName.EncodedName() });
            ShadingRenderer shadingRenderer = new ShadingRenderer(shading, colorSpace, false);
            this.patternBrush = shadingRenderer.CreateBrush(patternDictionary.jqk("Shading"));
            this.Renderer().allx().__n6f4b6612125fb3a0daecd279(this.patternBrush);
            return;
        }
        // For pattern type 1, a tile bitmap is built by ApplyTilingPattern. Any other type, or a
        // missing type, leaves patternBrush unchanged.
        if (patternType != null && patternType.adkv() == 1) {
            pattern.xgl(LanvoDex.Actions.PdfNamedAction.b("", 4));
            this.ApplyTilingPattern(pattern);
        }
    }
    /// <summary>
    /// Caps a tile dimension at twice the page extent converted from 72 to 96 per inch, and raises
    /// anything below 1 to 1. With a 612-point extent the cap is 2 × 612 × 96 / 72 = 1632, so 2000
    /// becomes 1632 and 0 becomes 1.
    /// </summary>
    private int ClampTileSize(int size, float pageExtent)
    {
        int limit = System.Math.Abs((int)(2f * pageExtent * 96F / 72F));
        if (size > limit) {
            size = limit;
        }
        if (size < 1) {
            size = 1;
        }
        return size;
    }
    /// <summary>
    /// Requires the "$" array and the "%" and "!" numbers in the pattern dictionary; a missing
    /// entry throws NullReferenceException. The "#" matrix array is optional, and without it both
    /// matrices stay identity.
    /// </summary>
    private void ApplyTilingPattern(ContentElement pattern)
    {
        PdfDictionary dictionary = pattern.xgs();
        PdfArray bbox = dictionary.jqk("$") as PdfArray;
        PdfNumber xStep = dictionary.jqk("%") as PdfNumber;
        PdfNumber yStep = dictionary.jqk("!") as PdfNumber;
        PdfArray matrixArray = dictionary.jqk("#") as PdfArray;
        System.Drawing.RectangleF box = bbox.__n7902699be42c8a8e46fbbb45();
        // The clip rectangle used while drawing keeps x and width but negates y and height.
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(box.X, 0F - box.Y, box.Width, 0F - box.Height);
        float num = xStep.adkw();
        float num2 = yStep.adkw();
        System.Drawing.Drawing2D.Matrix internalMatrix = new System.Drawing.Drawing2D.Matrix();
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
        if (matrixArray != null) {
            internalMatrix = new System.Drawing.Drawing2D.Matrix((matrixArray.aovl(0) as PdfNumber).adkw(), (matrixArray.aovl(1) as PdfNumber).adkw(), (matrixArray.aovl(2) as PdfNumber).adkw(), (matrixArray.aovl(3) as PdfNumber).adkw(), (matrixArray.aovl(4) as PdfNumber).adkw(), (matrixArray.aovl(5) as PdfNumber).adkw());
            // This copy of the pattern matrix has a negated vertical translation, and it drives
            // the drawing transform. The unmodified internalMatrix is used only to measure bounds.
            matrix = new System.Drawing.Drawing2D.Matrix(internalMatrix.Elements[0], internalMatrix.Elements[1], internalMatrix.Elements[2], internalMatrix.Elements[3], internalMatrix.Elements[4], -internalMatrix.Elements[5]);
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        // The measured cell is at least one step in each direction. Its transformed bounds are
        // capped at twice the page size.
        graphicsPath.AddRectangle(new RectangleF(box.X, box.Y, Math.Max(box.Width, num), Math.Max(box.Height, num2)));
        RectangleF bounds = graphicsPath.GetBounds(internalMatrix);
        if (bounds.Width > 2f * this.page.GetBounds().Width) {
            bounds.Width = 2f * this.page.GetBounds().Width;
        }
        if (bounds.Height > 2f * this.page.GetBounds().Height) {
            bounds.Height = 2f * this.page.GetBounds().Height;
        }
        // Turns the bounds into a tile whose y is -y - height. For example, bounds at y 10 with
        // height 20 give a tile at y -30.
        RectangleF tile = new RectangleF(bounds.X, -bounds.Y - bounds.Height, bounds.Width, bounds.Height);
        float num4 = 72F;
        float num5 = 96F;
        // Converts points to 96-dpi pixels: a 72 × 36 point tile gives a 96 × 48 pixel bitmap. A
        // dimension that truncates to 0 is raised to 1 so the Bitmap constructor accepts it.
        int num6 = System.Math.Abs((int)(tile.Width * num5 / num4));
        int num7 = System.Math.Abs((int)(tile.Height * num5 / num4));
        if (num6 == 0) {
            num6 = 1;
        }
        if (num7 == 0) {
            num7 = 1;
        }
        Bitmap bitmap = new Bitmap(num6, num7, PixelFormat.Format32bppArgb);
        bitmap.SetResolution(num5, num5);
        Graphics gfx = Graphics.FromImage(bitmap);
        try
        {
            System.Drawing.Drawing2D.Matrix matrix_modifiedCTM = new System.Drawing.Drawing2D.Matrix();
            // Matrix.Multiply prepends by default, so drawn points go through the pattern matrix
            // first and are then shifted by the tile origin.
            matrix_modifiedCTM.Translate(-tile.X, -tile.Y);
            matrix_modifiedCTM.Multiply(matrix);
            gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            gfx.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            gfx.PageUnit = GraphicsUnit.Point;
            gfx.Transform = matrix_modifiedCTM;
            // Clears to Color.Empty, which is transparent black, so the areas between the
            // pattern's marks stay transparent in the tile.
            gfx.Clear(System.Drawing.Color.Empty);
            gfx.SetClip(rectangleF);
            pattern.xgo(this.CurrentPage().Page());
            pattern.xgr(this.IsFilling());
            // The "Matrix" entry is removed while the content is drawn, because gfx.Transform
            // already carries it. It is put back afterwards with the same array object.
            dictionary.jqw("Matrix");
            pattern.xgo(gfx, this.resources, this.CurrentPage());
            dictionary.jqj(new PdfName("Matrix"), (PdfObject)matrixArray);
        }
        finally
        {
            if (gfx != null) { ((System.IDisposable)gfx).Dispose(); }
        }
        // The brush transform moves the tile back to its origin. It then scales each bitmap pixel
        // by the factor PdfUnitConvertor gives for one pixel at the bitmap's 96-dpi resolution,
        // and WrapMode.Tile repeats the bitmap across the filled area.
        System.Drawing.Drawing2D.Matrix matrix_mappingToNatural = new System.Drawing.Drawing2D.Matrix();
        matrix_mappingToNatural.Translate(tile.X, tile.Y);
        matrix_mappingToNatural.Scale(new LanvoDex.Graphics.PdfUnitConvertor(bitmap.HorizontalResolution).ConvertFromPixels(1f, LanvoDex.Graphics.PdfUnitConvertor.cmi(GraphicsUnit.Point)), new LanvoDex.Graphics.PdfUnitConvertor(bitmap.VerticalResolution).ConvertFromPixels(1f, LanvoDex.Graphics.PdfUnitConvertor.cmi(GraphicsUnit.Point)));
        TextureBrush texturePattern = new TextureBrush(bitmap);
        texturePattern.WrapMode = WrapMode.Tile;
        texturePattern.Transform = matrix_mappingToNatural;
        this.patternBrush = texturePattern;
        this.Renderer().allx().__n6f4b6612125fb3a0daecd279((System.Drawing.Brush)texturePattern);
    }
    private void SetHorizontalScaling(string[] operands)
    {
        float num = float.Parse(operands[0]);
        this.Renderer().almd((double)num);
    }
    private void SetTextRenderMode(string[] operands)
    {
        int mode = int.Parse(operands[0]);
        this.Renderer().almc(mode);
    }
    private void SetCharacterSpacing(string[] operands)
    {
        float num = float.Parse(operands[0]);
        this.Renderer().ally(num);
    }
    /// <summary>
    /// Removes every '/' from the name and does nothing if the resources lack it. A plain
    /// dictionary entry is wrapped in a new ContentElement under the same name. The element
    /// receives the page, the filling flag and, unless suspended, the skip flag, and is then drawn
    /// with this renderer as its parent.
    /// </summary>
    private void DrawXObject(string[] operands)
    {
        if (operands.Length <= 0) {
            return;
        }
        string text = operands[0].Replace("/", "");
        if (!this.resources.anel(text)) {
            return;
        }
        ContentElement element = this.resources.anem(text) as ContentElement;
        if (element == null) {
            element = new ContentElement(this.resources.anem(text) as PdfDictionary, text);
        }
        if (!this.IsSuspended()) {
            element.xgm(this.SkipRendering());
        }
        element.xgo(this.CurrentPage().Page());
        element.xgr(this.IsFilling());
        element.xgo(this.resources, this);
    }
    internal void RenderContent()
    {
        this.RenderContentStreams(false);
    }
    /// <summary>
    /// The invariant culture makes every float.Parse and int.Parse below read '.' decimals whatever
    /// the user's locale. The previous culture is restored at the end of the method.
    /// </summary>
    internal void RenderContentStreams(bool flag)
    {
        CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        this.renderFlag = flag;
        // Annotations stored in the resources under this key are drawn in the before-content pass.
        // The same array is looked up again after the operators for the after-content pass, with
        // resources.anek called on the key between the lookup and the drawing.
        if (this.resources != null && this.resources.anel(LanvoDex.Actions.PdfNamedAction.b("", 18))) {
            PdfArray annotations = this.resources.anem(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfArray;
            if (annotations != null) {
                this.RenderAnnotations(annotations, true);
            }
        }
        if (this.contentElements != null) {
            foreach (ContentOperator current in this.contentElements) {
                this.ProcessOperator(current);
            }
        }
        if (this.resources != null && this.resources.anel(LanvoDex.Actions.PdfNamedAction.b("", 18))) {
            PdfArray annotations2 = this.resources.anem(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfArray;
            this.resources.anek(LanvoDex.Actions.PdfNamedAction.b("", 18));
            if (annotations2 != null) {
                this.RenderAnnotations(annotations2, false);
            }
        }
        Thread.CurrentThread.CurrentCulture = currentCulture;
    }
    public void Dispose()
    {
        this.Dispose2(true);
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Managed cleanup runs only once and only from Dispose. The finaliser path merely marks the
    /// object disposed. Clearing resources empties the map of the ResourceDictionary2 instance
    /// passed to the constructor, so any other holder of that instance sees it empty.
    /// </summary>
    protected void Dispose2(bool disposing)
    {
        if (!this.disposed && disposing) {
            if (this.resources != null) {
                this.resources.anek().Clear();
                this.resources = null;
            }
            if (this.contentElements != null) {
                foreach (ContentOperator current in this.contentElements) {
                    current.Dispose();
                }
                this.contentElements.xgw();
                this.contentElements = null;
            }
            if (this.type3Matrix != null) {
                this.type3Matrix.Dispose();
                this.type3Matrix = null;
            }
            if (this.flipMatrix != null) {
                this.flipMatrix.Dispose();
                this.flipMatrix = null;
            }
        }
        this.disposed = true;
    }
    ~ContentStreamRenderer()
    {
        this.Dispose2(false);
    }
    /// <summary>
    /// Drops the resource map and content list as Dispose2 does, but does not dispose the operators
    /// or matrices and does not set disposed, so Dispose can still run afterwards.
    /// </summary>
    internal void ReleaseContentState()
    {
        if (this.resources != null) {
            this.resources.anek().Clear();
            this.resources = null;
        }
        if (this.contentElements != null) {
            this.contentElements.xgw();
            this.contentElements = null;
        }
    }
    /// <summary>
    /// A null page, and any angle other than 90, 180 or 270, give 0.
    /// </summary>
    private int GetPageRotation()
    {
        if (this.page != null) {
            switch (this.page.Rotation()) {
                case LanvoDex.PdfPageRotateAngle.RotateAngle270:
                    return 270;
                case LanvoDex.PdfPageRotateAngle.RotateAngle180:
                    return 180;
                case LanvoDex.PdfPageRotateAngle.RotateAngle90:
                    return 90;
            }
        }
        return 0;
    }
    /// <summary>
    /// Each array item may be a reference or a dictionary. rectangle and border are declared
    /// outside the loop, so an annotation without its own rectangle entry reuses the previous
    /// annotation's rectangle.
    /// </summary>
    private void RenderAnnotations(PdfArray annotations, bool beforeContent)
    {
        System.Drawing.RectangleF rectangle = default(System.Drawing.RectangleF);
        PdfArray border = new PdfArray();
        for (int i = 0; i < annotations.aovm(); i++) {
            PdfDictionary annotation;
            if (annotations.aovl(i) is PdfReference) {
                annotation = (annotations.aovl(i) as PdfReference).algz() as PdfDictionary;
            } else {
                annotation = annotations.aovl(i) as PdfDictionary;
            }
            string subtype = string.Empty;
            string fieldType = "";
            if (annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                PdfName fieldTypeName = annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfName;
                if (PdfName.AreNotEqual(fieldTypeName, null)) {
                    fieldType = fieldTypeName.EncodedName();
                }
            }
            if (annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                PdfName subtypeName = annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfName;
                if (PdfName.AreEqual(subtypeName, null)) {
                    subtypeName = (annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).algz() as PdfName;
                }
                subtype = subtypeName.EncodedName();
            }
            if (annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                PdfDictionary related = annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfDictionary;
                if (related == null) {
                    related = (annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).algz() as PdfDictionary;
                }
                if (related.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                    if (related.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfString) {
                        (related.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfString).lyc();
                    } else if (related.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfReference) {
                        ((related.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).algz() as PdfString).lyc();
                    }
                }
            }
            if (annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                PdfArray rect = annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfArray;
                if (rect == null) {
                    rect = (annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).algz() as PdfArray;
                }
                rectangle = rect.__n7902699be42c8a8e46fbbb45();
            }
            if (annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                border = annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfArray;
                if (border == null && annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfReference) {
                    border = (annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).algz() as PdfArray;
                }
            }
            if (annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                PdfObject entry = annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13));
                if (entry is PdfReference) {
                    entry = (entry as PdfReference).algz();
                }
                if (entry is PdfDictionary) {
                    PdfDictionary entryDictionary = entry as PdfDictionary;
                    if (entryDictionary.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                        (entryDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfNumber).adkw();
                    }
                }
            }
            // Flag bit value 2 hides the annotation: flags 6 give 6 & 2 = 2, which is hidden, and
            // flags 4 are visible.
            bool visible = true;
            if (annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                int flags = (annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfNumber).adkv();
                if ((flags & 2) > 0) {
                    visible = false;
                }
            }
            bool draw = false;
            // One pair of subtype names is drawn only in the pass after the content and the other
            // pair only in the pass before it. Every other subtype is skipped in both passes.
            if ((subtype == LanvoDex.Actions.PdfNamedAction.b("", 13) || subtype == LanvoDex.Actions.PdfNamedAction.b("", 13)) && !beforeContent) {
                draw = true;
            } else if ((subtype == LanvoDex.Actions.PdfNamedAction.b("", 13) || subtype == LanvoDex.Actions.PdfNamedAction.b("", 13)) && beforeContent) {
                draw = true;
            }
            if (!draw || !visible) {
                continue;
            }
            // Without an appearance entry, one subtype and field type combination draws an empty
            // appearance inside its own save and restore. Otherwise, a field with both value
            // entries is drawn from its text through RenderFieldValue.
            if (!annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 13) && fieldType == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                    this.SaveState();
                    this.RenderAppearance(null, null, rectangle, 0);
                    this.RestoreState();
                } else if (annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13)) && annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13)) && visible) {
                    this.RenderFieldValue(annotation, rectangle);
                }
                continue;
            }
            PdfDictionary appearance;
            if (annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfReference) {
                appearance = (annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).algz() as PdfDictionary;
            } else {
                appearance = annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfDictionary;
            }
            if (appearance == null || !appearance.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                continue;
            }
            PdfDictionary normal = null;
            if (appearance.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                if (appearance.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfReference) {
                    normal = (appearance.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).algz() as PdfDictionary;
                } else {
                    normal = appearance.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfDictionary;
                }
            }
            PdfDictionary normalState = null;
            if (appearance.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                if (appearance.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfReference) {
                    normalState = (appearance.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).algz() as PdfDictionary;
                } else {
                    normalState = appearance.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfDictionary;
                }
            }
            // Everything from here to RestoreState runs inside one saved state, so an empty
            // rectangle still leaves the engine's state stack balanced.
            this.SaveState();
            int rotation = 0;
            if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 13) && annotation.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                PdfDictionary characteristics;
                if (annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfReference) {
                    characteristics = (annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference).algz() as PdfDictionary;
                } else {
                    characteristics = annotation.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfDictionary;
                }
                if (characteristics.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                    PdfNumber angle = characteristics.jqk(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfNumber;
                    if (angle != null) {
                        // The rotation adds the page rotation to the annotation's own angle. For
                        // example, a page at 90 with an angle of 180 gives 270, which is passed on
                        // without being reduced.
                        rotation = this.GetPageRotation() + angle.adkv();
                    }
                }
            }
            // Writes the subtype as a name into the normal appearance dictionary when the key is
            // missing, which changes the document object itself.
            if (normal != null && !normal.jqv(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
                normal.jqj(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 13)), (PdfObject)new PdfName(subtype));
            }
            if (rectangle != System.Drawing.RectangleF.Empty) {
                this.RenderAppearance(normal, normalState, rectangle, rotation);
            }
            this.RestoreState();
        }
    }
    /// <summary>
    /// Always returns a dictionary. When the catalog lacks "AcroForm" it is empty. When AcroForm
    /// does not resolve to a dictionary, the exception raised inside the try is swallowed and
    /// whatever was collected so far is returned.
    /// </summary>
    private ResourceDictionary2 LoadFormResources()
    {
        ResourceDictionary2 result = new ResourceDictionary2();
        if (!this.page.Page().Document.Catalog.jqv("AcroForm")) {
            return result;
        }
        PdfObject acroForm = this.page.Page().Document.Catalog.jqk("AcroForm");
        PdfDictionary dictionary;
        if (acroForm is PdfReference) {
            dictionary = (acroForm as PdfReference).algz() as PdfDictionary;
        } else {
            dictionary = acroForm as PdfDictionary;
        }
        if (dictionary != null && dictionary.jqv("DR")) {
            dictionary = dictionary.jqk("DR") as PdfDictionary;
        }
        try
        {
            foreach (KeyValuePair<PdfName, PdfObject> current in dictionary.jqu()) {
                string categoryName = current.Key.EncodedName();
                // Entries under the two category names are flattened into the result one by one,
                // and one of them wraps each value as a FontResource for the page. Any other
                // top-level entry is copied whole after resolving one reference level.
                if (categoryName == LanvoDex.Actions.PdfNamedAction.b("", 8) || categoryName == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
                    PdfObject value = current.Value;
                    PdfDictionary category;
                    if (value is PdfReference) {
                        category = (value as PdfReference).algz() as PdfDictionary;
                    } else {
                        category = value as PdfDictionary;
                    }
                    foreach (KeyValuePair<PdfName, PdfObject> entry in category.jqu()) {
                        PdfObject item = entry.Value;
                        if (item is PdfReference) {
                            item = (item as PdfReference).algz();
                        }
                        if (categoryName == LanvoDex.Actions.PdfNamedAction.b("", 8) && this.page != null) {
                            result.anel(entry.Key.EncodedName(), (object)new FontResource(this.page.Page(), item));
                        } else {
                            result.anel(entry.Key.EncodedName(), (object)item);
                        }
                    }
                } else {
                    PdfObject item = current.Value;
                    if (item is PdfReference) {
                        item = (item as PdfReference).algz();
                    }
                    result.anel(current.Key.EncodedName(), (object)item);
                }
            }
        }
        catch (System.Exception)
        {
        }
        return result;
    }
    /// <summary>
    /// Returns when the catalog lacks the first key. The field must carry a "DV" string, because a
    /// missing one makes the lyc call throw.
    /// </summary>
    private void RenderFieldValue(PdfDictionary field, System.Drawing.RectangleF bounds)
    {
        if (!this.page.Page().Document.Catalog.jqv(LanvoDex.Actions.PdfNamedAction.b("", 0))) {
            return;
        }
        ResourceDictionary2 formResources = this.LoadFormResources();
        string @string = (field.jqk("DV") as PdfString).lyc();
        string value = string.Empty;
        if (field.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfString) {
            value = (field.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfString).lyc();
        }
        if (field.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfReference) {
            value = ((field.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfReference).algz() as PdfString).lyc();
        }
        if (field.jqv(LanvoDex.Actions.PdfNamedAction.b("", 0))) {
            if (field.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfString) {
                value = (field.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfString).lyc();
            }
            if (field.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfReference && (field.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfReference).algz() is PdfString) {
                value = ((field.jqk(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfReference).algz() as PdfString).lyc();
            }
        }
        // Builds a small content stream as text: DV, a marker, the field value and a marker.
        // Encoding.Default turns it into bytes, and a child renderer sharing this engine draws it
        // after a translation to the field's corner.
        @string = @string + LanvoDex.Actions.PdfNamedAction.b("", 0) + value + LanvoDex.Actions.PdfNamedAction.b("", 0);
        this.SaveState();
        this.Renderer().ally(new System.Drawing.Drawing2D.Matrix(1F, 0F, 0F, 1F, bounds.X, bounds.Y));
        ByteContentStream stream = new ByteContentStream(System.Text.Encoding.Default.GetBytes(@string));
        ContentStreamRenderer fieldRenderer = new ContentStreamRenderer(stream.arnx(), formResources, this.Renderer(), this.page, false, formResources);
        fieldRenderer.RenderContent();
        // The state is restored before the child is disposed. Disposing the child clears the
        // formResources it was given, which this method created.
        this.RestoreState();
        fieldRenderer.Dispose();
    }
    /// <summary>
    /// SaveState and RestoreState sit in try/finally, so the engine's state stays balanced even
    /// when drawing throws. With a null appearance, only the translation is applied and then
    /// undone.
    /// </summary>
    private void RenderAppearance(PdfDictionary appearance, PdfDictionary appearanceState, System.Drawing.RectangleF bounds, int rotation)
    {
        this.SaveState();
        try
        {
            this.Renderer().ally(new System.Drawing.Drawing2D.Matrix(1F, 0F, 0F, 1F, bounds.X, bounds.Y));
            if (appearance != null)
            {
                if (appearanceState != null && appearanceState.jqv("BBox"))
                {
                    PdfArray bbox = appearanceState.jqk("BBox") as PdfArray;
                    System.Drawing.RectangleF rectangleF = bbox.__n7902699be42c8a8e46fbbb45();
                    // Maps the bounding box onto the annotation rectangle. A 200 × 50 rectangle
                    // over a 100 × 25 box scales by 2 in both directions, and a zero box width
                    // yields an infinite float scale.
                    this.Renderer().ally(new System.Drawing.Drawing2D.Matrix(bounds.Width / rectangleF.Width, 0F, 0F, bounds.Height / rectangleF.Height, 0F, 0F));
                }
                PdfDictionary dictionary = appearance;
                // A fresh Guid gives each call's element a unique name.
                Guid guid = System.Guid.NewGuid();
                ContentElement element = new ContentElement(dictionary, guid.ToString());
                ResourceDictionary2 elementResources = ContentElement.xgo(element.xgp(), appearance);
                element.xgo(this.CurrentPage().Page());
                element.xgo(rotation);
                element.xgo(elementResources, this);
            }
        }
        finally
        {
            this.RestoreState();
        }
    }
    /// <summary>
    /// Removes every bracket character from the operator name and trims it for the lookup. ShowText
    /// still receives the stripped but untrimmed name.
    /// </summary>
    private void ProcessOperator(ContentOperator contentOperator)
    {
        string value = contentOperator.xhe();
        string[] operands = contentOperator.xhc();
        MetadataStream stream = contentOperator.xhf();
        char[] array = this.brackets;
        for (int i = 0; i < array.Length; i++) {
            char c = array[i];
            if (value.Contains(c.ToString())) {
                value = value.Replace(c.ToString(), "");
            }
        }
        string key = value.Trim();
        // The 63-entry table is built once and kept in the static ActionIndex.aszz for every
        // renderer. Dictionary.Add would throw on a duplicate key.
        if (ActionIndex.aszz == null) {
            Dictionary<string, int> operators = new Dictionary<string, int>(63);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 0);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 1);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 2);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 3);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 4);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 5);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 6);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 7);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 8);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 9);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 10);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 11);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 12);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 13);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 14);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 15);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 16);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 17);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 18);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 19);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 20);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 21);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 22);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 23);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 24);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 25);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 26);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 27);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 28);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 29);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 30);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 31);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 32);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 33);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 34);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 35);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 36);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 37);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 38);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 39);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 40);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 41);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 42);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 43);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 44);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 45);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 46);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 47);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 48);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 49);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 50);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 51);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 52);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 53);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 54);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 55);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 56);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 57);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 58);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 59);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 60);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 61);
            operators.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 62);
            ActionIndex.aszz = operators;
        }
        int index;
        // Names missing from the table are ignored, and indexes 61 and 62 reach the default
        // branch, which also does nothing.
        if (!ActionIndex.aszz.TryGetValue(key, out index)) {
            return;
        }
        switch (index) {
            case 0:
                this.SaveState();
                break;
            case 1:
                this.RestoreState();
                break;
            case 2:
                this.SetTextMatrix(operands);
                this.textMatrixChanged = true;
                break;
            case 3:
                // Matrix concatenation is skipped while IsFilling is true.
                if (!this.IsFilling()) {
                    this.ConcatMatrix(operands);
                }
                break;
            case 4:
                this.BeginTextObject();
                this.textMatrixChanged = false;
                // Beginning and ending a text object both drop the Type 3 continuation matrix, so
                // the first Type 3 show after them starts from the text matrix.
                this.type3Matrix = null;
                break;
            case 5:
                this.EndTextObject();
                this.textMatrixChanged = false;
                this.type3Matrix = null;
                break;
            case 6:
                this.NextLine();
                this.textMatrixChanged = true;
                break;
            case 7:
                // The whole step is skipped in suppressed mode. textMatrixChanged is set before
                // the line move and cleared after the show.
                if (!this.IsSuppressed) {
                    this.textMatrixChanged = true;
                    this.NextLine();
                    this.ShowText(operands, value);
                    this.textMatrixChanged = false;
                }
                break;
            case 8:
            case 9:
                this.ShowText(operands, value);
                this.textMatrixChanged = false;
                break;
            case 10:
                this.SetFont(operands);
                break;
            case 11:
                this.MoveText(operands, true);
                this.textMatrixChanged = true;
                break;
            case 12:
                this.MoveText(operands, false);
                this.textMatrixChanged = true;
                break;
            case 13:
                this.SetTextLeading(operands);
                this.textMatrixChanged = true;
                break;
            case 14:
                this.SetCharacterSpacing(operands);
                this.textMatrixChanged = true;
                break;
            case 15:
                this.SetWordSpacing(operands);
                this.textMatrixChanged = true;
                break;
            case 16:
                this.SetHorizontalScaling(operands);
                this.textMatrixChanged = true;
                break;
            case 17:
                {
                    this.SetTextRenderMode(operands);
                    // The mode operand is parsed a second time here. Mode 7 arms isPaintingPath,
                    // mode 3 sets IsSuppressed, and any other mode clears both.
                    int mode = int.Parse(operands[0]);
                    this.isPaintingPath = mode == 7;
                    this.IsSuppressed = mode == 3;
                    break;
                }
            case 18:
                this.SetColorSpaceFromOperands(operands);
                break;
            case 19:
                this.SetFillColorSpaceFromOperands(operands);
                break;
            case 20:
                // Cases 20, 26 and 28 install a fixed space through SetColorSpace before SetColor
                // reads the stroking space. Cases 21, 27 and 29 do the same through
                // SetFillColorSpace for the non-stroking side.
                this.SetColorSpace((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                this.SetColor(operands, false);
                break;
            case 21:
                this.SetFillColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                this.SetColor(operands, true);
                break;
            case 22:
            case 23:
                this.SetColor(operands, false);
                break;
            case 24:
            case 25:
                this.SetColor(operands, true);
                break;
            case 26:
                this.SetColorSpace((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                this.SetColor(operands, false);
                break;
            case 27:
                this.SetFillColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                this.SetColor(operands, true);
                break;
            case 28:
                this.SetColorSpace((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)new LanvoDex.General.Render.ColorSpace.CMYKColorSpace());
                this.SetColor(operands, false);
                break;
            case 29:
                this.SetFillColorSpace(new LanvoDex.General.Render.ColorSpace.CMYKColorSpace());
                this.SetColor(operands, true);
                break;
            case 30:
                // When isPaintingPath is armed, it is consumed here without drawing. Otherwise the
                // operator's stream is handed to ContentElement.xgo, which in cache mode returns
                // Type 3 glyph graphics that are kept together with this renderer's content list.
                if (this.isPaintingPath) {
                    this.isPaintingPath = false;
                } else if (this.isInCacheMode) {
                    this.type3Graphics = ContentElement.xgo(this, (PdfDictionary)stream, this.type3Graphics);
                    if (this.type3Graphics != null) {
                        this.type3Graphics.ContentElements = this.contentElements;
                    }
                } else {
                    ContentElement.xgo(this, (PdfDictionary)stream);
                }
                break;
            case 31:
                if (this.isPaintingPath) {
                    this.isPaintingPath = false;
                } else {
                    this.DrawXObject(operands);
                }
                break;
            case 32:
                this.AppendRectangle(operands);
                break;
            case 33:
                this.SetDashPattern(operands);
                break;
            case 34:
                this.ApplyGraphicsState(operands);
                break;
            case 35:
                this.Renderer().almo();
                break;
            case 36:
                this.Renderer().alml();
                break;
            case 37:
                this.Renderer().almq();
                break;
            case 38:
                this.Renderer().almk();
                break;
            case 39:
                this.Renderer().almp();
                break;
            case 40:
                this.SetLineWidth(operands);
                break;
            case 41:
                this.SetStrokeValue(operands);
                break;
            case 42:
                this.Renderer().alme();
                break;
            case 43:
                this.Renderer().almf();
                break;
            case 44:
                this.Renderer().almt();
                break;
            case 45:
                this.Renderer().almn();
                break;
            case 46:
                this.Renderer().alms();
                // The current point is reset to empty after these path operations.
                this.CurrentPoint(System.Drawing.Point.Empty);
                break;
            case 47:
            case 48:
                this.Renderer().almr();
                this.CurrentPoint(System.Drawing.Point.Empty);
                break;
            case 49:
                this.AppendBezierToEnd(operands);
                break;
            case 50:
                this.AppendBezierFromStart(operands);
                break;
            case 51:
                this.Renderer().almm();
                break;
            case 52:
                this.SetOperandArray(operands);
                break;
            case 53:
                this.AppendBezier(operands);
                break;
            case 54:
                this.AppendPoint(operands);
                break;
            case 55:
                this.PaintShading(operands);
                break;
            case 56:
                this.SetLineCap(operands);
                break;
            case 57:
                this.SetLineJoin(operands);
                break;
            case 58:
                this.SetMiterLimit(operands);
                break;
            case 59:
                this.SetFlatness(operands);
                break;
            case 60:
                this.SetRenderingIntent(operands);
                break;
            default:
                return;
        }
    }
    /// <summary>
    /// Removes the marker text from the name. Under text clipping with parent resources, it
    /// searches a temporary dictionary built from the parent's "Pattern" entry. Otherwise it
    /// searches the page resources, and returns when the page has no Page().
    /// </summary>
    private void PaintShading(string[] operands)
    {
        if (operands.Length <= 0) {
            return;
        }
        PathPainter painter = null;
        string name = operands[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", 8), string.Empty);
        Dictionary<string, object> dictionary = null;
        if (this.isTextClipping && this.parentResources != null) {
            PdfDictionary shadings = new PdfDictionary();
            shadings.jqu().Add(new PdfName("Pattern"), this.parentResources.anem("Pattern") as PdfObject);
            dictionary = this.GetResourceCategory(shadings, "Pattern");
        } else {
            if (this.page.Page() == null) {
                return;
            }
            dictionary = this.GetResourceCategory((PdfDictionary)this.page.Page().GetResources(), LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        if (dictionary != null) {
            // Only the first key equal to the name is used, and the loop stops there even if no
            // painter was built. A colour-space reference that resolves to a name is replaced by
            // that name before resolving.
            foreach (string current in dictionary.Keys) {
                if (!current.Equals(name)) {
                    continue;
                }
                PdfDictionary shading = PdfReferenceResolver.ahif(dictionary[name] as PdfObject) as PdfDictionary;
                if (shading != null && shading.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8))) {
                    PdfObject colorSpaceObject = shading.jqk(LanvoDex.Actions.PdfNamedAction.b("", 8));
                    if (colorSpaceObject is PdfReference && (colorSpaceObject as PdfReference).algz() is PdfName) {
                        colorSpaceObject = (colorSpaceObject as PdfReference).algz() as PdfName;
                    }
                    LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.avgf(colorSpaceObject, (PdfDictionary)this.page.Page().GetResources(), this.resources, this.parentResources);
                    ShadingRenderer shadingRenderer = new ShadingRenderer(shading, colorSpace, true);
                    painter = shadingRenderer.BuildPattern(this.Renderer().allx());
                }
                break;
            }
        }
        if (painter != null) {
            this.Renderer().allx().__ne29c9c180c6279b0b02abd6a(painter);
        }
    }
    /// <summary>
    /// Searches the parent resources' "Pattern" dictionary first, and falls back to the page
    /// resources' "Pattern" category when that is absent or empty. Returns when the page has no
    /// Page().
    /// </summary>
    private void ApplyGraphicsState(string[] operands)
    {
        if (operands.Length <= 0) {
            return;
        }
        string text = operands[0].Replace("/", string.Empty);
        if (this.page.Page() == null) {
            return;
        }
        Dictionary<string, object> dictionary = null;
        if (this.parentResources != null) {
            dictionary = this.ToObjectMap(this.parentResources.anem("Pattern") as PdfDictionary);
        }
        if (dictionary == null || dictionary.Count == 0) {
            dictionary = this.GetResourceCategory((PdfDictionary)this.page.Page().GetResources(), "Pattern");
        }
        if (dictionary == null) {
            return;
        }
        foreach (string current in dictionary.Keys) {
            if (current.Equals(text)) {
                // A matching entry first clears CurrentFontDict and PendingName, then applies each
                // key and value of the resolved dictionary in turn.
                this.CurrentFontDict = null;
                this.PendingName = "";
                PdfDictionary state;
                if (dictionary[text] is PdfReference) {
                    state = (dictionary[text] as PdfReference).algz() as PdfDictionary;
                } else {
                    state = dictionary[text] as PdfDictionary;
                }
                if (state != null) {
                    foreach (KeyValuePair<PdfName, PdfObject> entry in state.jqu()) {
                        this.ApplyGraphicsStateEntry(entry.Key.EncodedName(), entry.Value);
                    }
                }
            } else {
                this.ApplyGraphicsStateEntry(current, dictionary[current] as PdfObject);
            }
        }
    }
    /// <summary>
    /// Resolves the entry name through a 12-entry static table built once. Null, empty or unknown
    /// names are ignored. Numeric values are also kept as a double for the opacity cases.
    /// </summary>
    private void ApplyGraphicsStateEntry(string name, PdfObject value)
    {
        double number = 0d;
        bool isNumber = value is PdfNumber;
        if (isNumber) {
            number = (value as PdfNumber).adkw();
        }
        GraphicsObjectStyle style = this.Renderer().allz();
        if (string.IsNullOrEmpty(name)) {
            return;
        }
        if (ActionIndex.ataa == null) {
            Dictionary<string, int> entries = new Dictionary<string, int>(12);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 0);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 1);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 2);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 3);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 4);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 5);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 6);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 7);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 8);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 9);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 10);
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", 11), 11);
            ActionIndex.ataa = entries;
        }
        int index;
        if (!ActionIndex.ataa.TryGetValue(name, out index)) {
            return;
        }
        switch (index) {
            case 0:
                {
                    PdfArray dash = PdfReferenceResolver.ahif(value) as PdfArray;
                    if (dash == null) {
                        return;
                    }
                    // The dash array is copied element by element into a new float array on the
                    // style, so a non-numeric element throws.
                    style.__nf5ca38f748a1d6eaf726b8a4(new float[dash.aovm()]);
                    for (int i = 0; i < dash.aovm(); i++) {
                        style.__n3d914f9348c9cc0ff8a79716()[i] = (dash.aovl(i) as PdfNumber).adkw();
                    }
                    return;
                }
            case 1:
                {
                    PdfNumber width = PdfReferenceResolver.ahif(value) as PdfNumber;
                    if (width != null) {
                        style.__n5f9c4ab08cac7457e9111a30(width.adkw());
                    }
                    return;
                }
            case 2:
                {
                    // Expects a two-element array of a font object and a size, and installs both
                    // on the text state.
                    PdfArray font = PdfReferenceResolver.ahif(value) as PdfArray;
                    FontResource fontResource = new FontResource(this.page.Page(), font.aovl(0));
                    PdfNumber size = font.aovl(1) as PdfNumber;
                    this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__nf5ca38f748a1d6eaf726b8a4((object)fontResource);
                    this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n785f3ec7eb32f30b90cd0fcf((double)size.adkw());
                    return;
                }
            case 3:
                {
                    PdfNumber cap = PdfReferenceResolver.ahif(value) as PdfNumber;
                    if (cap != null) {
                        // The integer is cast to the enum without a range check.
                        style.__nf5ca38f748a1d6eaf726b8a4((LanvoDex.General.Render.ViewLayer.Entities.LineCap)cap.adkv());
                    }
                    return;
                }
            case 4:
                {
                    PdfNumber join = PdfReferenceResolver.ahif(value) as PdfNumber;
                    if (join != null) {
                        style.__nf5ca38f748a1d6eaf726b8a4((LanvoDex.General.Render.ViewLayer.Entities.LineJoin)join.adkv());
                    }
                    return;
                }
            case 5:
                {
                    PdfNumber miter = PdfReferenceResolver.ahif(value) as PdfNumber;
                    if (miter != null) {
                        style.__n6f4b6612125fb3a0daecd279(miter.adkw());
                    }
                    return;
                }
            case 6:
                {
                    PdfNumber flatness = PdfReferenceResolver.ahif(value) as PdfNumber;
                    if (flatness != null) {
                        style.__nf5ca38f748a1d6eaf726b8a4(flatness.adkw());
                    }
                    return;
                }
            case 7:
                {
                    PdfNumber strokeOpacity = PdfReferenceResolver.ahif(value) as PdfNumber;
                    if (strokeOpacity == null) {
                        return;
                    }
                    style.__n785f3ec7eb32f30b90cd0fcf(strokeOpacity.adkw());
                    ColorHolder strokeColor = style.__n0e17daca5f3e175f448bacac() as ColorHolder;
                    if (!isNumber || strokeColor == null) {
                        return;
                    }
                    // The opacity becomes a byte alpha: 0.5 gives 127. With skipRendering it is
                    // scaled by fillAlpha, so with fillAlpha 128 the result is 127 × 128 / 255 =
                    // 63 in integer arithmetic. The stroke colour is then rebuilt with that alpha.
                    byte alpha = (byte)(number * 255d);
                    if (this.skipRendering) {
                        alpha = (byte)(alpha * this.fillAlpha / 255);
                    }
                    this.strokeAlpha = alpha;
                    style.__nf5ca38f748a1d6eaf726b8a4((FontReference)new ColorHolder(System.Drawing.Color.FromArgb((int)alpha, (int)strokeColor.jus(), (int)strokeColor.jut(), (int)strokeColor.juu())));
                    return;
                }
            case 8:
                {
                    PdfNumber fillOpacity = PdfReferenceResolver.ahif(value) as PdfNumber;
                    if (fillOpacity == null) {
                        return;
                    }
                    style.__n535fa30d7e25dd8a49f15367(fillOpacity.adkw());
                    ColorHolder fillColor = style.__n1a6562590ef19d1045d06c40() as ColorHolder;
                    if (!isNumber || fillColor == null) {
                        return;
                    }
                    byte alpha = (byte)(number * 255d);
                    if (this.skipRendering) {
                        alpha = (byte)(alpha * this.fillAlpha / 255);
                    }
                    this.strokeAlpha = alpha;
                    style.__n6f4b6612125fb3a0daecd279((FontReference)new ColorHolder(System.Drawing.Color.FromArgb((int)alpha, (int)fillColor.jus(), (int)fillColor.jut(), (int)fillColor.juu())));
                    return;
                }
            case 9:
                {
                    PdfName intentName = PdfReferenceResolver.ahif(value) as PdfName;
                    if (!PdfName.AreNotEqual(intentName, null)) {
                        return;
                    }
                    // AbsoluteColorimetric is used when the name matches none of the four compared
                    // values.
                    LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents intent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.AbsoluteColorimetric;
                    string intentText = intentName.EncodedName();
                    if (intentText != null) {
                        if (intentText == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            intent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.AbsoluteColorimetric;
                        } else if (intentText == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            intent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.Perceptual;
                        } else if (intentText == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            intent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.RelativeColorimetric;
                        } else if (intentText == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                            intent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.Saturation;
                        }
                    }
                    style.__nf5ca38f748a1d6eaf726b8a4(intent);
                    return;
                }
            case 10:
                {
                    PdfObject softMask = PdfReferenceResolver.ahif(value);
                    // Anything other than a dictionary, including null or a name, makes allx() run
                    // __na46e37632fa6ca51a13fe39a. A dictionary is handed to ApplySoftMask.
                    if (softMask == null || softMask is PdfName || !(softMask is PdfDictionary)) {
                        this.Renderer().allx().__na46e37632fa6ca51a13fe39a();
                        return;
                    }
                    this.ApplySoftMask(this.Renderer(), softMask);
                    return;
                }
            case 11:
                {
                    PdfObject blendMode = PdfReferenceResolver.ahif(value);
                    ApplyBlendMode(style, blendMode);
                    return;
                }
            default:
                return;
        }
    }
    /// <summary>
    /// Returns unless the dictionary has the key and it yields a stream that itself has the key.
    /// The stream is then drawn as a ContentElement with this renderer's resources and this
    /// renderer as parent.
    /// </summary>
    private void ApplySoftMask(GraphicsEngine engine, PdfObject value)
    {
        PdfDictionary dictionary = value as PdfDictionary;
        if (!dictionary.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
            return;
        }
        PdfObject group = dictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2));
        MetadataStream stream;
        if (group is CalColorSpace) {
            stream = (group as PdfReference).algz() as MetadataStream;
        } else {
            stream = group as MetadataStream;
        }
        if (stream == null) {
            return;
        }
        ContentElement element = new ContentElement(stream, string.Empty);
        bool hasGroup = stream.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2));
        if (!hasGroup) {
            return;
        }
        element.xgo(this.CurrentPage().Page());
        element.xgr(this.IsFilling());
        element.xgo(this.resources, this);
    }
    /// <summary>
    /// The name comes from a PdfName or from the first element of an array. Any other value type
    /// keeps the default name. Names not in the 16-entry static table map to Normal.
    /// </summary>
    private static void ApplyBlendMode(GraphicsObjectStyle style, PdfObject value)
    {
        if (value == null) {
            return;
        }
        string name = LanvoDex.Actions.PdfNamedAction.b("", 7);
        if (value is PdfName) {
            name = (value as PdfName).EncodedName();
        } else if (value is PdfArray) {
            name = ((value as PdfArray).aovl(0) as PdfName).EncodedName();
        }
        LanvoDex.General.Render.ViewLayer.Entities.BlendModes mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Normal;
        if (name != null) {
            if (ActionIndex.atab == null) {
                Dictionary<string, int> modes = new Dictionary<string, int>(16);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 0);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 1);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 2);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 3);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 4);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 5);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 6);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 7);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 8);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 9);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 10);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 11);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 12);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 13);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 14);
                modes.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 15);
                ActionIndex.atab = modes;
            }
            int index;
            if (ActionIndex.atab.TryGetValue(name, out index)) {
                switch (index) {
                    case 0:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Normal;
                        break;
                    case 1:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Multiply;
                        break;
                    case 2:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Screen;
                        break;
                    case 3:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Overlay;
                        break;
                    case 4:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Darken;
                        break;
                    case 5:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Lighten;
                        break;
                    case 6:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.ColorDodge;
                        break;
                    case 7:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.ColorBurn;
                        break;
                    case 8:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.HardLight;
                        break;
                    case 9:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.SoftLight;
                        break;
                    case 10:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Difference;
                        break;
                    case 11:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Exclusion;
                        break;
                    case 12:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Hue;
                        break;
                    case 13:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Saturation;
                        break;
                    case 14:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Color;
                        break;
                    case 15:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Luminosity;
                        break;
                    default:
                        mode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Normal;
                        break;
                }
            }
        }
        style.__nf5ca38f748a1d6eaf726b8a4(mode);
    }
    /// <summary>
    /// The resolved space may be null when lookup fails, and it is forwarded unchanged.
    /// </summary>
    internal void SetColorSpaceFromOperands(string[] operands)
    {
        LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace = this.ResolveColorSpace(operands);
        this.Renderer().almd(colorSpace);
    }
    internal void SetColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace)
    {
        this.Renderer().almd(colorSpace);
    }
    private void SetFillColorSpaceFromOperands(string[] operands)
    {
        LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace = this.ResolveColorSpace(operands);
        this.Renderer().ally(colorSpace);
    }
    private void SetFillColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace)
    {
        this.Renderer().ally((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)colorSpace);
    }
    /// <summary>
    /// Every SaveState must be paired with one RestoreState, because nested renderers and elements
    /// push onto and pop from the same engine.
    /// </summary>
    private void RestoreState()
    {
        this.Renderer().almi();
    }
    private void SaveState()
    {
        this.Renderer().almj();
    }
    private void BeginTextObject()
    {
        this.Renderer().almu();
    }
    private void EndTextObject()
    {
        this.Renderer().almv();
    }
    private void ConcatMatrix(string[] operands)
    {
        // When seven operands are given, the first is dropped and the remaining six are used as a,
        // b, c, d, e and f. Fewer than six throws IndexOutOfRangeException.
        if (operands.Length == 7) {
            operands = new string[]
            {
                operands[1],
                operands[2],
                operands[3],
                operands[4],
                operands[5],
                operands[6]
            };
        }
        float x = float.Parse(operands[0]);
        float y = float.Parse(operands[1]);
        float m = float.Parse(operands[2]);
        float n = float.Parse(operands[3]);
        float dx = float.Parse(operands[4]);
        float dy = float.Parse(operands[5]);
        this.Renderer().ally(new System.Drawing.Drawing2D.Matrix(x, y, m, n, dx, dy));
    }
    /// <summary>
    /// Any parse failure is swallowed, which leaves the text matrix untouched and flipMatrix at
    /// identity.
    /// </summary>
    private void SetTextMatrix(string[] operands)
    {
        try
        {
            this.flipMatrix = new System.Drawing.Drawing2D.Matrix();
            float num = float.Parse(operands[0]);
            float num2 = float.Parse(operands[1]);
            float num3 = float.Parse(operands[2]);
            float num4 = float.Parse(operands[3]);
            // With a negative font size and negative a and d, for example a size of -12 and the
            // operands -1 0 0 -1 100 200, the applied matrix becomes 1 0 0 1 100 200 and
            // flipMatrix keeps -1 0 0 -1 0 0.
            if (this.fontSize < 0F && num < 0F && num4 < 0F)
            {
                this.flipMatrix = new System.Drawing.Drawing2D.Matrix(num, num2, num3, num4, 0f, 0f);
                num = -num;
                num4 = -num4;
            }
            float num5 = float.Parse(operands[4]);
            float num6 = float.Parse(operands[5]);
            this.ApplyTextMatrix(new System.Drawing.Drawing2D.Matrix(num, num2, num3, num4, num5, num6));
        }
        catch
        {
        }
    }
    /// <summary>
    /// Besides passing the six elements to almk, this clears clipRegion, moves the current point to
    /// empty and sets PendingTransform.
    /// </summary>
    private void ApplyTextMatrix(System.Drawing.Drawing2D.Matrix matrix)
    {
        this.Renderer().almk(matrix.Elements);
        this.clipRegion = null;
        this.CurrentPoint(System.Drawing.Point.Empty);
        this.PendingTransform = true;
    }
    private void SetTextLeading(string[] operands)
    {
        float value = float.Parse(operands[0]);
        this.Renderer().almd(value);
    }
    /// <summary>
    /// The last operand is the size and the second-to-last is the name, so fewer than two operands
    /// throws. A size of 0 is stored as 0.001, which keeps later divisions by the size finite.
    /// </summary>
    private void SetFont(string[] operands)
    {
        this.fontSize = float.Parse(operands[operands.Length - 1]);
        if (this.fontSize == 0f) {
            this.fontSize = 0.001f;
        }
        this.fontName = operands[operands.Length - 2].Replace("/", "");
        this.Renderer().ally(this.FindFont(this.fontName), this.fontSize);
    }
    /// <summary>
    /// The key with the suffix wins over the plain name. The result is null when neither key exists
    /// or the entry is not a FontResource, and the engine then receives a null font.
    /// </summary>
    private FontResource FindFont(string name)
    {
        FontResource font = null;
        if (this.resources.anel(name) || this.resources.anel(name + LanvoDex.Actions.PdfNamedAction.b("", 10))) {
            if (this.resources.anel(name + LanvoDex.Actions.PdfNamedAction.b("", 10))) {
                font = this.resources.anem(name + LanvoDex.Actions.PdfNamedAction.b("", 10)) as FontResource;
            } else {
                font = this.resources.anem(name) as FontResource;
            }
            if (font == null) {
                return null;
            }
            font.sxb(0f);
        }
        return font;
    }
    /// <summary>
    /// Without a current FontResource on alma(), nothing is drawn. CreateType3Glyph and
    /// RenderString are registered as the font's callbacks on every call, so they always point at
    /// the renderer showing the text.
    /// </summary>
    private void ShowText(string[] operands, string operatorName)
    {
        string text = string.Join("", operands);
        FontResource font = this.Renderer().alma().__n624b60c58c9d8bfb6ff1886c() as FontResource;
        if (font == null) {
            return;
        }
        if (!font.sxz()) {
            text = font.sxh(text);
        }
        font.sxb(0f);
        font.svq = new FontResource.GlyphCallback(this.CreateType3Glyph);
        font.svr = new FontRenderCallback(this.RenderString);
        // Fonts other than Type 3, and any font in suppressed mode, are encoded through sxg and
        // drawn directly.
        if (!(font.swb is LanvoDex.General.Render.Font.Type3Font) || this.IsSuppressed) {
            string encoded = font.sxg((IDrawingOptions)this, operatorName, text);
            this.RenderString(operatorName, font, encoded, this.PendingTransform);
            return;
        }
        // If no text positioning happened since the last Type 3 show, the saved continuation
        // matrix is pushed back into the text state so the glyphs follow on from the previous run.
        if (!this.textMatrixChanged && this.type3Matrix != null) {
            Matrix2 matrix = GraphicsFactory.alls(this.type3Matrix.Elements[0], this.type3Matrix.Elements[1], this.type3Matrix.Elements[2], this.type3Matrix.Elements[3], this.type3Matrix.OffsetX, this.type3Matrix.OffsetY, LanvoDex.General.Render.ViewLayer.LayerType.PS);
            this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n7902699be42c8a8e46fbbb45(matrix);
        }
        LanvoDex.General.Render.Font.Type3Font type3Font = font.swb as LanvoDex.General.Render.Font.Type3Font;
        try
        {
            type3Font.fno();
            string encoded = font.sxg((IDrawingOptions)this, operatorName, text);
            this.RenderString(operatorName, font, encoded, this.PendingTransform);
            // The continuation matrix advances horizontally by a × fnd.OffsetX × Thickness(). With
            // a = 1, a zero flip offset, fnd.OffsetX 0.5 and Thickness 12, the new x offset is 6.
            if (this.flipMatrix != null && type3Font != null && type3Font.fnd != null)
            {
                float[] elements = this.flipMatrix.Elements;
                this.type3Matrix = new System.Drawing.Drawing2D.Matrix(elements[0], elements[1], elements[2], elements[3], this.flipMatrix.OffsetX + elements[0] * type3Font.fnd.OffsetX * this.Thickness(), this.flipMatrix.OffsetY);
            }
        }
        finally
        {
            // fnp always runs after fno, even when drawing throws.
            type3Font.fnp();
        }
    }
    /// <summary>
    /// Clipping and invisible modes return before any state is pushed, so no restore is needed for
    /// them. Otherwise the glyph is drawn between the push and the almi() in finally, and the
    /// method returns null on every path.
    /// </summary>
    public LanvoDex.General.Render.Font.Type3FontGraphics CreateType3Glyph(PdfObject glyph, PdfDictionary fontDictionary, System.Drawing.Drawing2D.Matrix fontMatrix, LanvoDex.General.Render.Font.Type3FontGraphics graphics, ref float width)
    {
        if (this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__nb7a56873cd771f2c446d369b() == LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode.AddPathToClipping) {
            return null;
        }
        if (this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__nb7a56873cd771f2c446d369b() == LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode.Invisible) {
            return null;
        }
        try
        {
            this.Renderer().allx().__na68b412c4282555f15546cf6();
            this.Renderer().allx().__nf5ca38f748a1d6eaf726b8a4(this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n4fc82b26aecb47d2868c4efb(), this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n6b51d431df5d7f141cbececc(), this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n3fdba35f04dc8c462986c992(), this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n8527a891e224136950ff32ca(), this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__ne629fa6598d732768f7c726b(), this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__nb17ef6d19c7a5b1ee83b907c());
            if (fontMatrix != null && fontDictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("", 9)) is PdfArray)
            {
                float[] elements = fontMatrix.Elements;
                float size = (float)this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n785f3ec7eb32f30b90cd0fcf();
                // The font matrix is scaled by the current font size, and its last translation
                // component is zeroed.
                this.Renderer().allx().__nf5ca38f748a1d6eaf726b8a4(elements[0] * size, elements[1] * size, elements[2] * size, elements[3] * size, elements[4] * size, 0f);
            }
            ResourceDictionary2 glyphResources = new ResourceDictionary2();
            MetadataStream stream = glyph as MetadataStream;
            // The glyph must be a MetadataStream. Its bytes are parsed into operators and drawn by
            // a child renderer that shares this engine and uses a fresh, empty resource
            // dictionary.
            stream.snc();
            ByteContentStream content = new ByteContentStream(stream.smw().ToArray());
            ContentStreamRenderer glyphRenderer = new ContentStreamRenderer(content.arnx(), glyphResources, this.Renderer(), this.CurrentPage(), false, glyphResources);
            glyphRenderer.RenderContent();
            return null;
        }
        finally
        {
            this.Renderer().almi();
        }
    }
    internal FontCache GetDocumentFontCache()
    {
        if (this.page == null || this.page.Page() == null || this.page.Page().Document == null) {
            return null;
        }
        return this.page.Page().Document.DocumentFontCache;
    }
    /// <summary>
    /// A Type 3 font outside suppressed mode is only passed to sxt, and its glyphs then arrive
    /// through the CreateType3Glyph callback. Nothing is drawn when almb() is false.
    /// </summary>
    private void RenderString(string operatorName, FontResource font, string text, bool applyWidth)
    {
        if (font.swb is LanvoDex.General.Render.Font.Type3Font && !this.IsSuppressed) {
            font.sxt(text);
            return;
        }
        if (!this.Renderer().almb()) {
            return;
        }
        string @string = this.Renderer().almb() ? font.sxg(font.sxe(text), string.Empty, true) : text;
        double num;
        double num2;
        GlyphBox[] glyphs;
        bool flag;
        font.sxg(this, font.sxe(text), this.Renderer().alma().__n785f3ec7eb32f30b90cd0fcf(), out num, out num2, out glyphs, out flag);
        // When the font lacks a usable descriptor, one is loaded by name, and for fonts where
        // sxz() holds, a fixed fallback name is tried after that. When a render font already
        // exists, it is bound to the document font cache instead.
        if (font.valbemex == null || font.swg == null) {
            if (!font.sxz()) {
                font.swv(font.sxi());
            } else {
                FontDescriptor renderFont = font.swb.GetRenderTTFont();
                if (renderFont == null) {
                    FontDescriptor descriptor = font.swv(font.sxi());
                    if (descriptor == null) {
                        font.swv(LanvoDex.Actions.PdfNamedAction.b("", 17));
                    }
                } else {
                    font.sxg(this.GetDocumentFontCache());
                }
            }
        }
        double size = this.Renderer().alma().__n785f3ec7eb32f30b90cd0fcf();
        font.sxg(font.sxe(@string), text, this.GetDocumentFontCache());
        // applyWidth comes from PendingTransform. When it is true, font.swx() is added as extra
        // width to the metrics.
        float extraWidth = applyWidth ? font.swx() : 0f;
        FontMetrics2 metrics = GraphicsFactory.alls(this.Renderer().allx(), @string, glyphs, (FontDescriptor)font.swg, num, size, (double)extraWidth, flag, this.GetDocumentFontCache(), this.IsSuppressed);
        this.Renderer().allx().__nf5ca38f748a1d6eaf726b8a4(metrics);
        float dx = 0f;
        float dy = 0f;
        // When flag is false, the run advances vertically by the difference of the two metric
        // values. When flag is true, it advances horizontally.
        if (!flag) {
            dy = (float)metrics.__n4523540f1504cd17100c4835().__n670671cd97404156226e5079() - (float)metrics.__n4523540f1504cd17100c4835().__ne29c9c180c6279b0b02abd6a();
        } else {
            double advance = metrics.__n4523540f1504cd17100c4835().__n5f9c4ab08cac7457e9111a30();
            if (advance != 0d) {
                dx = (float)(advance - metrics.__n4523540f1504cd17100c4835().__ne29c9c180c6279b0b02abd6a());
            } else {
                // A zero advance is recomputed from the outline widths of each character, using
                // the first descendant of a Type0 font. For example, widths totalling 1000 with a
                // metric value of 5 give 1000 × 0.68 - 5 = 675.
                LanvoDex.General.Render.Font.PDFFontViewer viewer = font.swb;
                if (viewer is LanvoDex.General.Render.Font.Type0Font) {
                    viewer = (viewer as LanvoDex.General.Render.Font.Type0Font).GetDescendantFont(0);
                }
                float totalWidth = 0f;
                if (viewer is LanvoDex.General.Render.Font.OutlineFont) {
                    for (int i = 0; i < @string.Length; i++) {
                        char c = @string[i];
                        totalWidth += (viewer as LanvoDex.General.Render.Font.OutlineFont).GetWidth(c, c.ToString());
                    }
                }
                dx = (float)(totalWidth * 0.68 - metrics.__n4523540f1504cd17100c4835().__ne29c9c180c6279b0b02abd6a());
            }
        }
        this.Renderer().allx().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n7902699be42c8a8e46fbbb45(dx, dy);
    }
    /// <summary>
    /// Never returns null. A null dictionary, a missing category or a category that is not a
    /// dictionary all give an empty map. Values are resolved one reference level, and two keys with
    /// the same encoded name would make Add throw.
    /// </summary>
    private Dictionary<string, object> GetResourceCategory(PdfDictionary dictionary, string category)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null) {
            return result;
        }
        PdfObject entry = dictionary.jqk(category);
        if (entry == null) {
            return result;
        }
        PdfDictionary categoryDictionary;
        if (entry is PdfReference) {
            categoryDictionary = (entry as PdfReference).algz() as PdfDictionary;
        } else {
            categoryDictionary = entry as PdfDictionary;
        }
        if (categoryDictionary == null) {
            return result;
        }
        foreach (KeyValuePair<PdfName, PdfObject> current in categoryDictionary.jqu()) {
            if (current.Value is PdfReference) {
                result.Add(current.Key.EncodedName(), (current.Value as PdfReference).algz());
            } else {
                result.Add(current.Key.EncodedName(), current.Value);
            }
        }
        return result;
    }
    /// <summary>
    /// Same flattening as GetResourceCategory, applied directly to the given dictionary without
    /// looking up a category first.
    /// </summary>
    private Dictionary<string, object> ToObjectMap(PdfDictionary dictionary)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null) {
            return result;
        }
        foreach (KeyValuePair<PdfName, PdfObject> current in dictionary.jqu()) {
            if (current.Value is PdfReference) {
                result.Add(current.Key.EncodedName(), (current.Value as PdfReference).algz());
            } else {
                result.Add(current.Key.EncodedName(), current.Value);
            }
        }
        return result;
    }
}
