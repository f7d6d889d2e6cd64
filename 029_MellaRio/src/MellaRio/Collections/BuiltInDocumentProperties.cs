/*
 * Public wrapper over the core built-in document properties collection; it adds nothing but an
 * internal constructor.
 */
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Collections
{
    /// <summary>
    /// Build-in document propertis.
    /// </summary>
    public class BuiltInDocumentProperties : XlsBuiltInDocumentProperties
    {
        /// <summary>
        /// Being internal, only this assembly can create instances.
        /// </summary>
        internal BuiltInDocumentProperties(ExcelObjectFactory parent, object owner)
            : base(parent, owner)
        { 
        
        }
    }
}
