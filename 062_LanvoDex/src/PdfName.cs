using System;

/// <summary>
/// Represents the PDF Name primitive.
/// </summary>
internal partial class PdfName
:
PdfObject
{
    #region Constants
    internal const string SlashChar = "/";
    #endregion
    #region Fields
    public static string SpecialChars;
    private static readonly char[] WhiteSpaces;
    private LanvoDex.IO.PrimitiveStatus status;
    private bool modified;
    private int index;
    private string name = string.Empty;
    #endregion
    #region Ctor
    static PdfName()
    {
        SpecialChars = LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
        WhiteSpaces = new char[] { ' ', '\t', '\n', '\r' };
    }
    /// <summary>
    /// Initializes a new <see cref="PdfName"/> instance.
    /// </summary>
    public PdfName()
    {
    }
    /// <summary>
    /// Initializes a new <see cref="PdfName"/> instance with the specified <see cref="String"/> value.
    /// </summary>
    /// <param name="value">Value to use.</param>
    public PdfName(string value)
    {
        if (value == null)
            throw new System.ArgumentNullException(
            LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
        name = EscapeWhiteSpaces(value);
    }
    /// <summary>
    /// Initializes a new <see cref="PdfName"/> instance with the specified <see cref="Enum">enumeration</see> value.
    /// </summary>
    /// <param name="value">Value to use.</param>
    public PdfName(System.Enum value)
        :
        this(value.ToString())
    {
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets the value of the name.
    /// </summary>
    public string GetValue()
    {
        return name;
    }
    /// <summary>
    /// Sets the value of the name, dropping a leading prefix.
    /// </summary>
    public void SetValue(string value)
    {
        if (value == name)
            return;
        if (value == null || value.Length <= 0)
        {
            name = value;
            return;
        }
        string rslt;
        if (value.Substring(0, 1) == LanvoDex.Actions.PdfNamedAction.DecryptString("", 15))
            rslt = value.Substring(1);
        else
            rslt = value;
        name = EscapeWhiteSpaces(rslt);
    }
    /// <summary>
    /// Gets the primitive's status.
    /// </summary>
    public LanvoDex.IO.PrimitiveStatus GetStatus()
    {
        return status;
    }
    /// <summary>
    /// Sets the primitive's status.
    /// </summary>
    public void SetStatus(LanvoDex.IO.PrimitiveStatus value)
    {
        status = value;
    }
    /// <summary>
    /// Gets a value indicating whether the object was modified.
    /// </summary>
    public bool IsModified()
    {
        return modified;
    }
    /// <summary>
    /// Sets a value indicating whether the object was modified.
    /// </summary>
    public void SetModified(bool value)
    {
        modified = value;
    }
    /// <summary>
    /// Gets the index of the object.
    /// </summary>
    public int ObjectNumber()
    {
        return index;
    }
    int PdfObject.GetIndex()
    {
        return this.ObjectNumber();
    }
    /// <summary>
    /// Sets the index of the object.
    /// </summary>
    public void SetIndex(int value)
    {
        index = value;
    }
    #endregion
    #region Private Methods
    /// <summary>
    /// Replaces the whitespace characters of the name by their escaped form
    /// </summary>
    /// <param name="value">The string to modify</param>
    /// <returns>The modified string</returns>
    private static string EscapeWhiteSpaces(string value)
    {
        string rslt = value;
        char[] chars = WhiteSpaces;
        for (int i = 0; i < chars.Length; i++)
        {
            char specialChar = chars[i];
            rslt = rslt.Replace(specialChar.ToString(),
            string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), (int) specialChar));
        }
        return rslt;
    }
    #endregion
    #region Methods
    /// <summary>
    /// Converts provided string to correct name string.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <returns>The result string.</returns>
    public static string ToNameString(string value)
    {
        if (value == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
        if (value == string.Empty)
            return value;
        System.Text.StringBuilder ret = new System.Text.StringBuilder();
        int startIndex = 0;
        int len = value.Length;
        while (startIndex < len)
        {
            char c = value[startIndex];
            switch (c)
            {
                case '\n':
                case '\r':
                    ret.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
                    break;
                default:
                    ret.Append(c);
                    break;
            }
            startIndex++;
        }
        return ret.ToString();
    }
    /// <summary>
    /// Creates a PDF name from a .NET string.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <returns>PdfName object</returns>
    public static implicit operator PdfName(string value)
    {
        if (value == null)
            throw new System.ArgumentNullException(
            LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        PdfName rslt = new PdfName(value);
        return rslt;
    }
    /// <summary>
    /// Returns a string representation of this object.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"></see> holding the name in PDF syntax.
    /// </returns>
    public override string ToString()
    {
        return string.Concat(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17), ToNameString(GetValue()));
    }
    /// <summary>
    /// Indicates whether the current object is equal to provided object.
    /// </summary>
    /// <param name="obj">An <see cref="T:System.Object"></see> to compare with this instance.
    /// </param>
    /// <returns>
    /// <c>true</c> if the current object is equal to the <paramref name="obj"></paramref> parameter; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
        PdfName other = obj as PdfName;
        if ((object)other == null)
        {
            return false;
        }
        return other.GetValue() == GetValue();
    }
    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>A hash code for the current <see cref="T:System.Object"></see>.
    /// </returns>
    public override int GetHashCode()
    {
        return GetValue().GetHashCode();
    }
    /// <summary>
    /// Determines whether the specified <see cref="PdfName"/> and object are considered equal.
    /// </summary>
    /// <param name="a">The first <see cref="PdfName"/> to compare.</param>
    /// <param name="b">The object to compare.</param>
    /// <returns><c>true</c> if both are equal; otherwise, <c>false</c>.</returns>
    public static bool operator ==(PdfName a, object b)
    {
        if ((object)a == b)
        {
            return true;
        }
        if ((object)a == null || b == null)
        {
            return false;
        }
        PdfName other = b as PdfName;
        if (other == null)
        {
            return false;
        }
        return a.GetValue() == other.GetValue();
    }
    /// <summary>
    /// Determines whether the specified <see cref="PdfName"/> and object are not considered equal.
    /// </summary>
    /// <param name="a">The first <see cref="PdfName"/> to compare.</param>
    /// <param name="b">The object to compare.</param>
    /// <returns><c>true</c> if a and b are not equal; otherwise, <c>false</c>.</returns>
    public static bool operator !=(PdfName a, object b)
    {
        return !(a == b);
    }
    /// <summary>
    /// Determines whether the specified <see cref="PdfName"/> instances are considered equal.
    /// </summary>
    /// <param name="a">The first <see cref="PdfName"/> to compare.</param>
    /// <param name="b">The second <see cref="PdfName"/> to compare.</param>
    /// <returns><c>true</c> if both <see cref="PdfName"/> are equal; otherwise, <c>false</c>.</returns>
    public static bool operator ==(PdfName a, PdfName b)
    {
        if ((object)a == b)
        {
            return true;
        }
        if ((object)a == null || (object)b == null)
        {
            return false;
        }
        return a.GetValue() == b.GetValue();
    }
    /// <summary>
    /// Determines whether the specified <see cref="PdfName"/> instances are not considered equal.
    /// </summary>
    /// <param name="a">The first <see cref="PdfName"/> to compare.</param>
    /// <param name="b">The second <see cref="PdfName"/> to compare.</param>
    /// <returns><c>true</c> if a and b are not equal; otherwise, <c>false</c>.</returns>
    public static bool operator !=(PdfName a, PdfName b)
    {
        return !(a == b);
    }
    /// <summary>
    /// Writes the name using provided <see cref="sprỘ"/> object.
    /// </summary>
    /// <param name="writer">Writer to use.</param>
    public void Accept(sprỘ writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
        }
        writer.WriteName(ToString());
    }
    #endregion
}
