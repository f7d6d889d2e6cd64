/*
 * Defines Section as a DocumentContainer that implements ISection and sprῼ, and holds a nested
 * collection class for sections.
 */
#region Using
using System;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Tables;
#endregion
#pragma warning disable 0109
namespace WelriTec
{
	public class Section : DocumentContainer, ISection, sprῼ
	{


        #region Collections.SectionCollection
        /// <summary>
        /// Built with no document; the cast to Document only selects the base constructor overload.
        /// </summary>
        internal class SectionCollection : DocumentObjectCollection
        {
            #region Constructors
            internal SectionCollection()
                : base((Document)null)
            {
            }
            #endregion

            #region Abstract methods
            /// <summary>
            /// The tag name, item creation and known types all throw, so any XML reading through
            /// this collection stops with an exception.
            /// </summary>
            protected override string GetTagItemName()
            {
                throw new Exception(sprồ.null_msg);
            }

            protected override OwnerHolder CreateItem(IXDLSContentReader reader)
            {
                throw new Exception(sprồ.null_msg);
            }

            protected override Type[] KnownTypes
            {
                get { throw new Exception(sprồ.null_msg); }
            }
            #endregion
        }
        #endregion
	}
}
