/// <summary>
/// Holds a flat set of element properties, copies them between instances and compares two instances
/// loosely. CopyFrom either mirrors another instance's text and hidden fields or clears them, and
/// the copy constructor relies on it, so a null source yields a cleared object. AreEqual checks
/// only a few traits, not every field.
/// </summary>
internal class ElementAttributes
{
    public string name;
    public string subject;
    public string keywords;
    public bool isHidden;
    public string href;
    public string target;
    public string source;
    public string alt;
    public string caption;
    public string style;
    public string cssClass;
    public string id;
    public string label;
    public string description;
    public int rows;
    public int columns;
    
    public ElementAttributes()
    {
    }

    public ElementAttributes(ElementAttributes other)
    {
        this.CopyFrom(other);
    }

    /// <summary>
    /// Neither branch touches rows or columns, so they keep whatever values this instance already
    /// had.
    /// </summary>
    public virtual void CopyFrom(ElementAttributes other)
    {
        if (other == null)
        {
            this.id= null;
            this.label= null;
            this.description= null;
            this.href= null;
            this.target= null;
            this.source= null;
            this.alt= null;
            this.caption= null;
            this.isHidden= false;
            this.style= null;
            this.cssClass= null;
            this.name= null;
            this.subject= null;
            this.keywords= null;
        }
        else
        {
            this.name = other.name;
            this.subject = other.subject;
            this.keywords = other.keywords;
            this.href = other.href;
            this.target = other.target;
            this.source = other.source;
            this.alt = other.alt;
            this.caption = other.caption;
            this.style = other.style;
            this.cssClass = other.cssClass;
            this.isHidden = other.isHidden;
            this.id = other.id;
            this.label = other.label;
            this.description = other.description;
        }
    }

    /// <summary>
    /// Compares presence, not content. Two instances match when both or neither have an href, their
    /// isHidden flags agree, and both or neither have target and source set together. For example,
    /// hrefs "a" and "b" with otherwise equal traits count as equal.
    /// </summary>
    public static bool AreEqual(ElementAttributes first, ElementAttributes second)
    {
        if (first == null)
        {
            return second == null;
        }
        if (second == null)
        {
            return false;
        }
        if ((first.href == null) != (second.href == null))
        {
            return false;
        }
        if (first.isHidden != second.isHidden)
        {
            return false;
        }
        bool firstLinked = (first.target != null) && (first.source != null);
        bool secondLinked = (second.target != null) && (second.source != null);
        return firstLinked == secondLinked;
    }
}
