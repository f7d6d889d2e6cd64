/*
 * Reads positioning details for text boxes and pictures from an XmlReader and turns attribute and
 * element text values into the library's alignment, origin and line-break enums. Each Read…Format
 * method starts on a specific element, applies its origin attribute, then walks the child elements
 * and routes each text value through a Parse… helper or a numeric conversion before writing it
 * onto the target object. The Parse… helpers map an unknown or null string to a fixed default
 * rather than throwing. Three of them build static lookup tables on AttributeLookup the first time
 * they run and reuse those tables on every later call, so all instances share them.
 */
using WelriTec;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class sprἮ : IDisposable
{
    #region Methods

    /// <summary>
    /// Reads the horizontal origin, alignment and position of a text box from the current element
    /// and leaves the reader on the element's closing tag; properties whose values are absent keep
    /// their current values.
    /// </summary>
    private void ReadHorizontalFormat(XmlReader reader, TextBox textBox)
    {
        string alignment, origin;
        float position;
        string childName;

        // The reader must already be positioned on the expected element; any other element name is
        // rejected with an XmlException instead of being skipped.
        if (reader.LocalName != WelriTec.BookmarkStart.b("",19))
        {
            throw new XmlException(WelriTec.BookmarkStart.b("",19));
        }
        // A self-closing element carries no children, so the method returns at once and leaves the
        // reader where it was; the origin attribute on such an element is not read either.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Unlike the vertical readers, the horizontal origin is only assigned when the attribute
        // exists, so a missing attribute keeps the text box's current origin.
        origin = reader.GetAttribute(WelriTec.BookmarkStart.b("",19));
        if (origin != null)
        {
            textBox.Format.HorizontalOrigin = ParseHorizontalOrigin(origin);
        }
        // Moves off the start tag into the children so that the loop below begins on the first
        // child node.
        reader.Read();
        SkipWhitespaceNodes(reader);

        // The loop runs until an end tag is reached; nested children are not descended into,
        // because each child is consumed as a single text value.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != WelriTec.BookmarkStart.b("",19))
        {
            // Comments, text and other non-element nodes between children are stepped over one at
            // a time.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if ((childName = reader.LocalName) != null)
                {
                    if (childName == WelriTec.BookmarkStart.b("",19))
                    {
                        // ReadString collects the child's text content and stops on its end tag,
                        // which the Read call after the branch then steps past.
                        alignment = reader.ReadString();
                        if (alignment != null)
                        {
                            textBox.Format.HorizontalAlignment = ParseHorizontalAlignment(alignment);
                        }
                    }
                    else if (childName == WelriTec.BookmarkStart.b("",19))
                    {
                        // Parses with the thread's current culture, whereas the two vertical
                        // readers pass InvariantCulture; an empty or non-numeric value throws
                        // FormatException out of this method.
                        position = float.Parse(reader.ReadString());
                        // A parsed value equal to float.MaxValue leaves the current position
                        // unchanged.
                        if (position != float.MaxValue)
                        {
                            // Divides by 12700 and rounds to an int with Math.Round's default
                            // half-to-even rule: 25400 gives 2, 19050 (1.5) gives 2, and 31750
                            // (2.5) also gives 2.
                            textBox.Format.HorizontalPosition = (int)Math.Round((position / 12700));
                        }
                    }
                }
                // Children whose names match neither branch are still stepped over here, so the
                // loop ignores unknown elements.
                reader.Read();
            }
            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Same walk as ReadHorizontalFormat, but for the vertical origin, alignment and position of a
    /// text box.
    /// </summary>
    private void ReadVerticalFormat(XmlReader reader, TextBox textBox)
    {
        string alignment;
        float position;
        string childName;
        string origin;

        if (reader.LocalName != WelriTec.BookmarkStart.b("",8))
        {
            throw new XmlException(WelriTec.BookmarkStart.b("",8));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        origin = reader.GetAttribute(WelriTec.BookmarkStart.b("",8));
        // The origin is always assigned, even when the attribute is missing, because
        // ParseVerticalOrigin turns null into VerticalOrigin.Margin.
        textBox.Format.VerticalOrigin = ParseVerticalOrigin(origin);
        reader.Read();
        SkipWhitespaceNodes(reader);

        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != WelriTec.BookmarkStart.b("",8))
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if ((childName = reader.LocalName) != null)
                {
                    if (childName == WelriTec.BookmarkStart.b("",8))
                    {
                        alignment = reader.ReadString();
                        if (alignment != null)
                        {
                            textBox.Format.VerticalAlignment = ParseVerticalAlignment(alignment);
                        }
                    }
                    else if (childName == WelriTec.BookmarkStart.b("",8))
                    {
                        // Invariant-culture parsing means a period is always the decimal
                        // separator, whatever the current culture.
                        position = float.Parse(reader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                        if (position != float.MaxValue)
                        {
                            // Same conversion as the horizontal position: 38100 / 12700 = 3, and
                            // midpoints round to the nearest even int.
                            textBox.Format.VerticalPosition = (int)Math.Round((position / 12700));
                        }
                    }
                }
                reader.Read();
            }
            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Compares the string against each literal in turn and returns on the first match; null or an
    /// unmatched value yields ShapeHorizontalAlignment.None.
    /// </summary>
    private ShapeHorizontalAlignment ParseHorizontalAlignment(string value)
    {
        string text;

        if ((text = value) != null)
        {
            if (text == WelriTec.BookmarkStart.b("",2))
            {
                return ShapeHorizontalAlignment.Center;
            }
            if (text == WelriTec.BookmarkStart.b("",2))
            {
                return ShapeHorizontalAlignment.Left;
            }
            if (text == WelriTec.BookmarkStart.b("",2))
            {
                return ShapeHorizontalAlignment.Right;
            }
            if (text == WelriTec.BookmarkStart.b("",2))
            {
                return ShapeHorizontalAlignment.Inside;
            }
            if (text == WelriTec.BookmarkStart.b("",2))
            {
                return ShapeHorizontalAlignment.Outside;
            }
        }
        return ShapeHorizontalAlignment.None;
    }

    /// <summary>
    /// Maps an origin string to HorizontalOrigin through a shared lookup table; null, or a string
    /// that is not in the table, yields HorizontalOrigin.Margin.
    /// </summary>
    private WelriTec.Documents.HorizontalOrigin ParseHorizontalOrigin(string value)
    {
        int index;
        Dictionary<string, int> table;

        if (value != null)
        {
            // The table is built only when the static field is still null, then stored so later
            // calls skip construction.
            if (AttributeLookup.ញ == null)
            {
                // The collection initializer calls Add, so the 13 keys must be distinct or the
                // first call throws ArgumentException; the value assigned to each key selects the
                // switch case below.
                table = new Dictionary<string, int>(13)
            {
                {
                    WelriTec.BookmarkStart.b("",9),
                    0
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    1
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    2
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    3
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    4
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    5
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    6
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    7
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    8
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    9
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    10
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    11
                },
                {
                    WelriTec.BookmarkStart.b("",9),
                    12
                }
            };
                AttributeLookup.ញ = table;
            }
            if (AttributeLookup.ញ.TryGetValue(value, out index))
            {
                // Index 0 stands alone, while every later pair of indexes, such as 1 and 2, maps
                // to the same origin; for example, index 4 returns Character.
                switch (index)
                {
                    case 0:
                    {
                        return WelriTec.Documents.HorizontalOrigin.Page;
                    }
                    case 1:
                    case 2:
                    {
                        return WelriTec.Documents.HorizontalOrigin.Column;
                    }
                    case 3:
                    case 4:
                    {
                        return WelriTec.Documents.HorizontalOrigin.Character;
                    }
                    case 5:
                    case 6:
                    {
                        return WelriTec.Documents.HorizontalOrigin.LeftMarginArea;
                    }
                    case 7:
                    case 8:
                    {
                        return WelriTec.Documents.HorizontalOrigin.RightMarginArea;
                    }
                    case 9:
                    case 10:
                    {
                        return WelriTec.Documents.HorizontalOrigin.InnerMarginArea;
                    }
                    case 11:
                    case 12:
                    {
                        return WelriTec.Documents.HorizontalOrigin.OuterMarginArea;
                    }
                }
            }
        }
        return WelriTec.Documents.HorizontalOrigin.Margin;
    }

    /// <summary>
    /// Checked in order against three literals; null or any other string returns
    /// LineBreakClear.None.
    /// </summary>
    private WelriTec.Documents.LineBreakClear ParseLineBreakClear(string value)
    {
        string text = value;

        if (text != null)
        {
            if (text == WelriTec.BookmarkStart.b("",10))
            {
                return WelriTec.Documents.LineBreakClear.Left;
            }
            if (text == WelriTec.BookmarkStart.b("",10))
            {
                return WelriTec.Documents.LineBreakClear.Right;
            }
            if (text == WelriTec.BookmarkStart.b("",10))
            {
                return WelriTec.Documents.LineBreakClear.All;
            }
        }
        return WelriTec.Documents.LineBreakClear.None;
    }

    /// <summary>
    /// Reads the vertical origin, alignment and position of a picture and stops once it reaches an
    /// element with the starting element's name or the end of input.
    /// </summary>
    private void ReadPictureVerticalFormat(XmlReader reader, DocPicture picture)
    {
        string elementName;
        string alignment, origin;
        float position;
        string childName;

        if (reader.LocalName != WelriTec.BookmarkStart.b("",15))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("",15));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The starting name is saved so the loop can detect the closing tag by name, not by node
        // type.
        elementName = reader.LocalName;
        origin = reader.GetAttribute(WelriTec.BookmarkStart.b("",15));
        // As with text boxes, a missing origin attribute still sets VerticalOrigin to Margin.
        picture.VerticalOrigin = ParseVerticalOrigin(origin);
        reader.Read();
        SkipWhitespaceNodes(reader);

        // Unlike the text-box readers, this loop also stops at end of file, so truncated input
        // ends the loop instead of reading forever; any node with the starting element's name,
        // whether open or closing, ends it too.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if ((childName = reader.LocalName) != null)
                {
                    if (childName == WelriTec.BookmarkStart.b("",15))
                    {
                        alignment = reader.ReadString();
                        if (alignment != null)
                        {
                            picture.VerticalAlignment = ParseVerticalAlignment(alignment);
                        }
                    }
                    else if (childName == WelriTec.BookmarkStart.b("",15))
                    {
                        position = float.Parse(reader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
                        if (position != float.MaxValue)
                        {
                            // The picture keeps a fractional position without rounding, so 19050
                            // becomes 1.5 instead of the 2 a text box would get.
                            picture.VerticalPosition = position / 12700;
                        }
                    }
                }
                reader.Read();
            }
            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Maps an alignment string to ShapeVerticalAlignment through a shared six-entry table, one
    /// case per index; null or an unknown string returns None.
    /// </summary>
    private WelriTec.ShapeVerticalAlignment ParseVerticalAlignment(string value)
    {
        int index;
        if (value != null)
        {
            // Built lazily and then cached on AttributeLookup; its keys must be distinct for the
            // initializer's Add calls to succeed.
            if (AttributeLookup.ដ == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6)
            {
                {
                    WelriTec.BookmarkStart.b("",15),
                    0
                },
                {
                    WelriTec.BookmarkStart.b("",15),
                    1
                },
                {
                    WelriTec.BookmarkStart.b("",15),
                    2
                },
                {
                    WelriTec.BookmarkStart.b("",15),
                    3
                },
                {
                    WelriTec.BookmarkStart.b("",15),
                    4
                },
                {
                    WelriTec.BookmarkStart.b("",15),
                    5
                }
            };

                AttributeLookup.ដ = table;
            }
            if (AttributeLookup.ដ.TryGetValue(value, out index))
            {
                switch (index)
                {
                    // Index order in the table decides the result: 0 gives Top, 1 Bottom, 2
                    // Center, 3 Inline, 4 Inside, and 5 Outside.
                    case 0:
                    {
                        return WelriTec.ShapeVerticalAlignment.Top;
                    }
                    case 1:
                    {
                        return WelriTec.ShapeVerticalAlignment.Bottom;
                    }
                    case 2:
                    {
                        return WelriTec.ShapeVerticalAlignment.Center;
                    }
                    case 3:
                    {
                        return WelriTec.ShapeVerticalAlignment.Inline;
                    }
                    case 4:
                    {
                        return WelriTec.ShapeVerticalAlignment.Inside;
                    }
                    case 5:
                    {
                        return WelriTec.ShapeVerticalAlignment.Outside;
                    }
                }
            }
        }
        return WelriTec.ShapeVerticalAlignment.None;
    }

    /// <summary>
    /// Maps an origin string to VerticalOrigin through a 12-entry shared table; null or an unknown
    /// key falls through to Margin.
    /// </summary>
    private WelriTec.Documents.VerticalOrigin ParseVerticalOrigin(string value)
    {
        int index;
        if (value != null)
        {
            if (AttributeLookup.ឋ == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(12)
            {
                {
                    WelriTec.BookmarkStart.b("",12),
                    0
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    1
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    2
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    3
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    4
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    5
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    6
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    7
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    8
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    9
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    10
                },
                {
                    WelriTec.BookmarkStart.b("",12),
                    11
                }
            };

                AttributeLookup.ឋ = table;
            }
            if (AttributeLookup.ឋ.TryGetValue(value, out index))
            {
                switch (index)
                {
                    // Indexes 0 and 1 map to Page and Paragraph on their own; from 2 onward each
                    // pair maps to one value, so 6 and 7 both give BottomMarginArea.
                    case 0:
                    {
                        return WelriTec.Documents.VerticalOrigin.Page;
                    }
                    case 1:
                    {
                        return WelriTec.Documents.VerticalOrigin.Paragraph;
                    }
                    case 2:
                    case 3:
                    {
                        return WelriTec.Documents.VerticalOrigin.Line;
                    }
                    case 4:
                    case 5:
                    {
                        return WelriTec.Documents.VerticalOrigin.TopMarginArea;
                    }
                    case 6:
                    case 7:
                    {
                        return WelriTec.Documents.VerticalOrigin.BottomMarginArea;
                    }
                    case 8:
                    case 9:
                    {
                        return WelriTec.Documents.VerticalOrigin.InnerMarginArea;
                    }
                    case 10:
                    case 11:
                    {
                        return WelriTec.Documents.VerticalOrigin.OuterMarginArea;
                    }
                }
            }
        }
        return WelriTec.Documents.VerticalOrigin.Margin;
    }

    /// <summary>
    /// Returns true only when the reader sits on the expected element and that element's attribute
    /// equals the entry that attributeNames holds for the same key; every other outcome returns
    /// false.
    /// </summary>
    private bool ReadKeyedAttribute(XmlReader reader)
    {
        string value;

        // The name check below depends on where the reader is positioned after this call.
        ᜃ(reader, WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));

        // A different element name returns false before any attribute is read and before the
        // second ᜃ call runs.
        if (reader.LocalName != WelriTec.BookmarkStart.b("",19))
        {
            return false;
        }

        // The attribute is captured before the second ᜃ call, since GetAttribute reads from
        // whichever element the reader is on at that moment.
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("",19));

        ᜃ(reader, WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));

        // A missing attribute comes back as null and leads to false; a present value must match
        // exactly, using case-sensitive ordinal string equality.
        if (value != null)
        {
            if (value == attributeNames[WelriTec.BookmarkStart.b("",19)])
            {
                return true;
            }
        }

        return false;
    }

    #endregion
}
