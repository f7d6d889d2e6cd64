/*
 * Section holds a nested item collection whose item-type query never returns a value and raises an
 * exception instead.
 */
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;
using WelriTec.Documents;
using System;
using WelriTec.Documents.Watermarks;
using WelriTec.Flags;
using WelriTec.Formatting;

namespace WelriTec
{
    /// <summary>
    /// Represents the section.
    /// </summary>
    public class Section : DocumentContainer, ISection, ISectionPart
    {
        internal class SectionItemCollection : DocumentObjectCollection
        {
            internal SectionItemCollection()
                : base(null)
            { }

            /// <summary>
            /// Every call throws. The message comes from ColumnCollection.b, called with an empty
            /// string and code 3.
            /// </summary>
            protected override Type[] GetItemTypes()
            {
                var code = 3;
                throw new Exception(ColumnCollection.b("", code));
            }
        }
    }
}
