/*
 * Constant host product name and version strings, kept out of COM visibility.
 */
using System;
using System.Runtime.InteropServices;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    [ComVisible(false)]
    public class SwHostInfo
    {
        public const string Product = "Solidworks";
        public const string Version = "Generic";
    }
}
