using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.IO;

/// <summary>
/// Represents an reference to an embedded pdf object.
/// </summary>
internal class PdfReferenceHolder : PdfObject {
	internal int objectIndex = -1;
	private PdfObject holdedObject;
	private PdfCrossTable crossTable;
	private IndirectReference reference;
	private PrimitiveStatus status;
	private bool modified;
	private int index;

	internal PdfObject GetObject()
	{
		if (holdedObject == null && reference != null)
			holdedObject = LoadObject();
		return holdedObject;
	}
	
    public PdfReferenceHolder(IPdfWrapper pdfPrimitive) : this(pdfPrimitive.GetElement())
    {
		
	}
	
	internal int GetObjectIndex() {
		if (objectIndex < 0) {
			PdfObjectCollection xrefEntry = crossTable.GetObjects();
			objectIndex = xrefEntry.IndexOf(reference);
			if (objectIndex < 0) {
				crossTable.AddObject(reference);
				objectIndex = xrefEntry.Count() - 1;
			}
		}
		return objectIndex;
	}

    internal IndirectReference GetReference()
    {
		return reference;
	}
	
	public PrimitiveStatus Status()
    {
		return status;
	}
	
	PrimitiveStatus PdfObject.GetStatus() {
		return this.Status();
	}
	
	
	public void SetStatus(PrimitiveStatus value)
    {
		status = value;
	}
	
	public bool IsMarked()
	{
		return modified;
	}
	
	bool PdfObject.IsModified() {
		return this.IsMarked();
	}
	
	public void SetModified(bool value)
	{
		modified = value;
	}
	
	public int Index()
	{
		return index;
	}
	
	int PdfObject.GetIndex() {
		return this.Index();
	}
	
	public void SetIndex(int value)
	{
		index = value;
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfReferenceHolder"/> class.
    /// </summary>
    /// <param name="obj">The stored <see cref="PdfObject"/> object.</param>
    public PdfReferenceHolder(PdfObject obj)
    {
        if (obj == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("ABA", 10));

        this.holdedObject = obj;
    }
	
    internal PdfReferenceHolder(IndirectReference objRef, PdfCrossTable doc)
    {
        if (doc == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("ABA", 3));

        if (IndirectReference.AreEqual(objRef, null))
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ABA", 3));

        this.crossTable = doc;
        this.reference = objRef;
    }
	
	public void Accept(PdfObjectWriter writer) {
		if (writer == null) {
			throw new ArgumentNullException(PdfNamedAction.DecryptString("Ȳ", 19));
		}
		long pos = writer.Position();
		PdfCrossTable doc = writer.Document().CrossTable;
		
		if (doc.GetDocument() is PdfNewDocument) {
			GetObject().SetModified(true);
		}
		IndirectReference writtenObj = doc.GetReference(GetObject());
		if (writer.Position() != pos)
			writer.WriteInteger(pos);
		writtenObj.Accept(writer);			
	}
    /// <summary>
    /// Determines whether the specified <see cref="PdfReferenceHolder"/> instances are considered equal.
    /// </summary>
    /// <param name="obj">The object to compare to the current instance.</param>
    /// <returns>
    /// <b>true</b> if the specified object is equal to the current <see cref="PdfReferenceHolder"/>
    /// otherwise, <b>false</b>.
    /// </returns>
    public override bool Equals(object obj)
    {
        PdfReferenceHolder refHolder = obj as PdfReferenceHolder;
        bool result = AreDifferent(refHolder, null);
        if (result)
        {
            if (IndirectReference.AreDifferent(this.reference, null) && IndirectReference.AreDifferent(refHolder.reference, null))
                result &= IndirectReference.AreEqual(refHolder.reference, this.reference);
            else
                result &= refHolder.GetObject() == this.GetObject();
        }
        return result;
    }

    /// <summary>
    /// Serves as a hash function for a <see cref="PdfReferenceHolder"/>.
    /// </summary>
    /// <returns>
    /// A hash code for current <see cref="PdfReferenceHolder"/>.
    /// </returns>
    public override int GetHashCode()
    {
        return this.GetObject().GetHashCode();
    }

    /// <summary>
    /// Determines whether the specified <see cref="PdfReferenceHolder"/> are equal.
    /// </summary>
    /// <param name="o1">The first <see cref="PdfReferenceHolder"/> instance to compare.</param>
    /// <param name="o2">The another <see cref="PdfReferenceHolder"/> instance compared with this instance.</param>
    /// <returns>
    /// <b>true</b> if the state of the specified <see cref="PdfReferenceHolder"/> instances are same
    /// otherwise, <b>false</b>.
    /// </returns>
    public static bool AreEqual(PdfReferenceHolder o1, PdfReferenceHolder o2)
    {
        bool result;
        if (Object.ReferenceEquals(o1, o2))
            result = true;
        else if (o1 == null || o2 == null)
            result = false;
        else
            result = o1.Equals(o2);
        return result;
    }

    public static bool AreDifferent(PdfReferenceHolder o1, PdfReferenceHolder o2)
    {
        return !AreEqual(o1, o2);
    }

    #region Methods

    private PdfObject LoadObject()
    {
        PdfObject result = null;
		if (reference != null) {
			result = crossTable.GetObjects().GetAt(GetObjectIndex());
		}
		else if (holdedObject != null) {
			result = holdedObject;
		}
        return result;
    }

	#endregion
}
