using System;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.IO;

/// <summary>
/// Represents an embedded pdf object reference.
/// </summary>
internal partial class IndirectReference : PdfObject {
	public readonly long ObjectNumber;
	public readonly int Generation;

	private PrimitiveStatus status;
	private bool modified;
	private int index;

	public IndirectReference(long num, int gen) {
		this.ObjectNumber = num;
		this.Generation = gen;
	}

	public IndirectReference(string num, string gen)
	{
		double tmp1, tmp2;
		if (!Double.TryParse(num, NumberStyles.Integer, 
			CultureInfo.InvariantCulture, out tmp1)
			|| !Double.TryParse(gen, NumberStyles.Integer,
			CultureInfo.InvariantCulture, out tmp2))
			throw new ArgumentException("Invalid format of object identificator.", "Invalid format of object identificator.");
		this.ObjectNumber = (int)tmp1;
		this.Generation = (int)tmp2;
	}

	public PrimitiveStatus Status()
	{
		return status;
	}

	PrimitiveStatus PdfObject.GetStatus()
	{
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

	bool PdfObject.IsModified()
	{
		return this.IsMarked();
	}

	public void SetModified(bool value)
	{
		modified = value;
	}

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		index = value;
	}
	
    /// <summary>
    /// Gets object identifier's string representation.
    /// </summary>
    /// <returns>Object identifier's string representation.</returns>
    public override string ToString()
    {
        return String.Format("{0} {1}", this.ObjectNumber, this.Generation);
    }

    /// <summary>
    /// Determines whether the specified value is equal to the current instance.
    /// </summary>
    /// <param name="o">The object to compare with the current instance.</param>
    /// <returns>
    /// <b>true</b> if the specified value is equal to the current instance
    /// otherwise, <b>false</b>.
    /// </returns>
    public override bool Equals(object o)
    {
        IndirectReference wnum = o as IndirectReference;
        return !AreEqual(wnum, null) && wnum.ObjectNumber == this.ObjectNumber && wnum.Generation == this.Generation;
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        return (int)(this.ObjectNumber + this.Generation << 24);
    }

    /// <summary>
    /// Determines whether the specified <see cref="IndirectReference"/> are equal.
    /// </summary>
    /// <param name="o1">The first <see cref="IndirectReference"/> instance to compare.</param>
    /// <param name="o2">The another <see cref="IndirectReference"/> instance compared with this instance.</param>
    /// <returns>
    /// <b>true</b> if the state of the specified <see cref="IndirectReference"/> instances are same
    /// otherwise, <b>false</b>.
    /// </returns>
    public static bool AreEqual(IndirectReference o1, IndirectReference o2)
    {
        bool result;

        if (Object.ReferenceEquals(o1, o2))
        {
            result = true;
        }
        else if (o1 == null || o2 == null || o1.ObjectNumber != o2.ObjectNumber)
        {
            result = false;
        }
        else
        {
            result = o1.Generation == o2.Generation;
        }

        return result;
    }

    public static bool AreDifferent(IndirectReference o1, IndirectReference o2)
    {
        return !AreEqual(o1, o2);
    }

    /// <summary>
    /// Writes the object identifier to the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void Accept(IPdfWriter writer)
    {
        writer.WriteName(ToString());
    }
}
