/*
 * Reads an XML fragment from an XmlReaderBase and turns it into a tree of action nodes.
 * deserializeAction walks the children of the current element and passes each recognised child to
 * ConvertBack. ConvertBack picks one of six builders by element name. Each builder copies the
 * element's attributes into a node and then calls the parameterless JScript, which collects the
 * element's own child elements into an ArrayList. The shared ReaderSource property carries the
 * reader position through all of these calls, and the name-to-index dictionaries in LookupTables
 * are built on first use and then reused.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Converter that rebuilds action nodes from XML; all private helpers read from ReaderSource rather
/// than from a reader argument, so ConvertBack must assign it before any helper runs.
/// </summary>
internal class ActionTreeBuilder : ActionBase2, IConverter
{
    public ActionTreeBuilder(ActionContext fileFormat) : base(fileFormat)
    {
    }

    /// <summary>
    /// Reads the children of the element the reader is on, until that element ends, and returns the
    /// node built from the last recognised child that produced a non-null result; it returns null
    /// when there are no children or none are recognised.
    /// </summary>
    public ActionNode deserializeAction(XmlReaderBase reader)
    {
        // Starts as null so that an element with no usable child yields null rather than an empty
        // node.
        ActionNode action = null;
        init(reader);
        // The current element's name is captured before the loop because ReadToElement uses it to
        // know where the enclosing element ends.
        string actionType = ReaderSource.CurrentLocalName();
        // Each pass moves to the next child element; the loop stops at the end of the element
        // named by actionType.
        while (ReaderSource.ReadToElement(actionType))
        {
            string elementName = ReaderSource.CurrentLocalName();
            // A child without a local name cannot be looked up, so it is skipped and the reader
            // moves past it.
            if (elementName is null )
            {
                skipElement();
                continue;
            }
            // The table is created only when it is null, so the lookup keys are built once and
            // shared by later calls.
            if (LookupTables.ActionElementTable is null )
            {
                LookupTables.ActionElementTable = new Dictionary<string, int>(6)
                {
                    {LanvoDex.Actions.PdfNamedAction.b("\u001a\u003d\u0050\u0039\u0052\u0018\u0052\u0048\u0010\u002e\u004f\u001d\u004c\u0035\u0057\u0011\u004a\u002d\u001d\u003b\u0048\u0010\u0037\u004c\u0008\u0041\u0034\u0057", 7), 0},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0015\u0035\u0048\u0010\u004e\u0012\u0050\u003f\u0050\u000b\u004a\u001f\u0044\u0038", 7), 1},
                    {LanvoDex.Actions.PdfNamedAction.b("\u003e\u0036\u004b\u0032\u0042\u0002\u004c\u0010\u0042\u0004\u004f\u0012", 7), 2},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0003\u0024\u004b\u001f\u0040\u0031\u005e\u0021\u004d", 7), 3},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0022\u0015\u0057\u0030\u002b\u0039\u0052", 7), 4},
                    {LanvoDex.Actions.PdfNamedAction.b("\u000a\u002e\u0050\u003f\u0057\u0024\u005e", 7), 5}
                };
            }
            // Every one of the six indices leads to the same branch, so the table here only tests
            // membership; ConvertBack does the real dispatch by name.
            if (LookupTables.ActionElementTable.TryGetValue(elementName, out var type))
            {
                switch (type)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        // The reader is still on the child's start element, so ConvertBack sees
                        // the child's name and attributes.
                        ActionNode child = ConvertBack(ReaderSource);
                        // A null result, from an unknown or unnamed element, leaves the earlier
                        // result in place. With three recognised children, the third non-null one
                        // is returned.
                        if (child != null)
                        {
                            action = child;
                        }
                        continue;
                }
            }
            // Unrecognised children are skipped so the loop resumes at the next sibling and does
            // not descend into their content.
            skipElement();
        }
        return action;
    }

    /// <summary>
    /// Builds one node from the current element by choosing a builder from its local name, and
    /// returns null after skipping the element when the name is null or unknown.
    /// </summary>
    public ActionNode ConvertBack(XmlReaderBase reader)
    {
        // Assigned first because every builder, and the child scan in JScript, reads through
        // ReaderSource.
        ReaderSource = reader;
        string actionSubType = reader.CurrentLocalName();
        if (actionSubType is null )
        {
            skipElement();
            return null;
        }
        // This is a second lazily built table whose six keys map to the builder indices below; it
        // stays separate from the membership table used in deserializeAction.
        if (LookupTables.StringIndexTableAugt is null )
        {
            LookupTables.StringIndexTableAugt = new Dictionary<string, int>(6)
            {
                {LanvoDex.Actions.PdfNamedAction.b("\u001a\u003d\u0050\u0039\u0052\u0018\u0052\u0048\u0010\u002e\u004f\u001d\u004c\u0035\u0057\u0011\u004a\u002d\u001d\u003b\u0048\u0010\u0037\u004c\u0008\u0041\u0034\u0057", 17), 0},
                {LanvoDex.Actions.PdfNamedAction.b("\u0015\u0035\u0048\u0010\u004e\u0012\u0050\u003f\u0050\u000b\u004a\u001f\u0044\u0038", 17), 1},
                {LanvoDex.Actions.PdfNamedAction.b("\u003e\u0036\u004b\u0032\u0042\u0002\u004c\u0010\u0042\u0004\u004f\u0012", 17), 2},
                {LanvoDex.Actions.PdfNamedAction.b("\u0003\u0024\u004b\u001f\u0040\u0031\u005e\u0021\u004d", 17), 3},
                {LanvoDex.Actions.PdfNamedAction.b("\u0022\u0015\u0057\u0030\u002b\u0039\u0052", 17), 4},
                {LanvoDex.Actions.PdfNamedAction.b("\u000a\u002e\u0050\u003f\u0057\u0024\u005e", 17), 5}
            };
        }
        // Index 0 through 5 selects pairAction, gotoAction, passToAction, namedAction, uriAction
        // or urlAction, in that order.
        if (LookupTables.StringIndexTableAugt.TryGetValue(actionSubType, out var type))
        {
            switch (type)
            {
                case 0:
                    return pairAction(reader);
                case 1:
                    return gotoAction(reader);
                case 2:
                    return passToAction(reader);
                case 3:
                    return namedAction(reader);
                case 4:
                    return uriAction(reader);
                case 5:
                    return urlAction(reader);
            }
        }
        // An unknown name is consumed here so that the caller's loop does not read the same
        // element again.
        skipElement();
        return null;
    }

    /// <summary>
    /// Builds a UriActionNode from two string attributes, each defaulting to empty, and attaches
    /// the element's children.
    /// </summary>
    private ColorSpec urlAction(XmlReaderBase reader)
    {
        UriActionNode urlAction = new UriActionNode();
        // Attributes are read before JScript() runs, because JScript advances ReaderSource past
        // this start element.
        urlAction.SetUri(reader.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0024\u004b\u001f\u0040\u0031\u005e\u0021\u004d", 11), string.Empty));
        urlAction.SetName(reader.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("\u000a\u002e\u0050\u003f\u0057\u0024\u005e", 11), string.Empty));
        // Children become the node's child list; an element without children gets an empty list,
        // never null.
        urlAction.SetChildren(JScript());
        return urlAction;
    }

    /// <summary>
    /// Collects the child elements of the current element into a list, in document order, until the
    /// element closes. Known names map to one of 28 indices, and unknown or unnamed children are
    /// skipped and add nothing.
    /// </summary>
    private ArrayList JScript()
    {
        ArrayList jscript = new ArrayList();
        // The closing name is taken while the reader is still on the parent's start element;
        // calling this after moving would scan the wrong element.
        string endName = ReaderSource.CurrentLocalName();
        while (ReaderSource.ReadToElement(endName))
        {
            string current = ReaderSource.CurrentLocalName();
            // Unnamed children are skipped and do not add a placeholder to the list.
            if (current is null )
            {
                skipElement();
                continue;
            }
            // The 28-entry table is built once, on the first call that finds it null.
            if (LookupTables.StringIndexTableAugu is null )
            {
                LookupTables.StringIndexTableAugu = new Dictionary<string, int>(28)
                {
                    {LanvoDex.Actions.PdfNamedAction.b("\u0021\u001d\u001f\u0009\u0040\u001d\u0050\u0039\u0052\u0018\u0052\u0048\u0010\u002e\u004f\u001d\u004c\u0035\u0057\u0011\u004a\u002d\u001d\u003b\u0048\u0010\u0037\u004c\u0008\u0041\u0034\u0057", 10), 0},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0018\u0009\u005c\u000a\u0045\u0039\u0013\u0034\u004d\u0010\u0050\u0009\u005c\u003e", 10), 1},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0018\u000d\u001f\u0009\u0045\u003f\u0057\u0048\u0048\u0019\u004a\u0005\u0048", 10), 2},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0018\u001e\u001d\u0003\u0052\u0012\u0012\u002a\u0048\u0004\u0045", 10), 3},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0021\u001d\u001f\u0009\u0040\u001c\u0013\u0022\u0003\u0052\u002a\u0048\u0006\u004f\u001d\u005f", 10), 4},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0022\u000d\u001b\u0010\u0020\u001d\u0048", 10), 5},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0029\u000c\u0057\u0012\u0008\u000d\u0039\u003c\u004c\u0027\u0042\u001e\u0045\u0036", 10), 6},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0029\u000c\u0057\u0012\u0008\u000d\u0039\u003c\u004c\u0027\u0042\u001d\u004c\u003a\u0057\u0024\u004f\u001e", 10), 7},
                    {LanvoDex.Actions.PdfNamedAction.b("\u002f\u000d\u0049\u0010\u0044\u0000\u0051\u0008\u0053\u0000\u005e\u0019", 10), 8},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0031\u000d\u0052\u0009\u003c\u000d\u004e\u0012\u0056\u0009\u0045\u0025\u0057\u0030", 10), 9},
                    {LanvoDex.Actions.PdfNamedAction.b("\u002f\u000d\u0049\u0010\u0044\u0000\u0051\u0008\u0053\u0000\u005e\u0019\u0058\u003d\u001f\u0035\u005d\u001f\u0057\u003e\u004c\u001c\u0057\u0024", 10), 10},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0021\u0020\u0052\u0002\u0002\u0015\u0000\u0045\u0057\u0033\u0044\u001d\u0046\u000d\u0051\u0001\u003c\u0012", 10), 11},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0002\u0021\u004d\u0027\u000a\u0020\u0003\u0041\u001a\u0034\u0053\u0008\u0045\u002d\u001d\u0034\u004c\u0035\u0057\u0011\u004a\u002d\u001d\u003b\u0048\u0010\u0037", 10), 12},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0009\u0020\u0052\u0001\u000f\u0008\u0052\u002f\u004b\u0025", 10), 13},
                    {LanvoDex.Actions.PdfNamedAction.b("\u002f\u0036\u0057\u002b\u0002\u0008\u0052\u001e\u0048\u0012\u0041", 10), 14},
                    {LanvoDex.Actions.PdfNamedAction.b("\u001e\u000d\u0012\u0039\u0055\u001a\u0004\u0026\u0042\u0021", 10), 15},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0019\u0036\u005e\u0011\u0012\u0017\u0012", 10), 16},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0002\u0008\u0052\u0019\u003c\u0019\u0012\u0027\u000d\u005c\u0021", 10), 17},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0028\u0027\u004b\u001a\u0009\u000c\u0057\u0023\u0046\u0034", 10), 18},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0037\u000e\u0050\u0024\u000f\u000c\u003d\u0047\u0043\u000d\u004b\u000d\u0008", 10), 19},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0008\u0026\u001b\u0009\u0028\u000d\u0003\u0047\u0004\u0050\u0008\u0037", 10), 20},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0012\u0039\u0057\u000b\u001f\u0024\u0059\u0020\u0043\u0026\u0042\u0015\u0040", 10), 21},
                    {LanvoDex.Actions.PdfNamedAction.b("\u000a\u0024\u0018\u0008\u0040\u002e\u0002\u0027\u002a\u0064\u001c\u003d\u0045\u0044\u0022", 10), 22},
                    {LanvoDex.Actions.PdfNamedAction.b("\u000c\u0024\u0005\u0006\u0009\u002a\u0004\u0027\u001d", 10), 23},
                    {LanvoDex.Actions.PdfNamedAction.b("\u001e\u0022\u0057\u002a\u0039\u002e\u0051\u003c\u0049\u0024", 10), 24},
                    {LanvoDex.Actions.PdfNamedAction.b("\u001c\u0016\u0057\u002b\u000a\u0015\u0053\u002b\u0053\u0007\u0052", 10), 25},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0031\u001f\u0040\u002e\u000b\u003d\u0049\u0018\u0043\u001e\u0050", 10), 26},
                    {LanvoDex.Actions.PdfNamedAction.b("\u0008\u0026\u001b\u0003\u0048\u0000\u001b\u002d\u000b\u0035\u004d", 10), 27}
                };
            }
            // A match adds exactly one entry to the list, and continue then goes straight to the
            // next sibling without skipping.
            if (LookupTables.StringIndexTableAugu.TryGetValue(current, out var type))
            {
                switch (type)
                {
                    case 0:
                        // Wrapped through JScript(ShadowEffectBase), which reads one numeric
                        // attribute of this child into the node before it is added.
                        jscript.Add(JScript(new JustPasteAction()));
                        break;
                    case 1:
                        jscript.Add(JScript(new JustPrintAction()));
                        break;
                    case 2:
                        jscript.Add(JScript(new JustLaunchAction()));
                        break;
                    case 3:
                        jscript.Add(JScript(new JustDeleteAction()));
                        break;
                    case 4:
                        jscript.Add(JScript(new JustExtractAction()));
                        break;
                    case 5:
                        jscript.Add(JScript(new PDFPublishAction()));
                        break;
                    case 6:
                        // Added as a new instance without reading any attribute of the child
                        // element; cases 7, 8, 15 and 16 follow the same pattern.
                        jscript.Add(new PDFRunPresetAction());
                        break;
                    case 7:
                        jscript.Add(new InstanceFactory());
                        break;
                    case 8:
                        jscript.Add(new QuickTimeAction());
                        break;
                    case 9:
                        jscript.Add(JScript(new PDFImportDataAction()));
                        break;
                    case 10:
                        jscript.Add(JScript(new AddComments()));
                        break;
                    case 11:
                        jscript.Add(JScript(new ShadowEffect()));
                        break;
                    case 12:
                        // The helper adds the node itself, after reading an angle attribute,
                        // rather than returning it.
                        angleAction(jscript);
                        break;
                    case 13:
                        jscript.Add(JScript(new SubmitAction()));
                        break;
                    case 14:
                        // Like case 12, the helper adds to the list directly; it reads a different
                        // attribute into a RotationTransform.
                        launchAction(jscript);
                        break;
                    case 15:
                        jscript.Add(new JustScriptAction());
                        break;
                    case 16:
                        jscript.Add(new PDFCertifyAction());
                        break;
                    case 17:
                        jscript.Add(JScript(new JustXMLAction()));
                        break;
                    case 18:
                        jscript.Add(JScript(new JustExecMenuAction()));
                        break;
                    case 19:
                        jscript.Add(JScript(new ShiftedLayoutStep()));
                        break;
                    case 20:
                        jscript.Add(JScript(new ApplyRecordAction()));
                        break;
                    case 21:
                        jscript.Add(JScript(new PDFMasterOptionSetAction()));
                        break;
                    case 22:
                        jscript.Add(JScript(new JustDecryptAction()));
                        break;
                    case 23:
                        jscript.Add(JScript(new PDFSetViewStateAction()));
                        break;
                    case 24:
                        jscript.Add(JScript(new PDFExportDataAction()));
                        break;
                    case 25:
                        jscript.Add(JScript(new PDFCompressionAction()));
                        break;
                    case 26:
                        jscript.Add(JScript(new PDFRenditionAction()));
                        break;
                    case 27:
                        jscript.Add(JScript(new JustCommentsAction()));
                        break;
                    default:
                        skipElement();
                        break;
                }
                continue;
            }
            // Names missing from the table are skipped so their subtree is not mixed into the
            // list.
            skipElement();
        }
        return jscript;
    }

    /// <summary>
    /// Sets one fixed-point value on the given node from a double attribute of the current child
    /// and returns the same node so it can be added inline. A missing attribute gives
    /// FixedPointValue(0).
    /// </summary>
    private ShadowEffectBase JScript(ShadowEffectBase actionBase)
    {
        // The attribute default is 0d, so an element written without the attribute and one written
        // with 0 produce the same value.
        actionBase.SetValue(new FixedPointValue(ReaderSource.GetAttributeDoubleOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u001a\u0048\u0000\u0052\u0012\u0008\u000d\u0018\u0054\u0030", 9),
            0d)));
        return actionBase;
    }

    /// <summary>
    /// Builds a RotationTransform from a double attribute, defaulting to 0, and appends it to the
    /// list it is given.
    /// </summary>
    private void launchAction(ArrayList nextActionBase)
    {
        RotationTransform launchAction = new RotationTransform();
        launchAction.SetRotation(new RotationAngle(ReaderSource.GetAttributeDoubleOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u001a\u0036\u0052\u0019\u000f\u001e\u0000\u0021", 6),
            (double) 0)));
        nextActionBase.Add(launchAction);
    }

    /// <summary>
    /// Builds an AngleNode the same way as launchAction but reads its own attribute; a missing
    /// attribute means an angle of 0.
    /// </summary>
    private void angleAction(ArrayList nextActionBase)
    {
        AngleNode uriAction = new AngleNode();
        uriAction.SetAngle(new RotationAngle(ReaderSource.GetAttributeDoubleOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u003b\u0037\u0055\u0030\u0018\u002f", 6),
            (double) 0)));
        nextActionBase.Add(uriAction);
    }

    /// <summary>
    /// Builds an AxisLabel whose text comes from one attribute, empty when absent, and then
    /// collects its children.
    /// </summary>
    private ColorSpec uriAction(XmlReaderBase reader)
    {
        AxisLabel uriAction = new AxisLabel();
        uriAction.SetText(reader.GetAttributeOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u0003\u0024\u004b\u001f\u0040\u0031\u005e\u0021\u004d", 9),
            string.Empty));
        uriAction.SetChildren(JScript());
        return uriAction;
    }

    /// <summary>
    /// Builds a FieldActionNode from three string attributes, each wrapped in a TextValue and
    /// defaulting to empty, before reading the children.
    /// </summary>
    private ColorSpec namedAction(XmlReaderBase reader)
    {
        FieldActionNode namedAction = new FieldActionNode();
        namedAction.SetName(new TextValue(reader.GetAttributeOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u000a\u0039\u0052\u0018", 11),
            string.Empty)));
        namedAction.SetValue(new TextValue(reader.GetAttributeOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u0015\u0022\u004d", 11),
            string.Empty)));
        namedAction.SetDefault(new TextValue(reader.GetAttributeOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u001f\u003b\u0043\u0012\u0040\u003e", 11),
            string.Empty)));
        namedAction.SetChildren(JScript());
        return namedAction;
    }

    /// <summary>
    /// Chooses between two node types based on one attribute value, and reads the children in both
    /// cases.
    /// </summary>
    private ActionNode passToAction(XmlReaderBase reader)
    {
        string s = reader.GetAttributeOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u0002\u0027\u0042\u0014\u001b\u003a", 7),
            string.Empty);
        // An exact, case-sensitive string match selects NamedActionNode, which takes no target and
        // keeps only the children.
        if (s == LanvoDex.Actions.PdfNamedAction.b(
                "\u0008\u0033\u0020\u0014\u001e\u0035",
                7))
        {
            NamedActionNode jumpToDestinationAction = new NamedActionNode();
            jumpToDestinationAction.SetChildren(JScript());
            return jumpToDestinationAction;
        }
        // Any other value, including the empty default when the attribute is missing, is handed to
        // ValueParser.Parse as the link target.
        LinkActionNode jumpToAction = new LinkActionNode();
        jumpToAction.SetTarget(ValueParser.Parse(s));
        jumpToAction.SetChildren(JScript());
        return jumpToAction;
    }

    /// <summary>
    /// Builds a SchemeColorRef whose scheme name is one attribute, empty when absent, followed by
    /// its children.
    /// </summary>
    private ColorSpec gotoAction(XmlReaderBase reader)
    {
        SchemeColorRef gotoAction = new SchemeColorRef();
        gotoAction.SetSchemeName(reader.GetAttributeOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u000a\u002e\u0050\u003f\u0057\u0024\u005e", 2),
            string.Empty));
        gotoAction.SetChildren(JScript());
        return gotoAction;
    }

    /// <summary>
    /// Builds a PairNode from three attributes and then collects its children.
    /// </summary>
    private ColorSpec pairAction(XmlReaderBase reader)
    {
        PairNode javaScriptAction = new PairNode();
        // The attribute is read as an integer and widened to double for RotationAngle, so 90
        // becomes 90.0 and a missing attribute gives 0.0.
        javaScriptAction.SetFirst(new RotationAngle((double) reader.GetAttributeIntOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u0034\u0024\u0040\u0026\u0039\u000b\u0051\u001f\u0047", 12),
            0)));
        javaScriptAction.SetSecond(new TextValue(reader.GetAttributeOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u0034\u002e\u0050\u003f\u0057\u0024\u005e", 12),
            string.Empty)));
        javaScriptAction.SetFirst(new TextValue(reader.GetAttributeOrDefault(
            LanvoDex.Actions.PdfNamedAction.b("\u001c\u0012\u005e\u0034\u000f\u0024\u0004", 12),
            string.Empty)));
        // Children are read last, after all attribute reads on this start element are done.
        javaScriptAction.SetChildren(JScript());
        return javaScriptAction;
    }
}
