/*
 * Holds the data-source settings for a mail merge: delimiter, active flag, connection string,
 * table, query, source type, field mappings and recipient data. Every string and collection starts
 * non-null, and each setter rejects null, so readers never see null. Duplicate gives a copy whose
 * two collections are rebuilt from cloned items, so changing the copy's mappings or recipients
 * leaves the original untouched.
 */
using System;
using WelriTec;

internal class MailMergeSettings
{
    private char m_delimitation;
    private bool m_isActive;
    private string m_connectString = "";
    private string m_tableName = "";
    private OdsoDataSourceType m_dataSource = OdsoDataSourceType.None;
    private string m_query = "";
    private FieldMappingCollection m_fieldMappings = new FieldMappingCollection();
    private OdsoRecipientDataCollection m_recipientDataCollection = new OdsoRecipientDataCollection();

    /// <summary>
    /// MemberwiseClone copies the strings, flags, char and enum; the two collections are then
    /// replaced, so the copy does not share them.
    /// </summary>
    public MailMergeSettings Duplicate()
    {
        MailMergeSettings result = (MailMergeSettings)MemberwiseClone();
        result.m_fieldMappings = new FieldMappingCollection();
        // Each mapping is read as MailMergeOptions, cloned and added to the new collection in the
        // original order.
        foreach (MailMergeOptions mapping in m_fieldMappings)
            result.m_fieldMappings.Add(mapping.Clone());

        result.m_recipientDataCollection = new OdsoRecipientDataCollection();
        // Recipient entries are cloned one by one in the same way.
        foreach (OdsoRecipientData data in m_recipientDataCollection)
            result.m_recipientDataCollection.Add(data.Clone());

        return result;
    }

    #region Ods
    /// <summary>
    /// Delimitation of item char.
    /// </summary>
    public char Delimiter
    {
        get { return m_delimitation; }
        set { m_delimitation = value; }
    }

    public bool IsActive
    {
        get { return m_isActive; }
        set { m_isActive = value; }
    }

    public string ConnectString
    {
        get { return m_connectString; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_connectString = value;
        }
    }

    public string SourceQuery
    {
        get { return m_query; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_query = value;
        }
    }

    public OdsoDataSourceType SourceType
    {
        get { return m_dataSource; }
        set { m_dataSource = value; }
    }

    public string SourceTable
    {
        get { return m_tableName; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_tableName = value;
        }
    }

    /// <summary>
    /// Assigning a collection stores that same instance, so later changes made by the caller show
    /// up here.
    /// </summary>
    public FieldMappingCollection FieldMappings
    {
        get { return m_fieldMappings; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_fieldMappings = value;
        }
    }
    #endregion

    #region OdsoRecipientDataCollection
    /// <summary>
    /// Like FieldMappings, the setter stores the given instance and rejects null.
    /// </summary>
    public OdsoRecipientDataCollection Recipients
    {
        get { return m_recipientDataCollection; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_recipientDataCollection = value;
        }
    }
    #endregion
}
