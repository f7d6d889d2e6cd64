/*
 * Turns the current XML element into an action object. ReadAction binds the stream reader, maps
 * the element's local name to an index through a static table built on first use, and dispatches
 * to one of six private readers. Each reader builds its object with the owner from the shared
 * Context and reads attributes or child elements through the reader bound by SetReader, so that
 * call must come first. A null or unknown name causes DisposeReader and a null result, and the
 * eleven names mapped to 6 through 16 close the reader and also yield null. Child elements that
 * are themselves colors or actions are handed to Target.
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ActionReader : ActionHandlerBase, IResolverFactory
{
    /// <summary>
    /// Shared by all instances and filled once on the first ReadAction call. It holds 17 names
    /// mapped to the indices 0 through 16 that the switch dispatches on.
    /// </summary>
    private static Dictionary<string, int> actionNames;

    private ActionDestination target;

    public ActionReader(ActionContext context) : base(context)
    {
    }

    /// <summary>
    /// Nested colors and action objects are parsed through this destination. The getter creates a
    /// ParseContext over the same Context on first use. Assigning null makes the next get create a
    /// fresh one.
    /// </summary>
    public ActionDestination Target
    {
        get
        {
            if (target == null)
            {
                target = new ParseContext(Context);
            }
            return target;
        }
        set
        {
            target = value;
        }
    }

    /// <summary>
    /// Returns the parsed action for the element the reader is on, or null when the element has no
    /// name or is not one of the readable kinds.
    /// </summary>
    public ActionResult ReadAction(XmlStreamReader reader)
    {
        // Binds the reader before anything else, because every private reader and both dispose
        // paths use the bound reader.
        SetReader(reader);
        string name = reader.LocalName;
        if (name == null)
        {
            DisposeReader();
            return null;
        }

        // The table is built only while the field is still null. Dictionary.Add rejects a repeated
        // key, so all 17 names must differ or building the table throws.
        if (actionNames == null)
        {
            Dictionary<string, int> names = new Dictionary<string, int>(17);
            names.Add(PdfNamedAction.b("", 4), 0);
            names.Add(PdfNamedAction.b("", 4), 1);
            names.Add(PdfNamedAction.b("", 4), 2);
            names.Add(PdfNamedAction.b("", 4), 3);
            names.Add(PdfNamedAction.b("", 4), 4);
            names.Add(PdfNamedAction.b("", 4), 5);
            names.Add(PdfNamedAction.b("", 4), 6);
            names.Add(PdfNamedAction.b("", 4), 7);
            names.Add(PdfNamedAction.b("", 4), 8);
            names.Add(PdfNamedAction.b("", 4), 9);
            names.Add(PdfNamedAction.b("", 4), 10);
            names.Add(PdfNamedAction.b("", 4), 11);
            names.Add(PdfNamedAction.b("", 4), 12);
            names.Add(PdfNamedAction.b("", 4), 13);
            names.Add(PdfNamedAction.b("", 4), 14);
            names.Add(PdfNamedAction.b("", 4), 15);
            names.Add(PdfNamedAction.b("", 4), 16);
            actionNames = names;
        }

        int index;
        // An element whose name is not in the table releases the reader and produces no action.
        if (!actionNames.TryGetValue(name, out index))
        {
            DisposeReader();
            return null;
        }

        switch (index)
        {
            case 0:
                return ReadEffectElement();
            case 1:
                return ReadColorChange();
            case 2:
                return ReadBareAction();
            case 3:
                return ReadLuminance();
            case 4:
                return ReadEffectContainer();
            case 5:
                return ReadValues();
            // These recognised names produce no object. They differ from unknown names only in
            // calling CloseReader rather than DisposeReader.
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                CloseReader();
                return null;
            default:
                DisposeReader();
                return null;
        }
    }

    /// <summary>
    /// Adds two values in a fixed order: first a double attribute that defaults to 0, then a bool
    /// attribute that defaults to true.
    /// </summary>
    private ActionWithValues ReadValues()
    {
        ActionWithValues result = new ActionWithValues(Context.GetOwner());
        result.AddValue(CurrentReader.GetAttributeDouble(PdfNamedAction.b("", 13), 0d));
        result.AddValue(CurrentReader.GetAttributeBool(PdfNamedAction.b("", 13), true));
        return result;
    }

    private EffectElement ReadEffectElement()
    {
        EffectElement element = new EffectElement(Context.GetOwner());
        element.Parameters = new FixedDecimal(Reader.GetAttributeDouble(PdfNamedAction.b("", 13), 0d));
        return element;
    }

    /// <summary>
    /// The enabled flag comes from a bool attribute that defaults to true. The colors come from
    /// child elements.
    /// </summary>
    private ColorChangeEffectRenderer ReadColorChange()
    {
        ColorChangeEffectRenderer effect = new ColorChangeEffectRenderer(Context.GetOwner());
        effect.SetEnabled(Reader.GetAttributeBool(PdfNamedAction.b("", 5), true));
        string elementName = Reader.LocalName;
        // Visits each child until the end of the element whose name was captured above. Recognised
        // children set a color through Target.ReadColor, and a nameless or unrecognised child
        // calls DisposeReader while the loop continues.
        while (Reader.ReadUntilElement(elementName))
        {
            string childName = Reader.LocalName;
            if (childName == null)
            {
                DisposeReader();
            }
            else if (childName == PdfNamedAction.b("", 5))
            {
                effect.SetSourceColor(Target.ReadColor(Reader));
            }
            else if (childName == PdfNamedAction.b("", 5))
            {
                effect.SetTargetColor(Target.ReadColor(Reader));
            }
            else
            {
                DisposeReader();
            }
        }
        return effect;
    }

    private BareAction ReadBareAction()
    {
        return new BareAction(Context.GetOwner());
    }

    /// <summary>
    /// The X and Y scales each come from a double attribute that defaults to 0 and are wrapped in
    /// FixedDecimal.
    /// </summary>
    private LuminanceEffectRenderer ReadLuminance()
    {
        LuminanceEffectRenderer effect = new LuminanceEffectRenderer(Context.GetOwner());
        effect.SetScaleX(new FixedDecimal(Reader.GetAttributeDouble(PdfNamedAction.b("", 13), 0d)));
        effect.SetScaleY(new FixedDecimal(Reader.GetAttributeDouble(PdfNamedAction.b("", 13), 0d)));
        return effect;
    }

    /// <summary>
    /// Children are taken by position rather than by name: the first child found becomes Glow and
    /// the next one becomes SoftEdge. If a child is absent, its property is left unset.
    /// </summary>
    private EffectContainerWriter ReadEffectContainer()
    {
        EffectContainerWriter container = new EffectContainerWriter(Context.GetOwner());
        string elementName = Reader.LocalName;
        if (Reader.ReadUntilElement(elementName))
        {
            container.Glow = Target.ParseActionObject(Reader);
        }
        if (Reader.ReadUntilElement(elementName))
        {
            container.SoftEdge = Target.ParseActionObject(Reader);
        }
        return container;
    }
}
