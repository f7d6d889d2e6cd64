/*
 * Models one markup node inside a document, holding a name, content text, an alias and a named
 * attribute collection, tagged with a markup level that is fixed when the node is built. The level
 * is readable both through the public Level property and through the MarkupNode interface. The
 * node reports itself as a custom XML document object. During a DocumentVisitor2 traversal it is
 * entered and left through the visitor's attributed-element callbacks. CloneWithMarkup clones the
 * node and then gives the copy the duplicated attribute collection.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Fields;
using WelriTec.Utilities;
using WelriTec.Collections.Markup;
using WelriTec.Documents.Watermark;
using WelriTec.FromHtml;
using WelriTec.Documents.Stylium;
using System.Web;
using WelriTec.Documents.Charts;
using WelriTec.Fields.OMath;
using WelriTec.Utilities.TablePositionsCalculation;
using WelriTec.BarCode;
using WelriTec.Collections.Special;
using WelriTec.Documents.Forms.Form_FormField;
using WelriTec.FieldDom.Revisions;
using WelriTec.Collections.Revisions;
using WelriTec.Documents.Special;
using WelriTec.Fields.Shapes;
using WelriTec.Main_Dml;

internal class MarkupLevelProvider : DocumentObject, MarkupNode, IDocumentObject
{
    private MarkupLevel m_markupType;
    private string m_name;
    private string m_content;
    private string m_alias;
    private NamedItemCollection m_attributes;
    private DocumentObjectCollection m_childObjects;

    #region Constructor

    /// <summary>
    /// Passes the document as both base arguments. It starts the strings as empty rather than null,
    /// so the getters never return null.
    /// </summary>
    public MarkupLevelProvider(Document doc, MarkupLevel markupType)
        : base(doc, doc)
    {
        this.m_markupType = markupType;
        this.m_name = "";
        this.m_content = "";
        this.m_alias = "";
        this.m_attributes = new NamedItemCollection();
    }

    #endregion
    #region Override methods

    public override DocumentObjectCollection ChildObjects
    {
        get { return m_childObjects; }
    }

    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.CustomXml; }
    }

    /// <summary>
    /// Relies on Clone() for the node itself. It then replaces the copy's attribute collection with
    /// the result of Duplicate() on this node's collection.
    /// </summary>
    internal MarkupLevelProvider CloneWithMarkup(bool deep)
    {
        MarkupLevelProvider element = (MarkupLevelProvider)(object)Clone();
        element.m_attributes = this.m_attributes.Duplicate();
        return element;
    }

    internal override bool Accept(DocumentVisitor2 visitor)
    {
        return base.Accept(visitor);
    }

    /// <summary>
    /// Start and end of a visit both go to the attributed-element callbacks, so visitors treat this
    /// node as an element with attributes.
    /// </summary>
    internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
    {
        return visitor.VisitAttributedElement(this);
    }

    internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
    {
        return visitor.LeaveAttributedElement(this);
    }

    #endregion
    #region IDocumentObject member

    /// <summary>
    /// Content, Name and Alias each reject null with ArgumentNullException. Together with the
    /// constructor's empty defaults, this keeps all three non-null.
    /// </summary>
    public string Content
    {
        get
        {
            return this.m_content;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            this.m_content = value;
        }
    }

    public string Name
    {
        get
        {
            return this.m_name;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            this.m_name = value;
        }
    }

    public string Alias
    {
        get
        {
            return this.m_alias;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            this.m_alias = value;
        }
    }

    /// <summary>
    /// Has no setter, so callers change attributes through the returned collection, not by swapping
    /// it.
    /// </summary>
    public NamedItemCollection Attributes
    {
        get
        {
            return this.m_attributes;
        }
    }

    public MarkupLevel Level
    {
        get
        {
            return m_markupType;
        }
    }

    /// <summary>
    /// Forwards to the public Level, so both report the level given to the constructor.
    /// </summary>
    MarkupLevel MarkupNode.Level
    {
        get
        {
            return Level;
        }
    }

    #endregion
}
