/*
 * Turns names pulled from the reader held in fds into a tree of node objects. ReadGroup loops over
 * names and keeps the element that ReadElement built last. ReadElement maps one name through a
 * static table to one of six node readers. Each of those readers fills attributes from keyed reads
 * and then calls ReadChildren, which maps up to 28 child names to new items. The three name tables
 * live in static fields of sprᦳ, are built once on first use and are then shared by every reader;
 * names that are null or missing from a table go to fdw and produce nothing.
 */
using System.Collections;
using System.Collections.Generic;

internal class MarkupNodeReader : sprᾢ, sprᥜ
{
    public MarkupNodeReader(sprᝈ A_0)
        : base(A_0)
    {
    }

    /// <summary>
    /// Returns the last non-null element read inside the group, or null when none is built.
    /// Example: names A (known), B (unknown) and C (known) yield the node for C, since each success
    /// overwrites result and B only reaches fdw.
    /// </summary>
    public hw ReadGroup(spr᩺ A_0)
    {
        // fdu is given the incoming reader before anything is read; the rest of the method uses
        // fds rather than A_0.
        this.fdu(A_0);
        // The name read here is the one the loop condition checks on every pass.
        string text = this.fds.ᜎ();
        hw result = null;
        // Runs while fds.ᜁ returns true for that first name, and each pass reads one more name.
        while (this.fds.ᜁ(text))
        {
            string text2 = this.fds.ᜎ();
            // A null name is passed to fdw and the loop goes on instead of stopping.
            if (text2 == null)
            {
                this.fdw();
                continue;
            }
            // The group table is created only while the static field is still null, so it is built
            // once and reused by later calls and other instances.
            if (sprᦳ.osb == null)
            {
                Dictionary<string, int> kinds = new Dictionary<string, int>(6);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 0);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 1);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 2);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 3);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 4);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 5);
                sprᦳ.osb = kinds;
            }
            int kind;
            // Names not in the table are handed to fdw and skipped.
            if (!sprᦳ.osb.TryGetValue(text2, out kind))
            {
                this.fdw();
                continue;
            }
            // All six table values lead to the same branch, and default only covers values outside
            // the table.
            switch (kind)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                {
                    // ReadElement receives the same reader and assigns it back to fds, so the
                    // group's reader stays the same.
                    hw element = this.ReadElement(this.fds);
                    // A null from ReadElement leaves the earlier result in place.
                    if (element != null)
                    {
                        result = element;
                    }
                    break;
                }
                default:
                    this.fdw();
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Explicit sprᥜ member that forwards to ReadGroup.
    /// </summary>
    hw sprᥜ.ᜀ(spr᩺ A_0)
    {
        return this.ReadGroup(A_0);
    }

    /// <summary>
    /// Stores the reader in fds, which every private reader below uses, then reads one name and
    /// dispatches to one of six node readers. After calling fdw, it returns null when the name is
    /// null or not in the table.
    /// </summary>
    public hw ReadElement(spr᩺ A_0)
    {
        this.fds = A_0;
        string text = this.fds.ᜎ();
        // The element table is only built when there is a name to look up; a null name goes
        // straight to the null return.
        if (text != null && sprᦳ.osc == null)
        {
            Dictionary<string, int> kinds = new Dictionary<string, int>(6);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 0);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 1);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 2);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 3);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 4);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 5);
            sprᦳ.osc = kinds;
        }
        if (text == null || !sprᦳ.osc.TryGetValue(text, out var value))
        {
            this.fdw();
            return null;
        }
        // Table values 0 to 5 pick, in order, ReadScaledNode, ReadMaNode, ReadSwitchNode,
        // ReadU3dNode, ReadUNode and ReadTitledNode.
        switch (value)
        {
            case 0:
                return this.ReadScaledNode();
            case 1:
                return this.ReadMaNode();
            case 2:
                return this.ReadSwitchNode();
            case 3:
                return this.ReadU3dNode();
            case 4:
                return this.ReadUNode();
            case 5:
                return this.ReadTitledNode();
            default:
                this.fdw();
                return null;
        }
    }

    /// <summary>
    /// Explicit sprᥜ member that forwards to ReadElement.
    /// </summary>
    hw sprᥜ.ᜁ(spr᩺ A_0)
    {
        return this.ReadElement(A_0);
    }

    /// <summary>
    /// Builds a vh from the T and H values, then attaches the list from ReadChildren.
    /// </summary>
    private sprᡭ ReadTitledNode()
    {
        vh node = new vh();
        // Attribute reads come before ReadChildren, which calls ᜎ repeatedly and so moves past the
        // current name.
        node.ᜀ(this.fds.ᜀ("T", string.Empty));
        node.ᜁ(this.fds.ᜀ("H", string.Empty));
        node.ᜀ(this.ReadChildren());
        return node;
    }

    /// <summary>
    /// Collects one item per recognised child name, in the order the names are read. Null and
    /// unknown names go to fdw and add nothing, so the list may be empty; the loop has the same
    /// shape as the one in ReadGroup.
    /// </summary>
    private ArrayList ReadChildren()
    {
        ArrayList arrayList = new ArrayList();
        string text = this.fds.ᜎ();
        while (this.fds.ᜁ(text))
        {
            string text2 = this.fds.ᜎ();
            if (text2 == null)
            {
                this.fdw();
                continue;
            }
            // Child table with 28 entries, built once in a static field and shared like the other
            // two tables.
            if (sprᦳ.osd == null)
            {
                Dictionary<string, int> kinds = new Dictionary<string, int>(28);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 0);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 1);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 2);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 3);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 4);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 5);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 6);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 7);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 8);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 9);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 10);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 11);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 12);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 13);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 14);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 15);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 16);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 17);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 18);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 19);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 20);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 21);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 22);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 23);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 24);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 25);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 26);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 27);
                sprᦳ.osd = kinds;
            }
            int value;
            if (!sprᦳ.osd.TryGetValue(text2, out value))
            {
                this.fdw();
                continue;
            }
            // Of the 28 values, 21 get an r value through ApplyRadius, five (6, 7, 8, 15, 16) are
            // added without any read, and 12 and 14 go through helpers that read t and c.
            switch (value)
            {
                case 0:
                    arrayList.Add(this.ApplyRadius(new sprṂ()));
                    break;
                case 1:
                    arrayList.Add(this.ApplyRadius(new sprៃ()));
                    break;
                case 2:
                    arrayList.Add(this.ApplyRadius(new sprᲃ()));
                    break;
                case 3:
                    arrayList.Add(this.ApplyRadius(new sprᨿ()));
                    break;
                case 4:
                    arrayList.Add(this.ApplyRadius(new sprᱳ()));
                    break;
                case 5:
                    arrayList.Add(this.ApplyRadius(new sprᦓ()));
                    break;
                case 6:
                    arrayList.Add(new spr᪆());
                    break;
                case 7:
                    arrayList.Add(new uj());
                    break;
                case 8:
                    arrayList.Add(new bx());
                    break;
                case 9:
                    arrayList.Add(this.ApplyRadius(new sprᩈ()));
                    break;
                case 10:
                    arrayList.Add(this.ApplyRadius(new sprᵺ()));
                    break;
                case 11:
                    arrayList.Add(this.ApplyRadius(new sprᠳ()));
                    break;
                case 12:
                    this.AddTValueItem(arrayList);
                    break;
                case 13:
                    arrayList.Add(this.ApplyRadius(new sprὯ()));
                    break;
                case 14:
                    this.AddCValueItem(arrayList);
                    break;
                case 15:
                    arrayList.Add(new sprṲ());
                    break;
                case 16:
                    arrayList.Add(new vg());
                    break;
                case 17:
                    arrayList.Add(this.ApplyRadius(new sprᤛ()));
                    break;
                case 18:
                    arrayList.Add(this.ApplyRadius(new bu()));
                    break;
                case 19:
                    arrayList.Add(this.ApplyRadius(new sprᠶ()));
                    break;
                case 20:
                    arrayList.Add(this.ApplyRadius(new sprᯀ()));
                    break;
                case 21:
                    arrayList.Add(this.ApplyRadius(new th()));
                    break;
                case 22:
                    arrayList.Add(this.ApplyRadius(new sprᲢ()));
                    break;
                case 23:
                    arrayList.Add(this.ApplyRadius(new sprវ()));
                    break;
                case 24:
                    arrayList.Add(this.ApplyRadius(new spr᪅()));
                    break;
                case 25:
                    arrayList.Add(this.ApplyRadius(new sprᩓ()));
                    break;
                case 26:
                    arrayList.Add(this.ApplyRadius(new kc()));
                    break;
                case 27:
                    arrayList.Add(this.ApplyRadius(new sprᣰ()));
                    break;
                default:
                    this.fdw();
                    break;
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Reads the r value with 0.0 as second argument, wraps it in a qe and sets it on the item. It
    /// returns the same item so callers can add it inline.
    /// </summary>
    private sprᮭ ApplyRadius(sprᮭ A_0)
    {
        A_0.ᜀ(new qe(this.fds.ᜀ("r", 0.0)));
        return A_0;
    }

    /// <summary>
    /// Adds an sprᴗ whose ui is built from the c value.
    /// </summary>
    private void AddCValueItem(ArrayList A_0)
    {
        sprᴗ item = new sprᴗ();
        item.ᜀ(new ui(this.fds.ᜀ("c", 0.0)));
        A_0.Add(item);
    }

    /// <summary>
    /// Same as AddCValueItem, but adds a bv built from the t value.
    /// </summary>
    private void AddTValueItem(ArrayList A_0)
    {
        bv item = new bv();
        item.ᜀ(new ui(this.fds.ᜀ("t", 0.0)));
        A_0.Add(item);
    }

    /// <summary>
    /// Builds an sprᩭ from the U value and its children.
    /// </summary>
    private sprᡭ ReadUNode()
    {
        sprᩭ node = new sprᩭ();
        node.ᜁ(this.fds.ᜀ("U", string.Empty));
        node.ᜀ(this.ReadChildren());
        return node;
    }

    /// <summary>
    /// Each of the three setters gets its own sprἿ, each built from a separate read of the U3D key.
    /// </summary>
    private sprᡭ ReadU3dNode()
    {
        sprῠ node = new sprῠ();
        node.ᜀ(new sprἿ(this.fds.ᜀ("U3D", string.Empty)));
        node.ᜂ(new sprἿ(this.fds.ᜀ("U3D", string.Empty)));
        node.ᜁ(new sprἿ(this.fds.ᜀ("U3D", string.Empty)));
        node.ᜀ(this.ReadChildren());
        return node;
    }

    /// <summary>
    /// Returns an sprὰ when the U value equals the literal U; otherwise it returns an sprᦗ set from
    /// sprᩲ.ᜀ(value). Children are attached either way, so only the node type and its extra setting
    /// differ.
    /// </summary>
    private hw ReadSwitchNode()
    {
        string value = this.fds.ᜀ("U", string.Empty);
        if (value == "U")
        {
            sprὰ plain = new sprὰ();
            plain.ᜀ(this.ReadChildren());
            return plain;
        }
        sprᦗ node = new sprᦗ();
        node.ᜀ(sprᩲ.ᜀ(value));
        node.ᜀ(this.ReadChildren());
        return node;
    }

    /// <summary>
    /// Builds an spr᪷ from the MA value and its children.
    /// </summary>
    private sprᡭ ReadMaNode()
    {
        spr᪷ node = new spr᪷();
        node.ᜀ(this.fds.ᜀ("MA", string.Empty));
        node.ᜀ(this.ReadChildren());
        return node;
    }

    /// <summary>
    /// Builds an sprὬ from the S, MA and DA values plus children.
    /// </summary>
    private sprᡭ ReadScaledNode()
    {
        sprὬ node = new sprὬ();
        // The int argument 0 selects an overload whose result is cast to double before it is
        // wrapped in ui.
        node.ᜀ(new ui((double)this.fds.ᜀ("S", 0)));
        node.ᜀ(new sprἿ(this.fds.ᜀ("MA", string.Empty)));
        node.ᜁ(new sprἿ(this.fds.ᜀ("DA", string.Empty)));
        node.ᜀ(this.ReadChildren());
        return node;
    }
}
