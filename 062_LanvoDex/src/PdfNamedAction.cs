/*
 * Two helpers for reading chart markup. EntryTable stores DataLabelOptions by their Index and
 * falls back to the chart model's shared options for any index not added; Populate copies unset
 * layout, style and rotation from those shared options into each stored entry. ShapeNodeReader
 * reads one shape element from a MarkupReader into a ShapeNode and passes each recognised child
 * element by name to a lazily created sub-reader for fill, text or action content. ResolveAction
 * is the entry point, since it attaches the reader before ReadNode runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LanvoDex.Actions;

internal class EntryTable
{
    #region iterator
    private readonly ChartModel chartModel;
    /// <summary>
    /// Keyed by the boxed int from each entry's Index, so a later Add with the same Index replaces
    /// the earlier entry.
    /// </summary>
    private readonly Hashtable hashTable = new Hashtable();

    internal DataLabelOptions this[int index]
    {
        get
        {
            // An index that was never added yields the shared chart options instead of null. For
            // example, after adding options with Index 2, this[2] returns them and this[5] returns
            // chartModel.Options.
            if (hashTable[index] == null)
            {
                return chartModel.Options;
            }
            else
                return (DataLabelOptions)hashTable[index];
        }
    }

    internal DataLabelOptions First
    {
        get
        {
            // This is the entry at index 0, not the first entry added.
            return this[0];
        }
    }

    internal bool HasItems
    {
        get {  return hashTable.Count>0; }
    }

    internal EntryTable(ChartModel chartModel)
    {
        this.chartModel = chartModel;
    }

    internal void Add(DataLabelOptions options)
    {
        hashTable[options.Index] = options;
    }

    /// <summary>
    /// Changes stored entries in place, so only entries added before the call inherit the shared
    /// values.
    /// </summary>
    internal void Populate()
    {
        DataLabelOptions options = null;
        foreach (DictionaryEntry itor in hashTable)
        {
            options = (DataLabelOptions)(itor.Value);
            if (!options.HasLayout && chartModel.Options.HasLayout)
            {
                options.Layout = chartModel.Options.Layout;
            }

            if (options.HasLayout && chartModel.Options.HasLayout)
            {
                // A Mode of 0 counts as unset and takes the shared mode.
                if (options.Layout.Mode == 0)
                {
                    options.Layout.Mode = chartModel.Options.Layout.Mode;
                }
                // The offset is taken only when this entry is automatic and the shared layout is
                // not.
                if (options.Layout.IsAuto && !chartModel.Options.Layout.IsAuto)
                {
                    options.Layout.Offset = chartModel.Options.Layout.Offset;
                }
            }

            // Style is inherited only when both Font and Fill are unset, so an entry with a font
            // but no fill keeps its null fill.
            if (options.Style.Font == null && options.Style.Fill == null)
            {
                if (chartModel.Options.Style.Fill != null)
                {
                    options.Style.Fill = chartModel.Options.Style.Fill;
                }
                if (chartModel.Options.Style.Font != null)
                {
                    options.Style.Font = chartModel.Options.Style.Font;
                }
            }

            // A negative rotation counts as unset, and the shared value replaces it only when that
            // value is zero or more.
            if (options.Rotation < 0 && chartModel.Options.Rotation >= 0)
            {
                options.Rotation = chartModel.Options.Rotation;
            }
        }
    }

    #endregion
}

/// <summary>
/// the class is internal
/// </summary>
internal class ShapeNodeReader : ReaderBase, IActionHandler
{
    private IBlobLoader _script = null;
    private PdfActionWriter _table = null;
    private ShapeNode _shapeNode = null;
    private IValueReader _value = null;

    public ShapeNodeReader(ReaderContext context) : base(context)
    {
    }

    /// <summary>
    /// Each of these getters builds a default reader from GetContext on first use; the setter lets
    /// a caller supply a different one before that.
    /// </summary>
    public IValueReader Value
    {
        set
        {
            _value = value;
        }
        get
        {
            if (_value == null)
            {
                _value = new ChartTextReader(GetContext());
            }
            return _value;
        }
    }

    public IBlobLoader Script
    {
        set
        {
            _script = value;
        }
        get
        {
            if (_script == null)
            {
                _script = new ShapeFillReader(GetContext());
            }
            return _script;
        }
    }

    public PdfActionWriter Table
    {
        set
        {
            _table = value;
        }
        get
        {
            if (_table == null)
            {
                _table = new PdfActionWriter(GetContext());
            }
            return _table;
        }
    }

    #region Method
    /// <summary>
    /// Returns null when the root element's name does not match or when any exception occurs while
    /// reading, so a partly built node is never returned.
    /// </summary>
    public ShapeNode ResolveAction(MarkupReader reader)
    {
        ShapeNode node = null;
        try
        {
            // This must run first because ReadNode and every sub-reader read through Reader.
            SetReader(reader);
            if (reader.ReadLocalName() != PdfNamedAction.DecryptString("", 0))
            {
                node = null;
            }
            else
            {
                ReadNode();
                node = _shapeNode;
            }
        }
        catch (Exception)
        {
            node = null;
        }

        return node;
    }

    private void ReadNode()
    {
        string name = null;
        int index;

        _shapeNode = new ShapeNode();
        string parentName = Reader.ReadLocalName();
        while (Reader.ReadToNextChild(parentName))
        {
            if ((name = Reader.ReadLocalName()) != null)
            {
                // The name-to-index table is built once and cached in
                // LookupTables.StringCodeTable18, where all instances share it.
                if (LookupTables.StringCodeTable18 == null)
                {
                    Dictionary<string, int> names = new Dictionary<string, int>(6);
                    names.Add(PdfNamedAction.DecryptString("", 15), 0);
                    names.Add(PdfNamedAction.DecryptString("", 15), 1);
                    names.Add(PdfNamedAction.DecryptString("", 15), 2);
                    names.Add(PdfNamedAction.DecryptString("", 15), 3);
                    names.Add(PdfNamedAction.DecryptString("", 15), 4);
                    names.Add(PdfNamedAction.DecryptString("", 15), 5);
                    LookupTables.StringCodeTable18 = names;
                }

                if (LookupTables.StringCodeTable18.TryGetValue(name, out index))
                {
                    // Each handler consumes its element, and continue skips the SkipUnknownElement
                    // call at the bottom of the loop.
                    switch (index)
                    {
                        case 0:
                            _shapeNode.SetFill((ShapeFill)Script.Load(Reader));
                            continue;
                        case 1:
                            Table.WriteObjectWithOptions(Reader, _shapeNode);
                            continue;
                        case 2:
                            _shapeNode.SetText(Value.Read(Reader));
                            continue;
                        case 3:
                        // These two names are recognised, but their content is discarded.
                        case 4:
                            SkipElement();
                            continue;
                        case 5:
                            ReadChildren(_shapeNode);
                            continue;
                    }
                }
            }
            // Reached for a null name or for a name not in the table.
            SkipUnknownElement();
        }
    }

    /// <summary>
    /// Walks the children of a container element, skips one child name and sends another to
    /// ReadFill.
    /// </summary>
    private void ReadChildren(ShapeNodeBase node)
    {
        string name = null;
        while (Reader.ReadToNextChild(PdfNamedAction.DecryptString("", 15)))
        {
            if ((name = Reader.ReadLocalName()) != null)
            {
                if (name == PdfNamedAction.DecryptString("", 15))
                {
                    SkipElement();
                    continue;
                }
                if (name == PdfNamedAction.DecryptString("", 15))
                {
                    ReadFill(node);
                    continue;
                }
            }
            SkipUnknownElement();
        }
    }

    /// <summary>
    /// The node must really be a ShapeNode, because it is cast to one before its fill is set.
    /// </summary>
    private void ReadFill(ShapeNodeBase node)
    {
        string name = null;
        while (Reader.ReadToNextChild(PdfNamedAction.DecryptString("", 12)))
        {
            if ((name = Reader.ReadLocalName()) != null && name == PdfNamedAction.DecryptString("", 12))
            {
                ((ShapeNode)node).SetFill((ShapeFill)Script.Load(Reader));
            }
            else
            {
                SkipUnknownElement();
            }
        }
    }
    #endregion
}
