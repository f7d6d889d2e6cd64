/*
 * Holds field annotations in the base collection's List and mirrors each one as a PdfReference in
 * a parallel PdfArray kept at the same index. Public methods reject null and delegate to private
 * Internal methods, which change both lists at the same position so entry i of one always matches
 * entry i of the other. The reference array is handed out only through the explicit
 * IActionCollection.Array property.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;


internal class ActionCollection : PdfCollection, IActionCollection
{
    public FieldAnnotation this[int index]
    {
        get
        {
            // Add and Insert only ever put FieldAnnotation items into List, so the cast matches
            // what this class stores.
            return (FieldAnnotation) List[index];
        }
    }

    /// <summary>
    /// Parallel to List: entry i is the reference built for List[i], so every change must touch
    /// both.
    /// </summary>
    private PdfArray references = new PdfArray();

    public ActionCollection()
    {
    }

    public int Add(FieldAnnotation annotation)
    {
        if (annotation == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("缁碊碐矒确碖矘碚矞砠矢研砦矤砼碦矤码研砦矼砆矨", 19));
        }
        return AddInternal(annotation);
    }

    public void Insert(int index, FieldAnnotation annotation)
    {
        if (annotation == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("缁碊碐矒确碖矘碚矞砠矢研砦矤砼碦矤码研砦矼砆矨", 15));
        }
        InsertInternal(index, annotation);
    }

    public void Remove(FieldAnnotation annotation)
    {
        if (annotation == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("缁碊碐矒确碖矘碚矞砠矢研砦矤砼碦矤码研砦矼砆矨", 14));
        }
        RemoveInternal(annotation);
    }

    public void RemoveAt(int index)
    {
        RemoveAtInternal(index);
    }

    public int IndexOf(FieldAnnotation annotation)
    {
        if (annotation == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("缁碊碐矒确碖矘碚矞砠矢研砦矤砼碦矤码研砦矼砆矨", 2));
        }
        return List.IndexOf(annotation);
    }

    public bool Contains(FieldAnnotation annotation)
    {
        if (annotation == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("缁碊碐矒确碖矘碚矞砠矢研砦矤砼碦矤码研砦矼砆矨", 9));
        }
        return List.Contains(annotation);
    }

    public void Clear()
    {
        ClearInternal();
    }

    private int AddInternal(FieldAnnotation annotation)
    {
        // The reference is appended before the item so both end up at the same index; the returned
        // value is the item's index in List.
        references.Add(new PdfReference((IActionCollection) annotation));
        return List.Add(annotation);
    }

    private void InsertInternal(int index, FieldAnnotation annotation)
    {
        // Inserting at the same index in both lists shifts later entries equally, keeping them
        // aligned.
        references.Insert(index, new PdfReference((IActionCollection) annotation));
        List.Insert(index, annotation);
    }

    private void RemoveInternal(FieldAnnotation annotation)
    {
        int index;

        // IndexOf gives -1 when the annotation is absent, so callers must pass an annotation
        // already in the collection.
        index = List.IndexOf(annotation);
        references.RemoveAt(index);
        List.RemoveAt(index);
    }

    private void RemoveAtInternal(int index)
    {
        references.RemoveAt(index);
        List.RemoveAt(index);
    }

    private void ClearInternal()
    {
        references.Clear();
        List.Clear();
    }

    /// <summary>
    /// Being an explicit implementation, the reference array is reachable only through an
    /// IActionCollection-typed reference.
    /// </summary>
    IVisibility IActionCollection.Array
    {
        get
        {
            return references;
        }
    }
}
