/*
 * Holds the formatting of one table style: four format containers (paragraph, the CharacterFormat2
 * from GetListFormat, the BorderFormat from GetShading and the BorderFormat3 from GetBorders) plus
 * a dictionary of TableStyleImpl entries keyed by BorderStyle3. The constructor builds the
 * containers and hands each this style through aou. ApplyBaseStyle chains them to the base table
 * style's matching containers, while CopyFormattingFrom and CloneImpl copy them into this or a new
 * style. GetAttributes finds or creates the entry for a key and returns one of its three attribute
 * collections. Close releases everything and nulls the fields, so the style is not meant to be
 * used afterwards.
 */
using System;
using System.Collections.Generic;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
	internal partial class TableStyleDefinition : Style, ITableStyleHost
	{
        [global::System.Runtime.CompilerServices.SpecialName]
		internal override ParagraphFormat GetParagraphFormat()
        {
            return m_ParaPr;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
		internal override CharacterFormat GetCharacterFormat()
        {
            return m_chFormat;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
		
	 public ParagraphFormat ParaFormat()
        {
            return m_ParaPr;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
		
	 public ListFormat ListFormat()
        {
            // Created on the first call and the same instance returned after that; Close nulls it,
            // so a later call would build a new one.
            if (pfl == null)
            {
                pfl = new ListFormat(Document, this);
            }

            return pfl;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
		
	 public CharacterFormat2 GetListFormat()
        {
            return pfm;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
		
	 public BorderFormat GetShading()
        {
            return pfn;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
		
	 public BorderFormat3 GetBorders()
        {
            return pfo;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
		internal TableStyleDefinition BaseTableStyle()
        {
            // Yields null both when there is no base style and when the base style is some other
            // style kind.
            return BaseStyle as TableStyleDefinition;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
		public override StyleType GetStyleType()
        {
            return StyleType.TableStyle;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
		internal Dictionary<BorderStyle3, TableStyleImpl> Entries()
        {
            return pfp;
        }
        internal TableStyleDefinition(Interface.IDocument A_0)
            : base((Document)A_0)
        {

            pfp = new Dictionary<BorderStyle3, TableStyleImpl>();
            m_ParaPr = new ParagraphFormat(Document);

            m_ParaPr.aou(this);

            pfm = new CharacterFormat2(Document);
            pfm.aou(this);
            pfn = new BorderFormat(Document);
            pfn.aou(this);
            pfo = new BorderFormat3(Document);
            pfo.aou(this);
        }

        internal TableStyleImpl AddEntry(BorderStyle3 A_0)
        {
            TableStyleImpl propertyContainer = new TableStyleImpl(A_0, Document);
            // Dictionary.Add throws ArgumentException if the key is already present; GetOrAddEntry
            // is the path that reuses an existing entry.
            pfp.Add(A_0, propertyContainer);
            return propertyContainer;
        }
        public override void ApplyBaseStyle(string A_0)
        {
            if (BaseStyle != null)
            {
                // Casts BaseStyle directly, so a base style that is not a TableStyleDefinition
                // throws InvalidCastException here rather than returning null as BaseTableStyle
                // does; the base call below runs after the four containers are linked.
                m_ParaPr.ApplyBase(((TableStyleDefinition)BaseStyle).ParaFormat());
                pfm.ApplyBase(((TableStyleDefinition)BaseStyle).GetListFormat());
                pfn.ApplyBase(((TableStyleDefinition)BaseStyle).GetShading());
                pfo.ApplyBase(((TableStyleDefinition)BaseStyle).GetBorders());
            }
            base.ApplyBaseStyle(A_0);
        }
        internal void CopyFormattingFrom(TableStyleDefinition A_0)
        {
            // A null source leaves this style unchanged.
            if (A_0 != null)
            {
                A_0.m_ParaPr.CopyPropertiesTo(m_ParaPr);
                // For the three non-paragraph containers, the excluded keys are removed from this
                // style's own container before copying, so their old values don't survive unless
                // the copy sets them again; the paragraph container skips this step.
                RemoveExcludedAttributes(pfm);
                A_0.pfm.CopyPropertiesTo(pfm);
                RemoveExcludedAttributes(pfn);
                A_0.pfn.CopyPropertiesTo(pfn);
                RemoveExcludedAttributes(pfo);
                A_0.pfo.CopyPropertiesTo(pfo);
            }
        }
        /// <summary>
        /// Removes a fixed set of five attribute keys from the given container; CopyFormattingFrom
        /// calls it on the target before each copy.
        /// </summary>
        private void RemoveExcludedAttributes(FormatBase A_0)
        {
            A_0.Remove(4340);
            A_0.Remove(4020);
            A_0.Remove(4320);
            A_0.Remove(4300);
            A_0.Remove(4310);
        }
        public override IStyle Clone()
        {
            return (TableStyleDefinition)CloneImpl();
        }
        internal WordAttrCollection GetAttributes(BorderStyle3 A_0, CommentState A_1)
        {
            TableStyleImpl propertyContainer = GetOrAddEntry(A_0);
            // Char gives RunPr, Par gives ParaPr and Style gives CharacterFormatAccessor(); any
            // other value throws InvalidOperationException, but only after GetOrAddEntry has
            // already added an entry for the key.
            switch (A_1)
            {
                case CommentState.Char:
                    return propertyContainer.RunPr;
                case CommentState.Par:
                    return propertyContainer.ParaPr;
                case CommentState.Style:
                    return propertyContainer.CharacterFormatAccessor();
            }
            throw new InvalidOperationException();
        }
        private TableStyleImpl GetOrAddEntry(BorderStyle3 A_0)
        {
            TableStyleImpl propertyContainer = TryGetEntry(A_0);
            if (propertyContainer == null)
            {
                propertyContainer = new TableStyleImpl(A_0, Document);
                pfp.Add(A_0, propertyContainer);
            }

            return propertyContainer;
        }
        internal TableStyleImpl TryGetEntry(BorderStyle3 A_0)
        {
            // Looks up without creating, so callers can test for a missing entry by the null
            // result.
            if (pfp.ContainsKey(A_0))
            {
                return pfp[A_0];
            }

            return null;
        }
        protected override object CloneImpl()
        {
            TableStyleDefinition obj = (TableStyleDefinition)base.CloneImpl();

            // Each container is a new instance filled with ImportContainer from this style and
            // handed the clone through aou, so the copy shares no container objects with the
            // source; only the paragraph container also gets jdf.
            obj.m_ParaPr = new ParagraphFormat(Document);
            obj.m_ParaPr.ImportContainer(ParaFormat());
            obj.m_ParaPr.jdf(ParaFormat());
            obj.m_ParaPr.aou(obj);
            
            obj.pfm = new CharacterFormat2(Document);
            obj.pfm.ImportContainer(GetListFormat());
            obj.pfm.aou(obj);
            obj.pfn = new BorderFormat(Document);
            obj.pfn.ImportContainer(GetShading());
            obj.pfn.aou(obj);
            obj.pfo = new BorderFormat3(Document);
            obj.pfo.ImportContainer(GetBorders());
            obj.pfo.aou(obj);

            if (pfp != null)
            {
                // Null entries are skipped and keys already in the clone's dictionary are left as
                // they are; every other entry is added as its own Clone().
                foreach (KeyValuePair<BorderStyle3, TableStyleImpl> kVP in pfp)
                {
	   if (kVP.Value == null)
	   {
		   continue;
	   }
                    if (obj.pfp.ContainsKey(kVP.Key))
                    {
                        continue;
                    }
                        TableStyleImpl container =
                            (TableStyleImpl)kVP.Value.Clone();
                    obj.pfp.Add(kVP.Key, container);
                }
            }
            return obj;
        }
        internal override void Close()
        {
            // Entries are closed before the dictionary is cleared and nulled, and the null checks
            // make a second Close do nothing for these fields.
            base.Close();

            if (m_ParaPr != null)
            {
                m_ParaPr.Close();
                m_ParaPr = null;
            }
            if (pfp != null)
            {
                foreach (KeyValuePair<BorderStyle3, TableStyleImpl> kVP in pfp)
                {
                    if (kVP.Value != null)
                    {
                        kVP.Value.Close();
                    }
                }
            }

            if (pfl != null)
            {
                pfl.Close();
                pfl = null;
            }

            if (pfp != null)
            {
                pfp.Clear();
                pfp = null;
            }

            if (pfn != null)
            {
                pfn.Close();
                pfn = null;
            }

            if (pfo != null)
            {
                pfo.Close();
                pfo = null;
            }

            if (pfm != null)
            {
                pfm.Close();
                pfm = null;
            }
        }
    }
}
