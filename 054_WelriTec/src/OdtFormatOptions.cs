/*
 * Stores a save format that may only be Odt or Ott, plus a plain enabled flag; both the
 * constructors and the SaveFormat setter pass the format through one check.
 */
using System;
using WelriTec;

internal class OdtFormatOptions : DocumentOptionsBase
{

    /* FIELDS */
    private WelriTec.FileFormat saveFormat ;
    private bool isEnabled ;

    /* CONSTRUCTORS */
    public OdtFormatOptions() : this(WelriTec.FileFormat.Odt)
    { }

    public OdtFormatOptions(WelriTec.FileFormat format) : base()
    {
        SetSaveFormat(format);
    }

    /* METHODS */
    public override WelriTec.FileFormat SaveFormat
    {
        get
        {
            return saveFormat;
        }
        set
        {
            // A rejected value throws here and leaves the previous format in place.
            SetSaveFormat(value);
        }
    }

    private void SetSaveFormat(WelriTec.FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Odt:
            case FileFormat.Ott:
                saveFormat = format;
                return;
        }

        // Any format other than Odt or Ott ends up here, so a constructor given one fails
        // outright.
        throw new System.ArgumentException("This format isn't supported.");
    }

    /* PROPERTIES */
    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }
}
