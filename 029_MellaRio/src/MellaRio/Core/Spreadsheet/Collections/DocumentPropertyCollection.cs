using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

#region NameSpace

#endregion


#region Content
namespace MellaRio.Core.Spreadsheet.Collections
{
	/// <summary>
	/// Custom document properties.
	/// </summary>
    [DefaultMemberAttribute("Item")]
	internal class DocumentPropertyCollection : CollectionExtended<DocumentProperty>, ICustomDocumentProperties
	{
        #region Fields
        //various constants
        internal const string CustomPropertySetIdText = "D5CDD505-2E9C-101B-9397-08002B2CF9AE";
        internal static readonly Guid CustomPropertySetId = new Guid(CellsColor.b("氲氤湽檱浣樰橹湮ꈜꯐୄ罬示ꮘꨀ篌Ꙡ汌䙸缼ℌ唄꘠㙔帄匨Ԁ韬　㍘ꨬ刼鳐ꈸ紌㬼", 18));

        private Dictionary<string, DocumentProperty> properties = new Dictionary<string, DocumentProperty>();
        #endregion

        #region Ctor
        internal DocumentPropertyCollection(ApplicationImplementation application, object parent)
            : base(application, parent)
        {
        }
        #endregion

    
        #region ICustomDocumentProperties Members

        /// <summary>
        /// Gets or sets specified document property.
        /// </summary>
        /// <returns>Returns specified document property.</returns>
        /// <remarks>Adds a new document property if specified document property is not found.</remarks>
        /// <param name="name">Document property name.</param>
        IDocumentProperty ICustomDocumentProperties.this[string name]
        {
            get
            {
                IDocumentProperty property = FindProperty(name);
                if (property == null)
                    return AddProperty(name);

                return property;
            }
        }

        /// <summary>
        /// Gets or sets document property at the specified index.
        /// </summary>
        /// <param name="index">Property index.</param>
        /// <returns>Returns document property at the specified index.</returns>
        IDocumentProperty ICustomDocumentProperties.this[int index]
        {
            get
            {
                if (index < 0 || index > Count - 1)
                    throw new ArgumentOutOfRangeException(CellsColor.b("몑㊓뎕堗髙䡛ꢝ쒟෡㢡㞣ꂥ⪧ꚩ䪫Ⲭ斯煱", 11), CellsColor.b(@"䡢貓\star踕\star꩗椙\star逛鰝\staݟ襡", 11));

                return (IDocumentProperty)InnerList[index];
            }
        }

        internal IDocumentProperty FindProperty(string name)
        {
            DocumentProperty a = null;
            properties.TryGetValue(name, out a);
            return a;
        }

        public void Remove(string name)
        {
            DocumentProperty a;
            if (properties.TryGetValue(name, out a))
            {
                properties.Remove(name);
                Remove(a);
            }
        }

        /// <summary>
        /// Adds new document preoprety.
        /// </summary>
        /// <param name="name">Document property name.</param>
        /// <returns>Returns newly added document property.</returns>
        public IDocumentProperty AddProperty(string name)
        {
            var a = new DocumentProperty(name, null);
            properties.Add(name, a);
            base.Add(a);
            return a;
        }

        /// <summary>
        /// Determines whether specified document property exists in this collection.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <returns>A value indicating whether specified document property exists.</returns> 
        public bool Contains(string name)
        {
            return properties.ContainsKey(name);
        }

        #endregion

        internal void WriteSection(PropertySection section)
        {
            XlsBuiltInDocumentProperties.bdw(section, CustomPropertySetId, properties, List, true, false);
        }

        #region Collection overrides
        protected override void OnClearComplete()
        {
            properties.Clear();
        }
        #endregion
	}
}
#endregion
