/*
 * Reads a shape description from an ActionContext into a ShapeBuilder. The public entry checks the
 * context's current name and calls ohn. ReadShape then reads three attributes and a fill mode,
 * loops over children and sends each recognised name's element to aegn. The child readers share
 * one pattern: loop while ReaderHelper.oby reports another child, compare ReaderHelper.obt with
 * the expected name, and call ohp for anything unmatched. Name-to-index tables live in static
 * fields of ActionNameTable and are shared by every instance.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class PageLayoutReader : ActionParserBase, ILayoutReader {
    /// <summary>
    /// Each successful entry call sets this anew and ReadShape fills it; the child readers return
    /// elements instead of writing to it.
    /// </summary>
    private ShapeBuilder shape;

    public PageLayoutReader(IComponentProvider provider)
        : base(provider) {
    }

    public ShapeBuilder __n5feceb66ffc86f38d952786c(ActionContext context) {
        const int Key = 13;
        // A context whose current name does not match yields null and leaves shape untouched.
        if (context.obt() != PdfNamedAction.b("", Key))
            return null;
        ohn(context);
        shape = new ShapeBuilder();
        ReadShape();
        return shape;
    }

    private void ReadShape() {
        const int Key = 12;
        // The second argument to obu is -1 for the first two reads and true for the third; all of
        // these attributes are read before the child loop starts.
        shape.aegn(ReaderHelper.obu(PdfNamedAction.b("", Key), -1D));
        shape.aegm(ReaderHelper.obu(PdfNamedAction.b("", Key), -1D));
        shape.aegn(ReaderHelper.obu(PdfNamedAction.b("", Key), true));
        shape.aegn(ReadFillMode());
        while (ReaderHelper.oby(PdfNamedAction.b("", Key))) {
            string name = ReaderHelper.obt();
            int index;
            if (name != null) {
                // The six-name table is built on first use and kept in ActionNameTable, so later
                // calls only look names up.
                if (ActionNameTable.namedCache == null) {
                    Dictionary<string, int> table = new Dictionary<string, int>(6);
                    table.Add(PdfNamedAction.b("", Key), 0);
                    table.Add(PdfNamedAction.b("", Key), 1);
                    table.Add(PdfNamedAction.b("", Key), 2);
                    table.Add(PdfNamedAction.b("", Key), 3);
                    table.Add(PdfNamedAction.b("", Key), 4);
                    table.Add(PdfNamedAction.b("", Key), 5);
                    ActionNameTable.namedCache = table;
                }
                if (ActionNameTable.namedCache.TryGetValue(name, out index)) {
                    switch (index) {
                        case 0:
                            shape.aegn(ReadNoFill());
                            // continue skips the ohp call below, so only null or unrecognised
                            // names reach it.
                            continue;
                        case 1:
                            shape.aegn(ReadPositionedElement());
                            continue;
                        case 2:
                            shape.aegn(ReadSequence());
                            continue;
                        case 3:
                            shape.aegn(ReadPathGroup());
                            continue;
                        case 4:
                            shape.aegn(ReadGradient());
                            continue;
                        case 5:
                            shape.aegn(ReadStopList());
                            continue;
                    }
                }
            }
            ohp();
        }
    }

    private DmlPathFillMode ReadFillMode() {
        const int Key = 3;
        // A null result maps to Norm, as does a name missing from the table; for example index 3
        // gives LightenLess and index 5 gives None.
        string mode = ReaderHelper.obu(PdfNamedAction.b("", Key), string.Empty);
        if (mode == null)
            return DmlPathFillMode.Norm;
        if (ActionNameTable.fillModeCache == null) {
            Dictionary<string, int> table = new Dictionary<string, int>(6);
            table.Add(PdfNamedAction.b("", Key), 0);
            table.Add(PdfNamedAction.b("", Key), 1);
            table.Add(PdfNamedAction.b("", Key), 2);
            table.Add(PdfNamedAction.b("", Key), 3);
            table.Add(PdfNamedAction.b("", Key), 4);
            table.Add(PdfNamedAction.b("", Key), 5);
            ActionNameTable.fillModeCache = table;
        }
        int index;
        if (!ActionNameTable.fillModeCache.TryGetValue(mode, out index))
            return DmlPathFillMode.Norm;
        switch (index) {
            case 0:
                return DmlPathFillMode.Darken;
            case 1:
                return DmlPathFillMode.DarkenLess;
            case 2:
                return DmlPathFillMode.Lighten;
            case 3:
                return DmlPathFillMode.LightenLess;
            case 4:
                return DmlPathFillMode.Norm;
            case 5:
                return DmlPathFillMode.None;
        }
        return DmlPathFillMode.Norm;
    }

    private ElementBase2 ReadStopList() {
        const int Key = 2;
        // Only two slots exist: a third matching child fails count < nodes.Length and goes to ohp,
        // and any slot never filled stays null in the StopList.
        ContentNode2[] nodes = new ContentNode2[2];
        int count = 0;
        while (ReaderHelper.oby(PdfNamedAction.b("", Key))) {
            string name = ReaderHelper.obt();
            if (name != null && name == PdfNamedAction.b("", Key) && count < nodes.Length) {
                nodes[count] = ReadContentNode();
                count++;
            } else {
                ohp();
            }
        }
        return new StopList(nodes);
    }

    private ElementBase2 ReadGradient() {
        const int Key = 2;
        // Works like ReadStopList but with three slots, so the fourth and later matching children
        // go to ohp.
        ContentNode2[] nodes = new ContentNode2[3];
        int count = 0;
        while (ReaderHelper.oby(PdfNamedAction.b("", Key))) {
            string name = ReaderHelper.obt();
            if (name != null && name == PdfNamedAction.b("", Key) && count < nodes.Length) {
                nodes[count] = ReadContentNode();
                count++;
            } else {
                ohp();
            }
        }
        return new GradientList(nodes);
    }

    private ElementBase2 ReadPathGroup() {
        const int Key = 1;
        PathGroup group = new PathGroup();
        // Four attributes are read in a fixed order: the first and fourth go to aegu and the
        // second and third to aegw, the first two wrapped as TextSegment2 and the last two as
        // ImageSegment.
        group.aegu(new TextSegment2(ReaderHelper.obu(PdfNamedAction.b("", Key), "")));
        group.aegw(new TextSegment2(ReaderHelper.obu(PdfNamedAction.b("", Key), "")));
        group.aegw(new ImageSegment(ReaderHelper.obu(PdfNamedAction.b("", Key), "")));
        group.aegu(new ImageSegment(ReaderHelper.obu(PdfNamedAction.b("", Key), "")));
        return group;
    }

    private ElementBase2 ReadNoFill() {
        return new NoFill();
    }

    private ElementBase2 ReadPositionedElement() {
        const int Key = 6;
        PositionedElement element = new PositionedElement();
        // Every matching child is passed to Content in turn, with no limit on how many.
        while (ReaderHelper.oby(PdfNamedAction.b("", Key))) {
            string name = ReaderHelper.obt();
            if (name != null && name == PdfNamedAction.b("", Key))
                element.Content(ReadContentNode());
            else
                ohp();
        }
        return element;
    }

    private ContentNode2 ReadContentNode() {
        const int Key = 19;
        // The reader must be on the expected name; otherwise InvalidOperationException is thrown
        // before any attribute is read.
        if (ReaderHelper.obt() != PdfNamedAction.b("", Key))
            throw new InvalidOperationException(PdfNamedAction.b("", Key));
        string first = ReaderHelper.obu(PdfNamedAction.b("", Key), string.Empty);
        string second = ReaderHelper.obu(PdfNamedAction.b("", Key), string.Empty);
        return new ContentNode2(first, second);
    }

    private ElementBase2 ReadSequence() {
        const int Key = 8;
        SequenceNode sequence = new SequenceNode();
        while (ReaderHelper.oby(PdfNamedAction.b("", Key))) {
            string name = ReaderHelper.obt();
            // Only the first matching child is read: the method returns at once, so this loop
            // never visits later children and makes no ohp call for them.
            if (name != null && name == PdfNamedAction.b("", Key)) {
                sequence.uao(ReadContentNode());
                return sequence;
            }
            ohp();
        }
        return sequence;
    }
}
