/*
 * Holds ShapeSettings items in an untyped ArrayList and looks one up by Name.
 */
using System;
using System.Collections;

internal class NamedItemList : System.Collections.ArrayList
{
    /// <summary>
    /// Linear scan that returns the first item whose Name equals name, or null when nothing
    /// matches; an element that is not a ShapeSettings throws at the cast.
    /// </summary>
    internal ShapeSettings FindByName(string name)
    {
        IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ShapeSettings item = (ShapeSettings)enumerator.Current;
                if (item.Name == name)
                {
                    return item;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return null;
    }
}
