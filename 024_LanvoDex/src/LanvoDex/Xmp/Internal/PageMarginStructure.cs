/*
 * Gives typed access to one XMP structure node: two real-valued properties and one text property,
 * each read and written through the base class's simple-property accessors, while overrides supply
 * the prefix and namespace.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

namespace LanvoDex.Xmp.Internal
{
  internal class PageMarginStructure : XmpStructure
  {
    public float LeftMargin
    {
      get { return this.GetSimpleProperty("").GetReal(); }
      set { this.GetSimpleProperty("").SetReal(value); }
    }

    public float TopMargin
    {
      get { return this.GetSimpleProperty("").GetReal(); }
      set { this.GetSimpleProperty("").SetReal(value); }
    }

    public string PageName
    {
      get { return this.GetSimpleProperty("").GetText(); }
      set
      {
        // A null value throws before anything is written, so SetText never receives null.
        if (value == null)
          throw new ArgumentNullException("");
        this.GetSimpleProperty("").SetText(value);
      }
    }

    protected override string DefaultPrefix
    {
      get { return ""; }
    }

    protected override string NamespaceUri
    {
      get { return ""; }
    }

    /// <summary>
    /// All six arguments are passed unchanged to the base constructor.
    /// </summary>
    internal PageMarginStructure(
      XmpMetadata A_0,
      XmlNode A_1,
      string A_2,
      string A_3,
      string A_4,
      bool A_5)
      : base(A_0, A_1, A_2, A_3, A_4, A_5)
    {
    }

    /// <summary>
    /// The override is empty, so this type adds no entity setup of its own.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
  }
}
