/*
 * Reads nested named content from a ContentBuilder and fills text-body model objects with what it
 * finds: action info, paragraph attributes, run and font properties, effect lists, line properties
 * and several enumeration values. Each internal entry point calls SetContentBuilder first. The
 * private readers then work through the inherited contentBuilder field and take no builder of
 * their own, so they must only run below one of those entry points. Most readers share one loop
 * shape: read names until the end condition holds, map each known name to a setter or a nested
 * reader, and skip unknown names with FinishWithEnd or EndDocument. Name-to-index tables live in
 * static ActionNameTable fields, are built on first use, and are then shared by every instance.
 */
using System;

/// <summary>
/// Besides the readers, it hands out lazily created helpers (Target, formatting, fill, shape) bound
/// to the same Document(). ReadLineProperties and the action reader delegate nested content to
/// those helpers.
/// </summary>
internal class DmlTextBodyWriter : DocumentWriterBase, IDrawingTextBody {
    /// <summary>
    /// Created on the first GetShape call and reused after that; ReadLineProperties is the only
    /// caller shown.
    /// </summary>
    private ShapeFormat shape;
    /// <summary>
    /// Created on the first GetFormatting call; ReadLineProperties passes it child index values 0
    /// to 5.
    /// </summary>
    private ParagraphFormat formatting;
    /// <summary>
    /// Created on the first GetFill call; ReadLineProperties uses it for child index 6.
    /// </summary>
    private FillFormat fill;
    /// <summary>
    /// Replaced by a fresh ActionInfo on each successful call to the action reader. The field keeps
    /// only the most recent result, and that reader also returns it.
    /// </summary>
    private ActionInfo actionInfo;
    /// <summary>
    /// Backing field for Target. It stays null until the getter runs or a caller assigns a value.
    /// </summary>
    private ActionTarget target;
    public DmlTextBodyWriter(PdfDocument document) : base(document) {
    }
    /// <summary>
    /// Lazily supplies the target the action reader uses for one of its child names. The value is
    /// built once and then returned on every read.
    /// </summary>
    public ActionTarget Target {
        get {
            if (target != null) {
                return target;
            }
            // The default target is bound to the same Document() as this writer, so its output
            // goes to the same document.
            target = new DefaultActionTarget(Document());
            return target;
        }
        // Assigning null is allowed. The next get then builds a new DefaultActionTarget instead of
        // returning null.
        set {
            target = value;
        }
    }
    /// <summary>
    /// Returns the shared formatting helper and builds it on first use. Repeated calls return the
    /// same instance, so state it holds carries across calls.
    /// </summary>
    public ParagraphFormat GetFormatting() {
        if (formatting != null) {
            return formatting;
        }
        formatting = new ParagraphFormatBuilder(Document());
        return formatting;
    }
    /// <summary>
    /// Same lazy pattern as GetFormatting, for the fill helper used by ReadLineProperties.
    /// </summary>
    public FillFormat GetFill() {
        if (fill != null) {
            return fill;
        }
        fill = new FillFormatBuilder(Document());
        return fill;
    }
    /// <summary>
    /// Same lazy pattern for the shape helper. ReadLineProperties calls it once per pass of an
    /// inner loop, so one instance serves every item in that loop.
    /// </summary>
    public ShapeFormat GetShape() {
        if (shape != null) {
            return shape;
        }
        shape = new ShapeFormatBuilder(Document());
        return shape;
    }
    /// <summary>
    /// Reads one action element into a new ActionInfo. It returns null without reading further when
    /// the current name from niq differs from the expected opening name. Otherwise it loops over
    /// children until niy reports the end and returns the filled object.
    /// </summary>
    public ActionInfo __n5feceb66ffc86f38d952786c(ContentBuilder builder) {
        // Must come first, because the nested readers below go through the contentBuilder field
        // rather than the builder argument.
        SetContentBuilder(builder);
        // Guard on the current name: a mismatch leaves actionInfo untouched and returns null, so a
        // caller can test for null before using the result.
        if (builder.niq() != LanvoDex.Actions.PdfNamedAction.b("", 4)) {
            return null;
        }
        // A fresh object per call; an earlier ActionInfo held in the field is dropped here.
        actionInfo = new ActionInfo();
        while (builder.niy(LanvoDex.Actions.PdfNamedAction.b("", 4))) {
            string name;
            // A null name means there is nothing named at this position. FinishWithEnd moves past
            // it and the loop checks niy again.
            if ((name = builder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            // Delegates to WriteParagraphAttribute, which loops until the given end name. The
            // paragraph attributes object comes from actionInfo.anye().
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 4)) {
                WriteParagraphAttribute(contentBuilder, actionInfo.anye(), LanvoDex.Actions.PdfNamedAction.b("", 4));
                continue;
            }
            // This branch stores the literal true through anyc, with no value read from the
            // builder.
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 4)) {
                actionInfo.anyc(true);
                continue;
            }
            // Here anyc gets whatever Target reads from contentBuilder. That creates the default
            // target first if none was assigned.
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 4)) {
                actionInfo.anyc(Target.__n6b86b273ff34fce19d6b804e(contentBuilder));
                continue;
            }
            // Any name not matched above is skipped with FinishWithEnd, so unknown content does
            // not stop the loop.
            FinishWithEnd();
        }
        // Holds every child value set during the loop. If no children matched, it is the fresh
        // ActionInfo with nothing set.
        return actionInfo;
    }
    /// <summary>
    /// Loops until niy reports the given endName and routes three kinds of child into the
    /// attributes object. One child goes through ReadParagraphProperties and is stored with afao.
    /// One reads run properties into the object afao() returns. One reads an effect list into
    /// afap().
    /// </summary>
    internal void WriteParagraphAttribute(ContentBuilder builder, ParagraphAttributes attributes, string endName) {
        SetContentBuilder(builder);
        // The end name comes from the caller, so the same loop serves any enclosing element that
        // holds these children.
        while (contentBuilder.niy(endName)) {
            string name;
            // Null names and unknown names are both skipped with FinishWithEnd. The attributes
            // object then keeps whatever it had before.
            if ((name = contentBuilder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                attributes.afao(ReadParagraphProperties(contentBuilder));
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                // Passes the getter result of afao() rather than building a new object, so
                // WriteRunProperties edits that object in place.
                WriteRunProperties(contentBuilder, attributes.afao());
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                WriteEffectList(contentBuilder, attributes.afap());
                continue;
            }
            FinishWithEnd();
        }
    }
    /// <summary>
    /// Works in two phases. The first loop is driven by njb and maps each name through a 19-entry
    /// table to a setter on properties. The second loop is driven by niy and only moves past known
    /// children with FinishWithClose, storing nothing from them. Null and unknown names end in
    /// EndDocument in the first phase and FinishWithEnd in the second.
    /// </summary>
    internal void WriteRunProperties(ContentBuilder builder, RunProperties properties) {
        SetContentBuilder(builder);
        // Every branch ends in continue, so the loop runs until njb returns false.
        while (contentBuilder.njb()) {
            string name;
            if ((name = contentBuilder.niq()) == null) {
                EndDocument();
                continue;
            }
            // The table is static and built only when still null. Every later call, from any
            // instance, reuses the same dictionary. The capacity of 19 matches the entry count.
            if (ActionNameTable.aqfm == null) {
                ActionNameTable.aqfm = new System.Collections.Generic.Dictionary<string, int>(19) {
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 10 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 11 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 12 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 13 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 14 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 15 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 16 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 17 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 18 },
                };
            }
            int index;
            // Names missing from the table go to EndDocument and leave properties untouched.
            if (!ActionNameTable.aqfm.TryGetValue(name, out index)) {
                EndDocument();
                continue;
            }
            // The index picks the setter. Several indices share the overloaded aaix, so the
            // argument type decides which value is set. Index 0 passes an anchoring enum, index 8
            // a SchemeValue and index 14 a horizontal overflow enum.
            if (index == 0) {
                properties.aaix(ReadAnchoringType());
                continue;
            }
            if (index == 1) {
                properties.aaje(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            // Indices 2 to 5 each set one part of the object aajf() returns, through pra, prc, pqz
            // and prb, each fed from nit.
            if (index == 2) {
                properties.aajf().pra(contentBuilder.nit());
                continue;
            }
            if (index == 3) {
                properties.aajf().prc(contentBuilder.nit());
                continue;
            }
            if (index == 4) {
                properties.aajf().pqz(contentBuilder.nit());
                continue;
            }
            if (index == 5) {
                properties.aajf().prb(contentBuilder.nit());
                continue;
            }
            if (index == 6) {
                properties.aajj(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 7) {
                properties.aajl(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 8) {
                // The raw value from niu is wrapped in a SchemeValue before it is stored.
                properties.aaix(new SchemeValue(contentBuilder.niu()));
                continue;
            }
            if (index == 9) {
                properties.aajj(contentBuilder.nit());
                continue;
            }
            // Turns a flag into column order: true from the builder gives RightToLeft, false gives
            // LeftToRight.
            if (index == 10) {
                properties.aaix(contentBuilder.__n19581e27de7ced00ff1ce50b()
                    ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextColumnOrder.RightToLeft
                    : LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextColumnOrder.LeftToRight);
                continue;
            }
            if (index == 11) {
                properties.aaix(contentBuilder.nit());
                continue;
            }
            if (index == 12) {
                properties.aajh(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 13) {
                properties.aajg(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 14) {
                properties.aaix(ReadHorizontalOverflow());
                continue;
            }
            if (index == 15) {
                properties.aaix(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 16) {
                properties.aaix(ReadVerticalType());
                continue;
            }
            if (index == 17) {
                properties.aaix(ReadVerticalOverflow());
                continue;
            }
            if (index == 18) {
                properties.aaix(ReadWrappingType());
                continue;
            }
            // Not reached for names the table knows, since indices 0 to 18 all continue above.
            EndDocument();
        }
        // The second phase reads children of the run properties element until niy reports the end.
        while (contentBuilder.niy(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
            string childName;
            if ((childName = contentBuilder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            // A separate 8-entry static table, also built once and shared.
            if (ActionNameTable.aqfn == null) {
                ActionNameTable.aqfn = new System.Collections.Generic.Dictionary<string, int>(8) {
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 7 },
                };
            }
            int childIndex;
            // Unknown children are skipped with FinishWithEnd.
            if (!ActionNameTable.aqfn.TryGetValue(childName, out childIndex)) {
                FinishWithEnd();
                continue;
            }
            // Every known child is closed without reading, so none of its content reaches
            // properties.
            FinishWithClose();
        }
    }
    /// <summary>
    /// Maps the value from nis to a wrapping type. A null value and any value that matches neither
    /// comparison give Square.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType ReadWrappingType() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.None;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
    }
    /// <summary>
    /// Maps the value from nis to a vertical overflow type. Null and unmatched values give
    /// Overflow; the other two matches give Clip and Ellipsis.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType ReadVerticalOverflow() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Clip;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Ellipsis;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
    }
    /// <summary>
    /// Maps the value from nis to a vertical text type through a static 7-entry table. Each index
    /// from 0 to 6 gives its own enum member. Null, unknown and out-of-range values give
    /// Horizontal.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType ReadVerticalType() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
        }
        // Built once on first use and shared, like the other ActionNameTable dictionaries.
        if (ActionNameTable.aqfo == null) {
            ActionNameTable.aqfo = new System.Collections.Generic.Dictionary<string, int>(7) {
                { LanvoDex.Actions.PdfNamedAction.b("", 6), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 6), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 6), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 6), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 6), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 6), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 6), 6 },
            };
        }
        int index;
        // A value missing from the table gives Horizontal rather than an error.
        if (!ActionNameTable.aqfo.TryGetValue(value, out index)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
        }
        if (index == 0) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
        }
        if (index == 1) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical;
        }
        if (index == 2) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical270;
        }
        if (index == 3) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.WordArtVertical;
        }
        if (index == 4) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.EastAsianVertical;
        }
        if (index == 5) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.MongolianVertical;
        }
        if (index == 6) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.WordArtVerticalRightToLeft;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
    }
    /// <summary>
    /// Maps the value from nis to a horizontal overflow type. Only one comparison gives Clip; null
    /// and every other value give Overflow.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType ReadHorizontalOverflow() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Clip;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
    }
    /// <summary>
    /// Maps the value from nis to an anchoring type. Five comparisons give Top, Center, Bottom,
    /// Justified and Distributed; null and unmatched values give Top.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType ReadAnchoringType() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 6)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 6)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Center;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 6)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Bottom;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 6)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Justified;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 6)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Distributed;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
    }
    /// <summary>
    /// Loops until niy reports the end name and reads each of ten child kinds into the matching
    /// slot of list, from smi through smr, all through ReadFontProperties.
    /// </summary>
    internal void WriteEffectList(ContentBuilder builder, EffectList list) {
        SetContentBuilder(builder);
        while (contentBuilder.niy(LanvoDex.Actions.PdfNamedAction.b("", 8))) {
            string name;
            // Unlike the other readers, null and unknown names here call the argument-free niy()
            // to move on, rather than FinishWithEnd.
            if ((name = contentBuilder.niq()) == null) {
                contentBuilder.niy();
                continue;
            }
            // A 10-entry static table built once. Indices 0 to 9 match the ten list getters below
            // in order.
            if (ActionNameTable.aqfp == null) {
                ActionNameTable.aqfp = new System.Collections.Generic.Dictionary<string, int>(10) {
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 9 },
                };
            }
            int index;
            if (!ActionNameTable.aqfp.TryGetValue(name, out index)) {
                contentBuilder.niy();
                continue;
            }
            // Each slot getter's result is filled in place by ReadFontProperties. That reader
            // takes its own end name from niq first.
            if (index == 0) {
                ReadFontProperties(list.smi());
                continue;
            }
            if (index == 1) {
                ReadFontProperties(list.smj());
                continue;
            }
            if (index == 2) {
                ReadFontProperties(list.smk());
                continue;
            }
            if (index == 3) {
                ReadFontProperties(list.sml());
                continue;
            }
            if (index == 4) {
                ReadFontProperties(list.smm());
                continue;
            }
            if (index == 5) {
                ReadFontProperties(list.smn());
                continue;
            }
            if (index == 6) {
                ReadFontProperties(list.smo());
                continue;
            }
            if (index == 7) {
                ReadFontProperties(list.smp());
                continue;
            }
            if (index == 8) {
                ReadFontProperties(list.smq());
                continue;
            }
            if (index == 9) {
                ReadFontProperties(list.smr());
                continue;
            }
            // Not reached for known names, since indices 0 to 9 all continue above.
            contentBuilder.niy();
        }
    }
    /// <summary>
    /// Builds a new ImageSource2 and fills it from the children found until niy reports the end.
    /// Four child kinds produce objects stored through prk. One fills the object pri() returns in
    /// place. One is closed without reading.
    /// </summary>
    internal ImageSource2 ReadParagraphProperties(ContentBuilder builder) {
        SetContentBuilder(builder);
        // A fresh object per call, so results never share state between calls.
        ImageSource2 paragraph = new ImageSource2();
        while (contentBuilder.niy(LanvoDex.Actions.PdfNamedAction.b("", 11))) {
            string name;
            if ((name = contentBuilder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            // A static 6-entry table, built on first use and shared.
            if (ActionNameTable.aqfq == null) {
                ActionNameTable.aqfq = new System.Collections.Generic.Dictionary<string, int>(6) {
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 11), 5 },
                };
            }
            int index;
            if (!ActionNameTable.aqfq.TryGetValue(name, out index)) {
                FinishWithEnd();
                continue;
            }
            // Indices 0 to 3 all go through the overloaded prk. The reader's return type
            // (BodyProperties, RunFont, SpacingRun or LineBreak2) decides the overload.
            if (index == 0) {
                paragraph.prk(ReadBodyProperties());
                continue;
            }
            if (index == 1) {
                paragraph.prk(ReadRunFont());
                continue;
            }
            if (index == 2) {
                paragraph.prk(ReadSpacingRun());
                continue;
            }
            if (index == 3) {
                paragraph.prk(ReadLineBreak());
                continue;
            }
            if (index == 4) {
                // Fills the existing pri() object instead of storing a new one.
                ReadFontProperties(paragraph.pri());
                continue;
            }
            if (index == 5) {
                // Known child whose content is closed and discarded.
                FinishWithClose();
                continue;
            }
            FinishWithEnd();
        }
        return paragraph;
    }
    /// <summary>
    /// Returns a new LineBreak2 with nothing set. FinishWithClose always runs, so the element's
    /// content is never read.
    /// </summary>
    private LineBreak2 ReadLineBreak() {
        LineBreak2 lineBreak = new LineBreak2();
        FinishWithClose();
        return lineBreak;
    }
    /// <summary>
    /// Loops until niy reports the end name. One child name adds njc() to the run's ibk value and
    /// another fills the line properties object in place. Since each match adds to the current ibk
    /// value, repeated text children accumulate rather than replace.
    /// </summary>
    private SpacingRun ReadSpacingRun() {
        SpacingRun run = new SpacingRun();
        while (contentBuilder.niy(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
            string name;
            if ((name = contentBuilder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                // The new value is the old ibk value plus njc(). With two matching children the
                // sum covers both, not only the last one.
                run.ibk(run.ibk() + contentBuilder.njc());
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                ReadLineProperties(run.__n4e07408562bedb8b60ce05c1());
                continue;
            }
            FinishWithEnd();
        }
        return run;
    }
    /// <summary>
    /// Saves the current name from niq as endName before reading, then works in two phases. A
    /// 19-entry table routes njb-driven names to setters. A 22-entry table routes the children
    /// found before niy reports endName.
    /// </summary>
    private void ReadLineProperties(LineProperties properties) {
        // Must be read before the first loop, because the second loop compares against this saved
        // name once the first loop has moved the builder on.
        string endName = contentBuilder.niq();
        while (contentBuilder.njb()) {
            string name;
            if ((name = contentBuilder.niq()) == null) {
                EndDocument();
                continue;
            }
            if (ActionNameTable.aqfr == null) {
                ActionNameTable.aqfr = new System.Collections.Generic.Dictionary<string, int>(19) {
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 10 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 11 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 12 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 13 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 14 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 15 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 16 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 17 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 18 },
                };
            }
            int index;
            // In the first phase, null and unknown names both call EndDocument and set nothing.
            if (!ActionNameTable.aqfr.TryGetValue(name, out index)) {
                EndDocument();
                continue;
            }
            // Several indices share the overloaded setters admc, adme and admp, so the argument
            // type decides the value set. Index 0 passes a string, index 2 a DoubleValue, index 4
            // a capitalization enum, index 16 a strike enum and index 18 an underline enum.
            if (index == 0) {
                properties.admc(contentBuilder.nis());
                continue;
            }
            if (index == 1) {
                properties.admd(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 2) {
                properties.admc(new DoubleValue(contentBuilder.niu()));
                continue;
            }
            if (index == 3) {
                properties.adme(contentBuilder.nis());
                continue;
            }
            if (index == 4) {
                properties.admc(ReadCapitalization());
                continue;
            }
            if (index == 5) {
                properties.admi(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 6) {
                properties.admj(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 7) {
                properties.admc(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 8) {
                // Indices 8, 15 and 17 wrap the result of nit in a NumericValue before storing it.
                properties.adme(new NumericValue(contentBuilder.nit()));
                continue;
            }
            if (index == 9) {
                properties.admn(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 10) {
                properties.admp(contentBuilder.nis());
                continue;
            }
            if (index == 11) {
                properties.admr(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 12) {
                properties.admp(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 13) {
                properties.adme(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 14) {
                properties.admc(contentBuilder.nit());
                continue;
            }
            if (index == 15) {
                properties.admc(new NumericValue(contentBuilder.nit()));
                continue;
            }
            if (index == 16) {
                properties.admc(ReadStrike());
                continue;
            }
            if (index == 17) {
                properties.admp(new NumericValue(contentBuilder.nit()));
                continue;
            }
            if (index == 18) {
                properties.admc(ReadUnderlineType());
                continue;
            }
            EndDocument();
        }
        // Second phase: children up to the saved end name, looked up in a separate static table.
        while (contentBuilder.niy(endName)) {
            string childName;
            if ((childName = contentBuilder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            if (ActionNameTable.aqfs == null) {
                ActionNameTable.aqfs = new System.Collections.Generic.Dictionary<string, int>(22) {
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 10 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 11 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 12 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 13 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 14 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 15 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 16 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 17 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 18 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 19 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 20 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 2), 21 },
                };
            }
            int childIndex;
            if (!ActionNameTable.aqfs.TryGetValue(childName, out childIndex)) {
                FinishWithEnd();
                continue;
            }
            // Table indices 0 to 5 all go to the shared formatting helper, which reads the child
            // from contentBuilder itself.
            if (childIndex <= 5) {
                properties.admc(GetFormatting().__n5feceb66ffc86f38d952786c(contentBuilder));
                continue;
            }
            if (childIndex == 6) {
                properties.admc(GetFill().__n5feceb66ffc86f38d952786c(contentBuilder));
                continue;
            }
            // This index keeps asking the shape helper for values while niy allows. Each result
            // goes to admc, so a later value may replace an earlier one.
            if (childIndex == 7) {
                while (contentBuilder.niy(LanvoDex.Actions.PdfNamedAction.b("", 2))) {
                    properties.admc(GetShape().__n6b86b273ff34fce19d6b804e(contentBuilder));
                }
                continue;
            }
            // Indices 8 to 11 each pass a fresh node of their own type through ReadExtensibleNode.
            // The cast back is exact, because ReadExtensibleNode returns the same object it was
            // given.
            if (childIndex == 8) {
                properties.admc((TextEffect)ReadExtensibleNode(new TextEffect()));
                continue;
            }
            if (childIndex == 9) {
                properties.admc((FillChoice)ReadExtensibleNode(new FillChoice()));
                continue;
            }
            if (childIndex == 10) {
                properties.admc((EffectChoice)ReadExtensibleNode(new EffectChoice()));
                continue;
            }
            if (childIndex == 11) {
                properties.admc((ColorChoice)ReadExtensibleNode(new ColorChoice()));
                continue;
            }
            // Indices 12 to 21 are known but not read; FinishWithClose moves past them.
            if (childIndex <= 21) {
                FinishWithClose();
                continue;
            }
            FinishWithEnd();
        }
    }
    /// <summary>
    /// Maps the value from nis to an underline type through a static 18-entry table, where each
    /// index from 0 to 17 has its own enum member. Null and unknown values give None.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType ReadUnderlineType() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
        }
        if (ActionNameTable.aqft == null) {
            ActionNameTable.aqft = new System.Collections.Generic.Dictionary<string, int>(18) {
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 6 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 7 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 8 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 9 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 10 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 11 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 12 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 13 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 14 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 15 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 16 },
                { LanvoDex.Actions.PdfNamedAction.b("", 11), 17 },
            };
        }
        int index;
        if (!ActionNameTable.aqft.TryGetValue(value, out index)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
        }
        if (index == 0) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
        }
        if (index == 1) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Words;
        }
        if (index == 2) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Single;
        }
        if (index == 3) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Double;
        }
        if (index == 4) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Heavy;
        }
        if (index == 5) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Dotted;
        }
        if (index == 6) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotted;
        }
        if (index == 7) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Dashed;
        }
        if (index == 8) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDashed;
        }
        if (index == 9) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.LongDashed;
        }
        if (index == 10) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyLongDashed;
        }
        if (index == 11) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DotDash;
        }
        if (index == 12) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotDash;
        }
        if (index == 13) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DotDotDash;
        }
        if (index == 14) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotDotDash;
        }
        if (index == 15) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Wavy;
        }
        if (index == 16) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyWavy;
        }
        // Only index 17 reaches DoubleWavy; lower indices have already returned above.
        if (index != 17) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DoubleWavy;
    }
    /// <summary>
    /// Fills the node it is given, from names read while njb allows, and returns that same node.
    /// Two names set ksz and two set kta, each pair once from nit and once from nis. Null and
    /// unknown names are skipped with FinishWithEnd.
    /// </summary>
    private ExtensibleNode ReadExtensibleNode(ExtensibleNode node) {
        while (contentBuilder.njb()) {
            string name;
            if ((name = contentBuilder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
                node.ksz(contentBuilder.nit());
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
                node.ksz(contentBuilder.nis());
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
                node.kta(contentBuilder.nit());
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
                node.kta(contentBuilder.nis());
                continue;
            }
            FinishWithEnd();
        }
        return node;
    }
    /// <summary>
    /// Maps the value from nis to a strike setting. Null and unmatched values give No, and one
    /// comparison gives Single. Double comes back only when the value equals the third constant.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike ReadStrike() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.Single;
        }
        if (value != LanvoDex.Actions.PdfNamedAction.b("", 15)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.Double;
    }
    /// <summary>
    /// Maps the value from nis to capitalization in the same way: null and unmatched values give
    /// None, and All comes only from the last comparison.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization ReadCapitalization() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.Small;
        }
        if (value != LanvoDex.Actions.PdfNamedAction.b("", 3)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.All;
    }
    /// <summary>
    /// Builds a RunFont from two values read with nir before the loop, then reads children until
    /// niy reports the end.
    /// </summary>
    private RunFont ReadRunFont() {
        RunFont field = new RunFont();
        // The typed default for nir here is Guid.Empty; the next call passes string.Empty, so each
        // call supplies its own fallback.
        field.anyl(contentBuilder.nir(LanvoDex.Actions.PdfNamedAction.b("", 13), System.Guid.Empty));
        field.anyl(contentBuilder.nir(LanvoDex.Actions.PdfNamedAction.b("", 13), string.Empty));
        while (contentBuilder.niy(LanvoDex.Actions.PdfNamedAction.b("", 13))) {
            string name;
            if ((name = contentBuilder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                ReadLineProperties(field.__n4e07408562bedb8b60ce05c1());
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                ReadFontProperties(field.anyj());
                continue;
            }
            // Sets anym to the current anyl value plus njc(). The result combines anyl's value
            // with each matched child rather than keeping only the last child.
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                field.anym(field.anyl() + contentBuilder.njc());
                continue;
            }
            FinishWithEnd();
        }
        return field;
    }
    /// <summary>
    /// Saves endName from niq. It then maps njb-driven names through an 11-entry table to setters
    /// on properties, and children before endName through a 17-entry table. The overloaded agve,
    /// agvf, agvi and agvk take enums, nit values or flags depending on the index.
    /// </summary>
    private void ReadFontProperties(FontProperties properties) {
        // Must be read before the first loop, so the second loop knows which end name to stop at.
        string endName = contentBuilder.niq();
        while (contentBuilder.njb()) {
            string name;
            if ((name = contentBuilder.niq()) == null) {
                EndDocument();
                continue;
            }
            if (ActionNameTable.aqfu == null) {
                ActionNameTable.aqfu = new System.Collections.Generic.Dictionary<string, int>(11) {
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 10 },
                };
            }
            int index;
            // Unknown names in either phase go to EndDocument. The second phase also sends null
            // names there, where most other child loops use FinishWithEnd.
            if (!ActionNameTable.aqfu.TryGetValue(name, out index)) {
                EndDocument();
                continue;
            }
            if (index == 0) {
                properties.agve(ReadTextAlignment());
                continue;
            }
            if (index == 1) {
                properties.agvg(contentBuilder.nit());
                continue;
            }
            if (index == 2) {
                properties.agvf(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 3) {
                properties.agvk(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 4) {
                properties.agve(ReadFontAlignment());
                continue;
            }
            if (index == 5) {
                properties.agvi(contentBuilder.nit());
                continue;
            }
            if (index == 6) {
                properties.agve(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            if (index == 7) {
                properties.agve(contentBuilder.nit());
                continue;
            }
            if (index == 8) {
                properties.agvk(contentBuilder.nit());
                continue;
            }
            if (index == 9) {
                properties.agvf(contentBuilder.nit());
                continue;
            }
            if (index == 10) {
                properties.agvi(contentBuilder.__n19581e27de7ced00ff1ce50b());
                continue;
            }
            EndDocument();
        }
        while (contentBuilder.niy(endName)) {
            string childName;
            if ((childName = contentBuilder.niq()) == null) {
                EndDocument();
                continue;
            }
            if (ActionNameTable.aqfv == null) {
                ActionNameTable.aqfv = new System.Collections.Generic.Dictionary<string, int>(17) {
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 8 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 9 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 10 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 11 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 12 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 13 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 14 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 15 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 16 },
                };
            }
            int childIndex;
            if (!ActionNameTable.aqfv.TryGetValue(childName, out childIndex)) {
                EndDocument();
                continue;
            }
            // Child 0 fills the line properties object that agvq() returns, and that reader takes
            // its own end name.
            if (childIndex == 0) {
                ReadLineProperties(properties.agvq());
                continue;
            }
            // Children 1 to 3 each store a ReadLength result through agvk, agve or agvi. A null
            // result from ReadLength is passed on as it is.
            if (childIndex == 1) {
                properties.agvk(ReadLength());
                continue;
            }
            if (childIndex == 2) {
                properties.agve(ReadLength());
                continue;
            }
            if (childIndex == 3) {
                properties.agvi(ReadLength());
                continue;
            }
            // Indices 4 to 16 are known but skipped with FinishWithClose.
            if (childIndex <= 16) {
                FinishWithClose();
                continue;
            }
            EndDocument();
        }
    }
    /// <summary>
    /// Saves the end name from niq and reads children until niy reports it. It returns a
    /// percentage-based LineSpacingSetting or a PointSpacing, whichever matched last, or null when
    /// neither did.
    /// </summary>
    private LengthValue ReadLength() {
        // Stays null when no child matches or when the only point child has a value of zero or
        // less.
        LengthValue result = null;
        string endName = contentBuilder.niq();
        while (contentBuilder.niy(endName)) {
            string name;
            if ((name = contentBuilder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
                // When the value is missing, nir falls back to 100000. The stored DoubleValue then
                // carries 100000 rather than zero.
                double percent = contentBuilder.nir(LanvoDex.Actions.PdfNamedAction.b("", 8), 100000d);
                LineSpacingSetting setting = new LineSpacingSetting();
                setting.anyp(new DoubleValue(percent));
                result = setting;
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
                // The fallback of -1 marks a missing value and fails the check below, so result
                // keeps its earlier value.
                int points = contentBuilder.nir(LanvoDex.Actions.PdfNamedAction.b("", 8), -1);
                // Only positive values count. For example 0 or -1 leaves result unchanged, while
                // 240 stores a PointSpacing holding 240.
                if (points > 0) {
                    PointSpacing spacing = new PointSpacing();
                    spacing.afav(new NumericValue(points));
                    result = spacing;
                }
                continue;
            }
            FinishWithEnd();
        }
        return result;
    }
    /// <summary>
    /// Maps the value from nis to a font alignment. Four comparisons give Automatic, Top, Center
    /// and Bottom; null and every other value give Baseline.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment ReadFontAlignment() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 7)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Automatic;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 7)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Top;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 7)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Center;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 7)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Bottom;
        }
        if (value != LanvoDex.Actions.PdfNamedAction.b("", 7)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
    }
    /// <summary>
    /// Maps the value from nis to a text alignment through a static 7-entry table. Indices 0 to 6
    /// give their own members. Null and unknown values give Left.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment ReadTextAlignment() {
        string value = contentBuilder.nis();
        if (value == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
        }
        if (ActionNameTable.aqfw == null) {
            ActionNameTable.aqfw = new System.Collections.Generic.Dictionary<string, int>(7) {
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 6 },
            };
        }
        int index;
        if (!ActionNameTable.aqfw.TryGetValue(value, out index)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
        }
        if (index == 0) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
        }
        if (index == 1) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Center;
        }
        if (index == 2) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Right;
        }
        if (index == 3) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Justified;
        }
        if (index == 4) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.JustifiedLow;
        }
        if (index == 5) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Distributed;
        }
        // Only index 6 reaches ThaiDistributed; lower indices have already returned.
        if (index != 6) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.ThaiDistributed;
    }
    /// <summary>
    /// Builds a BodyProperties and, for each matching child found before niy reports the end, fills
    /// its line properties object in place.
    /// </summary>
    private BodyProperties ReadBodyProperties() {
        BodyProperties result = new BodyProperties();
        while (contentBuilder.niy(LanvoDex.Actions.PdfNamedAction.b("", 1))) {
            string name;
            if ((name = contentBuilder.niq()) == null) {
                FinishWithEnd();
                continue;
            }
            // Any other name is skipped with FinishWithEnd, so only the one child name is read.
            if (!(name == LanvoDex.Actions.PdfNamedAction.b("", 1))) {
                FinishWithEnd();
                continue;
            }
            // Each match writes into the same object that __n4e07408562bedb8b60ce05c1() returns,
            // so later matches overwrite values set by earlier ones.
            ReadLineProperties(result.__n4e07408562bedb8b60ce05c1());
        }
        return result;
    }
}
