/*
 * A conditional table style: a style tagged with a ConditionalFormattingCode that holds four
 * format containers for paragraph, character, shading and table properties. The constructor
 * creates the containers and attaches them to the style. CloneImpl gives a copy its own containers
 * filled from the source's values. Close releases the containers, after which the accessors return
 * null.
 */
#region Namespaces

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

#endregion
#pragma warning disable 0109
internal partial class TableConditionalStyle : WelriTec.Documents.Style , IStyle
{
    #region Properties
    internal ParagraphFormat ParaFormat
    { 
        get { return pParaFormat; } 
    }


    internal sprᬻ CharFormat
    { 
        get { return pCharacterFormat; } 
    }


    internal ShadingImpl Shading
    { 
        get { return pShading; } 
    }


    internal TableProperties TableFormat
    { 
        get { return pTableProperties; } 
    }


    internal ConditionalFormattingCode ConditionCode
    { 
        get { return pConditionalFormattingCode; } 
    }


    public override StyleType GetStyleType()
    {
        return StyleType.TableStyle;
    }
    #endregion

   
    #region Constructor


    /// <summary>
    /// doc must be a Document at runtime, or the cast throws InvalidCastException. Each new
    /// container's owner is set to this style.
    /// </summary>
    internal TableConditionalStyle(ConditionalFormattingCode type, WelriTec.Interface.IDocument doc)  : base((Document)doc)
    {
        pConditionalFormattingCode = type;
        pParaFormat = new ParagraphFormat((IDocument)Document);
        pParaFormat.sprOwner = this;

        pCharacterFormat = new sprᬻ(Document);
        pCharacterFormat.sprOwner = this;

        pShading = new ShadingImpl(Document);
        pShading.sprOwner = this;

        pTableProperties = new TableProperties(Document);
        pTableProperties.sprOwner = this;
    }
	#endregion

    #region Methods
    public override IStyle Clone()
    {
        return (TableConditionalStyle)CloneImpl();
    }

    /// <summary>
    /// The explicit IStyle implementation forwards to the public override, so both paths go through
    /// CloneImpl.
    /// </summary>
    IStyle IStyle.Clone()
    {
        return this.Clone();
    }

    /// <summary>
    /// New containers are created and filled with ImportContainer, so later edits to the copy's
    /// formatting do not change the source's containers.
    /// </summary>
    protected override object CloneImpl()
    {
        TableConditionalStyle style = (TableConditionalStyle)base.CloneImpl();

        style.pParaFormat = new ParagraphFormat((IDocument)Document);
        style.pParaFormat.ImportContainer(this.ParaFormat);
        style.pParaFormat.sprOwner = style;

        style.pCharacterFormat = new sprᬻ(Document);
        style.pCharacterFormat.ImportContainer(this.CharFormat);
        style.pCharacterFormat.sprOwner = this;

        style.pShading = new ShadingImpl(Document);
        style.pShading.ImportContainer(this.Shading);
        style.pShading.sprOwner = this;

        style.pTableProperties = new TableProperties(Document);
        style.pTableProperties.ImportContainer(this.TableFormat);
        style.pTableProperties.sprOwner = this;
        return style;
    }

    internal override void Close()
    {
        base.Close();

        // Each field is nulled after it is closed, so a second Close call skips it.
        if (pParaFormat != null)
        {
            pParaFormat.Close();
            pParaFormat = null;
        }

        if (pCharacterFormat != null)
        {
            pCharacterFormat.Close();
            pCharacterFormat = null;
        }

        if (pShading != null)
        {
            pShading.Close();
            pShading = null;
        }

        if (pTableProperties != null)
        {
            pTableProperties.Close();
            pTableProperties = null;
        }
    }

    #endregion
}
