/*
 * Declares the collection type that holds a section body's items, limiting its contents to
 * paragraphs, tables, bookmark starts and ends, comment marks, block content controls and editable
 * range starts.
 */
using System;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;


namespace WelriTec
{
	///<summary>
	///Represents a section in a Word document.
	///</summary>

	public partial class Section: DocumentContainer,ISection,ISectionContent
	{
        #region Section Body
        internal class SectionItemCollection : DocumentObjectCollection
        {
            /// <summary>
            /// Passes null to the base constructor, so the collection starts with no owner given.
            /// </summary>
            internal SectionItemCollection():base(null)
            {
                
            }
            /// <summary>
            /// Both XDLS hooks throw, so this collection cannot name or create items from an XDLS
            /// reader.
            /// </summary>
            protected override string GetTagItemName()
            {
                throw new Exception("No Such Item");
            }
            protected override OwnerHolder CreateItem(IXDLSContentReader reader)
			{
				throw new Exception("No Such Item");				
			}

			protected override Type[] GetCollectionItemsTypes()
			{
				// A new array is built on every call, so a caller that changes it does not alter
				// the allowed types.
				Type[] types = {
                        typeof(Paragraph),
                        typeof(Table),
                        typeof(BookmarkStart),
                        typeof(BookmarkEnd),
                        typeof(CommentMark)	,					   
						typeof(BlockContentControl),typeof(EditableRangeStart)                        
					};

				return types;
			}
        }
        #endregion
	}
}
