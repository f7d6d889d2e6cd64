/*
 * Holds chart shadow, perspective, bevel, material and lighting settings, each kept as a 16-bit
 * code behind an enum-typed property. Setters cast the enum down to ushort and getters cast the
 * stored number back. An instance that is never set therefore reads as the enum member numbered 0.
 * Clone copies the whole object field by field.
 */
namespace MellaRio.Core.Spreadsheet.Parser.Biff_Records.Charts
{
    using System;
    public class ShadowOptions : ICloneable
    {
        long m_value;
        ushort m_shadowOuterType;
        string m_text;
        float[] m_values;
        byte m_flags;
        ushort m_shadowInnerType;
        ushort m_prespectiveType;
        ushort m_bevelTopType;
        ushort m_bevelBottomType;
        string m_name;
        ushort m_materialType;
        ushort m_lightingType;


        public XLSXChartShadowOuterType ShadowOuterType
        {
            get
            {
                return (XLSXChartShadowOuterType)this.m_shadowOuterType;
            }
            set
            {
                // The cast keeps only the low 16 bits, so an enum number above 65535 would not
                // read back unchanged.
                this.m_shadowOuterType = (ushort)value;
            }
        }

        public XLSXChartShadowInnerType ShadowInnerType
        {
            get
            {
                return (XLSXChartShadowInnerType)this.m_shadowInnerType;
            }
            set
            {
                this.m_shadowInnerType = (ushort)value;
            }
        }

        public XLSXChartPrespectiveType ShadowPrespectiveType
        {
            get
            {
                return (XLSXChartPrespectiveType)this.m_prespectiveType;
            }
            set
            {
                this.m_prespectiveType = (ushort)value;
            }
        }

        public XLSXChartMaterialType MaterialType
        {
            get
            {
                return (XLSXChartMaterialType)this.m_materialType;
            }
            set
            {
                this.m_materialType = (ushort)value;
            }
        }

        public XLSXChartLightingType LightingType
        {
            get
            {
                return (XLSXChartLightingType)this.m_lightingType;
            }
            set
            {
                this.m_lightingType = (ushort)value;
            }
        }


        /// <summary>
        /// The top and bottom bevels share one enum type but keep separate fields.
        /// </summary>
        public XLSXChartBevelType BevelTopType
        {
            get
            {
                return (XLSXChartBevelType)this.m_bevelTopType;
            }
            set
            {
                this.m_bevelTopType = (ushort)value;
            }
        }

        public XLSXChartBevelType BevelBottomType
        {
            get
            {
                return (XLSXChartBevelType)this.m_bevelBottomType;
            }
            set
            {
                this.m_bevelBottomType = (ushort)value;
            }
        }


        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the m_values array with this instance;
        /// value fields and immutable strings need no deeper copy.
        /// </summary>
        public object Clone() 
        { 
            return MemberwiseClone(); 
        }
        #endregion

    }
}
