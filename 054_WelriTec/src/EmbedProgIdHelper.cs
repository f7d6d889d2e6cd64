using System;
#if !NETCOREAPP3_1_OR_GREATER

#endif
using WelriTec;

internal class EmbedProgIdHelper
{
    string m_name = String.Empty;

    #region constructors
    internal EmbedProgIdHelper()
    {}

    internal EmbedProgIdHelper(string name)
    {
        this.Name = name;
    }
    #endregion

    #region methods

    internal static string Create(string name)
    {
        EmbedProgIdHelper Bookmark = new EmbedProgIdHelper(name);
        return Bookmark.ToString();
    }
    
    #endregion

    #region overrirdes
    public override string ToString()
    {
        return String.Format("BookmarkStart \"{0}\" ", this.Name);
    }
    #endregion
    
    #region Properties

    internal string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            Utilities.ValidateNotNull(value, "Name");
            m_name = value;
        }
    }
    #endregion
}
