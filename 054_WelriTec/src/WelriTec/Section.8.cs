/*
 * Nests in Section a document object collection whose item-type query always throws instead of
 * returning types, so any caller that asks it which element types it accepts gets an exception.
 */
using System;

using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// Represents a section in a document.
	/// </summary>
    public class Section : DocumentContainer, ISection, ISectionContent
	{
        internal class ElementTypeCollection : DocumentObjectCollection
        {
            internal ElementTypeCollection() : base(null)
            {
            }

            protected override System.Type[] GetItemTypes()
            {
                // The exception message is built at run time by ColumnCollection.b, which takes
                // the argument 18.
                string valueAssignAndReturnMethod = ColumnCollection.b("℻⅗≩⅙ⅠℌⅣ\u2078⅔≷⅕╓Ⅶ≓ⅎℸⅥ⅝⅂⅋≨⅞≦⅚⅐≲∯ℑ╔Ⅸ≅ₕₜℲ", 18);
                throw new Exception(valueAssignAndReturnMethod);
            }
        }
    }
}
