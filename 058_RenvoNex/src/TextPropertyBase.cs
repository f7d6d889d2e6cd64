/// <summary>
/// Abstract base class for text-bearing objects. It requires subclasses to implement twelve string
/// properties, each with a getter and a setter. It also provides a virtual Text property stored in
/// the protected text field, which subclasses can read or override. The parameterless constructor
/// leaves text null, and the string constructor chains to it and then stores the given text.
/// </summary>
internal abstract class TextPropertyBase
{
    protected string text;

    public abstract string Name
    {
        get;
        set;
    }

    public abstract string Owner
    {
        get;
        set;
    }

    public abstract string Reference
    {
        get;
        set;
    }

    public abstract string Description
    {
        get;
        set;
    }

    public abstract string Tag
    {
        get;
        set;
    }

    public abstract string Category
    {
        get;
        set;
    }

    public abstract string Heading
    {
        get;
        set;
    }

    public abstract string Summary
    {
        get;
        set;
    }

    public abstract string Note
    {
        get;
        set;
    }

    public abstract string Keyword
    {
        get;
        set;
    }

    public abstract string Caption
    {
        get;
        set;
    }

    public abstract string Location
    {
        get;
        set;
    }

    public virtual string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    public TextPropertyBase()
    {
    }

    public TextPropertyBase(string text) :
        this()
    {
        this.text = text;
    }
}
