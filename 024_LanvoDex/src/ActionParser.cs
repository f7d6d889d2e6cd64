/*
 * Turns a reader's element stream into action objects. ReadActionCollection walks the children of
 * a container element and hands each recognised one to ReadAction, which dispatches on the element
 * name to one of six ReadButton builders. Each builder copies a few attributes into a new object
 * and then fills its Children list through GetItems, which maps child names to item objects, most
 * of them given a Location from the X attribute. Name lookups use dictionaries built on first use
 * and kept in static ActionIndex fields, so later parses reuse them. The Reader field is the
 * shared cursor every method advances, and unrecognised elements go to Skip.
 */
using System.Collections;
using System.Collections.Generic;

internal class ActionParser : ActionParserBase, IActionSource
{
    /// <summary>
    /// Only forwards the context to the base class; the reader is attached later by Init or by
    /// ReadAction.
    /// </summary>
    public ActionParser(ParseContext document)
        : base(document)
    {
    }

    /// <summary>
    /// Returns the last non-null action among the container's children, so when two children both
    /// yield actions the first is dropped; returns null when none does.
    /// </summary>
    public ChartElementBase2 ReadActionCollection(ElementReader reader)
    {
        string p;
        string name;
        int typeIndex;
        ChartElementBase2 read;

        ChartElementBase2 action = null;

        // Init binds the reader, then p records the container name that bounds the loop below.
        Init(reader);
        p = Reader.Read();

        while (Reader.ReadInside(p))
        {
            if ((name = Reader.Read()) != null)
            {
                // Built once and stored in the static ActionIndex.ActionNames for later calls;
                // Dictionary.Add throws ArgumentException if any two of the six ActionIndex names
                // are equal.
                if (ActionIndex.ActionNames == null)
                {
                    Dictionary<string, int> names;

                    names = new Dictionary<string, int>(6);
                    names.Add(ActionIndex.Button1, 0);
                    names.Add(ActionIndex.Button2, 1);
                    names.Add(ActionIndex.Button3, 2);
                    names.Add(ActionIndex.Button4, 3);
                    names.Add(ActionIndex.Button5, 4);
                    names.Add(ActionIndex.Button6, 5);
                    ActionIndex.ActionNames = names;
                }

                if (ActionIndex.ActionNames.TryGetValue(name, out typeIndex))
                {
                    // All six known names lead to the same ReadAction call; the switch only
                    // separates them from unknown names.
                    switch (typeIndex)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                            read = ReadAction(Reader);
                            if (read != null)
                            {
                                action = read;
                            }
                            // continue bypasses the Skip call below, so only null or unknown names
                            // reach it.
                            continue;
                    }
                }
            }

            Skip();
        }

        return action;
    }

    /// <summary>
    /// Reads an element name and builds the matching action, or calls Skip and returns null when
    /// the name is null or not one of the six. It assigns the Reader field itself, so it works with
    /// a reader that was not passed through Init.
    /// </summary>
    public ChartElementBase2 ReadAction(ElementReader reader)
    {
        string p;
        int typeIndex;

        Reader = reader;

        if ((p = Reader.Read()) != null)
        {
            if (ActionIndex.ActionTypes == null)
            {
                Dictionary<string, int> types;

                // Filled in reverse order, so index 0 is Button6 and index 5 is Button1. The
                // switch then sends each ButtonN name to ReadButtonN. For example, Button4 maps to
                // 2, and case 2 calls ReadButton4.
                types = new Dictionary<string, int>(6);
                types.Add(ActionIndex.Button6, 0);
                types.Add(ActionIndex.Button5, 1);
                types.Add(ActionIndex.Button4, 2);
                types.Add(ActionIndex.Button3, 3);
                types.Add(ActionIndex.Button2, 4);
                types.Add(ActionIndex.Button1, 5);
                ActionIndex.ActionTypes = types;
            }

            if (ActionIndex.ActionTypes.TryGetValue(p, out typeIndex))
            {
                switch (typeIndex)
                {
                    case 0:
                        return ReadButton6();

                    case 1:
                        return ReadButton5();

                    case 2:
                        return ReadButton4();

                    case 3:
                        return ReadButton3();

                    case 4:
                        return ReadButton2();

                    case 5:
                        return ReadButton1();
                }
            }
        }

        Skip();
        return null;
    }

    /// <summary>
    /// W and H are stored as plain strings, empty when missing. They are read before GetItems calls
    /// Read and walks the children.
    /// </summary>
    private ActionBase ReadButton1()
    {
        GoToRemoteAction result;

        result = new GoToRemoteAction();
        result.Width = Reader.ReadAttribute(ActionIndex.W, string.Empty);
        result.Height = Reader.ReadAttribute(ActionIndex.H, string.Empty);
        result.Children = GetItems();

        return result;
    }

    /// <summary>
    /// Reads a parent name and loops while inside it, adding one item per recognised child. Unknown
    /// or null names go to Skip and add nothing, so a parent with no known children yields an empty
    /// list rather than null.
    /// </summary>
    private ArrayList GetItems()
    {
        ArrayList items;
        string parent;
        string name;
        int typeIndex;

        items = new ArrayList();
        parent = Reader.Read();

        while (Reader.ReadInside(parent))
        {
            if ((name = Reader.Read()) != null)
            {
                if (ActionIndex.ChildTypes == null)
                {
                    Dictionary<string, int> types;

                    // Capacity 28 matches the 28 names added; the table is built once and kept in
                    // ActionIndex.ChildTypes, and duplicate names would make Add throw.
                    types = new Dictionary<string, int>(28);
                    types.Add(ActionIndex.Area, 0);
                    types.Add(ActionIndex.Barcode, 1);
                    types.Add(ActionIndex.Bind, 2);
                    types.Add(ActionIndex.Border, 3);
                    types.Add(ActionIndex.Break, 4);
                    types.Add(ActionIndex.BreakAfter, 5);
                    types.Add(ActionIndex.BreakBefore, 6);
                    types.Add(ActionIndex.Calculate, 7);
                    types.Add(ActionIndex.Caption, 8);
                    types.Add(ActionIndex.Color, 9);
                    types.Add(ActionIndex.Command, 10);
                    types.Add(ActionIndex.Connect, 11);
                    types.Add(ActionIndex.Corner, 12);
                    types.Add(ActionIndex.Date, 13);
                    types.Add(ActionIndex.DateTime, 14);
                    types.Add(ActionIndex.Desc, 15);
                    types.Add(ActionIndex.Digest, 16);
                    types.Add(ActionIndex.Draw, 17);
                    types.Add(ActionIndex.Edge, 18);
                    types.Add(ActionIndex.Encrypt, 19);
                    types.Add(ActionIndex.Event, 20);
                    types.Add(ActionIndex.Exclgroup, 21);
                    types.Add(ActionIndex.ExData, 22);
                    types.Add(ActionIndex.Extras, 23);
                    types.Add(ActionIndex.Field, 24);
                    types.Add(ActionIndex.Fill, 25);
                    types.Add(ActionIndex.Filter, 26);
                    types.Add(ActionIndex.Font, 27);
                    ActionIndex.ChildTypes = types;
                }

                if (ActionIndex.ChildTypes.TryGetValue(name, out typeIndex))
                {
                    switch (typeIndex)
                    {
                        // Most cases create a new item and pass it through AddLocation so it takes
                        // its X attribute. Cases 6, 7, 8, 15 and 16 add bare objects that read no
                        // attributes. Cases 12 and 14 use helpers that read Y or T instead.
                        case 0:
                            items.Add(AddLocation(new AlphaTransform()));
                            continue;
                        case 1:
                            items.Add(AddLocation(new AnnotationEntry()));
                            continue;
                        case 2:
                            items.Add(AddLocation(new ContentsEntry()));
                            continue;
                        case 3:
                            items.Add(AddLocation(new TitleEntry()));
                            continue;
                        case 4:
                            items.Add(AddLocation(new OpacityScaler()));
                            continue;
                        case 5:
                            items.Add(AddLocation(new RotateEntry()));
                            continue;
                        case 6:
                            items.Add(new LockFlag());
                            continue;
                        case 7:
                            items.Add(new ShowFlag());
                            continue;
                        case 8:
                            items.Add(new HiddenFlag());
                            continue;
                        case 9:
                            items.Add(AddLocation(new DestEntry()));
                            continue;
                        case 10:
                            items.Add(AddLocation(new AuthorEntry()));
                            continue;
                        case 11:
                            items.Add(AddLocation(new AlphaTransform2()));
                            continue;
                        case 12:
                            AddStringState(items);
                            continue;
                        case 13:
                            items.Add(AddLocation(new FlagsEntry()));
                            continue;
                        case 14:
                            AddRotator(items);
                            continue;
                        case 15:
                            items.Add(new InvertTransform());
                            continue;
                        case 16:
                            items.Add(new ValuePrototype());
                            continue;
                        case 17:
                            items.Add(AddLocation(new DateEntry()));
                            continue;
                        case 18:
                            items.Add(AddLocation(new ScaledFrameOperator()));
                            continue;
                        case 19:
                            items.Add(AddLocation(new Accumulator()));
                            continue;
                        case 20:
                            items.Add(AddLocation(new HeightEntry()));
                            continue;
                        case 21:
                            items.Add(AddLocation(new OpenEntry()));
                            continue;
                        case 22:
                            items.Add(AddLocation(new LightenTransform()));
                            continue;
                        case 23:
                            items.Add(AddLocation(new ClonableStage()));
                            continue;
                        case 24:
                            items.Add(AddLocation(new PopupEntry()));
                            continue;
                        case 25:
                            items.Add(AddLocation(new SubtypeEntry()));
                            continue;
                        case 26:
                            items.Add(AddLocation(new WidthEntry()));
                            continue;
                        case 27:
                            items.Add(AddLocation(new RectangleEntry()));
                            continue;
                    }
                }
            }

            // Reached only by null or unmatched names, since every matched case continues past it.
            Skip();
        }

        return items;
    }

    /// <summary>
    /// Reads X as a double defaulting to 0, so a missing X gives FixedDecimal(0). It returns the
    /// same instance, which lets calls nest inside items.Add.
    /// </summary>
    private ColorBase AddLocation(ColorBase item)
    {
        item.Location = new FixedDecimal(Reader.ReadAttribute(ActionIndex.X, 0d));
        return item;
    }

    /// <summary>
    /// The T attribute, defaulting to 0, becomes the Angle passed to SetRotation before the rotator
    /// is added.
    /// </summary>
    private void AddRotator(ArrayList items)
    {
        Rotator rotator;

        rotator = new Rotator();
        rotator.SetRotation(new Angle(Reader.ReadAttribute(ActionIndex.T, 0d)));
        items.Add(rotator);
    }

    /// <summary>
    /// The Y attribute, defaulting to 0, becomes the item's Rotation Angle.
    /// </summary>
    private void AddStringState(ArrayList items)
    {
        StringStateItem state;

        state = new StringStateItem();
        state.Rotation = new Angle(Reader.ReadAttribute(ActionIndex.Y, 0d));
        items.Add(state);
    }

    /// <summary>
    /// Like ReadButton1 but with W only, stored as a plain string.
    /// </summary>
    private ActionBase ReadButton2()
    {
        ChartTextElement result;

        result = new ChartTextElement();
        result.Width = Reader.ReadAttribute(ActionIndex.W, string.Empty);
        result.Children = GetItems();

        return result;
    }

    /// <summary>
    /// Unlike ReadButton1, each of W, H and R is wrapped in a StringValue, with empty strings when
    /// missing.
    /// </summary>
    private ActionBase ReadButton3()
    {
        SubmitFormAction result;

        result = new SubmitFormAction();
        result.Width = new StringValue(Reader.ReadAttribute(ActionIndex.W, string.Empty));
        result.Height = new StringValue(Reader.ReadAttribute(ActionIndex.H, string.Empty));
        result.Radius = new StringValue(Reader.ReadAttribute(ActionIndex.R, string.Empty));
        result.Children = GetItems();

        return result;
    }

    private ChartElementBase2 ReadButton4()
    {
        string mode;
        UriAction result;
        EmptyAction button;

        // M picks the result type. A value equal to ActionIndex.Reserve yields an EmptyAction
        // carrying only children. Any other value, including the default for a missing attribute,
        // is parsed by UriEncoder.Parse into a UriAction's Mode.
        mode = Reader.ReadAttribute(ActionIndex.M, string.Empty);

        if (mode == ActionIndex.Reserve)
        {
            button = new EmptyAction();
            button.Children = GetItems();
            return button;
        }

        result = new UriAction();
        result.Mode = UriEncoder.Parse(mode);
        result.Children = GetItems();
        return result;
    }

    private ActionBase ReadButton5()
    {
        ImportDataAction result;

        // ImportDataAction keeps W in a property itself named W, as a plain string.
        result = new ImportDataAction();
        result.W = Reader.ReadAttribute(ActionIndex.W, string.Empty);
        result.Children = GetItems();

        return result;
    }

    private ActionBase ReadButton6()
    {
        SetOcgStateAction result;

        result = new SetOcgStateAction();
        // D is read with an int default of 0 and cast to double for the Angle. SetOn is called
        // twice, first with that Angle and then with the O string. SetOff receives the F string.
        result.SetOn(new Angle((double)Reader.ReadAttribute(ActionIndex.D, 0)));
        result.SetOn(new StringValue(Reader.ReadAttribute(ActionIndex.O, string.Empty)));
        result.SetOff(new StringValue(Reader.ReadAttribute(ActionIndex.F, string.Empty)));
        result.Children = GetItems();

        return result;
    }
}
