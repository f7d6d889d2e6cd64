using System;
using System.Collections;
using LanvoDex;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using System.Text;

namespace LanvoDex
{
	/// <summary>
    /// This class may be removed in the future, please use <see cref="LanvoDex.Graphics.Layer.PdfLayer"/> class instead.
	/// </summary>
    [System.Obsolete("This class may be removed in the future, please use LanvoDex.Graphics.Layer.PdfLayer class instead.")]
	public class PdfPageLayer : IAutomaticFieldCollection
	{
		private float m_indent;
		private PdfPageBase m_page;
		private byte m_options;
		private PdfCanvas m_graphics;
		private ContentStream m_stream;
		private PdfGraphicsState m_state;
		private bool m_isNewScope;
		private bool m_isStart;
		private PdfColorSpace m_colorspace;
		private string m_layerId;
		private string m_name;
		private PdfPageLayerCollection m_layers;
		internal PdfColorSpace Colorspace
		{
			get
			{
				return m_colorspace;
			}
			set
			{
				m_colorspace = value;
			}
		}

		internal bool isModified;

		private IContentElementList m_command = null;
		private bool m_isCommandChanged = false;
	    private bool visible = true;

		internal IContentElementList Records
		{
			get
			{
				return this.m_command;
			}
			set
			{
				this.m_command = value;
				this.m_isCommandChanged = true;

				WriteRecords();
			}
		}

		internal void ReadRecords()
		{
			if (!isActive)
			{
				ContentParser parser = new ContentParser(m_stream.DataBytes);
				this.m_command = parser.Parse();
			}
		}

		internal bool isActive = true;

		internal bool HasRecords()
		{
			if (!isActive)
			{
				if (this.m_command != null)
				{
					if (this.m_command.Count == 0)
						return true;
				}
			}
			return false;
		}

		internal void WriteRecords()
		{
			if (this.m_isCommandChanged == true && !isActive && !HasRecords())
			{
				string content = m_command.Save();
				this.m_stream.DataBytes = System.Text.Encoding.Default.GetBytes(content);
			}
		}


		/// <summary>
		/// Gets the owner page of the layer.
		/// </summary>
        /// <value>The layer's <see cref="LanvoDex.PdfPageBase"/> object.</value>
		public PdfPageBase Page
		{
			get
			{
				return m_page;
			}
		}

		/// <summary>
		/// Gets or sets the unique id of the layer.
		/// </summary>
		/// <value>The layer id.</value>
		internal string LayerId
		{
			get
			{
				return m_layerId;
			}
			set
			{
				m_layerId = value;
			}
		}

		/// <summary>
		/// Gets or sets the layer name.
		/// </summary>
		/// <value>The layer name.</value>
		internal string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the layer should be visible when the document is opened.
		/// </summary>
		/// <value>True if the layer is visible.</value>
		internal bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		/// <summary>
		/// Gets the graphics context of the current layer.
		/// </summary>
		public PdfCanvas Graphics
		{
			get
			{
				if (m_graphics == null)
				{
					Stamp(this.Page);
				}
				else if (m_isNewScope)
				{
					Stamp(this.Page);
				}
				return m_graphics;
			}
		}

		internal PdfPageLayer CreateEmptyLayer()
		{
			PdfPageLayer layer = new PdfPageLayer(m_page);
			layer.Name = string.Empty;
			return layer;
		}

		/// <summary>
		/// Gets a collection of PdfLayerCollection child layers.
		/// </summary>
		internal PdfPageLayerCollection Layers
		{
			get
			{
				if (m_layers == null)
                    m_layers = new PdfPageLayerCollection(Page);
				m_layers.m_parent = true;
				return this.m_layers;
			}
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="LanvoDex.PdfPageLayer"/> class.
		/// </summary>
        /// <param name="page">Document page.</param>
        /// <exception cref="System.ArgumentNullException">page is null</exception>
		public PdfPageLayer(PdfPageBase page)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			m_page = page;
			this.m_isStart = true;
			m_stream = new ContentStream();
		}

		internal PdfPageLayer(PdfPageBase page, ContentStream stream)
		{
			if (page== null)
				throw new ArgumentNullException("page");
			if (stream == null)
                throw new ArgumentNullException("stream");
			m_page = page;
			m_stream = stream;
		}

		internal PdfPageLayer(PdfPageBase page, bool isStart) : this(page)
		{
			m_isStart = isStart;
		}

		internal void InitializeCanvas(PdfPageBase page)
		{
			if (m_graphics != null)
			{
				PdfNewPage npage = page as PdfNewPage;
				m_graphics.Restore();
				m_state = m_graphics.Save();
				if (!string.IsNullOrEmpty(m_name))
				{
					byte[] data = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", 3) + LayerId + PdfNamedAction.DecodeString("", 3));
					m_stream.WriteBytes(data);
				}
				if (page.Origin.X >= 0 && page.Origin.Y >= 0)
				{
					m_graphics.InitializeCoordinates();
				}
				else
				{
					m_graphics.InitializeCoordinates(page);
				}
				if (npage != null)
				{
					RectangleF bounds = npage.Section.GetActualBounds(npage, true);
					PdfMargins margins = npage.Section.PageSettings.Margins;
					if (!m_isStart)
					{
						m_graphics.ClipMargins(bounds.X, bounds.Y, margins.Left, margins.Top, margins.Right, margins.Bottom);
					}
					else if (page.Origin.X >= 0 && page.Origin.Y >= 0)
					{
						m_graphics.ClipBounds(bounds);
					}
				}
			}
		}

		private void Stamp(PdfPageBase page)
        {            
			PdfNewPage npage = page as PdfNewPage;
			m_isNewScope = false;
			if (m_graphics == null)
			{
				PdfCanvas.PdfResourceBase resources = new PdfCanvas.PdfResourceBase(Page.GetResources);
				PdfArray cropBox = page.Dictionary.ResolveOrNull("CropBox", PdfNamedAction.DecodeString("", 8)) as PdfArray;

				float left = cropBox != null ? FontNameUtility.ResolveNumber(cropBox.GetElement(0)).Priority : 0f;
				float bottom = cropBox != null ? FontNameUtility.ResolveNumber(cropBox.GetElement(1)).Priority : 0f;
				float right = cropBox != null ? FontNameUtility.ResolveNumber(cropBox.GetElement(2)).Priority : 0f;
				float top = cropBox != null ? FontNameUtility.ResolveNumber(cropBox.GetElement(3)).Priority : 0f;

				if ((left < 0 || bottom < 0 || right < 0 || top < 0)
					&& Math.Floor(Math.Abs(bottom)) == Math.Floor(page.Size.Height)
					&& Math.Floor(Math.Abs(right)) == Math.Floor(page.Size.Width))
				{
					RectangleF rect = new RectangleF(
						Math.Min(left, right),
						Math.Min(bottom, top),
						Math.Max(left, right),
						Math.Max(bottom, top));

					m_graphics = new PdfCanvas(new SizeF(rect.Width, rect.Height), resources, m_stream);
				}
				else
				{
					m_graphics = new PdfCanvas(page.Size, resources, m_stream);
				}

				if (npage != null)
				{
					PdfSectionCollection sections = npage.Section.Parent;
					if (sections != null)
					{
						m_graphics.ColorSpace = sections.Document.ColorSpace;
						Colorspace = sections.Document.ColorSpace;
					}
				}
				m_stream.AddChanged(new DocumentEventHandler(Attach));
			}

			m_state = m_graphics.Save();

			if (!string.IsNullOrEmpty(m_name))
			{
				byte[] data = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", 8) + LayerId + PdfNamedAction.DecodeString("", 8));
				m_stream.WriteBytes(data);
			}

			if (page.Origin.X >= 0 && page.Origin.Y >= 0)
			{
				m_graphics.InitializeCoordinates();
			}
			else
			{
				m_graphics.InitializeCoordinates(page);
			}

			string rotateKey = PdfNamedAction.DecodeString("", 8);
			if (page.Dictionary.HasName(rotateKey))
			{
				IStatusHolder rotate = page.Dictionary.GetValue(rotateKey);
				if (rotate is PdfReference)
				{
					NumericPrimitive rotation = (rotate as PdfReference).ResolvedObject as NumericPrimitive;
					if (rotation != null)
					{
						if (rotation.Priority == 90f)
						{
							page.Canvas.TranslateTransform(0, page.Size.Height);
							page.Canvas.RotateTransform(-90);
						}
						else if (rotation.Priority == 180f)
						{
							page.Canvas.TranslateTransform(page.Size.Width, page.Size.Height);
							page.Canvas.RotateTransform(-180);
						}
						else if (rotation.Priority == 270f)
						{
							page.Canvas.TranslateTransform(page.Size.Width, 0);
							page.Canvas.RotateTransform(-270);
						}
					}
				}
			}

			if (npage != null)
			{
				RectangleF bounds = npage.Section.GetActualBounds(npage, true);
				PdfMargins margins = npage.Section.PageSettings.Margins;
				if (!m_isStart)
				{
					m_graphics.ClipMargins(bounds.X, bounds.Y, margins.Left, margins.Top, margins.Right, margins.Bottom);
				}
				else if (page.Origin.X >= 0 && page.Origin.Y >= 0)
				{
					m_graphics.ClipBounds(bounds);
				}
			}

            m_graphics.SetTransformation(this);
		}

		#region IAutomaticFieldCollection Members

		IStatusHolder IAutomaticFieldCollection.Element
		{
			get
			{
				return m_stream;
			}
		}

		private void Attach(object sender, DocumentEventArgs args)
		{
			if (this.m_page.Document is LoadedPdfDocument && m_layerId != null && m_layerId != "")
			{
				m_stream.WriteString(PdfNamedAction.DecodeString("", 8));
			}
			if (m_state != null)
			{
                this.Graphics.Restore(m_state);
				m_state = null;
			}
			m_isNewScope = true;
		}

		internal void ResetGraphics()
		{
			if (m_state != null)
			{
				Attach(null, null);
			}
		}
		#endregion
	}
  /// <summary>
  /// Represents the class for stamp collection.
  /// </summary>
  public class PdfStampCollection : PdfCollection
  {
    /// <summary>
    /// Gets the <see cref="PdfPageTemplateElement"/> at the specified index.
    /// </summary>
    public new PdfPageTemplateElement this[int index]
    {
      get
      {
        PdfPageTemplateElement template = this.List[index] as PdfPageTemplateElement;
        return template;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfStampCollection"/> class.
    /// </summary>
    public PdfStampCollection()
    {
    }

    /// <summary>
    /// Adds the specified template to the collection.
    /// </summary>
    /// <param name="template">The template to be added.</param>
    /// <returns>The templates count in the collection.</returns>
    public int Add(PdfPageTemplateElement template)
    {
      int index;
        
      if (template == null)
        throw new ArgumentNullException("template");
      index = this.List.Add(template);
      return index;
    }

    /// <summary>
    /// Adds a <see cref=" PdfTemplate"/> to the collection.
    /// </summary>
    /// <param name="x">X co-ordinate.</param>
    /// <param name="y">Y co-ordinate.</param>
    /// <param name="width">Width of the template.</param>
    /// <param name="height">Height of the template.</param>
    /// <returns>Added template.</returns>
    public PdfPageTemplateElement Add(float x, float y, float width, float height)
    {
      PdfPageTemplateElement template = new PdfPageTemplateElement(x, y, width, height);
      Add(template);
      return template;
    }

    /// <summary>
    /// Check whether the collection contains the specific template.
    /// </summary>
    /// <param name="template">The template to look for.</param>
    /// <returns>True if contains, false otherwise.</returns>
    public bool Contains(PdfPageTemplateElement template)
    {
      bool result;
      if (template == null)
        throw new ArgumentNullException("template");

      result = this.List.Contains(template);
      return result;
    }

    /// <summary>
    ///  Inserts a <see cref=" PdfTemplate"/> object into the specific position.
    /// </summary>
    /// <param name="index">Index position.</param>
    /// <param name="template">The PdfTemplate object.</param>
    public void Insert(int index, PdfPageTemplateElement template)
    {
      if (template == null)
        throw new ArgumentNullException("template");
      this.List.Insert(index, template);
    }

    /// <summary>
    /// Removes the specific <see cref="PdfTemplate"/> object from the collection.
    /// </summary>
    /// <param name="template">The <see cref="PdfTemplate"/> object.</param>
    public void Remove(PdfPageTemplateElement template)
    {
      if (template == null)
        throw new ArgumentNullException("template");
      this.List.Remove(template);
    }

    /// <summary>
    /// Removes a <see cref=" PdfTemplate"/> by index position.
    /// </summary>
    /// <param name="index">index position.</param>
    public void RemoveAt(int index)
    {
      this.List.RemoveAt(index);
    }

    /// <summary>
    /// Removes all the items from the collection.
    /// </summary>
    public void Clear()
    {
      this.List.Clear();
    }

    /// <summary>
    ///  Returns an enumerator that can iterate through the collection.
    /// </summary>
    /// <returns>Enumerator object.</returns>
    public new IEnumerator GetEnumerator()
    {
        return new Enumerator2(this);
    }
    #region Enumerator

    private struct Enumerator2 : IEnumerator
    {
      private PdfStampCollection m_templates;
      private int m_currentindex;

      internal Enumerator2(PdfStampCollection templates)
      {
        if (templates == null)
          throw new ArgumentNullException("templates");
        m_templates = templates;
        m_currentindex = -1;
      }

      #region IEnumerator Members

      public object Current
      {
        get
        {
          Validate();
          return m_templates[m_currentindex];
        }
      }

      public bool MoveNext()
      {
        return ++m_currentindex < m_templates.Count;
      }

      public void Reset()
      {
        m_currentindex = -1;
      }

      #endregion
        private void Validate()
        {
            if (m_currentindex < 0 || m_currentindex >= m_templates.Count)
                throw new IndexOutOfRangeException();
        }
    }
    #endregion
  }
}
