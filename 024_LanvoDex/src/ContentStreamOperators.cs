/*
 * Turns the string operands of content-stream operators into calls on an IContentWriter, parsing
 * each operand before forwarding it. The class also holds the text state (character and word
 * spacing, horizontal scaling, leading, rise), the paint and colour state, and stacks for values
 * that are saved and later restored. One constructor creates its own writer and another shares a
 * writer passed in, so nested renderers can draw onto the same output. Path operators first ask
 * the writer for its current path builder and throw when there is none, so a path must be open
 * before they run.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using LanvoDex.General;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Graphics;
using System.Drawing.Imaging;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.Font;

internal partial class ContentStreamOperators : ContentOperatorBase, IDisposable
{
    /// <summary>
    /// Equals 180/π, the factor that converts an angle in radians to degrees.
    /// </summary>
    private const double RadiansToDegrees = 57.29577951308232;

    private ImageQualityMode imageQuality;

    private Stack<GraphicsState> graphicsStates;

    private PointF currentPoint;

    private IContentWriter contentWriter;

    internal bool IsTransformDirty;

    private ContentElementList elements;

    private string pendingName;

    /// <summary>
    /// The constructors fill the three delimiter arrays so that opening and closing characters line
    /// up by index: '(' pairs with ')', '[' with ']', and '&lt;' with '&gt;'.
    /// </summary>
    private char[] closingDelimiters;

    private float textScale;

    private Matrix textMatrix;

    private Matrix lineMatrix;

    private bool matrixSaved;

    private Matrix baseMatrix;

    private Stack<Matrix> matrixStack;

    private bool isFilled;

    private Stack<PaintState> paintStates;

    private ResourceStore resourceStore;

    private ResourceStore secondaryStore;

    private bool isInTextObject;

    private Type3FontGraphics type3Glyphs;

    private bool isClipping;

    private bool isTextClipped;

    internal PdfDictionary currentResources;

    private char[] openingDelimiters;

    private bool isTransparent;

    private System.Drawing.Brush currentBrush;

    private List<GraphicsPath> clipPaths;

    private char[] delimiters;

    private float wordSpacing;

    private float characterSpacing;

    private float horizontalScaling;

    private float leading;

    private GroupScope groupScope;

    private float textRise;

    internal PageRenderer Context;

    private Dictionary<string, object> fontDictionary;

    private Dictionary<string, object> shadingDictionary;

    private PaintState colorState;

    private bool isStateDirty;

    internal bool UseOutlineMode;

    private bool isFontLoaded;

    private bool isNoFill;

    private bool isSuppressed;

    private ContentStreamOperators parentRenderer;

    private bool isAntiAlias;

    private bool isVisible;

    private bool isCompleted;

    /// <summary>
    /// These stacks are created at their declarations rather than in a constructor, so every
    /// constructor, including the three-argument one, starts with them empty and non-null.
    /// </summary>
    private Stack<string> nameStack = new Stack<string>();

    private Stack<float> lineWidthStack = new Stack<float>();

    private Stack<float[]> dashStack = new Stack<float[]>();

    private Stack<float> characterSpacingStack = new Stack<float>();

    private Stack<float> horizontalScalingStack = new Stack<float>();

    private Stack<bool> clippingStack = new Stack<bool>();

    private Stack<float> textRiseStack = new Stack<float>();

    /// <summary>
    /// Starts as an empty array, so ScaleDashArray returns an empty array until a pattern is stored
    /// here.
    /// </summary>
    private float[] dashValues = new float[0];

    private float flatness = 1f;

    internal string currentName = "";

    /// <summary>
    /// Both alpha values start at 255, and FillAlpha has no setter, so fillAlpha changes only from
    /// inside this class.
    /// </summary>
    private int strokeAlpha = 255;

    private int fillAlpha = 255;

    internal bool IsVisible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;
        }
    }

    internal ImageQualityMode ImageQuality
    {
        get
        {
            return imageQuality;
        }
        set
        {
            imageQuality = value;
        }
    }

    public bool IsAntiAliasProperty
    {
        get
        {
            return isAntiAlias;
        }
        set
        {
            isAntiAlias = value;
        }
    }

    private string PendingName
    {
        get
        {
            return pendingName;
        }
        set
        {
            pendingName = value;
        }
    }

    internal bool IsClipping
    {
        get
        {
            return isClipping;
        }
        set
        {
            isClipping = value;
        }
    }

    internal bool IsTextClipped
    {
        get
        {
            return isTextClipped;
        }
        set
        {
            isTextClipped = value;
        }
    }

    internal int StrokeAlpha
    {
        get
        {
            return strokeAlpha;
        }
        set
        {
            strokeAlpha = value;
        }
    }

    internal int FillAlpha
    {
        get
        {
            return fillAlpha;
        }
    }

    internal bool IsInTextObject
    {
        get
        {
            return isInTextObject;
        }
        set
        {
            isInTextObject = value;
        }
    }

    internal Type3FontGraphics Type3Glyphs
    {
        get
        {
            return type3Glyphs;
        }
        set
        {
            type3Glyphs = value;
        }
    }

    public ResourceStore SecondaryStore
    {
        get
        {
            return secondaryStore;
        }
    }

    public ResourceStore ResourceStore
    {
        get
        {
            return resourceStore;
        }
    }

    internal bool IsTransparent
    {
        get
        {
            return isTransparent;
        }
        set
        {
            isTransparent = value;
        }
    }

    public PointF CurrentPoint
    {
        get
        {
            return currentPoint;
        }
        set
        {
            currentPoint = value;
        }
    }

    public Matrix Matrix
    {
        get
        {
            // Each access builds a new Matrix from six values read through the writer, so changing
            // the returned matrix does not feed back into the writer's state.
            return new Matrix(ContentCanvas.almm().__n59e19706d51d39f66711c265().__n4fc82b26aecb47d2868c4efb(), ContentCanvas.almm().__n59e19706d51d39f66711c265().__n6b51d431df5d7f141cbececc(), ContentCanvas.almm().__n59e19706d51d39f66711c265().__n3fdba35f04dc8c462986c992(), ContentCanvas.almm().__n59e19706d51d39f66711c265().__n8527a891e224136950ff32ca(), ContentCanvas.almm().__n59e19706d51d39f66711c265().__ne629fa6598d732768f7c726b(), ContentCanvas.almm().__n59e19706d51d39f66711c265().__nb17ef6d19c7a5b1ee83b907c());
        }
    }

    public float LineWidth
    {
        get
        {
            // The writer keeps the width as a double, so the getter narrows it to float and the
            // setter widens it again.
            return (float)ContentCanvas.almm().__n785f3ec7eb32f30b90cd0fcf();
        }
        set
        {
            ContentCanvas.almm().__n785f3ec7eb32f30b90cd0fcf((double)value);
        }
    }

    internal float Flatness
    {
        get
        {
            return flatness;
        }
        set
        {
            flatness = value;
        }
    }

    internal bool IsFilled
    {
        get
        {
            return isFilled;
        }
        set
        {
            isFilled = value;
        }
    }

    internal Color StrokeColor
    {
        get
        {
            // An empty stroke colour is replaced on first read with opaque black, and that value
            // is written back, so later reads return the same black. This getter does not check
            // colorState for null, unlike the setter.
            if (colorState.pmy().IsEmpty)
            {
                colorState.pmz(Color.FromArgb(255, 0, 0, 0));
            }

            return colorState.pmy();
        }
        set
        {
            // The setter silently ignores the value when colorState is null, which is the case
            // after the six-argument or three-argument constructor.
            if (colorState != null)
            {
                colorState.pmz(value);
            }
        }
    }

    internal PaintState ColorState
    {
        get
        {
            return colorState;
        }
    }

    public IContentWriter ContentCanvas
    {
        get
        {
            return contentWriter;
        }
    }

    private GraphicsPath GraphicsPath
    {
        get
        {
            // Both accessors go through ColorState, so they throw NullReferenceException whenever
            // colorState has not been assigned.
            return ColorState.pnc();
        }
        set
        {
            ColorState.pmx(value);
        }
    }

    public Color FillColor
    {
        get
        {
            // Reads the colour back as an object and casts it to Color. The setter wraps the value
            // in a ColorSample before handing it to the writer.
            return (Color)ContentCanvas.alml().__n0e17daca5f3e175f448bacac().__n811786ad1ae74adfdd20dd03();
        }
        set
        {
            ContentCanvas.alml().__nf5ca38f748a1d6eaf726b8a4(new ColorSample(value));
        }
    }

    internal float CharacterSpacing
    {
        get
        {
            return characterSpacing;
        }
        set
        {
            characterSpacing = value;
        }
    }

    public float HorizontalScaling
    {
        get
        {
            return horizontalScaling;
        }
        set
        {
            horizontalScaling = value;
        }
    }

    private float Leading
    {
        get
        {
            return leading;
        }
        set
        {
            leading = value;
        }
    }

    internal float TextRise
    {
        get
        {
            return textRise;
        }
        set
        {
            textRise = value;
        }
    }

    internal Dictionary<string, object> FontDictionary
    {
        get
        {
            if (fontDictionary == null)
            {
                // Built once from the page resources on first access and then cached, so later
                // changes to those resources are not reflected here.
                fontDictionary = ExtractEntries((PdfDictionary)Context.Page().GetResources(), PdfNamedAction.b("N", 11));
            }

            return fontDictionary;
        }
    }

    internal Dictionary<string, object> ShadingDictionary
    {
        get
        {
            if (shadingDictionary == null)
            {
                // Cached in the same way as FontDictionary: it is extracted on first access and
                // reused afterwards.
                shadingDictionary = ExtractEntries((PdfDictionary)Context.Page().GetResources(), PdfNamedAction.b("N", 15));
            }

            return shadingDictionary;
        }
    }

    private bool HasSavedStates
    {
        get
        {
            // Throws NullReferenceException when graphicsStates was never created, as with the
            // six-argument and three-argument constructors.
            return graphicsStates.Count > 0;
        }
    }

    internal bool IsFontLoaded
    {
        get
        {
            return isFontLoaded;
        }
    }

    internal PageRenderer Page
    {
        get
        {
            return Context;
        }
    }

    internal bool IsNoFill
    {
        get
        {
            return isNoFill;
        }
        set
        {
            isNoFill = value;
        }
    }

    internal bool IsSuppressed
    {
        get
        {
            return isSuppressed;
        }
        set
        {
            isSuppressed = value;
        }
    }

    internal ContentStreamOperators ParentRenderer
    {
        get
        {
            return parentRenderer;
        }
        set
        {
            parentRenderer = value;
        }
    }

    /// <summary>
    /// Full set-up for a top-level renderer. It creates the stacks, sets horizontal scaling to 100,
    /// creates a fresh PaintState, and builds its own writer for the given page.
    /// </summary>
    public ContentStreamOperators(ContentElementList elementList, ResourceStore store, PageRenderer context, bool renderFlag)
    {
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        openingDelimiters = new char[] { '(', '[', '<' };
        closingDelimiters = new char[] { ')', ']', '>' };
        characterSpacing = 0f;
        matrixStack = new Stack<Matrix>();
        paintStates = new Stack<PaintState>();
        horizontalScaling = 100f;
        colorState = new PaintState();
        elements = elementList;
        resourceStore = store;
        graphicsStates = new Stack<GraphicsState>();
        currentPoint = PointF.Empty;
        Context = context;
        // The writer is created with default RenderOptions, and renderFlag is passed straight
        // through to it.
        contentWriter = new IContentWriter(context, new RenderOptions(), renderFlag);
        contentWriter.almk(true);
    }

    /// <summary>
    /// Shares an existing writer and adds a secondary resource store. Unlike the first constructor,
    /// it leaves colorState and graphicsStates null and horizontalScaling at zero, so members that
    /// read them need those fields assigned first.
    /// </summary>
    public ContentStreamOperators(ContentElementList elementList, ResourceStore store, IContentWriter paint, PageRenderer context, bool renderFlag, ResourceStore secondary)
    {
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        openingDelimiters = new char[] { '(', '[', '<' };
        closingDelimiters = new char[] { ')', ']', '>' };
        characterSpacing = 0f;
        matrixStack = new Stack<Matrix>();
        paintStates = new Stack<PaintState>();
        elements = elementList;
        resourceStore = store;
        secondaryStore = secondary;
        currentPoint = PointF.Empty;
        Context = context;
        contentWriter = paint;
        contentWriter.almk(true);
    }

    /// <summary>
    /// Sets only the element list, the resource store and the page. The writer, matrixStack,
    /// paintStates and the delimiter arrays stay null, so any member that touches them fails until
    /// they are set.
    /// </summary>
    public ContentStreamOperators(ContentElementList elementList, ResourceStore store, PageRenderer context)
    {
        elements = elementList;
        resourceStore = store;
        Context = context;
    }

    /// <summary>
    /// Needs at least six operands, parsed in order and passed to the builder; fewer operands throw
    /// IndexOutOfRangeException and non-numeric text throws FormatException.
    /// </summary>
    private void CurveTo(string[] operands)
    {
        PathBuilder2 builder = ContentCanvas.almj().__n81b8a03f97e8787c53fe1a86();
        if (builder == null)
        {
            throw new InvalidOperationException();
        }

        builder.__n2c624232cdd221771294dfbb(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]), float.Parse(operands[4]), float.Parse(operands[5]));
    }

    /// <summary>
    /// Uses the first four operands only, after the same builder check as CurveTo.
    /// </summary>
    private void CurveToV(string[] operands)
    {
        PathBuilder2 builder = ContentCanvas.almj().__n81b8a03f97e8787c53fe1a86();
        if (builder == null)
        {
            throw new InvalidOperationException();
        }

        builder.__n7902699be42c8a8e46fbbb45(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]));
    }

    /// <summary>
    /// Uses the first four operands, forwarded in order to the builder after the same null check as
    /// the other path operators.
    /// </summary>
    private void CurveToY(string[] operands)
    {
        PathBuilder2 builder = ContentCanvas.almj().__n81b8a03f97e8787c53fe1a86();
        if (builder == null)
        {
            throw new InvalidOperationException();
        }

        builder.__n2c624232cdd221771294dfbb(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]));
    }

    /// <summary>
    /// Uses the first two operands as one coordinate pair; any further operands are ignored.
    /// </summary>
    private void LineTo(string[] operands)
    {
        PathBuilder2 builder = ContentCanvas.almj().__n81b8a03f97e8787c53fe1a86();
        if (builder == null)
        {
            throw new InvalidOperationException();
        }

        builder.__n19581e27de7ced00ff1ce50b(float.Parse(operands[0]), float.Parse(operands[1]));
    }

    /// <summary>
    /// Converts every operand, so a single non-numeric operand throws FormatException and nothing
    /// reaches the writer.
    /// </summary>
    private void SetNumericOperands(string[] operands)
    {
        float[] array = Array.ConvertAll<string, float>(operands, float.Parse);
        ContentCanvas.almk(array);
    }

    /// <summary>
    /// Only the first operand is used, and it is expected to hold the bracketed array text. A null
    /// or empty operand list leaves the writer unchanged.
    /// </summary>
    private void SetDashPattern(string[] operands)
    {
        if (operands != null && operands.Length > 0)
        {
            ContentCanvas.almx(ParseNumberArray(operands[0]));
        }
    }

    /// <summary>
    /// Returns a new array and never modifies dashValues. For example, with dashValues {3, 2} and
    /// scale 2 it returns {6, 4}; with a scale of 0 or less it returns an unscaled copy {3, 2}.
    /// </summary>
    private float[] ScaleDashArray(float scale)
    {
        float[] array = new float[dashValues.Length];
        if (scale > 0f)
        {
            for (int i = 0; i < dashValues.Length; i++)
            {
                array[i] = dashValues[i] * scale;
            }
        }
        else
        {
            for (int i = 0; i < dashValues.Length; i++)
            {
                array[i] = dashValues[i];
            }
        }

        return array;
    }

    /// <summary>
    /// Strips the outer brackets, splits on spaces and keeps only positive numbers. For example,
    /// "[3 0 2]" gives {3, 2} because the zero is dropped, and "[]" gives an empty array because
    /// the only piece is an empty string.
    /// </summary>
    private float[] ParseNumberArray(string text)
    {
        float[] result = new float[0];
        string trimmed = text.TrimStart('[');
        text = trimmed.TrimEnd(']');
        text = text.Replace(PdfNamedAction.b(" ", 12), PdfNamedAction.b(" ", 12));
        string[] array = text.Split(' ');
        List<float> list = new List<float>();
        if (array.Length > 0)
        {
            foreach (string item in array)
            {
                if (item != "")
                {
                    try
                    {
                        float value = float.Parse(item);
                        // Zero and negative entries are discarded, and any entry that fails to
                        // parse is skipped by the empty catch, so one bad entry does not abort the
                        // whole array.
                        if (value > 0f)
                        {
                            list.Add(value);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // A lone value is repeated, so "[4]" becomes {4, 4}, giving equal on and off lengths.
            if (list.Count == 1)
            {
                list.Add(list[0]);
            }

            result = new float[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = list[i];
            }
        }

        return result;
    }

    /// <summary>
    /// Reads an x and y offset from the first two operands. setLeading chooses between the two
    /// writer calls: the one that receives the offset as an array through almp, or the one that
    /// uses almo.
    /// </summary>
    private void MoveTextPosition(string[] operands, bool setLeading)
    {
        float x = float.Parse(operands[0]);
        float y = float.Parse(operands[1]);
        // The offsets are negated only when textScale is negative and the text matrix has both
        // diagonal entries negative. For example, x = 10 and y = -12 with textScale -1 and matrix
        // (-1, 0, 0, -1, …) become -10 and 12, and the writer then receives the absolute value 1.
        if (textScale < 0f && textMatrix != null && textMatrix.Elements[0] < 0f && textMatrix.Elements[3] < 0f)
        {
            x = -x;
            y = -y;
            ContentCanvas.almm().__n785f3ec7eb32f30b90cd0fcf((double)Math.Abs(textScale));
        }

        if (setLeading)
        {
            ContentCanvas.almp(new float[] { x, y });
        }
        else
        {
            ContentCanvas.almo(new float[] { x, y });
        }
    }

    /// <summary>
    /// Takes no operands and calls the parameterless almp overload, so the offset used comes from
    /// state the writer already holds.
    /// </summary>
    private void MoveToNextLine()
    {
        ContentCanvas.almp();
    }

    /// <summary>
    /// Needs four operands, read as x, y, width and height, and passes them to the writer in that
    /// order.
    /// </summary>
    private void AppendRectangle(string[] operands)
    {
        float x = float.Parse(operands[0]);
        float y = float.Parse(operands[1]);
        float width = float.Parse(operands[2]);
        float height = float.Parse(operands[3]);
        ContentCanvas.almk(x, y, width, height);
        // Only the rectangle's starting corner is recorded as the current point; its width and
        // height do not affect it.
        CurrentPoint = new PointF(x, y);
    }

    /// <summary>
    /// The next three helpers each parse only the first operand and differ in the numeric type and
    /// writer overload used. Here the float is widened to double before the call.
    /// </summary>
    private void ApplyDoubleOperand(string[] operands)
    {
        float value = float.Parse(operands[0]);
        ContentCanvas.almk((double)value);
    }

    /// <summary>
    /// Parses the first operand as a float and passes it to the almw overload.
    /// </summary>
    private void ApplyFloatOperand(string[] operands)
    {
        float value = float.Parse(operands[0]);
        ContentCanvas.almw(value);
    }

    /// <summary>
    /// Parses the first operand as a float and passes it to the almo overload.
    /// </summary>
    private void ApplyFloatOperandAlt(string[] operands)
    {
        float value = float.Parse(operands[0]);
        ContentCanvas.almo(value);
    }

    /// <summary>
    /// Uses int.Parse, so an operand written with a decimal point, such as "1.0", throws
    /// FormatException.
    /// </summary>
    private void ApplyIntegerOperand(string[] operands)
    {
        int value = int.Parse(operands[0]);
        ContentCanvas.almk(value);
    }
}
