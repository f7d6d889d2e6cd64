namespace LanvoDex.Exporting.XPS.Schema {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum DashCap {

        /// <remarks/>
        Flat,

        /// <remarks/>
        Round,

        /// <remarks/>
        Square,

        /// <remarks/>
        Triangle,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum EdgeMode {

        /// <remarks/>
        Aliased,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum FillRule {

        /// <remarks/>
        EvenOdd,

        /// <remarks/>
        NonZero,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06/documentstructure")]
    public enum FragmentType {

        /// <remarks/>
        Content,

        /// <remarks/>
        Header,

        /// <remarks/>
        Footer,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum LineCap {

        /// <remarks/>
        Flat,

        /// <remarks/>
        Round,

        /// <remarks/>
        Square,

        /// <remarks/>
        Triangle,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum LineJoin {

        /// <remarks/>
        Miter,

        /// <remarks/>
        Bevel,

        /// <remarks/>
        Round,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum MappingMode {

        /// <remarks/>
        Absolute,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum SpreadMethod {

        /// <remarks/>
        Pad,

        /// <remarks/>
        Reflect,

        /// <remarks/>
        Repeat,

        /// <remarks/>
        None,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum SweepDirection {

        /// <remarks/>
        Clockwise,

        /// <remarks/>
        Counterclockwise,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum TileMode {

        /// <remarks/>
        None,

        /// <remarks/>
        Tile,

        /// <remarks/>
        FlipX,

        /// <remarks/>
        FlipY,

        /// <remarks/>
        FlipXY,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/xps/2005/06")]
    public enum ViewUnits {

        /// <remarks/>
        Absolute,
    }
}
