/*
 * Builds style, worksheet and container objects in a cell buffer from the records of an XML
 * document. A reader is bound either to a whole workbook context or to one sheet, and both go
 * through the same record parser. ImportChildElements hands each element under the root to
 * ReadRecord with a fresh ParseContext2. CreateShape instead reads the children of the first root
 * element as nested records and attaches the resulting objects to a new container. ReadRecord
 * fills the context, dispatches on the node kind the context ends up with, and then copies the
 * index, the markup and other context data onto the settings object it produced. Container
 * elements recurse back into ReadRecord for their own children.
 */
using System.Collections;
using System.Xml;

internal partial class StyleReader
{
    #region fields
    private XmlDocument _xmlDoc;
    private Hashtable _nameHash;
    /// <summary>
    /// True only for the sheet constructor; worksheet results are added to _sheet.apgq.allk only
    /// when it is set, because _sheet stays null otherwise.
    /// </summary>
    private bool _workSheetConverter;
    private string _cmid;
    private ArrayList _cellList;
    private int _defFont;
    private Context _workbook;
    private SheetModel _sheet;
    private PackageArchive _styles;
    private EvaluationContext _evaluationContext;
    /// <summary>
    /// Creates containers and receives their shape arrays; it comes from the workbook context or
    /// from the sheet, depending on the constructor.
    /// </summary>
    internal CellBuffer _cells;
    private bool _stateFlag;
    private bool _extraFlag;
    #endregion

    #region ctor
    /// <summary>
    /// Workbook-level reader: cells and evaluation context come from context.anic and no sheet is
    /// bound.
    /// </summary>
    internal StyleReader(Context context, XmlDocument doc, Hashtable nameHash, PackageArchive styles)
    {
        _xmlDoc = doc;
        _nameHash = nameHash;
        _workSheetConverter = false;
        _cmid = "CMID";
        _workbook = context;
        _cells = _workbook.anic.arfy();
        _styles = styles;
        _evaluationContext = context.anic.ards();
        _defFont = _evaluationContext.ahgx().fgt();
        _cellList = new ArrayList();
    }

    /// <summary>
    /// Sheet-level reader: cells and evaluation context come from the sheet, and worksheet records
    /// are registered with it.
    /// </summary>
    internal StyleReader(Context context, SheetModel sheet, XmlDocument doc, Hashtable nameHash, PackageArchive styles)
    {
        _workbook = context;
        _xmlDoc = doc;
        _nameHash = nameHash;
        _workSheetConverter = true;
        _cmid = "CMID";
        _sheet = sheet;
        _cells = _sheet.apjs();
        _styles = styles;
        _evaluationContext = sheet.apjq().fev();
        _defFont = _evaluationContext.ahgx().fgt();
        _cellList = new ArrayList();
    }
    #endregion

    #region All Internal Methods
    internal void ImportChildElements()
    {
        // The index advances for every child node, text and comments included. For whitespace,
        // element, whitespace, element the two elements get indices 1 and 3.
        int index = 0;
        foreach (object node in _xmlDoc.DocumentElement)
        {
            if (node is XmlElement)
            {
                ParseContext2 context = new ParseContext2();
                ReadRecord((XmlElement)node, context, index, false);
            }
            index++;
        }
    }

    internal BorderSettings CreateShape(BorderSettings source)
    {
        ContainerNode container = (ContainerNode)_cells.atfe(NodeKind2.Container);
        container.fng().ajto(source.fng().ajtu());
        // Each edge is scaled by the cell buffer's fgt() value, times 72 and UnitScale.aryp, and
        // then truncated by the int cast. For example, fpn 192 with fgt 96 gives 2 × 72 × aryp.
        container.win().acbv = (int)((double)source.fpn() / (double)_cells.atfg().fgt() * 72d * UnitScale.aryp);
        container.win().acbx = (int)((double)source.fpm() / (double)_cells.atfg().fgt() * 72d * UnitScale.aryp);
        container.win().acbw = (int)((double)source.fou() / (double)_cells.atfg().fgt() * 72d * UnitScale.aryp);
        container.win().acby = (int)((double)source.foz() / (double)_cells.atfg().fgt() * 72d * UnitScale.aryp);

        ArrayList items = new ArrayList();
        int position = 0;
        XmlNode firstElement = null;
        // Only the first element child of the root supplies records; any later root children are
        // not read here.
        foreach (object node in _xmlDoc.DocumentElement)
        {
            if (node is XmlElement)
            {
                firstElement = (XmlNode)node;
                break;
            }
        }

        foreach (object node in firstElement)
        {
            if (!(node is XmlElement))
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string name = element.LocalName;
            // Skipped names do not advance position, so positions number only the records that are
            // actually parsed.
            if (name == "SkipElementA" || name == "SkipElementB")
            {
                continue;
            }
            ParseContext2 context = new ParseContext2();
            ReadRecord(element, context, position++, true);
            // Records that produced no settings object are dropped, and the buffer is only called
            // when at least one shape was collected.
            if (context.alms != null)
            {
                items.Add(context.alms);
            }
        }

        int count = items.Count;
        if (count > 0)
        {
            BorderSettings[] shapes = new BorderSettings[count];
            int index = 0;
            foreach (BorderSettings item in items)
            {
                shapes[index++] = item;
            }
            _cells.atez(container, shapes);
        }
        return container;
    }
    #endregion

    #region private methods
    private void ReadRecord(XmlElement node, ParseContext2 context, int index, bool isNested)
    {
        context.almj = isNested;
        // The bool overload decides between the wrapped-cell path and the general dispatch below.
        bool matched = ReadRecord(node, context);
        if (matched)
        {
            // Captured before any unwrapping, so the stored markup and the hyperlink fallback both
            // see the element as it arrived.
            string outerXml = node.OuterXml;
            XmlNodeList children = node.ChildNodes;
            bool flag = false;

            // Looks for a Cell, inside it a Cell, inside that a Cell, taking the first match at
            // each level. When all three exist, the innermost one replaces the outer wrapper, so
            // node>Cell>Cell>Cell becomes node>Cell.
            XmlElement wrapper = null;
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i] is XmlElement && ((XmlElement)children[i]).LocalName == "Cell")
                {
                    wrapper = (XmlElement)children[i];
                    break;
                }
            }
            if (wrapper != null)
            {
                XmlElement inner = null;
                children = wrapper.ChildNodes;
                for (int i = 0; i < children.Count; i++)
                {
                    if (children[i] is XmlElement && ((XmlElement)children[i]).LocalName == "Cell")
                    {
                        inner = (XmlElement)children[i];
                        break;
                    }
                }
                if (inner != null)
                {
                    children = inner.ChildNodes;
                    for (int i = 0; i < children.Count; i++)
                    {
                        if (children[i] is XmlElement && ((XmlElement)children[i]).LocalName == "Cell")
                        {
                            node.InsertBefore(children[i], wrapper);
                            node.RemoveChild(wrapper);
                            flag = true;
                            break;
                        }
                    }
                }
            }

            // Without the three-level nesting the record is handed to SetHyperlink and nothing
            // else is built.
            if (!flag)
            {
                SetHyperlink(context, outerXml, index);
                return;
            }

            // The kind is preset to Worksheet before the children are read; ReadChildren or
            // ReadEntries may still change it, which is why it is tested again.
            context.almu(NodeKind2.Worksheet);
            ReadChildren(node, context);
            ReadEntries(node, context);
            if (context.almt() == NodeKind2.Worksheet)
            {
                ReadWorksheet(node, context);
                if (_workSheetConverter)
                {
                    _sheet.apgq.allk.Add(context.alml);
                }
            }
            if (context.alms == null)
            {
                return;
            }
            // This path creates a new BookOptions; the general path below expects alms.fks to
            // exist already.
            context.alms.fks = new BookOptions(true);
            context.alms.fks.lxn = index;
            context.alms.fks.lxp = outerXml;
            if (context.alml != null)
            {
                // Any exception from adtl is swallowed and lxq keeps its previous value.
                try
                {
                    context.alms.fks.lxq = ValueConverter4.adtl(context.alml);
                }
                catch
                {
                }
            }
            // CollectKeys runs before almk is copied into lxo.
            CollectKeys(outerXml);
            context.alms.fks.lxo = context.almk;
            if (context.alml != null)
            {
                if (context.almm != null)
                {
                    context.alms.flz(context.almm);
                }
                if (context.almn != null)
                {
                    context.alms.fmb(context.almn);
                }
                if (context.almo != null)
                {
                    context.alms.fmd(context.almo);
                }
                try
                {
                    context.alms.fks.lxq = ValueConverter4.adtl(context.alml);
                }
                catch
                {
                }
            }
            // Called last on both paths, after every field above has been set.
            context.alms.fks.lxu.aiyp();
            return;
        }

        // ReadEntries runs only when ReadChildren did not already set alml.
        ReadChildren(node, context);
        if (context.alml == null)
        {
            ReadEntries(node, context);
        }
        // Records that CanReadRecord rejects fall back to SetHyperlink with their current markup.
        if (!CanReadRecord(context))
        {
            SetHyperlink(context, node.OuterXml, index);
            return;
        }

        // The order of these tests matters: Worksheet and SheetProperties win even when almq or
        // almr are non-default, and Container is reached only when no earlier test matched.
        if (context.almt() == NodeKind2.Worksheet)
        {
            ReadWorksheet(node, context);
            if (_workSheetConverter)
            {
                _sheet.apgq.allk.Add(context.alml);
            }
        }
        else if (context.almt() == NodeKind2.SheetProperties)
        {
            ReadSheetProperties(node, context);
        }
        else if (context.almt() == NodeKind2.Style
            || context.almq != ColumnInfo3.Default
            || context.almr != CommandId.All)
        {
            ReadStyleElement(node, context);
        }
        else if (context.almt() == NodeKind2.Container)
        {
            ReadImportedStyle(node, context);
        }

        if (context.alms == null)
        {
            return;
        }
        context.alms.fks.lxn = index;
        context.alms.fks.lxo = context.almk;
        // Settings for which fni() is true skip the almm/almn/almo transfer and the lxq
        // conversion, but still get lxn, lxo and the final aiyp call.
        if (context.alml != null && !context.alms.fni())
        {
            if (context.almm != null)
            {
                context.alms.flz(context.almm);
            }
            if (context.almn != null)
            {
                context.alms.fmb(context.almn);
            }
            if (context.almo != null)
            {
                context.alms.fmd(context.almo);
            }
            try
            {
                context.alms.fks.lxq = ValueConverter4.adtl(context.alml);
            }
            catch
            {
            }
        }
        context.alms.fks.lxu.aiyp();
    }

    private void ReadImportedStyle(XmlElement node, ParseContext2 context)
    {
        // TryReadCellFormat runs first, and context.alms with its fks.lxu must be set by then, or
        // the next line fails.
        TryReadCellFormat(context);
        ImportedStyle style = context.alms.fks.lxu;
        // A nested record is itself the data element, so its own children are read as format
        // content.
        if (context.almj)
        {
            style.aiyk = new FormatSettings();
            style.aiyk.iyd = true;
            ReadFormatChildren(node, context);
            return;
        }

        XmlNodeList data = node.ChildNodes;
        for (int index = 0; index < data.Count; index++)
        {
            if (data[index] is XmlElement)
            {
                XmlElement dataele = (XmlElement)data[index];
                string name = dataele.LocalName;
                // Each Data child replaces aiyk with a new FormatSettings, so after several Data
                // elements the style keeps the last one.
                if (name == "Data")
                {
                    style.aiyk = new FormatSettings();
                    style.aiyk.iyd = true;
                    ReadFormatChildren(dataele, context);
                }
                else if (name == "ColorElement")
                {
                    style.aiyn = ColorParser.aywd(dataele);
                }
            }
        }
    }

    private void ReadFormatChildren(XmlElement node, ParseContext2 context)
    {
        // Reads whichever FormatSettings the caller has just assigned to aiyk.
        FormatSettings format = context.alms.fks.lxu.aiyk;
        ArrayList items = new ArrayList();
        int position = 0;
        foreach (object child in node)
        {
            if (!(child is XmlElement))
            {
                continue;
            }
            XmlElement element = (XmlElement)child;
            string name = element.LocalName;
            if (name == "TextElement")
            {
                format.iyi = new TextSettings();
                ReadStyleFormats(element, context);
            }
            else if (name == "ChartElement")
            {
                format.iyj = new ChartSettings();
                ReadStyleChildren(element, context);
            }
            else
            {
                // Any other child is parsed as a nested record with its own context, numbered only
                // among these children.
                ParseContext2 childContext = new ParseContext2();
                ReadRecord(element, childContext, position++, true);
                if (childContext.alms != null)
                {
                    items.Add(childContext.alms);
                }
            }
        }

        int count = items.Count;
        if (count <= 0)
        {
            return;
        }
        BorderSettings[] shapes = new BorderSettings[count];
        int index = 0;
        foreach (BorderSettings item in items)
        {
            shapes[index++] = item;
        }
        // Requires context.alms to be a ContainerNode. The collected shapes go to the cell
        // buffer's atfe overload, unlike CreateShape, which uses atez.
        _cells.atfe((ContainerNode)context.alms, shapes);
    }
    #endregion
}
