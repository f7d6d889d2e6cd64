using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;

/// <summary>
/// Represents styles' collection
/// </summary>
internal class StyleList : StyleCollection
{
    /// <summary>
    /// Initializes a new instance of the <see cref="StyleList"/> class.
    /// </summary>
    /// <param name="document">The document.</param>
    internal StyleList(Document document)
        : base(document)
    {
    }

    /// <summary>
    /// Gets the style object at the specified index.
    /// </summary>
    public new ListOverride this[int index]
    {
        get
        {
            return (ListOverride)InnerList[index];
        }
    }

    internal int AddStyle(ListOverride style)
    {
        return InnerList.Add(style);
    }

    /// <summary>
    /// Returns the style object specified by name.
    /// </summary>
    /// <param name="name">Key</param>
    public ListOverride GetStyleByName(string name)
    {
        return FindByName(name) as ListOverride;
    }

    internal ListOverride FindStyleById(int id)
    {
        IEnumerator enumerator = InnerList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ListOverride style = (ListOverride)enumerator.Current;
                if (style.ᜇ() == id)
                {
                    return style;
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return null;
    }

    /// <summary>
    /// Handles creation of XML item.
    /// </summary>
    protected override OwnerHolder CreateItem(IXDLSContentReader reader)
    {
        return new ListOverride(Document);
    }

    protected override string GetTagItemName()
    {
        int key = 17;
        return ColumnCollection.b("ऱূ", key);
    }
}
