/*
 * Models a paragraph as decoded paragraph properties plus a list of child elements, and writes it
 * into a tree of ElementContainer2 nodes. WriteContent may first wrap the output in a list-data
 * container that is cached in the render context by a key built from its entries. It then builds
 * either a bordered layout with nested style, label and body containers, or a single paragraph
 * container. In both cases ApplyStyles runs before the children render, and each child writes
 * itself into the innermost container.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;

internal class ParagraphBlock : PropertyBase
{
    /// <summary>
    /// Decoded paragraph properties; ApplyStyles checks it for null, but WriteContent reads it
    /// without a check.
    /// </summary>
    private ParagraphPropertyDecoder _contents;
    /// <summary>
    /// Holds the child elements, which BuildSubEntries and WriteContent cast to HtmlElement as they
    /// iterate; any other item type throws InvalidCastException there.
    /// </summary>
    private System.Collections.ArrayList _children = new System.Collections.ArrayList();

    internal ParagraphBlock()
    {
    }

    public System.Collections.ArrayList Children()
    {
        return _children;
    }

    public void Children(System.Collections.ArrayList value)
    {
        _children = value;
    }

    public ParagraphPropertyDecoder Properties()
    {
        return _contents;
    }

    public void Properties(ParagraphPropertyDecoder value)
    {
        _contents = value;
    }

    /// <summary>
    /// Gets the children.
    /// </summary>
    /// <value>The children.</value>
    public ChildNode[] GetNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Gets the kids.
    /// </summary>
    /// <value>The kids.</value>
    public NamedActionItem[] BuildSubEntries()
    {
        // The properties entry goes first, followed by one entry per child in list order.
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        arrayList.Add(new NamedActionItem(PdfNamedAction.b("", 19), this._contents));
        foreach (HtmlElement dest in _children)
        {
            arrayList.Add(new NamedActionItem(PdfNamedAction.b("", 19), dest));
        }
        return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
    }

    internal static string[] ResolveLabelPair(CharacterStyle style, ParagraphPropertyDecoder properties, RenderContext context)
    {
        // Uses this style's own list reference when its nested chain is fully present, pairing the
        // list value's text with aofw().
        if (style.aofs() != null)
            if (style.aofs().Borders != null)
                if (style.aofs().Borders.akfe() != null)
                {
                    string[] contentPair;
                    contentPair = new string[2];
                    contentPair[0] = style.aofs().Borders.akfe().amne().ToString();
                    contentPair[1] = style.aofw();
                    return contentPair;
                }
        // Otherwise walks the chain via aofr(), looking the next style up in context.ubn() by its
        // ygj() key and recursing with the same properties and context.
        if (style.aofr() != null)
            return ResolveLabelPair((CharacterStyle)context.ubn()[style.aofr().ygj()], properties, context);
        // With no list reference and no further style in the chain, a fixed fallback pair is
        // returned.
        return new string[2] { PdfNamedAction.b("", 17), "" };
    }

    /// <summary>
    /// Applies the document defaults, the paragraph style and the paragraph properties.
    /// </summary>
    /// <param name="container">The target container.</param>
    /// <param name="context">The render context.</param>
    private void ApplyStyles(ElementContainer2 container, RenderContext context)
    {
        // Order sets precedence: context-level defaults first, then the named paragraph style,
        // then direct properties, so each later step can overwrite an earlier one in the
        // container.
        if (context.ubl() != null)
            context.ubl().aofr(container, context, "");

        CharacterStyle style = null;
        // The style lookup needs both the properties and their SectionInfo; if either is missing,
        // only defaults and direct properties are applied.
        if (_contents != null && _contents.SectionInfo != null)
            style = (CharacterStyle)context.ubn()[_contents.SectionInfo.ygj()];

        if (style != null)
            style.aofr(container, context, "");

        if (_contents != null)
            _contents.ApplyActions(container, context);
    }

    internal void WriteContent(ElementContainer2 container, RenderContext context)
    {
        int flags = 14;

        // When list data is present, each of the four optional values becomes an entry, and the
        // entry texts are concatenated into a cache key.
        if (_contents.ListData != null)
        {
            ElementContainer2 dDict = new ElementContainer2(PdfNamedAction.b("", flags));
            StringBuilder keyBuilder = new StringBuilder();

            if (_contents.ListData.aeoz() != null)
            {
                PdfEntry entry = new PdfEntry(PdfNamedAction.b("", flags), NumberFormatter.FormatDecimalWithSuffix(_contents.ListData.aeoz().aogb()));
                dDict.AddDrawing(entry);
                keyBuilder.Append(entry.agog());
            }
            if (_contents.ListData.aepa() != null)
            {
                PdfEntry entry = new PdfEntry(PdfNamedAction.b("", flags), NumberFormatter.FormatDecimalWithSuffix(_contents.ListData.aepa().aogb()));
                dDict.AddDrawing(entry);
                keyBuilder.Append(entry.agog());
            }
            if (_contents.ListData.aeoy() != null)
            {
                PdfEntry entry = new PdfEntry(PdfNamedAction.b("", flags), NumberFormatter.FormatIntegerWithSuffix(_contents.ListData.aeoy().ygh()));
                dDict.AddDrawing(entry);
                keyBuilder.Append(entry.agog());
            }
            if (_contents.ListData.aeox() != null)
            {
                PdfEntry entry = new PdfEntry(PdfNamedAction.b("", flags), NumberFormatter.FormatIntegerWithSuffix(_contents.ListData.aeox().ygh()));
                dDict.AddDrawing(entry);
                keyBuilder.Append(entry.agog());
            }

            string key = keyBuilder.ToString();
            // A new container is emitted and stored when the key is unseen, or whenever the line
            // spacing rule is At_least; that second case overwrites any earlier cache entry.
            if (!context.ubg().Contains(key)
                || (_contents.Shading != null && _contents.Shading.LineSpacingRule() == ParagraphSpacing.WlineSpacingRuleValue.At_least))
            {
                dDict.AddDrawing(new PdfEntry(PdfNamedAction.b("", flags), PdfNamedAction.b("", flags)));
                container.AddParser(ElementContainer2.Parser(dDict));
                context.ubg()[key] = dDict;
            }
            else
            {
                // Otherwise the container cached earlier is reused and the new dDict is dropped,
                // so this paragraph's output joins the container emitted before.
                dDict = (ElementContainer2)context.ubg()[key];
            }
            // From here on all output nests inside the list-data container rather than the
            // caller's container.
            container = dDict;
        }

        // Bordered paragraphs nest outer, style, label and body containers, and the method returns
        // once this branch completes.
        if (_contents.Borders != null)
        {
            ElementContainer2 outerDict = new ElementContainer2(PdfNamedAction.b("", flags));
            container.AddParser(ElementContainer2.Parser(outerDict));
            ElementContainer2 styleDict = new ElementContainer2(PdfNamedAction.b("", flags));
            outerDict.AddParser(ElementContainer2.Parser(styleDict));
            this.ApplyStyles(styleDict, context);
            ElementContainer2 labelDict = new ElementContainer2(PdfNamedAction.b("", flags));
            styleDict.AddParser(ElementContainer2.Parser(labelDict));
            labelDict.AddDrawing(new PdfEntry(PdfNamedAction.b("", flags), PdfNamedAction.b("", flags)));

            float indent;
            TabStop tab;
            // Indent source by priority: the numbering value, then a List-aligned tab, then a
            // Clear tab, then the list definition's tab for this level.
            if (_contents.Numbering != null && _contents.Numbering.ackx() != null)
            {
                indent = _contents.Numbering.ackx().aogb();
            }
            else if (_contents.TryFindTab(TabStop.WtabJCValue.List, out tab))
            {
                indent = tab.Position().aogb();
            }
            else if (_contents.TryFindTab(TabStop.WtabJCValue.Clear, out tab))
            {
                indent = tab.Position().aogb();
            }
            else
            {
                CharacterStyle sectionStyle = (CharacterStyle)context.ubn()[_contents.SectionInfo.ygj()];
                ResolveLabelPair(sectionStyle, _contents, context);

                int level = 0;
                int position = 0;
                if (_contents.Borders.akfe() != null)
                {
                    // The list reference is resolved through context.ubk() to an entry whose key
                    // selects a definition in context.ubi(); the level defaults to 0.
                    FieldEntry2 listEntry = (FieldEntry2)context.ubk()[_contents.Borders.akfe().amne()];
                    if (_contents.Borders.akfc() != null)
                        level = _contents.Borders.akfc().amne();

                    if (context.ubi().Contains(listEntry.Key().amne()))
                    {
                        System.Collections.ArrayList items = ((WordListDefinition)context.ubi()[listEntry.Key().amne()]).GetItems();
                        foreach (FieldWriter2 item in items)
                        {
                            // Only the first item at the matching level is searched; the inner
                            // loop does not break, so the last List-aligned tab in it sets the
                            // position.
                            if (item.wcj().amne() == level)
                            {
                                foreach (TabStop stop in item.wcx().Tabs)
                                {
                                    if (stop.Alignment() == TabStop.WtabJCValue.List)
                                    {
                                        position = stop.Position().aofz();
                                    }
                                }
                                break;
                            }
                        }
                    }
                }

                // Integer division by 20, so 720 becomes 36 and 30 becomes 1; a zero position
                // stays 0.
                if (position != 0)
                    position /= 20;
                indent = position;
            }

            labelDict.AddDrawing(new PdfEntry(PdfNamedAction.b("", flags), NumberFormatter.FormatDecimalWithSuffix(indent)));
            if (_contents.Numbering != null)
                _contents.Numbering.ackx(labelDict, context, PdfNamedAction.b("", flags));
            labelDict.AddDrawing(new PdfEntry(PdfNamedAction.b("", flags), PdfNamedAction.b("", flags)));

            ElementContainer2 bodyDict = new ElementContainer2(PdfNamedAction.b("", flags));
            labelDict.AddParser(ElementContainer2.Parser(bodyDict));
            foreach (HtmlElement child in Children())
            {
                child.RenderBody(bodyDict, context, this);
            }
            // With no children, an empty container is still added, so the body is never left with
            // no parser.
            if (Children().Count == 0)
                bodyDict.AddParser(ElementContainer2.Parser(new ElementContainer2(PdfNamedAction.b("", flags))));
            return;
        }

        // Without borders, a paragraph is written only if it has children or a ParagraphFrame;
        // otherwise nothing is added here, though a list-data container may already exist.
        if (Children().Count > 0 || (_contents != null && _contents.ParagraphFrame != null))
        {
            ElementContainer2 paragraphDict = new ElementContainer2(PdfNamedAction.b("", flags));
            container.AddParser(ElementContainer2.Parser(paragraphDict));
            this.ApplyStyles(paragraphDict, context);
            foreach (HtmlElement child in Children())
            {
                child.RenderBody(paragraphDict, context, this);
            }
        }
    }
}
