using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;

namespace LanvoDex.Exporting.XPS.Schema {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06/documentstructure", IncludeInSchema=false)]
    public enum ItemsChoiceType
    {
        
        /// <remarks/>
        FigureStructure,
        
        /// <remarks/>
        ListStructure,
        
        /// <remarks/>
        ParagraphStructure,
        
        /// <remarks/>
        TableStructure,
    }

}
