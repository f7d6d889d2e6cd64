/*
 * Holds the parts gathered for one drawing shape: an enabled flag, its flip orientation, its
 * property records, anchor, client data and textbox. Properties and Textbox create an empty list
 * or record the first time they are read, so callers can add to them without a null check. Anchor
 * and ClientData stay null until they are set.
 */
using System.Collections.Generic;
using WelriTec.Core.DataStreamParser.Escher;

internal class EscherClientShape
{
    private bool isEnabled;
    private FlipOrientation orientation;
    private List<PropertyRecord> properties;
    private AnchorRecord anchor;
    private ClientRecord clientData;
    private TextboxRecord textbox;

    internal bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    internal FlipOrientation Orientation
    {
        get { return orientation; }
        set { orientation = value; }
    }

    internal List<PropertyRecord> Properties
    {
        get
        {
            if (properties == null)
                properties = new List<PropertyRecord>();
            return properties;
        }
    }

    internal AnchorRecord Anchor
    {
        get { return anchor; }
        set { anchor = value; }
    }

    internal ClientRecord ClientData
    {
        get { return clientData; }
        set { clientData = value; }
    }

    internal TextboxRecord Textbox
    {
        get
        {
            if (textbox == null)
                textbox = new TextboxRecord();
            return textbox;
        }
    }

    internal EscherClientShape()
    {
    }
}
