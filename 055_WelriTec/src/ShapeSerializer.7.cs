internal partial class ShapeSerializer
{
    private const string UnsupportedElementMessage = "Import of element '{0}' is not supported.";
    private static readonly char[] SeparatorChars;

    /// <summary>
    /// The private constructor stops instances being created outside the class; every member shown
    /// is static and takes its state from the DocumentContext passed in.
    /// </summary>
    private ShapeSerializer()
    {
    }

    /// <summary>
    /// Creates a rectangle shape and reads the current element's attributes into its properties. It
    /// then walks the child elements, sends the matching child to WriteShape and sends every other
    /// child through ResetState.
    /// </summary>
    internal static void ImportShape(DocumentContext context)
    {
        System.Drawing.Color color;
        string name;
        string childName;
        DocumentShape shape;
        sprᾔ reader;
        // The key is the second argument to every BookmarkStart.b call in this method, and each
        // name comparison uses that result.
        int key = 17;
        shape = new DocumentShape((WelriTec.DocumentBase)context.ᜀ(), WelriTec.Fields.Shape.ShapeType.Rectangle);
        // The shape is attached to the object from context.ᜀ() before any attribute is read, so it
        // stays attached even when no attribute matches.
        context.ᜀ().ᜁ(shape);
        reader = context.ᜁ();
        while (reader.__nf49f21b85715087a7275ff65())
        {
            // An attribute with a null name is skipped, and continue returns to the loop
            // condition, which moves the reader on.
            if ((name = reader.ᜟ()) == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", key))
            {
                // The colour is parsed by lc.ᜁ and stored only when it is not White, so a White
                // value leaves property 385 at whatever the new shape already holds.
                color = lc.ᜁ(reader.__ne22aa5195d3e052c35b9387e());
                if (color != System.Drawing.Color.White)
                {
                    shape.SetProperty(385, color);
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                // This and the next two branches store the raw attribute string unchanged, each
                // under its own numeric property key.
                shape.SetProperty(4147, reader.__ne22aa5195d3e052c35b9387e());
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                shape.SetProperty(4148, reader.__ne22aa5195d3e052c35b9387e());
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                shape.SetProperty(4149, reader.__ne22aa5195d3e052c35b9387e());
            }
        }

        // The second phase loops over child elements by passing an element name string to ᜃ, after
        // the attribute loop above has finished.
        while (reader.ᜃ(WelriTec.BookmarkStart.b("", key)))
        {
            childName = reader.ᜟ();
            if (childName != null && childName == WelriTec.BookmarkStart.b("", key))
            {
                WriteShape(context, shape);
            }
            else
            {
                // Children whose name does not match go through ResetState and are not read into
                // the shape.
                reader.ResetState();
            }
        }
    }

    /// <summary>
    /// Creates and attaches a rectangle shape as ImportShape does, but reads only child elements.
    /// One child name calls context.ᜂ(), and another is routed by the value of
    /// __n6235e2d6b703075f237d6e78 to ImportShapeStyle or WriteShape. A value matching neither
    /// branch is ignored.
    /// </summary>
    internal static void ImportFrame(DocumentContext context)
    {
        string name;
        DocumentShape shape;
        sprᾔ reader;
        int key = 3;
        shape = new DocumentShape((WelriTec.DocumentBase)context.ᜀ(), WelriTec.Fields.Shape.ShapeType.Rectangle);
        context.ᜀ().ᜁ(shape);
        reader = context.ᜁ();
        while (reader.ᜃ(WelriTec.BookmarkStart.b("", key)))
        {
            if ((name = reader.ᜟ()) == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", key))
            {
                context.ᜂ();
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                // __n6235e2d6b703075f237d6e78 is called once for each comparison rather than being
                // stored, so both tests read it separately.
                if (reader.__n6235e2d6b703075f237d6e78() == WelriTec.BookmarkStart.b("", key))
                {
                    ImportShapeStyle(context, shape);
                }
                else if (reader.__n6235e2d6b703075f237d6e78() == WelriTec.BookmarkStart.b("", key))
                {
                    WriteShape(context, shape);
                }
            }
        }
    }

    /// <summary>
    /// Reads the style attributes of the current element into an existing shape. One name sets
    /// colour property 385, and another sets property 4111 from the context's own conversion of the
    /// value.
    /// </summary>
    private static void ImportShapeStyle(DocumentContext context, DrawingShape shape)
    {
        string value;
        string name;
        sprᾔ reader;
        int key = 12;
        reader = context.ᜁ();
        while (reader.__nf49f21b85715087a7275ff65())
        {
            // The value is read before the null-name check, so it is fetched for every attribute,
            // including the ones that are skipped.
            value = reader.__ne22aa5195d3e052c35b9387e();
            if ((name = reader.ᜟ()) == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", key))
            {
                // A value equal to the compared string leaves property 385 unset instead of
                // passing through lc.ᜁ.
                if (value != WelriTec.BookmarkStart.b("", key))
                {
                    shape.SetProperty(385, lc.ᜁ(value));
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                shape.SetProperty(4111, context.ᜁ(value));
            }
        }
    }

    /// <summary>
    /// Builds a shape with no explicit shape type, fills it through WriteShape and returns only its
    /// Properties(). The shape itself is not attached to the context here, unlike in ImportShape.
    /// </summary>
    internal static sprὩ BuildShape(DocumentContext context)
    {
        DocumentShape shape = new DocumentShape((WelriTec.DocumentBase)context.ᜀ());
        WriteShape(context, shape);
        return shape.Properties();
    }

    /// <summary>
    /// Records the name of the current element after calling __n844e20388dd97f9e974f1348, then
    /// hands each child of that element to CreateShapeForType. The method returns null when no
    /// child yields a shape.
    /// </summary>
    internal static DrawingShape ReadShape(DocumentContext context)
    {
        DrawingShape created;
        sprᾔ reader;
        DrawingShape result;
        string elementName;
        created = null;
        reader = context.ᜁ();
        result = null;
        reader.__n844e20388dd97f9e974f1348();
        elementName = reader.ᜟ();
        while (reader.ᜃ(elementName))
        {
            created = CreateShapeForType(context);
            if (created != null)
            {
                // A later non-null result replaces an earlier one. For example, children that
                // yield shape A, then null, then shape B make the method return B.
                result = created;
            }
        }

        return result;
    }

    /// <summary>
    /// Looks up the element name in a table that maps it to an index from 0 to 15 and builds or
    /// handles the element according to that index. It returns the shape it created, or null for
    /// indices that only record data, for skipped indices and for unknown names.
    /// </summary>
    private static DrawingShape CreateShapeForType(DocumentContext context)
    {
        sprᾔ reader = context.ᜁ();
        DrawingShape shape = null;
        int key = 3;
        string name;
        // An element with no name goes through ResetState and returns null right away.
        if ((name = reader.ᜟ()) == null)
        {
            reader.ResetState();
            return shape;
        }

        // The table is built on the first call and kept in ly.ᝇ for later calls. Its capacity of
        // 16 matches its sixteen entries, and because the collection initializer calls Add, two
        // equal keys would throw ArgumentException.
        if (ly.ᝇ == null)
        {
            ly.ᝇ = new System.Collections.Generic.Dictionary<string, int>(16)
            {
                {
                    WelriTec.BookmarkStart.b("", key),
                    0
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    1
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    2
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    3
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    4
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    5
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    6
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    7
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    8
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    9
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    10
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    11
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    12
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    13
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    14
                },
                {
                    WelriTec.BookmarkStart.b("", key),
                    15
                },
            };
        }

        // A name missing from the table goes through ResetState and leaves the result null.
        if (ly.ᝇ.TryGetValue(name, out var index) == false)
        {
            reader.ResetState();
        }
        else
        {
            switch (index)
            {
                case 0:
                    {
                        // Case 0 reads an attribute into tag, using null when the attribute is
                        // absent, and stores the built property set in the context under that tag.
                        // No shape is returned.
                        string tag = reader.ᜀ(WelriTec.BookmarkStart.b("", key), (string)null);
                        sprὩ properties = BuildShape(context);
                        context.ᜀ(tag, properties);
                        break;
                    }

                case 1:
                    // Case 1 only calls context.ᜂ(), so the result stays null.
                    context.ᜂ();
                    break;
                case 2:
                    shape = new GroupShape(context.ᜀ());
                    WriteShape(context, shape);
                    break;
                // Cases 3 and 4 share one path: the shape kind is set to NonPrimitive after
                // construction and before WriteShape reads the content.
                case 3:
                case 4:
                    shape = new ShapeParagraph((WelriTec.Interface.IDocument)context.ᜀ());
                    shape.SetShapeKind(WelriTec.Fields.Shape.ShapeType.NonPrimitive);
                    WriteShape(context, shape);
                    break;
                // Cases 5 to 8 differ only in the ShapeType passed to the constructor: Rectangle,
                // RoundRectangle, Line and Ellipse.
                case 5:
                    shape = new ShapeParagraph((WelriTec.Interface.IDocument)context.ᜀ(), WelriTec.Fields.Shape.ShapeType.Rectangle);
                    WriteShape(context, shape);
                    break;
                case 6:
                    shape = new ShapeParagraph((WelriTec.Interface.IDocument)context.ᜀ(), WelriTec.Fields.Shape.ShapeType.RoundRectangle);
                    WriteShape(context, shape);
                    break;
                case 7:
                    shape = new ShapeParagraph((WelriTec.Interface.IDocument)context.ᜀ(), WelriTec.Fields.Shape.ShapeType.Line);
                    WriteShape(context, shape);
                    break;
                case 8:
                    shape = new ShapeParagraph((WelriTec.Interface.IDocument)context.ᜀ(), WelriTec.Fields.Shape.ShapeType.Ellipse);
                    WriteShape(context, shape);
                    break;
                case 9:
                    shape = CreateImageShape(context);
                    break;
                case 10:
                // Indices 10 to 12 are handled like unknown names: ResetState is called and null
                // is returned.
                case 11:
                case 12:
                    reader.ResetState();
                    break;
                case 13:
                    shape = ShapeFactory.ᜁ(context);
                    break;
                case 14:
                    shape = ShapeFactory.ᜂ(context);
                    break;
                case 15:
                    // Unlike cases 13 and 14, the factory result here is not kept, so the method
                    // returns null.
                    ShapeFactory.ᜀ(context);
                    break;
                // Every index the table maps to, from 0 to 15, has its own case above, so no
                // current entry reaches this branch.
                default:
                    reader.ResetState();
                    break;
            }
        }

        return shape;
    }

    /// <summary>
    /// Creates an image shape and sets a fixed group of default properties, such as inline wrapping
    /// and no flip, before reading the child elements. Matching children then overwrite or add only
    /// properties 922, 920, 919 and 910.
    /// </summary>
    private static DocumentShape CreateImageShape(DocumentContext context)
    {
        int key = 14;
        DocumentShape shape = new DocumentShape((WelriTec.DocumentBase)context.ᜀ());
        shape.SetShapeKind(WelriTec.Fields.Shape.ShapeType.Image);
        shape.SetProperty(959, false);
        shape.SetProperty(508, false);
        shape.SetProperty(4097, WelriTec.Documents.TextWrappingStyle.Inline);
        shape.SetProperty(127, true);
        shape.SetProperty(4096, WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None);
        shape.SetProperty(4103, WelriTec.BookmarkStart.b("", key));
        shape.SetProperty(958, true);
        shape.SetProperty(951, false);
        shape.SetProperty(952, true);
        sprᾔ reader = context.ᜁ();
        while (reader.ᜃ(WelriTec.BookmarkStart.b("", key)))
        {
            // The value is read before the name is checked, so it is fetched even for children
            // whose name is null and which are then skipped.
            string value = reader.__n9ba8e90e2376b82eff7294a5();
            string name;
            if ((name = reader.ᜟ()) == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", key))
            {
                shape.SetProperty(922, value);
                WelriTec.Fields.Shape.ScriptLanguage scriptLanguage;
                // Property 922 keeps the raw string, while 920 is set only when ValueConverter.ᜠ
                // turns that string into a language other than None.
                if ((scriptLanguage = ValueConverter.ᜠ(value)) != WelriTec.Fields.Shape.ScriptLanguage.None)
                {
                    shape.SetProperty(920, scriptLanguage);
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                shape.SetProperty(919, value);
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                shape.SetProperty(910, value);
            }
        }

        return shape;
    }

    /// <summary>
    /// Runs only when child.ᜆ() is true. It takes the absolute gap between shape.Top() and
    /// child.ᜈ(), moves Top up to child.ᜈ() when Top is the larger of the two, and passes the gap
    /// to ApplyHeight. For example, Top 50 and ᜈ 30 give a gap of 20 and move Top to 30, while Top
    /// 30 and ᜈ 50 also give 20 but leave Top unchanged.
    /// </summary>
    private static void ClampWidth(ChildShape child, DrawingShape shape)
    {
        double delta;
        if (child.ᜆ())
        {
            if (shape.Top() > child.ᜈ())
            {
                delta = shape.Top() - child.ᜈ();
                shape.Top(child.ᜈ());
            }
            else
            {
                delta = child.ᜈ() - shape.Top();
            }

            shape.ApplyHeight(delta);
        }
    }

    /// <summary>
    /// This mirrors ClampWidth but uses Left and ApplyWidth. For example, Left 40 and ᜈ 25 move
    /// Left to 25 and pass 15, while Left 10 and ᜈ 25 pass 15 and leave Left unchanged.
    /// </summary>
    private static void ClampHeight(ChildShape child, DrawingShape shape)
    {
        double num;
        if (child.ᜆ())
        {
            if (child.ᜈ() < shape.Left())
            {
                num = shape.Left() - child.ᜈ();
                shape.Left(child.ᜈ());
            }
            else
            {
                num = child.ᜈ() - shape.Left();
            }

            shape.ApplyWidth(num);
        }
    }
}
