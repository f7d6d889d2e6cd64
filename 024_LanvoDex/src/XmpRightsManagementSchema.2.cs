/*
 * Exposes the rights-management XMP schema over an XmpMetadata, and ᜂ() reports
 * XmpSchemaType.RightsManagementSchema. Each property builds its element name at call time by
 * passing an encoded literal and an integer key to PdfNamedAction.b, and no names are kept in
 * fields. Certificate, Marked and WebStatement work through the simple node returned by ᜅ. Owner
 * is fetched through ᜀ as a Bag array, and UsageTerms through ᜄ. The Uri setters reject null
 * before any node is fetched.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpRightsManagementSchema : XmpSchema
{
    #region Properties

    public override XmpSchemaType ᜂ()
    {
        return XmpSchemaType.RightsManagementSchema;
    }


    protected override string ᜁ()
    {
        // The string is rebuilt from PdfNamedAction.b on every call, with key 14 here and key 1 in
        // ᜀ(), and nothing is cached.
        return PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                "㝯慱㉳㥵⡷㩹ㅻ㉽⹿ㅡ⭃⡅㉇户㥌㉎㱐楒扔㵖湘參㙜攞㡠慢扤捦" +
                                "潨癪⑬", 14);
    }


    protected override string ᜀ()
    {
        return PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                "㝯慱㉳㥵⡷㩹㥻白爿畁捃捅片㑉㥋損牏桑友㥓䕕㕗⥙慛穝渟畡⡣潥牧猩㑫" +
                                "䵭支❱㉳慵瑷湹畻慽", 1);
    }

    public Uri Certificate
    {
        get
        {
            const int key = 6;
            var xmpSimple = this.ᜅ(PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                                     "㝯慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:" +
                                                     "㥋才㉏", key));
            return xmpSimple.ᜃ();
        }
        set
        {
            const int key = 16;
            // Null throws before the node is looked up, so a rejected assignment leaves the
            // metadata untouched by this call.
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                                                 "㝯慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:" +
                                                                 "㥋才㑏", key));
            var xmpSimple = this.ᜅ(PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                                     "㝯慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:" +
                                                     "㥋才㉏", key));
            // Overload resolution picks the node's Uri form of ᜀ, while the Marked setter reaches
            // the bool form.
            xmpSimple.ᜀ(value);
        }
    }

    public bool Marked
    {
        get
        {
            const int key = 16;
            var xmpSimple = this.ᜅ(PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                                     "㝯慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:" +
                                                     "㥋才㉏", key));
            // The bool comes from the node's parameterless ᜀ, and the setter has no null check
            // because a bool cannot be null.
            return xmpSimple.ᜀ();
        }
        set
        {
            const int key = 17;
            var xmpSimple = this.ᜅ(PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                                     "㝯慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:" +
                                                     "㥋才㉏", key));
            xmpSimple.ᜀ(value);
        }
    }

    public sprៅ Owner
    {
        get
        {
            const int key = 16;
            // Owner has no setter, and the array is requested as XmpArrayType.Bag, the unordered
            // XMP array kind.
            var xmpArray = this.ᜀ(
                PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭㝯" +
                                 "慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:㙋捍" +
                                 "楏救", key), XmpArrayType.Bag);
            return xmpArray;
        }
    }

    public alc UsageTerms
    {
        get
        {
            const int key = 4;
            // UsageTerms has no setter, and it goes through ᜄ rather than the ᜅ used for the
            // simple values.
            var xmpText = this.ᜄ(PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭㝯" +
                                                   "慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:㱋挍捏攑"
                , key));
            return xmpText;
        }
    }

    public Uri WebStatement
    {
        get
        {
            const int key = 13;
            var xmpSimple = this.ᜅ(PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                                     "㝯慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:" +
                                                     "㵋㍍㙏捑", key));
            return xmpSimple.ᜃ();
        }
        set
        {
            const int key = 7;
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                                                 "㝯慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:" +
                                                                 "㵋㍍㙏捑", key));
            var xmpSimple = this.ᜅ(PdfNamedAction.b("⁁㍣㡥㝧㙩打撫愭" +
                                                     "㝯慱㉳㥵⡷㩹㥻猽㙿癁匃慅片扉:" +
                                                     "㵋㍍㙏捑", key));
            xmpSimple.ᜀ(value);
        }
    }

    #endregion

    /// <summary>
    /// Being protected internal, the schema can be created only inside the assembly or by derived
    /// types, and it is always bound to the XmpMetadata passed to the base.
    /// </summary>
    protected internal XmpRightsManagementSchema(XmpMetadata A_0)
        : base(A_0)
    {
    }
}
