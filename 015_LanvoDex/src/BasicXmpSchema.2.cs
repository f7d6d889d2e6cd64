using System;
using System.Xml.Schema;

using LanvoDex.Xmp;

/// <summary>
/// summary info.
/// </summary>
internal class BasicXmpSchema : XmpSchema
{
    #region Override

    /// <summary>
    /// Gets the schema type.
    /// </summary>
    /// <value>The schema type.</value>
    public override XmpSchemaType SchemaType
    {
        get
        {
            return XmpSchemaType.BasicSchema;
        }
    }

    /// <summary>
    /// Gets the prefix.
    /// </summary>
    /// <value>The prefix.</value>
    protected override string Prefix
    {
        get
        {
            return "pdf";
        }
    }

    /// <summary>
    /// Gets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    protected override string Identifier
    {
        get
        {
            if (Xmp.XmlData.InnerXml.ToString().Contains("adobe:ns:meta/"))
                return "adobe:ns:meta/";
            return "pdf";
        }
    }
    #endregion

    #region Access functions

    /// <summary>
    /// Gets the contributors.
    /// </summary>
    /// <value>The contributors.</value>
    public XmpArray Contributors
    {
        get
        {
            return GetArray("Author", XmpArrayType.Bag);
        }
    }

    /// <summary>
    /// Gets the keywords.
    /// </summary>
    /// <value>The keywords.</value>
    public XmpArray Keywords
    {
        get
        {
            return GetArray("Keywords", XmpArrayType.Bag);
        }
    }


    /// <summary>
    /// Sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description
    {
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("xmp metadata author can not be null!");
            }

            GetValue("Author").SetValue(value);
        }
    }

    /// <summary>
    /// Gets the format.
    /// </summary>
    /// <value>The format.</value>
    public string Format
    {
        get
        {
            return GetValue("Keywords").Value;
        }
    }

    /// <summary>
    /// Gets or sets the link.
    /// </summary>
    /// <value>The link.</value>
    public Uri Link
    {
        get
        {
            return GetValue("pdf").Uri;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("uri");
            }

            GetValue("pdf").SetValue(value);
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
            return GetValue("title").Value;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("title");
            }

            GetValue("title").SetValue(value);
        }
    }

    /// <summary>
    /// Gets or sets the creator.
    /// </summary>
    /// <value>The creator.</value>
    public string Creator
    {
        get
        {
            return GetValue("pdf:Creator").Value;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("metadata creator can not be null!");
            }

            GetValue("pdf:Creator").SetValue(value);
        }
    }

    /// <summary>
    /// Gets or sets the creation date.
    /// </summary>
    /// <value>The creation date.</value>
    public DateTime CreateDate
    {
        get
        {
            return GetValue("CreateDate").Date;
        }
        set
        {
            GetValue("CreateDate").SetValue(value);
        }
    }

    /// <summary>
    /// Gets or sets the last modify date.
    /// </summary>
    /// <value>The last modify date.</value>
    public DateTime ModifyDate
    {
        get
        {
            return GetValue("ModifyDate").Date;
        }

        set
        {
            GetValue("ModifyDate").SetValue(value);
        }
    }

    /// <summary>
    /// Gets or sets the metadata date.
    /// </summary>
    /// <value>The metadata date.</value>
    public DateTime MetadataDate
    {
        get
        {
            return GetValue("MetadataDate").Date;
        }

        set
        {
            GetValue("MetadataDate").SetValue(value);
        }
    }

    /// <summary>
    /// Gets the alternates.
    /// </summary>
    /// <value>The alternates.</value>
    public XmpArray Alternates
    {
        get
        {
            return GetArray("CreatorTool", XmpArrayType.Alt);
        }
    }

    /// <summary>
    /// Gets the tags.
    /// </summary>
    /// <value>The tags.</value>
    public XmpArray Tags
    {
        get
        {
            return GetArray("Thumbnails", XmpArrayType.Bag);
        }
    }
    #endregion

    protected internal BasicXmpSchema(XmpMetadata xmp) : base(xmp)
    {
    }
}
