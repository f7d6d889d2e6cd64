/*
 * Base for numbered document objects. Each instance takes the document's next index when it is
 * constructed and, if its type reports a resource kind, also gets a generated resource name.
 * Derived classes supply the kind through ResourceType and the output through Write.
 */
#region Using Directives

using System;

using Rendering = LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

#endregion

internal abstract class ResourceObject
{
    #region Member Fields

    protected DocumentContext4 Document;
    protected string ResourceName;
    private int index;

    #endregion

    #region Abstract Methods

    public abstract void Write(ContentWriter2 writer);

    #endregion

    #region Constructors

    internal ResourceObject(DocumentContext4 document)
    {
        Document = document;
        index    = document.NextIndex();

        // ResourceType is virtual and is read here during base construction, so an override runs
        // before the derived constructor and must not rely on its fields.
        if (HasResource)
        {
            ResourceName = BuildResourceName();
        }
    }

    #endregion

    internal int Index
    {
        get
        {
            return index;
        }
    }

    internal string IndexLabel
    {
        get
        {
            return string.Format(index.ToString() + "", new object[0]);
        }
    }

    internal bool HasResource
    {
        get
        {
            return (ResourceType != Rendering.PdfResourceType.None);
        }
    }

    internal string Name
    {
        get
        {
            return ResourceName;
        }
    }

    internal virtual Rendering.PdfResourceType ResourceType
    {
        get
        {
            return Rendering.PdfResourceType.None;
        }
    }

    internal virtual string BuildResourceName()
    {
        if (!HasResource)
        {
            throw new Exception("Resource id can't be null");
        }

        string prefix = PdfContentStream.GetResourcePrefix(ResourceType);
        // Names count the existing resources of the same kind, so with two already registered the
        // name is the prefix followed by 3.
        int count = Document.GetResources().Count(ResourceType) + 1;

        return prefix + count.ToString();
    }
}
