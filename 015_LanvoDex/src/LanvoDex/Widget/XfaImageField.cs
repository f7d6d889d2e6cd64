/*
 * Keeps an XFA image field as both the base64 text the form stores under the field name and a
 * decoded Image. The first read of either property decodes the form's text; setting either one
 * rebuilds the other and writes the base64 back to the form.
 */
using System;
using System.Drawing;
using System.IO;

namespace LanvoDex.Widget
{
    public class XfaImageField : XfaField
    {        
        private string imageBase64 = "";
		private Image image;
		public XfaImageField(XFAForm xfaForm, string name, string fieldType)
			: base(xfaForm, name, fieldType)
		{
		}

		/// <summary>
		/// Gets or sets the image's base64 string.
		/// when set the string value, it must be the image's base64 string.
		/// </summary>
		public string ImageValueBase64
		{
			get
			{
				if (!this.isLoaded)
				{
					this.LoadImage();
					this.isLoaded = true;
				}
				return this.imageBase64;
			}
			set
			{
				this.SetImageBase64(value);
			}
		}

		/// <summary>
		/// Gets or sets the image value.
		/// </summary>
		public Image Image
		{
			get
			{
				if (!this.isLoaded)
				{
					this.LoadImage();
					this.isLoaded = true;
				}
				return this.image;
			}
			set
			{
				this.SetImage(value);
			}
		}

		private void SetImage(Image newImage)
		{
			this.image = newImage;
			// Cleared first so that a null image, or one that fails to save, writes an empty
			// string.
			this.imageBase64 = "";
            if (newImage != null)
            {
                try
                {
                    MemoryStream strm = new MemoryStream();
                    // RawFormat keeps the image's own encoding instead of converting it.
                    newImage.Save(strm, newImage.RawFormat);
                    this.imageBase64 = Convert.ToBase64String(strm.ToArray());
                }
                catch (Exception)
                {
                }
            }
            XfaForm[Name] = this.imageBase64;
		}

		private void SetImageBase64(string base64)
		{
			this.imageBase64 = base64;
			this.image = null;
			// Written before decoding, so text that is not valid base64 or not an image still
			// reaches the form, while Image becomes null.
			XfaForm[Name] = base64;
			if (base64 == null || base64 == "")
			{
				return;
			}
			try
			{
				byte[] imageBytes = Convert.FromBase64String(base64);
				using (MemoryStream imageStream = new MemoryStream(imageBytes))
				{
					image = Image.FromStream(imageStream);
				}
			}
			catch (Exception)
			{
				this.image = null;
			}
		}

		private void LoadImage()
		{
			string value = XfaForm[Name];
			this.imageBase64 = value;
			// Null text clears the image, but empty text leaves any image already held.
			if (value == null)
			{
				this.image = null;
				return;
			}
			if (value == "")
			{	
				return;
			}
			try
			{
				byte[] imageBytes = Convert.FromBase64String(value);
				using (MemoryStream imageStream = new MemoryStream(imageBytes))
				{
					image = Image.FromStream(imageStream);
				}
			}
			catch(Exception)
			{
				this.image = null;
			}
		}
	}
}
