/*
 * Holds two flags and three lists, and defines empty virtual Visit and Apply hooks, one per
 * element type, so a subclass overrides only the ones it needs while the rest do nothing. Visible
 * and enabled state are read and written through paired get/set methods, and items collect in
 * itemList until ClearItems is called.
 */
using System.Collections;

using System.Drawing.Imaging;

using System.Runtime.CompilerServices;



internal class DocumentOptions

{

    private bool visible;



    private bool enabled;



    /// <summary>
    /// Getter paired with SetVisible; both work on the visible field, which starts false.
    /// </summary>
    [SpecialName]

    public bool GetVisible()

    {

        return visible;

    }



    [SpecialName]

    public void SetVisible(bool value)

    {

        visible = value;

    }



    public virtual void Visit(ContentElement element)

    {

    }



    public virtual void Visit(DocumentItem element)

    {

    }



    public virtual void Apply(DocumentItem element)

    {

    }



    public virtual void Apply(TableElement element)

    {

    }



    public virtual void Visit(ContentStream2 element)

    {

    }



    public virtual void Apply(ContentStream2 element)

    {

    }



    public virtual void Visit(GlyphRun element)

    {

    }



    public virtual void Visit(GraphicsPath2 element)

    {

    }



    public virtual void Visit2(GraphicsPath2 element)

    {

    }



    public virtual void Visit(CurvePath element)

    {

    }



    public virtual void Apply(CurvePath element)

    {

    }



    public virtual void Visit(CoordinateArray element)

    {

    }



    public virtual void Visit(FooterElement element)

    {

    }



    public virtual void Visit(SectionElement element)

    {

    }



    public virtual void Visit(ArcSegment element)

    {

    }



    public virtual void Visit(BookmarkElement element)

    {

    }



    public virtual void Visit(StyleElement element)

    {

    }



    public virtual void Visit(ListElement element)

    {

    }



    public virtual void Visit(LineElement element)

    {

    }



    public virtual void Visit(RowElement element)

    {

    }



    public virtual void Visit(CellElement element)

    {

    }



    public virtual void Visit(BorderElement element)

    {

    }



    /// <summary>
    /// Unlike the other hooks this one returns a value, and callers get true unless a subclass
    /// overrides it.
    /// </summary>
    public virtual bool Visit(SpanElement element)

    {

        return true;

    }



    public virtual void Reset()

    {

    }



    [SpecialName]

    public bool GetEnabled()

    {

        return enabled;

    }



    [SpecialName]

    public void SetEnabled(bool value)

    {

        enabled = value;

    }



    /// <summary>
    /// Empties itemList only; noteList and pendingList keep their contents.
    /// </summary>
    public void ClearItems()

    {

        itemList.Clear();

    }



    public ArrayList itemList = new ArrayList();



    public ArrayList noteList = new ArrayList();



    public ArrayList pendingList = new ArrayList();



    /// <summary>
    /// The field initializer runs for each instance, so every options object starts with EMF and
    /// can change it on its own.
    /// </summary>
    internal ImageFormat exportFormat = ImageFormat.Emf;

}
