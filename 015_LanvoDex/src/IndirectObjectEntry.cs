using System;
using LanvoDex;
using LanvoDex.IO;

/// <summary>
/// Support class for the all the pdf referenced objects.
/// </summary>
internal class IndirectObjectEntry : IEnabledState
{
    #region Fields

    private IEnabledState primitive;
    private PdfFileWriter crossTable;
    IndirectReference point;
    PrimitiveStatus status;
    bool isSuspended;
    int deep;

    #endregion

    #region ctors

    /// <summary>
    /// Initializes a new instance of the <see cref="IndirectObjectEntry"/> class.
    /// </summary>
    /// <param name="provider">The provider of the held object.</param>
    public IndirectObjectEntry(IProvider2 provider)
        :this(provider.Content)
    {
                  
    }

    internal int EntryIndex = -1;

    /// <summary>
    /// Initializes a new instance of the <see cref="IndirectObjectEntry"/> class.
    /// </summary>
    /// <param name="obj">Primitive object 
    /// reference to witch will be setted by this refenceholder class. </param>
    public IndirectObjectEntry(IEnabledState obj)
    {
        if (obj == null)
            throw new ArgumentNullException("obj");

        primitive = obj;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="IndirectObjectEntry"/> class.
    /// </summary>
    /// <param name="point">Reference that points to the object.</param>
    /// <param name="crossTable">The cross table holding the object.</param>
    internal IndirectObjectEntry(IndirectReference point, PdfFileWriter crossTable)
    {
        if (crossTable == null)
            throw new ArgumentNullException("crossTable");

        if(IndirectReference.AreEqual(point, null))
            throw new ArgumentNullException("point");

        this.crossTable = crossTable;
        this.point = point;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the source object.
    /// </summary>
    /// <value>The object.</value>
    internal IEnabledState GetOrCreateObject()
    {
        if (IndirectReference.AreNotEqual(point, null) || primitive == null)
        {
            primitive = this.GetClearPrimitive();
        }
        return primitive;
    }

    /// <summary>
    /// Gets index of the object in the cross table.
    /// </summary>
    /// <value>The index.</value>
    internal int FindEntryIndex()
    {
        if (EntryIndex < 0)
        {
            ReferenceCollection objects = crossTable.GetPdfObjects();
            EntryIndex = objects.IndexOfObject(point);
            if (EntryIndex < 0)
            {
                crossTable.WriteObject(point);
                EntryIndex = objects.Count() - 1;
            }
        }
        return EntryIndex;
    }

    /// <summary>
    /// Gets the reference that points to the object.
    /// </summary>
    internal IndirectReference GetReference()
    {
        return point;
    }

    /// <summary>
    /// Gets the status of the IndirectObjectEntry.
    /// </summary>
    public PrimitiveStatus Status
    {
        get { return status; }
        set { status = value; }
    }

    public bool Flag
    {
        get { return isSuspended; }
        set { isSuspended = value; }
    }

    public int Revision
    {
        get { return deep; }
        set { deep = value; }
    }

    #endregion

    #region Methods

    //Resolves the object from the cross table or returns the held object.
    private IEnabledState GetClearPrimitive()
    {
        IEnabledState pdfObject = null;
        if (IndirectReference.AreNotEqual(point, null))
        {
            pdfObject = crossTable.GetPdfObjects().PrimitiveAt(FindEntryIndex());
        }
        else if (primitive != null)
        {
            pdfObject = primitive;
        }
        return pdfObject;
    }

    /// <summary>
    /// Saves this object.
    /// </summary>
    /// <param name="writer">The writer, used to save document.</param>
    public void Save(IStreamSource writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        long position = writer.Position;
        PdfFileWriter fileWriter = writer.Document.CrossTable;
        if (fileWriter.GetDocument() is PdfNewDocument)
            GetOrCreateObject().Flag = true;

        IndirectReference reference = fileWriter.GetObjectReference(GetOrCreateObject());
        if (writer.Position != position)
            writer.Position = position;
        reference.Save(writer);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Gets the hash code of the object.
    /// </summary>
    public override Int32 GetHashCode()
    {
        return GetOrCreateObject().GetHashCode();
    }

    /// <summary>
    /// Checks whether the object is equal with given one.
    /// </summary>
    /// <param name="obj">The object to be checked.</param>
    /// <returns>
    /// True if the objects are equal, otherwise false.
    /// </returns>
    public override bool Equals(Object obj)
    {
        bool eq = false;
        IndirectObjectEntry holder = obj as IndirectObjectEntry;
        eq = AreNotEqual(holder, null);
        if (!eq)
            return eq;
        //Compare references if both are set.
        if (IndirectReference.AreNotEqual(point, null) && IndirectReference.AreNotEqual(holder.point, null))
        {
            eq &= IndirectReference.AreEqual(holder.point, this.point);
        }
        else
        {
            eq &= (object)holder.GetOrCreateObject() == (object)GetOrCreateObject();
        }
        return eq;
    }

    /// <summary>
    /// Checks whether the object is equal with given one.
    /// </summary>
    /// <param name="one">The object to be checked.</param>
    /// <param name="two">The object to be checked.</param>
    /// <returns>
    /// True if the objects are equal, otherwise false.
    /// </returns>
    public static bool AreEqual(IndirectObjectEntry one, IndirectObjectEntry two)
    {
        if ((object)one == null || (object)two == null)
            return (object)one == (object)two;
        else
        {
            return one.Equals(two);
        }
    }

    /// <summary>
    /// Checks whether the object is nonequal with given one.
    /// </summary>
    /// <param name="one">The object to be checked.</param>
    /// <param name="two">The object to be checked.</param>
    /// <returns>
    /// True if the objects are nonequal, otherwise false.
    /// </returns>
    public static bool AreNotEqual(IndirectObjectEntry one, IndirectObjectEntry two)
    {
        return !AreEqual(one, two);
    }

    #endregion
}
