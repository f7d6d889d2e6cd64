/*
 * Keeps one template per document for a field and draws the field's text into it instead of
 * straight onto the page. PerformDraw handles two kinds of page, PdfNewPage and PdfPageWidget. For
 * each, it finds the owning document, gets the text from the subclass's GetValue, and looks up
 * that document's template in a dictionary. The first draw for a document creates and fills the
 * template. Later draws redraw its text only when GetName differs from the current value. A list
 * of canvases already drawn on stops the template from being placed twice on the same canvas.
 */
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.Graphics;
using System.Collections.Generic;

namespace LanvoDex.AutomaticFields
{
  public abstract class PdfSingleValueField : PdfDynamicField
  {   
    #region Fields
    /// <summary>
    /// Keyed by document instance, so every page of one document that shows this field uses the
    /// same template.
    /// </summary>
    private Dictionary<PdfDocumentBase, TemplateReference> documentTemplatesDictionary = new Dictionary<PdfDocumentBase, TemplateReference>();
    /// <summary>
    /// Checked before each DrawTemplate call, so repeated draws onto the same canvas add no second
    /// copy; lookup is a linear scan.
    /// </summary>
    private List<PdfCanvas> drawedGraphicsCollection = new List<PdfCanvas>();
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSingleValueField"/> class.
    /// </summary>
    public PdfSingleValueField()
      : base()
    {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSingleValueField"/> class.
    /// </summary>
    /// <param name="font">TThe font of group field.</param>
    public PdfSingleValueField(PdfFontBase font)
      : base(font)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSingleValueField"/> class.
    /// </summary>
    /// <param name="font">The font of group field.</param>
    /// <param name="brush">The brush.</param>
    public PdfSingleValueField(PdfFontBase font, PdfBrush brush)
      : base(font, brush)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSingleValueField"/> class.
    /// </summary>
    /// <param name="font">The font of group field.</param>
    /// <param name="bounds">The field bounds.</param>
    public PdfSingleValueField(PdfFontBase font, RectangleF bounds)
      : base(font, bounds)
    {
    }
    #endregion

    #region Methods

    /// <summary>
    /// Pages that are neither PdfNewPage nor PdfPageWidget match neither branch, so nothing is
    /// drawn for them. The scaling factors multiply the template size: a 100 by 20 template at
    /// scaling 0.5 is placed at 50 by 10.
    /// </summary>
    protected internal override void PerformDraw(PdfCanvas graphics, PointF location, float scalingX, float scalingY)
    {
      if(graphics.Page is PdfNewPage)
      {
        base.PerformDraw(graphics, location, scalingX, scalingY);
        PdfNewPage page = PdfDynamicField.GetNewPage(graphics);
        PdfDocumentBase document;
        string value;

        // The section's document becomes the dictionary key when it is a PdfNorvoTor; otherwise
        // the page's own Document is the key.
        if(page.Section.Document is PdfNorvoTor)
        {
          document = page.Section.Document as PdfNorvoTor;
          base.PerformDraw(graphics, location, scalingX, scalingY);
          PdfDynamicField.GetNewPage(graphics);
          value = GetValue(graphics);
        }
        else
        {
          document = page.Document;
          value = GetValue(graphics);
        }

        // On the first draw for this document, the template is stored with the current value,
        // filled and placed, and the method returns before the reuse steps below.
        if(!this.documentTemplatesDictionary.ContainsKey(document))
        {
          PdfTemplate newTemplate = new PdfTemplate(GetSize());
          this.documentTemplatesDictionary[document] = new TemplateReference(newTemplate, value);
          newTemplate.Graphics.DrawString(
              value,
              GetFont(),
              Pen,
              GetBrush(),
              new RectangleF(PointF.Empty, GetSize()),
              StringFormat);

          // The placement point is the caller's location plus the field's own Location, so (10,
          // 20) plus (5, 5) places it at (15, 25).
          graphics.DrawTemplate(newTemplate,
              new PointF(location.X + Location.X, location.Y + Location.Y),
              new SizeF(newTemplate.Width * scalingX, newTemplate.Height * scalingY));

          drawedGraphicsCollection.Add(graphics);
          return;
        }

        TemplateReference template = this.documentTemplatesDictionary[document];

        // Resetting to the current size before drawing clears the old text, so a changed value is
        // not drawn over the previous one.
        if(template.GetName() != value)
        {
          SizeF size = GetSize();
          template.GetTemplate().Reset(size);
          template.GetTemplate().Graphics.DrawString(value, GetFont(), Pen, GetBrush(), new RectangleF(PointF.Empty, size), StringFormat);
        }

        if(drawedGraphicsCollection.Contains(graphics))
          return;

        graphics.DrawTemplate(template.GetTemplate(), new PointF(location.X + Location.X, location.Y + Location.Y),
            new SizeF(template.GetTemplate().Width * scalingX, template.GetTemplate().Height * scalingY));

        drawedGraphicsCollection.Add(graphics);
      }
      else if(graphics.Page is PdfPageWidget)
      {
        base.PerformDraw(graphics, location, scalingX, scalingY);
        PdfPageWidget page = PdfDynamicField.GetPageWidget(graphics);
        // This result is used as the dictionary key for widget pages.
        PdfNorvoTor document = page.Document as PdfNorvoTor;
        string value = GetValue(graphics);

        // These are the same create-or-reuse steps as the PdfNewPage branch, but here the reuse
        // path ends in an else instead of an early return.
        if(!this.documentTemplatesDictionary.ContainsKey(document))
        {
          PdfTemplate template = new PdfTemplate(GetSize());
          this.documentTemplatesDictionary[document] = new TemplateReference(template, value);
          template.Graphics.DrawString(
              value,
              GetFont(),
              Pen,
              GetBrush(),
              new RectangleF(PointF.Empty, GetSize()),
              StringFormat);

          graphics.DrawTemplate(template,
              new PointF(location.X + Location.X, location.Y + Location.Y),
              new SizeF(template.Width * scalingX, template.Height * scalingY));

          drawedGraphicsCollection.Add(graphics);
        }
        else
        {
          TemplateReference template = this.documentTemplatesDictionary[document];

          if(template.GetName() != value)
          {
            SizeF size = GetSize();
            template.GetTemplate().Reset(size);
            template.GetTemplate().Graphics.DrawString(value, GetFont(), Pen, GetBrush(), new RectangleF(PointF.Empty, size), StringFormat);
          }

          if(!drawedGraphicsCollection.Contains(graphics))
          {
            graphics.DrawTemplate(template.GetTemplate(),
                new PointF(location.X + Location.X, location.Y + Location.Y),
                new SizeF(template.GetTemplate().Width * scalingX, template.GetTemplate().Height * scalingY));

            drawedGraphicsCollection.Add(graphics);
          }
          return;
        }
      }
    }

    #endregion
 
  }
}
