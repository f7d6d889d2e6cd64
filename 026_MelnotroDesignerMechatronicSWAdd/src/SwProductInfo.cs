/*
 * Constants that name the add-in: the product ID and its "Generic" form, the company, name and
 * feature parts, a title and description, and two GUIDs. ComVisible(false) keeps this class out of
 * COM while its constants feed attributes on COM-visible types.
 */
using System.Runtime.InteropServices;

namespace Melnotro.Designer.Mechatronic.SWAddIn 
{    
    [ComVisible(false)]
    public class SwProductInfo
    {
        /// <summary>
        /// Joins FullName and "Generic" to make FullNameVer.
        /// </summary>
        private const string Dot = ".";
        
        /// <summary>
        /// Fully-qualified product ID.
        /// </summary>
        public const string FullName = "Melnotro.Mechatronic.Solidworks.SWAddIn";

        /// <summary>
        /// The same as <see cref="FullName"/>, but plus "." + "Generic".
        /// </summary>
        public const string FullNameVer = FullName + Dot + "Generic";

        public const string Company = "Melnotro";
        public const string Name = "Mechatronic";
        public const string Feature = "SWAddIn";

        public const string GUID = "DB5C0A5B-0CA7-4576-A0D8-170DA9121A45";
        /// <summary>
        /// The task pane takes this value for its Guid attribute; GUID is a separate identifier.
        /// </summary>
        public const string GUIDPanel = "8AD25282-5F3D-48CF-8871-B51F5407D599";

        public const string Title = "Melnotro CoDesigner";
        public const string Description = "Melnotro MCAD CoDesigner for Solidworks";
    }
}
