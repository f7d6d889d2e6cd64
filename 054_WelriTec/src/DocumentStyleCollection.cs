using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;

internal class DocumentStyleCollection : StyleCollection
{
    /// <summary>
    /// Initializes a new instance of the <see cref="StyleCollection"/> class.
    /// </summary>
    /// <param name="doc">The doc.</param>
    internal DocumentStyleCollection(Document doc)
        : base(doc)
    {

    }

    /// <exception cref="T:System.ArgumentOutOfRangeException">
    /// The index is equal to or greater than
    /// <see cref="P:System.Collections.CollectionBase.Count"/>.
    /// </exception>
    /// <inheritdoc/>
    public new sprី this[int index]
    {
        get
        {
            return (sprី)InnerList[index];
        }
    }

    internal int AddStyle(sprី style)
    {
        return base.InnerList.Add(style);
    }

    /// <summary>
    /// Find Style by specified name.
    /// </summary>
    /// <param name="name">name of Style</param>
    /// <returns>Style object founded</returns>
    public sprី FindStyleByName(string name)
    {
        return FindByName(name) as sprី;
    }

    /// <summary>
    /// Find default style by specified type.
    /// </summary>
    /// <param name="type">Style type</param>
    /// <returns>Style object founded</returns>
    internal sprី GetStyleAt(int type)
    {
        foreach (sprី style in InnerList)
        {
            if (style.ᜇ() == type)
                return style;
        }
        return null;
    }

    protected override OwnerHolder CreateItem(IXDLSContentReader reader)
    {
        return new sprី(Document);
    }

    protected override string GetTagItemName()
    {
        return "";
    }

}
