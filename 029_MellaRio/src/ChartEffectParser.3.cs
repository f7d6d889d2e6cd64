/*
 * Fills an IShapeFill from a fill element in chart XML. ReadShapeFill must start on that element's
 * start tag, checks its name, then walks its children: one child supplies a picture through the
 * relations and anchorInfo, one marks tiling, and one is passed to ReadPicStretch. Tile and
 * stretch settings are stored only when the fill is an XlsShapeFill. Each reader leaves the
 * XmlReader after the element it consumed.
 */
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core;
using MellaRio;
using System.Drawing;


#pragma warning disable 1591

    internal partial class ChartEffectParser
    {
        public static void ReadShapeFill(XmlReader reader, IShapeFill fill, RelationsCollection relations, AnchorInfo anchorInfo)
        {
            // A null reader or fill throws before the reader is touched, while a null relations or
            // anchorInfo fails only when a picture child is met.
            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
            }
            if (fill == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
            }
            if (reader.LocalName != RecordTableEnumerator.b("", 8))
            {
                throw new XmlException(RecordTableEnumerator.b("", 8));
            }
            // Steps onto the first child, and the loop runs until it meets the parent's end tag,
            // skipping text, comments and any unknown elements.
            reader.Read();
            // Null when the fill is some other implementation, which makes the tile and stretch
            // branches skip their elements.
            XlsShapeFill shapeFill = fill as XlsShapeFill;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                string localName = reader.LocalName;
                if (localName == null)
                {
                    reader.Skip();
                }
                else if (localName == RecordTableEnumerator.b("", 8))
                {
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8)))
                    {
                        string relationId = reader.Value;
                        NamedFlag relation = relations[relationId];
                        // Drops the last two segments of the relations item path, so "a/b/c.xml"
                        // becomes "a", then joins that base with the relation's target to find the
                        // image.
                        string path = relations.ItemPath;
                        int index = path.LastIndexOf('/');
                        path = path.Substring(0, index);
                        index = path.LastIndexOf('/');
                        path = path.Substring(0, index);
                        path = AnchorInfo.aitz(path, relation.acnm());
                        Image image = anchorInfo.aivk(path);
                        fill.CustomPicture(image, RecordTableEnumerator.b("", 8));
                    }
                    // Returns from the attribute to the element so that Skip consumes the whole
                    // picture child.
                    reader.MoveToElement();
                    reader.Skip();
                }
                else if (localName == RecordTableEnumerator.b("", 8))
                {
                    ChartFill chartFill = fill as ChartFill;
                    if (chartFill != null)
                    {
                        // The Tile flag is set for a ChartFill even when no PicTile can be stored.
                        chartFill.Tile = true;
                    }
                    if (shapeFill == null)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        PicTile tile;
                        // The loop relies on ReadPicTile leaving the reader past this element.
                        ReadPicTile(reader, out tile);
                        shapeFill.PicTile = tile;
                    }
                }
                else if (localName == RecordTableEnumerator.b("", 8))
                {
                    if (shapeFill == null)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        PicStretch stretch;
                        ReadPicStretch(reader, out stretch);
                        shapeFill.PicStretch = stretch;
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            // Consumes the parent's end tag.
            reader.Read();
        }

        private static void ReadPicStretch(XmlReader reader, out PicStretch stretch)
        {
            // An empty element yields a default PicStretch, and Skip consumes that self-closing
            // tag.
            stretch = new PicStretch();
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Child elements with other names are skipped, and if several matching children
                // appear, later ones overwrite the earlier values.
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                if (reader.LocalName != spr6264.A_0)
                {
                    reader.Skip();
                    continue;
                }
                // Attributes are read before Skip because Skip moves the reader off this element.
                string left = reader.GetAttribute(spr6264.A_15);
                string top = reader.GetAttribute(spr6264.A_19);
                string right = reader.GetAttribute(spr6264.A_17);
                string bottom = reader.GetAttribute(spr6264.A_12);
                reader.Skip();
                // A missing attribute leaves that edge at its default, while a value that is not
                // an integer makes int.Parse throw. Integer division truncates, so "25000" becomes
                // 25 and "12999" becomes 12.
                if (left != null)
                {
                    stretch.Left = int.Parse(left, CultureInfo.InvariantCulture) / 1000;
                }
                if (top != null)
                {
                    stretch.Top = int.Parse(top, CultureInfo.InvariantCulture) / 1000;
                }
                if (right != null)
                {
                    stretch.Right = int.Parse(right, CultureInfo.InvariantCulture) / 1000;
                }
                if (bottom != null)
                {
                    stretch.Bottom = int.Parse(bottom, CultureInfo.InvariantCulture) / 1000;
                }
            }
            // Consumes the stretch element's end tag, so the caller resumes at the next sibling.
            reader.ReadEndElement();
        }
    }
