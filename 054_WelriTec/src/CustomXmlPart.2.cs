/*
 * Represents a custom XML node in a document: it holds tag, alias and content strings, a
 * PropertyBag of data and a MarkupLevel, and reports itself as DocumentObjectType.CustomXml. The
 * constructor starts the strings empty and the bag new, the string setters refuse null, and
 * visitors reach the part through Accept, AcceptStart and AcceptEnd. CloneData builds a copy whose
 * data bag comes from hip.ᜁ().
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Documents.Markup;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

internal partial class CustomXmlPart : DocumentObject, sprឹ, IDocumentObject
{
    #region Constructors (1) 

    /// <summary>
    /// The base constructor receives the same document for both of its arguments.
    /// </summary>
    public CustomXmlPart(Document document, MarkupLevel markupLevel)
        : base(document, document)
    {
        // The strings start empty rather than null, so Tag(), Alias() and Content() return empty
        // strings until a setter runs.
        this.him = "";
        this.hin = "";
        this.hio = "";
        // Each part gets its own PropertyBag; Data() returns this field itself, so callers change
        // the part's data in place.
        this.hip = new PropertyBag();
        this.hil = markupLevel;
    }

    #endregion 

    #region Properties (7)
    public override DocumentObjectCollection ᜇ()
    {
        return this.hiq;
    }

    public override DocumentObjectType ᜄ()
    {
        return DocumentObjectType.CustomXml;
    }

    /// <summary>
    /// After Clone(), the copy's hip is replaced with the bag returned by hip.ᜁ(), so the copy does
    /// not hold the field value Clone() produced.
    /// </summary>
    internal CustomXmlPart CloneData(bool document)
    {
        CustomXmlPart next = (CustomXmlPart)Clone();
        next.hip = hip.ᜁ();
        return next;
    }

    /// <summary>
    /// Accept hands the visitor to ᜃ; AcceptStart and AcceptEnd pass this part to the visitor's ᜁ
    /// and ᜀ and return its VisitorAction unchanged.
    /// </summary>
    internal override bool Accept(sprᤱ visitor)
    {
        return this.ᜃ(visitor);
    }

    internal override VisitorAction AcceptStart(sprᤱ visitor)
    {
        return visitor.ᜁ(this);
    }

    internal override VisitorAction AcceptEnd(sprᤱ visitor)
    {
        return visitor.ᜀ(this);
    }

    public string Tag()
    {
        return hin;
    }

    public void SetTag(string value)
    {
        // Only null is rejected, so an empty tag is accepted; when the exception is thrown the
        // previous tag stays in hin.
        if (value == null)
            throw new ArgumentNullException(ColumnCollection.b("\u4878\u4973\u4270\uf276\uc377\uf67d\ud379\udf7b\u4e71\u4e6f\u526d\ued6b\ub369\ud167\u9367\u9b65\uc262\ucb61\ubb5f\u705d\u835e\u905a\u924b\u9352\u9054\ue15d\u236c\u786b\u2c7c\u2c74\u2c7f\u2e78\u3279\u5583\u799e\u179c\u1a9b\u1b88\u5b88\u6b92\u8389\uac88\ue187\uf386\ub585\ubd87\uba7d\u3879\u3a85\u6283\u6c84\u788e\ud286\u9482\uc38b\ud089\u7f89\u9987\ub485\ub978\ua972\ua378\u967f\u817a\u2b71\u347c\u0a6c\u3a5e\u0b48\u1850\u1c4a\u0e44\u214e\u5c5d\u7f68\u2271\u3b65\u4b68\u5070\u5b52\u2f4b\u6156\u0b4f\u5c4b\u824e\u9f6f\u4f5b\u0459\u0a24\u462b\u916a\u4822\u7739\u5332\u5136\u0621\u0a33\u122b\u0b3c\u4a1c\u330f\u0a1a\u0814\u631d\u0613\u5926\u6732\u1d36\u1f31\u0a42\u2840\u2c4b\u2932\u247b\u202a\u0f2d\u1450\u2e24\u4559\u4724\u0673\u025c\u0050\u0c3d\u1a41\u1a5b\u0465\u055b\u0562\u0167\u1c64\u1769\u0051\u1f5d\u224c\u244e\u3d5e\u1358\u1f53\u2c22\u502c\u2937\u3532\u530c\u394e\u045c\u4767\u7256\u4050\u30ad\u28b0\u0a88\u4278\u4a79\u4c79\u557f\u3c7c\u4d82\u557f\u5981\u4f4e\u5d82\u0a84\u0f8a\u5e91\u7c99\u5696\u0c9d\u759b\u6299\u6a96\u6d96\u7d9c\u5f9e\u3ca1\u7da6\u6cac\u7aa6\u5caf\u6ab4\u5b74\u69b7\u63b6\u7eb8\u2fa6\u6cbe\u7ab0\u7baf\u8ab0\u749c\u6ca1\u8cbb\u8fb8\u7ebc\u1fad\u0eb2\u0ab6\u49b4\u4ebb\u0ab6\u44ad\u22a1\u07ae\u28ac\u14a6\u22a0\u15a0\u0ba3\u24a1\u16a8\u26aa\u18af\u6dae\u01a5\u0ca2\u0ea2\u03ac\u2cb6\u06b0", 9));
        this.hin = value;
    }

    public string Alias()
    {
        return him;
    }

    public void SetAlias(string value)
    {
        // Same rule as SetTag: null throws before him changes, while an empty alias is stored.
        if (value == null)
            throw new ArgumentNullException(ColumnCollection.b("\uf4f5\uf4cb\uedc5\uebff\ufcc1\uf2bb\ueab8\uf490\ueeb8\uf2bb\ufcc1\uecad\ud69b\uf2c9\uefbb\ueebe\uf08e\udcac\uccac\ue89f\udabc\udcac\uefbb\u80dc\uab5d\u8eb4\u91af\udfb7\u9ea4\udfb0\u86c9\ua67d\u99b3\u8eb4\ua8ad\u9bbc\ucdc1\ub597\u8eb8\ud0b5\u9ebe\u98c7\u4713\u6e13\u196e\u43bc\u127d\uc5b5\u2cbf\u184c\u74b0\ud7b7\u16c9\u271d\u2974\u316b\u65d5\ua4f9\u91b8\u9aa3\ucdb9\ua7d7\u70ea\ufdb9\u291c\u258f\uf6bc\u42c5\uf2cd\u06c2\u1af9\u512f\u86ba\u186c\uafc6\u79c8\u462c\u41c4\u413c\u635e\u39f0\u1cf7\u1209\u2c91\u46f9\u71ff\u65fd\u7fd2\u2f42\u2ad4\u6635\u1f2b\u2b67\u2d23\u582e\u5e35\u7931\u7b29\u7915\u681c\u1905\u8936\u98b8\u9303\u6607\u520d\u5e1c\u4b11\u4927\u0332\u0924\u3911\u2535\u2e3b\u1b14\u321d\u2001\u3826\u4539\u2532\u3a4f\u2040\u1b4a\u313a\u3639\u134d\u554e\u7d5f\u219d\u4919\u1722\u0e16\u500a\u0e0f\u5414\u6b5f\u7a5a\u6b5c\u7056\u775b\u735b\u4f4d\u5e48\u6b44\u6b46\u8f4d\u908e\u9c94\u718c\u7d9e\u5c9b\u719d\u759a\u6296\u7899\u639d\u745a\u6a55\u769d\u7897\u869f\u096c\u105b\u0855\u6164\u6c63\u6e5f\u6266\u7a61\u3613\u6955\u7c56\u6f52\u7a54\u2107\u385d\u7360\u955a\u556e\u3b1b\u2205\u315e\u3456\u3760\u4861\u4f69\u3f65\u4361\u4167\u785d\u5d7d\u616e\u6770\u2414\u3e07\u8a07", 2));
        this.him = value;
    }

    public string Content()
    {
        return hio;
    }

    public void SetContent(string value)
    {
        // Null throws before hio changes; an empty string is stored as given.
        if (value == null)
            throw new ArgumentNullException(ColumnCollection.b("", 15));
        this.hio = value;
    }

    public PropertyBag Data()
    {
        return hip;
    }

    public MarkupLevel Level()
    {
        return hil;
    }

    /// <summary>
    /// The explicit sprឹ member returns Level(), so callers through that interface see the same hil
    /// value.
    /// </summary>
    MarkupLevel sprឹ.ᜀ()
    {
        return Level();
    }
    #endregion 
}
