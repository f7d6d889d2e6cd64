/*
 * Adds a settable name to a font-settings style, and a CloneStyle helper that calls the inherited
 * ICloneable Clone and casts the result back to NamedStyle.
 */
using System;
using Spire.License;
using System.Windows.Forms;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;


internal class NamedStyle : FontSettings
{
    private string name;

    internal string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    internal NamedStyle CloneStyle()
    {
        return (NamedStyle)((ICloneable)this).Clone();
    }
}
