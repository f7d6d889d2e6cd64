/*
 * Resolves the base styles for a grid style by looking up its base-style name in a shared map and
 * returning the first entries of the chain the map reports. Once Dispose clears the map, lookups
 * return null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
    internal class GridBaseStyleIdentity : StyleResolverBase 
    {
        GridBaseStylesMap m_baseStylesMap;

        public override void Dispose()
        {
            m_baseStylesMap = null;
            GC.SuppressFinalize(this);
        }

        public GridBaseStyleIdentity(GridBaseStylesMap stylesMap)
        {
            this.m_baseStylesMap = stylesMap;
        }
        
        public GridBaseStylesMap BaseStylesMap
        {
            get { return m_baseStylesMap; }
        }

        /// <summary>
        /// Casts info to GridStyleInfo, so any other node type throws InvalidCastException.
        /// </summary>
        public override IStyleNode[] GetMatchingStyles(IStyleNode info)
        {
            if (m_baseStylesMap == null)
            {
                return null;
            }

            string baseStyle;

            GridStyleInfo styleInfo = (GridStyleInfo)(object)info;
            if (styleInfo.HasBaseStyle)
            {
                baseStyle = styleInfo.BaseStyle;
            }
            else
            {
                // A style without a base style is looked up under the empty name.
                baseStyle = "";
            }

            int num;

            GridStyleInfo[] cfcStyleInfoChain = m_baseStylesMap.GetCfcStyleInfoChain(baseStyle, out num);

            // Only the first num entries are copied, so the result's length follows the count from
            // the map, even if the chain array is longer.
            IStyleNode[] result = new IStyleNode[num];
            
            Array.Copy(cfcStyleInfoChain, result, num);
            
            return result; 
        }
        
        public override string ToString()
        {
            return "";
        }

        [ XmlIgnore, Browsable ( false ), DesignerSerializationVisibility ( DesignerSerializationVisibility.Hidden ) ]
        public string Info => ToString();

        /// <summary>
        /// Has no body, so applying a property through this resolver has no effect.
        /// </summary>
        public override void ApplyStyle(BordersCopier info, StyleInfoProperty prop)
        {
        }
    }
}
