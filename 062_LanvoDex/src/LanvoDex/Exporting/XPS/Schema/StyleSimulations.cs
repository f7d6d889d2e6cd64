namespace LanvoDex.Exporting.XPS.Schema {
    using System.Xml.Serialization;
    

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum StyleSimulations {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        ItalicSimulation,
        
        /// <remarks/>
        BoldSimulation,
        
        /// <remarks/>
        BoldItalicSimulation,
    }
}
