/*
 * Abstract base for the layout elements that place paragraphs, tables, fields, pictures and text
 * boxes. Each element keeps its drawable container, the owning document host, a layout box, a
 * frame area and a few state flags. The static factories pick the concrete element from the
 * container's runtime type. The InitBox and MoveArea helpers build bounds and areas from the
 * container's format. LayoutObject and LayoutParagraph turn a paragraph's frame settings and its
 * section's page setup into a rectangle through GetFrameX and GetFrameY, and LayoutObject then
 * pushes that rectangle to the owning page host.
 */
using Spire.Layouting;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
/// <summary>
/// This represents the base class for LayoutInfo table row and paragraph.
/// </summary>
internal abstract class LayoutElement
{
    /// <summary>
    /// Layout state reported by GetState; IsSplitContinued treats Splitted as continuing only while
    /// an initial container exists.
    /// </summary>
    protected Spire.Layouting.LayoutState State;
    /// <summary>
    /// Static, so one value is shared by every layout element in the process.
    /// </summary>
    internal static bool EnableTracing;
    /// <summary>
    /// Returned by GetContext only while UseCachedContext is true; otherwise the context is fetched
    /// from Owner on each call.
    /// </summary>
    protected LayoutContext CachedContext;
    protected bool UseCachedContext;

    /// <summary>
    /// Creates the area of this layout element.
    /// </summary>
    public abstract sprὲ CreateArea(RectangleF A_0);

    /// <summary>
    /// Gets the container this element was created for.
    /// </summary>
    public IDrawable GetInitialContainer()
    {
        return InitialContainer;
    }
    /// <summary>
    /// Gets the layout state of this layouting info.
    /// </summary>
    public Spire.Layouting.LayoutState GetState()
    {
        return State;
    }

    /// <summary>
    /// Gets the layout info's style.
    /// </summary>
    public sprᾂ GetContainerArea()
    {
        return Container.ᜀ() as sprᾂ;
    }

    /// <summary>
    /// Gets the bounds of this layout info.
    /// </summary>
    public LayoutBox GetBox()
    {
        return Box;
    }

    /// <summary>
    /// Gets the layout context.
    /// </summary>
    public LayoutContext GetContext()
    {
        // The cached context takes precedence when the flag is set, even if it is null.
        return UseCachedContext ? CachedContext : Owner.ᜀ();
    }
    /// <summary>
    /// The paragraph area.
    /// </summary>
    protected sprὲ Area;
    /// <summary>
    /// Gets the paragraph area.
    /// </summary>
    internal sprὲ GetFrameArea()
    {
        return Area;
    }
    /// <summary>
    /// Gets the left and right paddings.
    /// </summary>
    public double GetHorizontalSpacing()
    {
        // Sums one value read from each of the two sub-objects of the container's format; throws
        // InvalidCastException if the container's format is not an sprᵧ.
        return ((sprᵧ)Container.ᜀ()).ᜀ().ᜇ() + ((sprᵧ)Container.ᜀ()).ᜁ().ᜇ();
    }
    /// <summary>
    /// Gets the pragraph items indent.
    /// </summary>
    public double GetFrameHeight()
    {
        sprᵧ format = (sprᵧ)Container.ᜀ();
        return format.ᜁ().ᜃ();
    }
    /// <summary>
    /// Gets the container.
    /// </summary>
    public IDrawable GetContainer()
    {
        return Container;
    }
    /// <summary>
    /// When true, InitBox and InitBoxWithFlag build the box from the rectangle alone and ignore the
    /// container's format.
    /// </summary>
    protected bool IsFloating;
    /// <summary>
    /// Gets whether the element is positioned.
    /// </summary>
    public bool IsPositionedArea()
    {
        return IsPositioned;
    }
    /// <summary>
    /// Plain flag with no behaviour of its own here; only GetDirty and SetDirty touch it.
    /// </summary>
    private bool dirty;
    /// <summary>
    /// Gets whether the element is dirty.
    /// </summary>
    internal bool GetDirty()
    {
        return dirty;
    }
    /// <summary>
    /// Sets whether the element is dirty.
    /// </summary>
    internal void SetDirty(bool A_0)
    {
        dirty = A_0;
    }
    /// <summary>
    /// Like dirty, this flag only stores what SetNeedsRelayout gave it.
    /// </summary>
    private bool needsRelayout;
    /// <summary>
    /// Gets whether the element needs a new layout.
    /// </summary>
    internal bool GetNeedsRelayout()
    {
        return needsRelayout;
    }
    /// <summary>
    /// Sets whether the element needs a new layout.
    /// </summary>
    internal void SetNeedsRelayout(bool A_0)
    {
        needsRelayout = A_0;
    }
    protected LayoutBox Box;
    /// <summary>
    /// Starts equal to Container and is what GetInitialContainer returns; IsSplitContinued requires
    /// it to be non-null.
    /// </summary>
    protected IDrawable InitialContainer;
    protected IDrawable Container;
    internal DocumentHost GetOwner()
    {
        return Owner;
    }
    protected DocumentHost Owner;
    protected bool IsPositioned = false;

    /// <summary>
    /// Both container fields start as the same object, so GetContainer and GetInitialContainer
    /// agree until a subclass reassigns Container.
    /// </summary>
    public LayoutElement(IDrawable A_0, DocumentHost A_1)
    {
        Container = A_0;
        InitialContainer = A_0;
        Owner = A_1;
    }

    /// <summary>
    /// Gets if this layoutinfo is splited.
    /// </summary>
    public bool IsSplitContinued()
    {
        // True only for a split element that still knows its initial container; a split state with
        // a null initial container counts as not continued.
        return GetState() == Spire.Layouting.LayoutState.Splitted && GetInitialContainer() != null;
    }

    /// <summary>
    /// Empty hook, so overriding it without calling the base loses nothing.
    /// </summary>
    protected virtual void ResetLayout()
    {

    }
    /// <summary>
    /// Create layoutinfo bounds.
    /// </summary>
    protected void InitBox(RectangleF A_0)
    {
        if (IsFloating)
        {
            Box = new LayoutBox(A_0);
            return;
        }
        // Non-floating boxes also receive the container's format (null if it is not an sprᵧ) and
        // the container itself.
        Box = new LayoutBox(A_0, GetContainerArea() as sprᵧ, Container);
    }
    protected void InitBoxWithFlag(RectangleF A_0, bool A_1)
    {
        if (IsFloating)
        {
            Box = new LayoutBox(A_0, A_1);
            return;
        }

        Box = new LayoutBox(A_0, GetContainerArea() as sprᵧ, Container, A_1);
    }
    /// <summary>
    /// Create layoutinfo bounds.
    /// </summary>
    protected void InitBoxWithPadding(RectangleF A_0, Paddings A_1)
    {
        // Writes the four padding values into the container's format object in place before
        // building the box, so the change stays visible to anything else that reads that format
        // later.
        sprᵧ format = GetContainerArea() as sprᵧ;
        format.ᜀ().ᜂ((double)A_1.Left);
        format.ᜀ().ᜃ((double)A_1.Right);
        format.ᜀ().ᜁ((double)A_1.Top);
        format.ᜀ().ᜀ((double)A_1.Bottom);
        Box = new LayoutBox(A_0, format, Container);
    }

    /// <summary>
    /// Create layoutinfo bounds.
    /// </summary>
    protected void InitBoxWithParent(RectangleF A_0)
    {
        Box = new LayoutBox(A_0, GetContainerArea() as sprᵧ);
    }
    /// <summary>
    /// Create layoutinfo bounds.
    /// </summary>
    protected void InitBoxWithBounds(RectangleF A_0, RectangleF A_1)
    {
        Box = new LayoutBox(A_0, A_1, GetContainerArea() as sprᵧ);
    }

    /// <summary>
    /// Moves the area to the given location.
    /// </summary>
    /// <param name="A_0"></param>
    /// <param name="A_1"></param>
    protected void MoveAreaWithFlag(PointF A_0, bool A_1)
    {
        // An existing area is reused only when it is non-null and its ᜇ() collection has items;
        // otherwise a fresh area is created for the container and the old one is discarded.
        if (Area == null || Area.ᜇ().Count == 0)
        {
            Area = new sprὲ(Container);
        }
        RectangleF bounds = Area.dnn();
        // The X offset always comes from the container's format, while the Y offset is added only
        // when A_1 is true; with A_1 false, the point's Y is used unchanged.
        A_0.X += (float)((sprᵧ)GetContainerArea()).ᜁ().ᜅ();
        if (A_1)
        {
            A_0.Y += (float)((sprᵧ)GetContainerArea()).ᜁ().ᜆ();
        }
        // Only the location changes, so the width and height read from the area's current bounds
        // are kept.
        bounds.Location = A_0;
        Area.ᜀ(bounds);
    }

    /// <summary>
    /// Creates the area at the given location.
    /// </summary>
    /// <param name="A_0"></param>
    protected void MoveArea(PointF A_0)
    {
        // Unlike MoveAreaWithFlag, this always replaces the area and always applies both offsets.
        Area = new sprὲ(Container);
        RectangleF bounds = Area.dnn();
        A_0.X += (float)((sprᵧ)GetContainerArea()).ᜁ().ᜅ();
        A_0.Y += (float)((sprᵧ)GetContainerArea()).ᜁ().ᜆ();
        bounds.Location = A_0;
        Area.ᜀ(bounds);
    }

    /// <summary>
    /// create a LayoutElement
    /// </summary>
    public static LayoutElement CreateForContainer(IDrawable A_0, DocumentHost A_1, float A_2)
    {
        // Checks run in a fixed order (paragraph source, field, text box, body), and the first
        // match decides the element type; A_2 is not read.
        ParagraphSource paragraph = A_0 as ParagraphSource;
        if (paragraph != null)
        {
            // A paragraph source whose ᜀ().ᜆ() is true gets a table layout; every other paragraph
            // source gets ParagraphLayout2.
            if (((IDrawable)paragraph).ᜀ().ᜆ())
            {
                return new TableLayout(paragraph, A_1);
            }
            return new ParagraphLayout2(paragraph, A_1);
        }
        FieldSource field = A_0 as FieldSource;
        // A Field of type FieldSymbol is replaced by the object from its ᜟ() call before the null
        // test, even if it was already a FieldSource.
        if (A_0 is Field && (A_0 as Field).Type == FieldType.FieldSymbol)
        {
            field = ((Field)A_0).ᜟ();
        }
        if (field != null)
        {
            return new sprḓ(field, A_1);
        }
        sprᷟ textBox = null;
        if (A_0 is sprᷟ)
        {
            textBox = (sprᷟ)A_0;
        }
        else if (A_0 is TextBox)
        {
            // A TextBox is converted with the host passed in, and the result is handled like a
            // direct sprᷟ.
            textBox = ((TextBox)A_0).ᜀ(A_1);
        }
        if (textBox != null)
        {
            return new TextBoxLayout(textBox, A_1);
        }
        sprᲄ body = A_0 as sprᲄ;
        if (body != null)
        {
            return new TextBoxLayout(body, A_1);
        }
        // Any unmatched container type raises ArgumentException whose message is just the type
        // name.
        throw new System.ArgumentException("" + A_0.GetType());
    }

    /// <summary>
    /// Creates the LayoutInfo to generate PageLayout from paragraph.
    /// </summary>
    public static LayoutElement CreateForContainerWithFlag(IDrawable A_0, DocumentHost A_1, float A_2, bool A_3)
    {
        // These checks are not chained with else, so when several types match, the last matching
        // conversion wins; A_3 is passed to each conversion.
        FieldSource source = A_0 as FieldSource;
        if (A_0 is sprᵷ)
        {
            source = ((sprᵷ)A_0).CreatePicture(A_3);
        }
        if (A_0 is ImageSource)
        {
            source = ((ImageSource)A_0).ᜂ(A_3);
        }
        if (A_0 is WelriTec.Fields.GroupedShapeObject)
        {
            source = ((WelriTec.Fields.GroupedShapeObject)A_0).GetDocPicture(A_3);
        }
        if (A_0 is XmlParagraph)
        {
            source = ((XmlParagraph)A_0).AddPicture(A_3);
        }
        if (source != null)
        {
            return new sprḓ(source, A_1);
        }
        // Throws when no conversion applies or when the matching conversion returned null.
        throw new System.ArgumentException("" + A_0.GetType());
    }

    /// <summary>
    /// Gets the floating item rectangle.
    /// </summary>
    /// <param name="A_0"></param>
    /// <param name="A_1"></param>
    /// <returns></returns>
    internal RectangleF LayoutObject(DocumentObject A_0, RectangleF A_1)
    {
        // A table is reduced to the first paragraph of its first cell, so its frame settings
        // decide where the whole table goes; other object types give an empty rectangle.
        WelriTec.Documents.Paragraph paragraph = null;
        if (A_0 is WelriTec.Documents.Paragraph)
        {
            paragraph = A_0 as WelriTec.Documents.Paragraph;
        }
        else if (A_0 is WelriTec.Table)
        {
            paragraph = (A_0 as WelriTec.Table).Rows[0].Cells[0].Paragraphs[0];
        }
        if (paragraph == null)
        {
            return default(RectangleF);
        }
        ParagraphFormat format = paragraph.Format;
        Section section = this.FindSection((DocumentObject)paragraph) as Section;
        float x = A_1.X;
        float y = A_1.Y;
        float width = A_1.Width;
        float height;
        // A non-zero frame width replaces the incoming width; the height is always taken from A_1.
        if (format.FrameWidth != 0)
        {
            width = format.FrameWidthEx;
        }
        height = A_1.Height;
        // Frame positions need page setup, so without an enclosing section the rectangle keeps
        // A_1's X and Y.
        if (section != null)
        {
            x = GetFrameX(format, section, A_1, width);
            y = GetFrameY(format, section, A_1, height);
        }
        // If the frame moves left of the original area and its width rule is not Exact, the width
        // grows by the shift. Example: A_1.X 72, width 400, computed x 50 gives width 422.
        if (x < A_1.X && format.FrameWidthRule != WelriTec.FrameSizeRule.Exact)
        {
            width = A_1.Width + (A_1.X - x);
        }
        // The height likewise grows by however far the frame moved above A_1's top.
        if (y < A_1.Y)
        {
            height = A_1.Height + (A_1.Y - y);
        }
        A_1 = new RectangleF(x, y, width, height);
        // Compared at two decimals so float noise is ignored (100.004 and 100.001 both round to
        // 100.00); when X, width and bottom all match and the previous sibling has the same frame
        // position, the existing rectangle is returned and the host is left untouched.
        if (System.Math.Round(((PageHost)Owner).ᜄ().Width, 2) == System.Math.Round(A_1.Width, 2)
            && System.Math.Round(((PageHost)Owner).ᜄ().Bottom, 2) == System.Math.Round(A_1.Bottom, 2)
            && System.Math.Round(((PageHost)Owner).ᜄ().X, 2) == System.Math.Round(A_1.X, 2)
            && IsSameFrameAsPrevious(paragraph))
        {
            return ((PageHost)Owner).ᜄ();
        }
        ((PageHost)Owner).ᜁ(A_1);
        // After the host gets the new rectangle, a new LayoutCommand is handed to the current
        // context before the location is checked.
        GetContext().ᜀ(new LayoutCommand());
        PointF location = ((PageHost)Owner).ᜊ();
        // The location is pushed to the host only when it differs from the frame's top-left
        // corner.
        if (!location.Equals(A_1.Location))
        {
            ((PageHost)Owner).ᜀ(A_1.Location);
        }
        return A_1;
    }

    /// <summary>
    /// Computes the same frame rectangle as LayoutObject but also honours the frame height, skips
    /// the widening steps and changes no host state.
    /// </summary>
    internal RectangleF LayoutParagraph(WelriTec.Documents.Paragraph A_0, RectangleF A_1)
    {
        ParagraphFormat format = A_0.Format;
        Section section = this.FindSection((DocumentObject)A_0) as Section;
        float x = A_1.X;
        float y = A_1.Y;
        float width = A_1.Width;
        float height;
        if (format.FrameWidth != 0)
        {
            width = format.FrameWidthEx;
        }
        height = A_1.Height;
        if (format.FrameHeight != 0)
        {
            // The top bit is tested first; when it is clear, the low 15 bits divided by 20 give
            // the height. Example: 360 gives 18; with the top bit set, the height stays
            // A_1.Height.
            ushort frameHeight = (ushort)format.FrameHeight;
            bool isAuto = (frameHeight & 0x8000) != 0;
            if (!isAuto)
            {
                height = (frameHeight & 0x7FFF) / 20f;
            }
        }
        if (section != null)
        {
            x = GetFrameX(format, section, A_1, width);
            y = GetFrameY(format, section, A_1, height);
        }
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Compares FrameY first and then FrameX against the previous sibling's frame settings; any
    /// other kind of sibling, or none, gives false.
    /// </summary>
    private bool IsSameFrameAsPrevious(WelriTec.Documents.Paragraph A_0)
    {
        WelriTec.Interface.IDocumentObject previous = null;
        if (A_0 == null)
        {
            return false;
        }
        if (A_0.IsInCell)
        {
            // A paragraph in a cell climbs three owner levels and compares against the previous
            // sibling found there instead of its own.
            previous = A_0.Owner.Owner.Owner.PreviousSibling;
        }
        else
        {
            previous = A_0.PreviousSibling;
        }
        if (previous is WelriTec.Table)
        {
            if (A_0.Format.FrameY == (previous as WelriTec.Table).Rows[0].Cells[0].Paragraphs[0].Format.FrameY)
            {
                return A_0.Format.FrameX == (previous as WelriTec.Table).Rows[0].Cells[0].Paragraphs[0].Format.FrameX;
            }
            return false;
        }
        else if (previous is WelriTec.Documents.Paragraph)
        {
            if (A_0.Format.FrameY == (previous as WelriTec.Documents.Paragraph).Format.FrameY)
            {
                return A_0.Format.FrameX == (previous as WelriTec.Documents.Paragraph).Format.FrameX;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Walks up the owner chain and returns the first Section found; if none exists, it returns the
    /// topmost object, which the callers' as-casts then turn into null.
    /// </summary>
    private WelriTec.DocumentObject FindSection(WelriTec.DocumentObject A_0)
    {
        WelriTec.DocumentObject current = A_0;
        while (current != null)
        {
            if (current is WelriTec.Section)
            {
                return current;
            }
            // A table flagged as a text box whose format owner is a TextBox jumps to that text
            // box, so the walk continues through the text box's owners instead of the table's.
            if (current is WelriTec.Table && (current as WelriTec.Table).IsTextBox
                && (current as WelriTec.Table).TextBoxFormat.OwnerBase is TextBox)
            {
                current = (current as WelriTec.Table).TextBoxFormat.OwnerBase as WelriTec.DocumentObject;
            }
            if (current.Owner == null)
            {
                return current;
            }
            current = current.Owner;
        }
        return current;
    }

    /// <summary>
    /// Gets the horizontal position of a frame.
    /// </summary>
    private float GetFrameX(ParagraphFormat A_0, WelriTec.Section A_1, RectangleF A_2, float A_3)
    {
        // A_2 and A_3 are not read here; unmatched FrameHorizontalPos values leave x at 0.
        float x = 0;
        switch (A_0.FrameX)
        {
            // For these FrameX values, x is a right-side reference chosen by FrameHorizontalPos:
            // the width of the host's ᜍ() rectangle, the page width minus the right margin, or the
            // page width.
            case -16:
            case -8:
                switch (A_0.FrameHorizontalPos)
                {
                    case 0:
                        x = ((PageHost)Owner).ᜍ().Width;
                        break;
                    case 1:
                        x = A_1.PageSetup.PageSize.Width - A_1.PageSetup.Margins.Right;
                        break;
                    case 2:
                        x = A_1.PageSetup.PageSize.Width;
                        break;
                    default:
                        break;
                }
                break;
            // For these values x is a left-side reference: the X of the host's ᜍ() rectangle, the
            // left margin, or 0.
            case -12:
            case 0:
                switch (A_0.FrameHorizontalPos)
                {
                    case 0:
                        x = ((PageHost)Owner).ᜍ().X;
                        break;
                    case 1:
                        x = A_1.PageSetup.Margins.Left;
                        break;
                    case 2:
                        x = 0;
                        break;
                    default:
                        break;
                }
                break;
            // Centres the frame width inside the chosen span. Example: page width 612, margins 72
            // each, frame width 200 gives 72 + (612 - 144 - 200) / 2 = 206.
            case -4:
                switch (A_0.FrameHorizontalPos)
                {
                    case 0:
                        RectangleF column = ((PageHost)Owner).ᜍ();
                        x = column.Left + (column.Width - A_0.FrameWidthEx) / 2f;
                        break;
                    case 1:
                        x = A_1.PageSetup.Margins.Left + ((A_1.PageSetup.PageSize.Width - A_1.PageSetup.Margins.Right - A_1.PageSetup.Margins.Left - A_0.FrameWidthEx) / 2f);
                        break;
                    case 2:
                        x = (A_1.PageSetup.PageSize.Width - A_0.FrameWidthEx) / 2f;
                        break;
                    default:
                        break;
                }
                break;
            default:
                // Any other FrameX is an offset divided by 20 (1440 gives 72), added to the host's
                // ᜍ() X or to the left margin depending on FrameHorizontalPos; position 2 keeps
                // the plain offset.
                x = A_0.FrameX / 20f;
                switch (A_0.FrameHorizontalPos)
                {
                    case 0:
                        x += ((PageHost)Owner).ᜍ().X;
                        break;
                    case 1:
                        x += A_1.PageSetup.Margins.Left;
                        break;
                    default:
                        break;
                }
                break;
        }
        return x;
    }

    /// <summary>
    /// Gets the vertical position of a frame.
    /// </summary>
    private float GetFrameY(ParagraphFormat A_0, WelriTec.Section A_1, RectangleF A_2, float A_3)
    {
        float y = 0;
        // contentHeight is the page height minus the top and bottom margins. Example: 792 with 72
        // and 72 gives 648.
        float top = A_1.PageSetup.Margins.Top;
        float bottom = A_1.PageSetup.Margins.Bottom;
        float contentHeight = A_1.PageSetup.PageSize.Height - top - bottom;
        // The anchor defaults to the incoming area's top and is used only by FrameVerticalPos 2.
        float anchorY = A_2.Y;
        WelriTec.Documents.Paragraph paragraph = A_0.OwnerBase as WelriTec.Documents.Paragraph;
        WelriTec.Documents.Paragraph previous = paragraph.PreviousSibling as WelriTec.Documents.Paragraph;
        // When both this paragraph and a framed previous paragraph use NotBeside wrapping and the
        // previous one has a non-zero vertical distance, the anchor moves to the bottom of this
        // element's area, which must already be set.
        if (previous != null && previous.Format.IsFrame
            && previous.Format.FrameWrapType == WelriTec.FrameTextWrap.NotBeside
            && A_0.FrameWrapType == WelriTec.FrameTextWrap.NotBeside
            && previous.Format.FrameVerticalDistanceFromTextEx != 0)
        {
            anchorY = Area.dnn().Bottom;
        }

        switch (A_0.FrameY)
        {
            // These FrameY values place y at the bottom of the content area (position 0) or of the
            // page (position 1); other positions leave 0.
            case -20:
            case -12:
                switch (A_0.FrameVerticalPos)
                {
                    case 0:
                        y = top + contentHeight;
                        break;
                    case 1:
                        y = A_1.PageSetup.PageSize.Height;
                        break;
                    default:
                        break;
                }
                break;
            // These values give the top margin, 0, or the anchor plus FrameYEx divided by 20,
            // depending on FrameVerticalPos.
            case -16:
            case -4:
                switch (A_0.FrameVerticalPos)
                {
                    case 0:
                        y = top;
                        break;
                    case 1:
                        y = 0;
                        break;
                    case 2:
                        y = anchorY + A_0.FrameYEx / 20f;
                        break;
                    default:
                        break;
                }
                break;
            // Vertically centred: the middle of the content area or of the page, for example 72 +
            // 648 / 2 = 396.
            case -8:
                switch (A_0.FrameVerticalPos)
                {
                    case 0:
                        y = top + contentHeight / 2f;
                        break;
                    case 1:
                        y = A_1.PageSetup.PageSize.Height / 2f;
                        break;
                    default:
                        break;
                }
                break;
            default:
                // Any other FrameY uses FrameYEx divided by 20 as an offset from the top margin,
                // from 0, or from the anchor; unlisted positions use the plain offset.
                switch (A_0.FrameVerticalPos)
                {
                    case 0:
                        y = top + A_0.FrameYEx / 20f;
                        break;
                    case 1:
                        y = A_0.FrameYEx / 20f;
                        break;
                    case 2:
                        y = anchorY + A_0.FrameYEx / 20f;
                        break;
                    default:
                        y = A_0.FrameYEx / 20f;
                        break;
                }
                break;
        }

        return y;
    }
}
