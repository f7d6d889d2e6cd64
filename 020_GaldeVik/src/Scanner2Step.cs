/*
 * A reader step that runs only when either of two flag bits is set on the scan context. It then
 * decodes the context with BarcodeScanner2 into a fresh result list and appends those results to
 * the context's own results; CreateInstance returns a new step.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Xml.Serialization;

using GaldeVik.WebUI;

using GaldeVik;		

using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;

internal class Scanner2Step : ReaderStepBase
{
	
		
	#region Constructors

	internal Scanner2Step() : base() { }

	#endregion
	
    #region Private Methods

    private static ScanResultList DecodeAll(ScanContext alLayout)
    {
        ScanResultList layouts = new ScanResultList();

        BarcodeScanner2.Decode(alLayout, ref layouts);
        
        return layouts;
    }
	#endregion

	#region Overridden Methods

	internal override void Process(ScanContext pattern)
	{
        // When neither bit is set, the context is left unchanged.
        if ((pattern.Flags() & 0x200000000L) > 0 || (pattern.Flags() & 0x400000000L) > 0)
        {
            ScanResultList layouts = DecodeAll(pattern);
            pattern.Results().AddRange(layouts);
        }
    }

	internal override ReaderStep CreateInstance()
	{	
		return new Scanner2Step();
	}
	#endregion
}
