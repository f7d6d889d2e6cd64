using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System;
internal class DocumentInfo : DocumentInfoBase
{
    private DocumentContext6 m_context;
    private string m_author;
    private string m_title;
    /// <summary>
    /// Guid.Empty stays the value until an identifier is assigned.
    /// </summary>
    private Guid m_guid = Guid.Empty;

    /// <summary>
    /// Gets the context.
    /// </summary>
    /// <value>The context.</value>
    public DocumentContext6 Context
    {
        get
        {
            if (m_context == null)
            {
                m_context = new DocumentContext6();
            }
            return m_context;
        }
    }

    /// <summary>
    /// Gets or sets the unique identifier.
    /// </summary>
    /// <value>The unique identifier.</value>
    public Guid Identifier
    {
        get
        {
            return m_guid;
        }
        set
        {
            m_guid = value;
        }
    }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title
    {
        get
        {
            // A null title is read back as an empty string, so callers never get null. Assigning
            // null resets it the same way.
            if (m_title == null)
            {
                m_title = string.Empty;
            }
            return m_title;
        }
        set
        {
            m_title = value;
        }
    }

    /// <summary>
    /// Gets or sets the author.
    /// </summary>
    /// <value>The author.</value>
    public string Author
    {
        get
        {
            // A null author is read back as an empty string, so callers never get null. Assigning
            // null resets it the same way.
            if (m_author == null)
            {
                m_author = string.Empty;
            }
            return m_author;
        }
        set
        {
            m_author = value;
        }
    }
}
