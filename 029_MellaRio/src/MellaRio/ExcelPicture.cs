/*
 * Declares a picture shape that adds no members to XlsBitmapShape; each of its three internal
 * constructors forwards its arguments unchanged to the matching base constructor.
 */
namespace MellaRio
{
    using MellaRio.Core;
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Shapes;
    using System;

    /// <summary>
    /// Represents a <see cref="ExcelPicture"/> object.</summary>
    /// <remarks>
    /// <strong>This class is not thread safe.</strong> 
    /// </remarks>
    /// <seealso cref="Collections.PicturesCollection"/>
    public class ExcelPicture : XlsBitmapShape
    {
        internal ExcelPicture(ExcelObjectFactory owner, object primaryKey)
            : base(owner, primaryKey)
        {
        }

        /// <summary>
        /// The attribute exempts this overload, which takes an SpContainerRecord, from CLS
        /// compliance checking.
        /// </summary>
        [CLSCompliant(false)]
        internal ExcelPicture(ExcelObjectFactory owner, object primaryKey, SpContainerRecord propertyNames)
            : base(owner, primaryKey, propertyNames)
        {
        }

        /// <summary>
        /// This type passes the deserialization flag to the base without reading it.
        /// </summary>
        internal ExcelPicture(ExcelObjectFactory owner, object primaryKey, bool from_deserialization)
            : base(owner, primaryKey, from_deserialization)
        {
        }
    }
}
