using System;
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal partial class ElementCollection2 : CollectionBase
{
    private SheetModel owner;

    internal ElementCollection2(SheetModel owner)
    {
        this.owner = owner;
    }

    internal void AddRange(ElementCollection2 other)
    {
        for(int i = 0; i < other.Count; i++)
        {
            ShapeFormat item = new ShapeFormat(this);
            item.CopyFrom(other.GetItem(i));
            base.InnerList.Add(item);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SheetModel GetOwner()
    {
        return this.owner;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ShapeFormat GetItem(int index)
    {
        return (ShapeFormat)base.InnerList[index];
    }

    internal ShapeFormat GetOrCreateItem(int index)
    {
        if(index >= base.Count)
        {
            for(int num = base.Count; num <= index; num++)
            {
                ShapeFormat item = new ShapeFormat(this);
                base.InnerList.Add(item);
            }
        }
        return this.GetItem(index);
    }

    internal int AddItem(ShapeFormat item)
    {
        int result;
        if(item.IsVisible())
        {
            base.InnerList.Add(item);
            result = base.Count - 1;
        }
        else
        {
            for(int i = 0; i < base.InnerList.Count; i++)
            {
                ShapeFormat existing = (ShapeFormat)base.InnerList[i];
                if(existing.IsVisible())
                {
                    base.InnerList.Insert(i, item);
                    result = base.Count - 1;
                    return result;
                }
            }
            base.InnerList.Add(item);
            result = base.Count - 1;
        }
        return result;
    }

    internal void InsertItem(int index, ShapeFormat item)
    {
        base.InnerList.Insert(index, item);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool AnyMatch()
    {
        bool result = false;
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while(enumerator.MoveNext())
            {
                ShapeFormat item = (ShapeFormat)enumerator.Current;
                if(item.IsVisible())
                {
                    result = true;
                    break;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if(disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }

    internal ShapeFormat FindItem(bool visible)
    {
        ShapeFormat result = null;
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while(enumerator.MoveNext())
            {
                ShapeFormat item = (ShapeFormat)enumerator.Current;
                if(item.IsVisible() == visible)
                {
                    result = item;
                    break;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if(disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }

    internal void RemoveItem(ShapeFormat item)
    {
        base.InnerList.Remove(item);
    }

    internal ElementCollection2 Clone(bool deep)
    {
        return new ElementCollection2(this.owner);
    }
}
