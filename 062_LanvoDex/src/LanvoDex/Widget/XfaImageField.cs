/*
 * Exposes an XFA image field both as base64 text and as a System.Drawing.Image, both tied to the
 * form value stored under the field name. The first read of either property decodes the stored
 * string through getImageValueBase64, and both properties share the inherited isLoaded flag.
 * Setting the image encodes it to base64, and setting the string decodes it into an image. Both
 * setters write the base64 text to the form, and any encoding or decoding error is swallowed.
 */
using System;
using System.Drawing;
using System.IO;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA image field.
    /// </summary>
    public class XfaImageField : XfaField
    {
        /// <summary>
        /// On first load this is replaced by the stored form value, which may be null.
        /// </summary>
        private string imageValueBase64 = "";
        private Image image;

        /// <summary>
        /// Initializes a new instance of the XfaImageField class.
        /// </summary>
        /// <param name="xfaForm">the source XFA form.</param>
        /// <param name="name">the field name.</param>
        /// <param name="fieldType">the field type.</param>
        public XfaImageField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        { 
        }

        /// <summary>
        /// Gets or sets the base 64 value of the field.
        /// </summary>
        public string ImageValueBase64
        {
            get
            {
                if (!isLoaded)
                {
                    this.getImageValueBase64();
                    isLoaded = true;
                }
                return this.imageValueBase64;
            }
            set
            {
                initNobleImageBase64Value(value);
                return;
            }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public Image Image
        {
            get
            {
                if (!isLoaded)
                {
                    this.getImageValueBase64();
                    isLoaded = true;
                }
                return this.image;
            }
            // Neither setter changes isLoaded, so if neither property has been read yet, the next
            // read reloads from the form what the setter just wrote.
            set
            {
                initNobleImageBase64Value(value);
                return;
            }
        }

        /// <summary>
        /// Saves the image in its own RawFormat before encoding it. If the image is null or Save
        /// throws, the form receives an empty string.
        /// </summary>
        private void initNobleImageBase64Value(Image value)
        {
            this.image = value;
            this.imageValueBase64 = "";
            if (value != null)
            {
                try
                {
                    MemoryStream m = new MemoryStream();
                    value.Save(m, value.RawFormat);
                    this.imageValueBase64 = Convert.ToBase64String(m.ToArray());
                }
                catch (Exception)
                { 
                }
            }

            this.XfaForm[this.Name] = this.imageValueBase64;
            return; 
        }
        /// <summary>
        /// Writes the string to the form before decoding it, so invalid base64 still reaches the
        /// form unchanged while image becomes null.
        /// </summary>
        private void initNobleImageBase64Value(string value)
        {
            this.imageValueBase64 = value;

            this.image = null;

            this.XfaForm[this.Name] = value;

            if (value == null || value == "")
            {
                return;
            }

            try
            {
                byte[] bitmapData = Convert.FromBase64String(value);
                MemoryStream memoryStream = new MemoryStream(bitmapData);
                try
                {
                    this.image = Image.FromStream(memoryStream);
                }
                finally
                {
                    if (memoryStream != null)
                    {
                       ((IDisposable)memoryStream).Dispose();
                    }
                }
            }
            catch (Exception)
            {
                this.image = null;
            }
            return; 
        }

        /// <summary>
        /// Image stays null when the stored value is empty or null, is not valid base64, or is data
        /// that Image.FromStream rejects.
        /// </summary>
        private void getImageValueBase64()
        {
            string tempValue = this.XfaForm[this.Name];
            this.imageValueBase64 = tempValue;
            if (tempValue != null && tempValue != "")
            {
                try
                {
                    byte[] bitmapData = Convert.FromBase64String(tempValue);
                    MemoryStream memoryStream = new MemoryStream(bitmapData);
                    try
                    {
                        this.image = Image.FromStream(memoryStream);
                    }
                    finally
                    {
                        if (memoryStream != null)
                        { ((IDisposable)memoryStream).Dispose(); }
                    }
                }
                catch (Exception)
                {
                    this.image = null;
                }
                return;
            }
            else
            {
                this.image = null;
                return;
            }
        }
    }
}
