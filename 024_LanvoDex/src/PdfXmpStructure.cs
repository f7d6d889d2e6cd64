/*
 * Gives an XmpStructure subtype ten float and three string properties, each accessor passing a
 * value from PdfDocumentActions.b to the inherited ᜆ and then reading the result with ᜃ for floats
 * or ᜅ for strings, or writing to it with ᜀ. The class keeps no fields of its own, so every read
 * and write goes through those inherited members. String setters check for null before any write,
 * and the constructor hands all six arguments straight to the base class.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PdfXmpStructure : XmpStructure
{
    #region Properties
    /// <summary>
    /// Overrides the inherited ᜁ; the Text1 setter uses this same value both as the exception's
    /// parameter name and as the argument it passes to ᜆ.
    /// </summary>
    protected override string ᜁ {
        get { return PdfDocumentActions.b("ua0", 4); }
    }

    protected override string ᜏ {
        get { return PdfDocumentActions.b("ue0", 9); }
    }

    #region float Value1

    /// <summary>
    /// Every float property follows one shape: the getter returns ᜃ() on what ᜆ gives back, and the
    /// setter hands the new value to ᜀ on what ᜆ gives back.
    /// </summary>
    public float Value1 {
        get { return ᜆ(PdfDocumentActions.b("ua2", 11)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("ua2", 5)).ᜀ(value); }
    }

    #endregion

    #region float Value2

    public float Value2 {
        get { return ᜆ(PdfDocumentActions.b("ub2", 9)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("ub3", 13)).ᜀ(value); }
    }

    #endregion

    #region float Value3

    public float Value3 {
        get { return ᜆ(PdfDocumentActions.b("ua2", 3)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("ua2", 5)).ᜀ(value); }
    }

    #endregion

    #region float Value4

    public float Value4 {
        get { return ᜆ(PdfDocumentActions.b("", 0)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("", 7)).ᜀ(value); }
    }

    #endregion

    #region float Value5

    public float Value5 {
        get { return ᜆ(PdfDocumentActions.b("ue0", 15)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("ue1", 0)).ᜀ(value); }
    }

    #endregion

    #region float Value6

    public float Value6 {
        get { return ᜆ(PdfDocumentActions.b("ub0", 11)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("ub1", 14)).ᜀ(value); }
    }

    #endregion

    #region float Value7

    public float Value7 {
        get { return ᜆ(PdfDocumentActions.b("ud0", 13)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("ud1", 0)).ᜀ(value); }
    }

    #endregion

    #region float Value8

    public float Value8 {
        get { return ᜆ(PdfDocumentActions.b("uf0", 5)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("uf1", 18)).ᜀ(value); }
    }

    #endregion

    #region float Value9

    public float Value9 {
        get { return ᜆ(PdfDocumentActions.b("ug0", 1)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("ug1", 19)).ᜀ(value); }
    }

    #endregion

    #region float Value10

    public float Value10 {
        get { return ᜆ(PdfDocumentActions.b("ug2", 2)).ᜃ(); }
        set { ᜆ(PdfDocumentActions.b("ug3", 18)).ᜀ(value); }
    }

    #endregion

    #region string Text1

    public string Text1 {
        get { return ᜆ(PdfDocumentActions.b("ua1", 3)).ᜅ(); }
        set {
            // The check runs before ᜆ is called, so a null value throws ArgumentNullException and
            // nothing is written.
            if (value == null)
            {
                throw new ArgumentNullException(ᜁ);
            }
            ᜆ(ᜁ).ᜀ(value);
        }
    }

    #endregion

    #region string Text2

    public string Text2 {
        get { return ᜆ(PdfDocumentActions.b("ub0", 8)).ᜅ(); }
        set {
            if (value == null)
            {
                // Text2 and Text3 call PdfDocumentActions.b with the same arguments for the
                // exception's parameter name and for the value passed to ᜆ, so the two stay
                // matched.
                throw new ArgumentNullException(PdfDocumentActions.b("", 18));
            }
            ᜆ(PdfDocumentActions.b("", 18)).ᜀ(value);
        }
    }

    #endregion

    #region string Text3

    public string Text3 {
        get { return ᜆ(PdfDocumentActions.b("ue0", 17)).ᜅ(); }
        set {
            if (value == null)
            {
                throw new ArgumentNullException(PdfDocumentActions.b("", 1));
            }
            ᜆ(PdfDocumentActions.b("", 1)).ᜀ(value);
        }
    }

    #endregion
    #endregion

    #region internal PdfXmpStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5)

    /// <summary>
    /// Adds no logic of its own: all six arguments reach the base constructor unchanged and in the
    /// same order.
    /// </summary>
    internal PdfXmpStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
    {
    }

    #endregion

    #region protected override void InitializeEntities();

    /// <summary>
    /// Empty override, so calling it has no effect in this class.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
    #endregion
}
