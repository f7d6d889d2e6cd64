/*
 * Declares Section as a document container implementing ISection and ISectionMarker, with a nested
 * item collection that refuses to report its permitted item types.
 */
using System;
using WelriTec.Fields;
using Spire.License;
using System.Windows;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents;
namespace WelriTec
{
    /// <summary>
    /// Represents a section in a Word document.
    /// type:Class
    /// namespace:WelriTec
    /// base:DocumentContainer
    /// interface:ISection
    /// </summary>
    public class Section : DocumentContainer, ISection, ISectionMarker
    {
        #region Inner Classes

        internal class SectionItemCollection : DocumentObjectCollection
        {
	    internal SectionItemCollection() : base(null)
	    {
	    }
            protected override Type[] GetCollectionItemTypes()
            {
                // Every call throws, so no caller can get an item-type list from this collection.
                throw new Exception(ColumnCollection.b("", 5));
			}
        }

	#endregion
    }
}
