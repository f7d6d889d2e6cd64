/*
 * Resolves an element that names one part, follows an attribute on that part's root to a second
 * part, and parses the second part's elements into an sprᲃ collection. Control runs from ᜀ(rk)
 * through LoadReferencedPart and LoadPart to ReadPartContent. Each item is read by a lazily
 * created anw reader. For labeled and styled items, every label then receives a format built by
 * CreateLabelFormat. That format starts from a default label format that is built once and cached.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class spr᮫ : ru
{
    /// <summary>
    /// Compared with scVal.ᜂ() in CreateLabelFormat to pick between the two ano constructions.
    /// </summary>
    private const float LightColorThreshold = 0.238f;
    private anw partReader;
    private sprᤢ defaultLabelFormat;

    public spr᮫(sprᴅ context)
      : base(context)
    {
    }

    /// <summary>
    /// Created on first use from jhk() and reused for every item read afterwards.
    /// </summary>
    private anw GetPartReader()
    {
      if (this.partReader == null) {
        this.partReader = new anw(this.jhk());
      }
      return this.partReader;
    }

    /// <summary>
    /// Built once from the theme's MinorAscii font, a fallback font name when sprḬ.ᜋ rejects that
    /// font, and the theme Text1 color as fill.
    /// </summary>
    private sprᤢ GetDefaultLabelFormat()
    {
      if (this.defaultLabelFormat == null)
      {
        this.defaultLabelFormat = new sprᤢ();
        this.defaultLabelFormat.ᜀ(new sprᨃ());
        this.defaultLabelFormat.ᜃ().ᜁ(this.jhk().ᜂ().ᜀ(ThemeFont.MinorAscii));
        if (!sprḬ.ᜋ(this.defaultLabelFormat.ᜃ().ᜀ()))
        {
          this.defaultLabelFormat.ᜃ().ᜁ(PdfNamedAction.b("", 18));
        }
        this.defaultLabelFormat.ᜀ((ez) new md(this.jhk().ᜂ().ᜀ(ThemeColor.Text1)));
      }
      return this.defaultLabelFormat;
    }

    /// <summary>
    /// Returns null unless the reader is on the expected element. Otherwise it scans the children,
    /// keeps the one value that names the referenced part, and loads that part after the scan ends.
    /// A missing name gives a null result.
    /// </summary>
    internal sprᲃ ᜀ(rk reader)
    {
      if (reader.ᜎ() != PdfNamedAction.b("", 10))
        return (sprᲃ) null;
      string partName = (string) null;
      while (reader.ᜉ())
      {
        string elementName = reader.ᜎ();
        if (elementName == null)
          continue;
        if (elementName == PdfNamedAction.b("", 10))
          reader.ᜆ();
        else if (elementName == PdfNamedAction.b("", 10))
          partName = reader.ᜆ();
        else if (elementName == PdfNamedAction.b("", 10))
          reader.ᜆ();
        else if (elementName == PdfNamedAction.b("", 10))
          reader.ᜆ();
      }
      return this.LoadReferencedPart(partName);
    }

    /// <summary>
    /// The first part's root carries an attribute whose value names the part that is actually
    /// parsed. A missing attribute leaves innerXml null, and LoadPart then returns null through
    /// LoadXmlDocument.
    /// </summary>
    private sprᲃ LoadReferencedPart(string partName)
    {
      if (!sprḬ.ᜋ(partName))
        return (sprᲃ) null;
      XmlDocument xmlDocument = this.LoadXmlDocument(partName);
      if (xmlDocument == null)
        return (sprᲃ) null;
      string innerXml = (string) null;
      XmlAttribute xmlAttribute = (XmlAttribute) spr៩.ᜀ(xmlDocument.DocumentElement, PdfNamedAction.b("", 3), (Hashtable) null);
      if (xmlAttribute != null)
        innerXml = xmlAttribute.Value;
      return this.LoadPart(innerXml);
    }

    private sprᲃ LoadPart(string partName)
    {
      XmlDocument document = this.LoadXmlDocument(partName);
      if (document == null)
        return (sprᲃ) null;
      // Replaces the current reader with one over the loaded document, so jhi and the jhm and jhn
      // calls below read this part.
      this.jhl(new rk(spr៩.ᜀ(document), (Hashtable) null));
      if (jhi.ᜎ() != PdfNamedAction.b("", 9))
        return (sprᲃ) null;
      sprᲃ result = new sprᲃ();
      while (jhi.ᜁ(PdfNamedAction.b("", 9)))
      {
        string elementName = jhi.ᜎ();
        if (elementName == PdfNamedAction.b("", 9))
          this.ReadPartContent(result);
        else
          this.jhm();
      }
      return result;
    }

    private void ReadPartContent(sprᲃ result)
    {
      // Null names and names absent from the map go to jhn. The map is a shared static field that
      // is built on the first call.
      while (jhi.ᜁ(PdfNamedAction.b("", 13)))
      {
        string elementName = jhi.ᜎ();
        if (elementName == null)
        {
          this.jhn();
          continue;
        }
        if (cll.ᡭ == null)
        {
          Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
          dictionary.Add(PdfNamedAction.b("", 13), 0);
          dictionary.Add(PdfNamedAction.b("", 13), 1);
          dictionary.Add(PdfNamedAction.b("", 13), 2);
          dictionary.Add(PdfNamedAction.b("", 13), 3);
          dictionary.Add(PdfNamedAction.b("", 13), 4);
          dictionary.Add(PdfNamedAction.b("", 13), 5);
          cll.ᡭ = dictionary;
        }
        int num;
        if (!cll.ᡭ.TryGetValue(elementName, out num))
        {
          this.jhn();
          continue;
        }
        // Codes 0 and 1 share the styled path, 2 is a labeled item, 3 is a simple item, and 4 and
        // 5 go to jhm.
        switch (num)
        {
          case 0:
            this.ReadStyledItem(result);
            break;
          case 1:
            this.ReadStyledItem(result);
            break;
          case 2:
            this.ReadLabeledItem(result);
            break;
          case 3:
            this.ReadSimpleItem(result);
            break;
          case 4:
            this.jhm();
            break;
          case 5:
            this.jhm();
            break;
          default:
            this.jhn();
            break;
        }
      }
    }

    /// <summary>
    /// Returns null for names that sprḬ.ᜋ rejects. Otherwise it fetches the document by name from
    /// jhk().ᜁ() and, when one is found, calls ᜁ(partName) on that same object.
    /// </summary>
    private XmlDocument LoadXmlDocument(string partName)
    {
      if (!sprḬ.ᜋ(partName))
        return (XmlDocument) null;
      XmlDocument document = this.jhk().ᜁ().ᜄ(partName);
      if (document != null)
        this.jhk().ᜁ().ᜁ(partName);
      return document;
    }

    private void ReadSimpleItem(sprᲃ result)
    {
      axu item = this.GetPartReader().ᜀ().ᜀ(this.jhj());
      result.ᜀ((spr᩠) item);
    }

    private void ReadLabeledItem(sprᲃ result)
    {
      sprᨡ item = this.GetPartReader().ᜀ(this.jhj());
      result.ᜀ((spr᩠) item);
      // Labeled items carry no style, so a fresh sprồ is passed. CreateLabelFormat then returns
      // the cached default unless that style's ᜀ() is non-null.
      this.ApplyLabelFormat(item.ᜄ(), (fe) item, item.ᜀ(), (sprồ) new sprồ());
    }

    private void ReadStyledItem(sprᲃ result)
    {
      spr᷿ item = this.GetPartReader().ᜁ().ᜀ(this.jhj());
      result.ᜀ((spr᩠) item);
      this.ApplyLabelFormat(item.ᜁ(), (fe) item, item.ᜀ(), item.ᜋ());
    }

    private void ApplyLabelFormat(sprῥ labels, fe owner, ez fill, sprồ style)
    {
      if (labels == null)
        return;
      // One format instance is built per item and assigned to all of its labels.
      sprᤢ indexProperties = this.CreateLabelFormat(owner, fill, style);
      foreach (wu label in labels.ᜂ().ᜂ())
      {
        label.ᜂ().ᜈ().ᜀ(indexProperties);
      }
    }

    private sprᤢ CreateLabelFormat(fe owner, ez fill, sprồ style)
    {
      // With no style value, the shared cached default itself is returned, not a copy.
      if (style == null || style.ᜀ() == null)
        return this.GetDefaultLabelFormat();
      sprᤢ dataFormat = new sprᤢ();
      // Starts from the default format, then overrides the fill when the style supplies a value.
      dataFormat.ᜀ(this.GetDefaultLabelFormat());
      if (style.ᜀ().ᜁ() != null)
        dataFormat.ᜀ((ez) new md(style.ᜀ().ᜁ()));
      atv scVal = this.GetFillColor(owner, fill, style);
      atv j = ((md) dataFormat.rbe()).ᜁ().ᜀ(this.jhk().ᜂ(), (fg) null);
      // When atv.ᜁ holds for the fill color and the resolved label color, the label fill is
      // replaced with an ano color. The branch depends on scVal.ᜂ(): for example, 0.5 takes the
      // first branch and 0.1 the second.
      if (atv.ᜁ(scVal, j))
      {
        ano ano;
        if (scVal.ᜂ() > LightColorThreshold)
          ano = new ano(PdfNamedAction.b("", 2));
        else
          ano = new ano(PdfNamedAction.b("", 2));
        dataFormat.ᜀ((ez) new md((acv) ano));
      }
      return dataFormat;
    }

    private atv GetFillColor(fe owner, ez fill, sprồ style)
    {
      if (style == null)
        style = new sprồ();
      // A null fill yields atv.ទ without building a bpl.
      if (fill == null)
        return atv.ទ;
      bpl bpl = new bpl(owner, this.jhk(), style);
      return fill.ᜀ((ye) bpl);
    }
}
