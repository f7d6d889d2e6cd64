/*
 * Passes a workbook's license on to a PDF document: it asks LicenseManager for the workbook's
 * license and, if that license's type carries every Product_Every_Exception bit, gives the
 * document a new internal license built from it.
 */
using System;
using System.ComponentModel;
using MellaRio;
using MellaRio.Converter.Core;
using LanvoDex.Graphics;
using LanvoDex;
using Spire.License;

namespace MellaRio.Converter
{
    /// <summary>
    /// The private class for sheet converter.
    /// </summary>
    partial class SheetFinishedEventHandler
    {
        #region License

        internal static void SetLicense(Workbook workBook,PdfDocument pdfDoc)
        {
            // A null workbook leaves the document unchanged.
            if (workBook != null)
            {
                try
                {
                    System.ComponentModel.License license;
                    LicenseType licensetype;
                    System.ComponentModel.LicenseManager.IsValid(typeof(Workbook), workBook, out license);
                    // A missing license makes this throw, and the empty catch then ends the method
                    // quietly.
                    licensetype = ((LicenseInfo)license).LicenseType;
                    if ((FeatureOption.Product_Every_Exception & licensetype)==FeatureOption.Product_Every_Exception)
                    {
                        pdfDoc.ᜀ(new Spire.License.InternalLicense { ProductName = b("", 11), License = (LicenseInfo)license, LicenseType = licensetype, AssemblyList = new string[] { b("", 11) } });
                        return;
                    }
                }
                catch (Exception)
                {

                }
            }
        }


        #endregion
    }
}
