/*
 * Holds a file name and a save format that must be Doc or Dot. Both constructors and the format
 * setter go through SetFormat, so the check runs on every path.
 */
using System;

class SaveOptions2 : DocumentOptionsBase
{
    #region Our Implict Cache

    private string fileName;

    private WelriTec.FileFormat saveFormat;
    #endregion


    public SaveOptions2()
        : this(WelriTec.FileFormat.Doc)
    {
    }

    public SaveOptions2(WelriTec.FileFormat format)
    {
        SetFormat(format);
    }


    public override WelriTec.FileFormat __n5feceb66ffc86f38d952786c()
    {
        return saveFormat;
    }

    public override void __n5feceb66ffc86f38d952786c(WelriTec.FileFormat format)
    {
        SetFormat(format);
    }

    public string FileName
    {
        get { return fileName; }
    }

    public void __n5feceb66ffc86f38d952786c(string name)
    {
        fileName = name;
    }

    private void SetFormat(WelriTec.FileFormat format)
    {
        // Any other format throws ArgumentException and leaves the stored format unchanged.
        switch (format)
        {
            case WelriTec.FileFormat.Doc:
            case WelriTec.FileFormat.Dot:
                break;
            default:
                throw new ArgumentException(nameof(format));
        }

        saveFormat = format;
    }
}
