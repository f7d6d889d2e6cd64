/*
 * Provides typed access to bitmaps embedded in the assembly's resources, and a web-forms control
 * designer that renders a barcode preview at design time. Each bitmap property fetches one named
 * resource through a single shared ResourceManager, created on first use, with the culture held in
 * Culture. The designer reserves a temporary file when constructed and overwrites it with a
 * freshly generated PNG each time the design surface asks for HTML. It returns markup built around
 * that file's path and deletes the file on disposal.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Resources;
using System.Globalization;
using System.Web.UI.Design;
using GaldeVik;
using GaldeVik.WebUI;
using System.Drawing.Imaging;

#pragma warning disable 1591

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class ImageResources
{
    /// <summary>
    /// Stays null until the ResourceManager getter first runs, then holds the one manager that
    /// every property uses.
    /// </summary>
    private static System.Resources.ResourceManager resourceMan;

    /// <summary>
    /// Null by default, in which case ResourceManager resolves resources with the current UI
    /// culture.
    /// </summary>
    private static System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal ImageResources()
    {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
        get
        {
            // The first access builds a manager for this assembly's resource set, and later
            // accesses reuse it.
            if ((object.ReferenceEquals(resourceMan, null)))
            {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GaldeVik.Properties.Resources", typeof(ImageResources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
        get
        {
            return resourceCulture;
        }
        // Setting this changes every bitmap property read afterwards, because each one passes this
        // field to GetObject.
        set
        {
            resourceCulture = value;
        }
    }

    internal static Bitmap Bitmap11
    {
        get
        {
            // GetObject returns null for a missing name, so the cast yields null, while a resource
            // of another type makes the cast throw InvalidCastException.
            object obj = ResourceManager.GetObject("Barcode_Pattern_005F002", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap9
    {
        get
        {
            object obj = ResourceManager.GetObject("Barcoding_Database_Small", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap3
    {
        get
        {
            object obj = ResourceManager.GetObject("Banner", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap8
    {
        get
        {
            object obj = ResourceManager.GetObject("barcode_scanner", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap7
    {
        get
        {
            object obj = ResourceManager.GetObject("blcreate", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap19
    {
        get
        {
            object obj = ResourceManager.GetObject("blsche", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap1
    {
        get
        {
            object obj = ResourceManager.GetObject("blscan", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap12
    {
        get
        {
            object obj = ResourceManager.GetObject("bltcre", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    /// <summary>
    /// Bitmap1 and Bitmap1Alternate read different resource names, as do Bitmap11 and
    /// Bitmap11Alternate.
    /// </summary>
    internal static Bitmap Bitmap1Alternate
    {
        get
        {
            object obj = ResourceManager.GetObject("bmpBluetoothHandheler", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap2
    {
        get
        {
            object obj = ResourceManager.GetObject("bmpBluetoothHandhelerSmall", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap11Alternate
    {
        get
        {
            object obj = ResourceManager.GetObject("bmpComputer", resourceCulture);
            return ((Bitmap)(obj));
        }
    }

    internal static Bitmap Bitmap17
    {
        get
        {
            object obj = ResourceManager.GetObject("bmpMemoryStick", resourceCulture);
            return ((Bitmap)(obj));
        }
    }
}
#pragma warning restore 1591

#region BarCodeControlDesigner2
internal class BarCodeControlDesigner2 : ControlDesigner
{
    /// <summary>
    /// Temp file path shared by SaveImage, getDesignTimeHtmlContent and Dispose.
    /// </summary>
    string m_filename;

    public BarCodeControlDesigner2()
    {
        // GetTempFileName creates an empty file on disk, which SaveImage depends on because
        // FileMode.Open throws when the file does not exist.
        m_filename = Path.GetTempFileName();
    }


    private void SaveImage(Image img, ImageFormat format)
    {
        // FileShare.Read lets other readers open the file while the image is being written.
        using (FileStream file = new FileStream(m_filename,
                             FileMode.Open,
                             FileAccess.Write, FileShare.Read))
            img.Save(file, format);
    }

    private String getDesignTimeHtmlContent()
    {
        // string.Format fills placeholder {0} of the decoded template with the temp file path, so
        // the markup refers to the image just saved.
        return string.Format(BarCodeHtmlHelper.DecodeString("GaldeVik.WebUI,culture=neutral,b=GaldeVik.WebUI.Image/", 10), m_filename);
    }

    protected override void Dispose(bool disposing)
    {
        // Delete failures are swallowed so that disposal still reaches base.Dispose.
        try
        {
            File.Delete(m_filename);
        }
        catch
        {
            //ignore exception - file may not be present.   
        }

        base.Dispose(disposing);
    }

    public override string GetDesignTimeHtml()
    {
        // The cast throws if the designer is attached to a component that is not a BarCodeControl.
        var ctrl = (BarCodeControl)this.Component;
        BarCodeGenerator barcodeGen = new BarCodeGenerator(ctrl);
        // The generated image is disposed once it is written and the HTML is built, while the file
        // on disk remains for the preview.
        using (var stream = barcodeGen.GenerateImage())
        {
            // Each call regenerates and rewrites the same temp file, so the preview follows the
            // control's current properties.
            SaveImage(stream, ImageFormat.Png);
            return getDesignTimeHtmlContent();
        }
    }

}

#endregion 
