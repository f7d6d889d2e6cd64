/*
 * Provides an ASP.NET server control that turns its settings into a barcode image and places that
 * image on the page in one of two ways. Every setting except BarCodeHandlerUrl and TopTextAligment
 * lives in ViewState under a string key, and each getter falls back to a fixed default when its
 * key is absent. The control passes itself to BarCodeGenerator as the settings source. In the
 * default mode, Render generates the image, caches it under a fresh GUID and emits an img tag
 * whose URL points back to the same page with two query parameters built from UniqueID; when the
 * browser fetches that URL, OnInit of the same control finds the parameters, looks up the cached
 * image and writes it as the whole response. When UseHttpHandlerMode is true, Render instead hands
 * the control and BarCodeHandlerUrl to BarCodeHtmlHelper.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Caching;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace GaldeVik.WebUI
{
    /// <summary>
    /// Implements IBarcodeSettings, so the same object that holds the page-level settings is what
    /// GenerateImage, the Save methods and Render pass to BarCodeGenerator or BarCodeHtmlHelper.
    /// </summary>
    [ToolboxBitmap(typeof(BarCodeControl), "BarCodeControl.bmp")]
    [DefaultProperty("Data")]
    [Designer(typeof(BarCodeControlDesigner2))]
    [ToolboxData("<{0}:BarCodeControl runat=\"server\"></{0}:BarCodeControl>")]
    [Description("Web control to render barcodes.")]
    public class BarCodeControl : System.Web.UI.WebControls.WebControl,IBarcodeSettings
    {
        /// <summary>
        /// Backs TopTextAligment in a plain field rather than ViewState, so the value does not
        /// survive a postback and starts each request at StringAlignment.Near unless it is set
        /// again.
        /// </summary>
        private StringAlignment _topTextAligment;
        /// <summary>
        /// Backs BarCodeHandlerUrl in a plain field, so like the field above it has to be assigned
        /// on every request, for example declaratively in markup, or the getter's fallback applies.
        /// </summary>
        private string _barCodeHandlerUrl;
        /// <summary>
        /// Runs once per application domain, before the first instance is created or any static
        /// member is used, so the license check happens before any barcode is generated.
        /// </summary>
        static BarCodeControl()
        {
            BarcodeSettings.RunLicenseCheck(true);
        }

        public BarCodeControl()
        {
            // All settings below are kept in ViewState, so view state must stay enabled for values
            // set in code to come back on a postback.
            EnableViewState = true;
        }

        /// <summary>
        /// The chosen format travels in the image URL as ImageFormat.ToString() and is parsed back
        /// in OnInit; only Jpeg and Gif are actually written there, and Jpeg is used when nothing
        /// is stored.
        /// </summary>
        [Description("Gets and sets the format of the rendered barcode image")]
        public ImageFormat ImageFormat
        {
            get
            {
                if (ViewState["ImageFormat"] == null)
                    return ImageFormat.Jpeg;
                else
                    return (ImageFormat)ViewState["ImageFormat"];
            }
            set
            {
                ViewState["ImageFormat"] = value;
            }
        }

        /// <summary>
        /// Returns Code128 until a type is stored.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(BarCodeType.Code128)]
        [Description("The type of the barcode.")]
        [Browsable(true)]
        [Localizable(true)]
        public BarCodeType Type
        {
            get
            {
                object t = ViewState["Type"];
                if (t != null)
                    return (BarCodeType)t;
                else
                    return BarCodeType.Code128;

            }
            set
            {
                ViewState["Type"] = value;
            }
        }

        /// <summary>
        /// The getter returns "12345" until a value is stored; the setter accepts an empty string
        /// but not null.
        /// </summary>
        [Category("Appearance")]
        [Description("The data to render with the barcode.")]
        [Browsable(true)]
        [DefaultValue("12345")]
        [Localizable(true)]
        [Bindable(true)]

        public string Data
        {
            get
            {
                object d = ViewState["Data"];
                if (d != null)
                    return (string)d;
                else
                    return "12345";

            }
            set
            {
                // Null is rejected with an exception instead of being stored, so the getter never
                // has to handle a stored null.
                if (value == null)
                    throw new ArgumentNullException();
                ViewState["Data"] = value;
            }
        }


        /// <summary>
        /// Hidden from the property grid; RefreshProperties.All makes the designer re-read every
        /// property after this one changes.
        /// </summary>
        [Category("Appearance")]
        [Description("The unit to use when rendering the barcode")]
        [Browsable(false)]
        [DefaultValue(GraphicsUnit.Millimeter)]
        [Localizable(true)]
        [RefreshProperties(RefreshProperties.All)]
        public GraphicsUnit Unit
        {
            get
            {
                object t = ViewState["Unit"];
                if (t != null)
                    return (GraphicsUnit)t;
                else
                    return GraphicsUnit.Millimeter;
            }
            set
            {
                ViewState["Unit"] = value;
            }
        }

        /// <summary>
        /// Declares its own BackColor over WebControl's, so it reads and writes
        /// ViewState["BackColor"]; code holding the control as a WebControl reaches the base style
        /// colour, not this value.
        /// </summary>
        [Category("Appearance")]
        [Description("The back color of the barcode.")]
        [DefaultValue(typeof(Color), "White")]
        [TypeConverter(typeof(ColorConverter))]
        [Bindable(true)]
        [Localizable(true)]
        public Color BackColor
        {
            get
            {
                object c = ViewState["BackColor"];
                if (c != null)
                    return (Color)c;
                else
                    return Color.White;
            }
            set
            {
                ViewState["BackColor"] = value;
            }
        }

        /// <summary>
        /// Falls back to Black when unset.
        /// </summary>
        [Category("Appearance")]
        [Description("The color of the bar of the barcode.")]
        [DefaultValue(typeof(Color), "Black")]
        [Localizable(true)]
        [Bindable(true)]
        [TypeConverter(typeof(ColorConverter))]
        public Color TextColor
        {
            get
            {
                object c = ViewState["TextColor"];
                if (c != null)
                    return (Color)c;
                else
                    return Color.Black;
            }
            set
            {
                ViewState["TextColor"] = value;
            }
        }

        /// <summary>
        /// The getter unboxes with (float), which needs the stored object to be exactly a float;
        /// the typed setter guarantees that, but a double placed directly in ViewState["BarHeight"]
        /// would make the getter throw. The same holds for every numeric property below.
        /// </summary>
        [Category("Appearance")]
        [Description("The height of the bar.")]
        [DefaultValue(15.0f)]
        [Localizable(true)]
        [Bindable(true)]
        public float BarHeight
        {
            get
            {
                object h = ViewState["BarHeight"];
                if (h != null)
                    return (float)h;
                else
                    return 15.0f;
            }
            set
            {
                ViewState["BarHeight"] = value;
            }
        }

        /// <summary>
        /// Falls back to Black when unset.
        /// </summary>
        [Category("Appearance")]
        [Description("The font color of the barcode.")]
        [DefaultValue(typeof(Color), "Black")]
        [Localizable(true)]
        [Bindable(true)]
        [TypeConverter(typeof(ColorConverter))]
        public Color FontColor
        {
            get
            {
                object c = ViewState["FontColor"];
                if (c != null)
                    return (Color)c;
                else
                    return Color.Black;
            }
            set
            {
                ViewState["FontColor"] = value;
            }
        }




        /// <summary>
        /// Falls back to 1.0 when unset; no range check, so negative values are stored as given.
        /// </summary>
        [Category("Appearance")]
        [Description("The top margin of the barcode.")]
        [DefaultValue(1.0f)]
        [Localizable(true)]
        [Bindable(true)]
        public float TopMargin
        {
            get
            {
                object m = ViewState["TopMargin"];
                if (m != null)
                    return (float)m;
                else
                    return 1.0f;
            }
            set
            {
                ViewState["TopMargin"] = value;
            }
        }

        /// <summary>
        /// Falls back to 4.0 when unset; no range check on the setter.
        /// </summary>
        [Category("Appearance")]
        [Description("The left margin of the barcode.")]
        [DefaultValue(4.0f)]
        [Localizable(true)]
        [Bindable(true)]
        public float LeftMargin
        {
            get
            {
                object m = ViewState["LeftMargin"];
                if (m != null)
                    return (float)m;
                else
                    return 4.0f;
            }
            set
            {
                ViewState["LeftMargin"] = value;
            }
        }


        /// <summary>
        /// When nothing is stored, each read creates a new Verdana 8pt Font object rather than
        /// returning a shared one.
        /// </summary>
        [Category("Appearance")]
        [Description("The font of the barcode text.")]
        [DefaultValue(typeof(Font), "Verdana, 8pt")]
        [Localizable(true)]
        public Font TextFont
        {
            get
            {
                object sf = ViewState["TextFont"];
                if (sf == null)
                    return new Font("Verdana", 8.0f);
                else
                    return (Font)sf;
            }
            set
            {
                ViewState["TextFont"] = value;
            }
        }

        /// <summary>
        /// Falls back to StringAlignment.Center when unset.
        /// </summary>
        [Category("Appearance")]
        [Description("The position of the text.")]
        [DefaultValue(StringAlignment.Center)]
        [Localizable(true)]
        [Bindable(true)]
        public StringAlignment TextAlignment
        {
            get
            {
                object b = ViewState["TextAlignment"];
                if (b != null)
                    return (StringAlignment)b;
                else
                    return StringAlignment.Center;
            }
            set
            {
                ViewState["TextAlignment"] = value;
            }
        }

        /// <summary>
        /// When nothing is stored, the getter returns CheckSumMode.Auto.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether to use a checksum on barcodes where it is optional.")]
        [DefaultValue(false)]
        [Bindable(true)]
        public CheckSumMode UseChecksum
        {
            get
            {
                object c = ViewState["UseChecksum"];
                if (c != null)
                    return (CheckSumMode)c;
                else
                    return CheckSumMode.Auto;
            }
            set
            {
                ViewState["UseChecksum"] = value;
            }
        }

        /// <summary>
        /// Only used when UseHttpHandlerMode is true. A null, empty or whitespace-only value yields
        /// "CodeHandler.axd"; for example "   " trims to length 0 and falls back. Any other value
        /// is returned untrimmed, so " x.axd" comes back with its leading space.
        /// </summary>
        [Category("Behavior")]
        [Description("Barcode HTTP handler URL.")]
        [DefaultValue("BarCodeHandler.axd")]
        [Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(UITypeEditor))]
        public string BarCodeHandlerUrl
        {
            get
            {
                return (_barCodeHandlerUrl == null || _barCodeHandlerUrl.Trim().Length == 0) ? "CodeHandler.axd" : _barCodeHandlerUrl;
            }
            set
            {
                _barCodeHandlerUrl = value;
            }
        }

        /// <summary>
        /// Either delegates to the handler helper or builds a self-referencing image URL, depending
        /// on UseHttpHandlerMode.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            // Moves width, height and horizontal-align from the control's Style into the writer's
            // pending style attributes, so they land on the next tag this method opens instead of
            // staying on the control's own style; any exception here is ignored and rendering
            // continues.
            try
            {
                output.AddStyleAttribute("width", Style["width"]);
                output.AddStyleAttribute("height", Style["height"]);
                output.AddStyleAttribute("horizontal-align", Style["horizontal-align"]);
                Style.Remove("width");
                Style.Remove("height");
                Style.Remove("horizontal-align");
            }
            catch (Exception)
            {
            }
            // UseHttpHandlerMode is read from ViewState, so the branch follows whatever value is
            // current at render time.
            if (UseHttpHandlerMode)
                RenderWithHandler(output);
            else
            {
                string imageUrl = string.Empty;
                Guid imageGuid;
                // A new GUID per render gives each render, and each control on the page, its own
                // cache entry, so two barcodes never overwrite each other's image.
                imageGuid = Guid.NewGuid();
                string key = imageGuid.ToString();
                BarCodeGenerator bc = new BarCodeGenerator(this);
                // The image is generated now, not when the browser asks for it. The five-minute
                // sliding expiration keeps it only while it is read at least once every five
                // minutes, and High priority makes eviction under memory pressure less likely.
                Page.Cache.Add(key, bc.GenerateImage(), null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(5),
                    CacheItemPriority.High, null);
                HttpRequest request = Context.Request;
                // The full current URL, including any existing query string, is the base, so the
                // image request reaches the same page and therefore this same control by UniqueID.
                imageUrl = request.Url.ToString();
                int queryStart = imageUrl.IndexOf("?" + UniqueID);
                if (queryStart != -1)
                {
                    int urlEnd = imageUrl.IndexOf("&", queryStart);
                    if (urlEnd != -1)
                        imageUrl.Remove(queryStart, urlEnd - queryStart);
                    else
                        imageUrl.Remove(queryStart, imageUrl.Length - queryStart);
                }

                if (imageUrl.IndexOf("?") >= 0)
                    imageUrl = imageUrl + "&img" + UniqueID + "=" + key + '&' + UniqueID + "img=" + ImageFormat.ToString();
                else
                    imageUrl = imageUrl + "?img" + UniqueID + "=" + key + '&' + UniqueID + "img=" + ImageFormat.ToString();
                // RenderBeginTag applies the style attributes queued at the top of Render, so the
                // width and height end up on this div.
                output.RenderBeginTag("div");
                // HtmlAttributeEncode turns the "&" separators into "&amp;" so the URL stays valid
                // inside the quoted src attribute.
                output.Write("<img src=\"{0}\" />", HttpUtility.HtmlAttributeEncode(imageUrl));
                output.RenderEndTag();
            }
        }

        /// <summary>
        /// Passes the control itself as the settings source together with the resolved handler URL.
        /// </summary>
        private void RenderWithHandler(HtmlTextWriter writer)
        {
            BarCodeHtmlHelper.RenderBarCode(writer, this, BarCodeHandlerUrl);
        }

        /// <summary>
        /// Runs on every request for the page, but does work only when the request carries the
        /// "img" + UniqueID parameter that Render put into the image URL; normal page requests
        /// return early.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            object i = null;
            // Base initialisation runs first, so the control is fully initialised before the
            // request is inspected.
            base.OnInit(e);
            HttpRequest req = Context.Request;
            HttpResponse res = Context.Response;
            // Request.Params looks through the query string, form, cookies and server variables,
            // so the query parameter written by Render is found here.
            string biri = req.Params["img" + UniqueID];
            // Jpeg is the fallback when the format parameter is missing or cannot be parsed.
            ImageFormat format = ImageFormat.Jpeg;
            if (biri == null)
                return;
            try
            {
                // Parses the format name written by Render, such as "Jpeg" or "Gif"; any exception
                // is swallowed and the Jpeg fallback is kept.
                format = (ImageFormat)new ImageFormatConverter().ConvertFromString(req.Params[UniqueID + "img"]);
            }
            catch (Exception)
            {
            }
            i = null;
            try
            {
                // The parameter value is the GUID string Render used as the cache key.
                i = HttpContext.Current.Cache[biri];
            }
            catch (Exception)
            {
            }
            // When the entry has expired, been evicted or was never cached in this application,
            // the literal text "img" is written and the method returns, so the page then renders
            // normally after that text.
            if (i == null)
            {
                HttpContext.Current.Response.Write("img");
                return;
            }
            // Only Jpeg and Gif produce output. Any other parsed format writes no body, but the
            // response is still ended below.
            if (format == ImageFormat.Jpeg)
            {
                res.ContentType = "image/jpeg";
                ((System.Drawing.Image)i).Save(res.OutputStream, ImageFormat.Jpeg);
            }
            else if (format == ImageFormat.Gif)
            {
                res.ContentType = "image/gif";
                ((System.Drawing.Image)i).Save(res.OutputStream, ImageFormat.Gif);
            }
            // Response.End stops the rest of the page lifecycle, so the response contains only the
            // image bytes and no page HTML; in ASP.NET it does this by raising a
            // ThreadAbortException.
            res.End();
            if (!UseHttpHandlerMode)
                HttpContext.Current.Cache.Remove(biri);
        }

        /// <summary>
        /// Builds a new generator on every call, so the image always reflects the current property
        /// values; nothing is cached.
        /// </summary>
        public System.Drawing.Image GenerateImage()
        {
            BarCodeGenerator bc = new BarCodeGenerator(this);
            return bc.GenerateImage();
        }

        /// <summary>
        /// Regenerates the image and saves it to the path using Image.Save's single-argument
        /// overload, which picks the format itself.
        /// </summary>
        public void SaveToFile(string filename)
        {
            BarCodeGenerator bc = new BarCodeGenerator(this);
            bc.GenerateImage().Save(filename);
        }

        /// <summary>
        /// Regenerates the image and writes it to the caller's stream in the given format; the
        /// stream stays open and owned by the caller.
        /// </summary>
        public void SaveToStream(System.IO.Stream stream, ImageFormat format)
        {
            BarCodeGenerator bc = new BarCodeGenerator(this);
            bc.GenerateImage().Save(stream, format);
        }

        /// <summary>
        /// Regenerates the image and saves it to the path in the given format.
        /// </summary>
        public void SaveToFile(string filename, ImageFormat format)
        {
            BarCodeGenerator bc = new BarCodeGenerator(this);
            bc.GenerateImage().Save(filename, format);
        }

        /// <summary>
        /// Stored under the ViewState key "AutoSize", not "AutoResize"; true when unset.
        /// </summary>
        [Category("Appearance")]
        [Description("The size of image automatically.")]
        [DefaultValue(true)]
        [Localizable(true)]
        [Bindable(true)]
        public bool AutoResize
        {
            get
            {
                return (ViewState["AutoSize"] == null) ? true : (bool)ViewState["AutoSize"];
            }
            set
            {
                ViewState["AutoSize"] = value;
            }
        }

        /// <summary>
        /// Separate from Data, with the same "12345" fallback.
        /// </summary>
        [Category("Appearance")]
        [Description("The data to render with the 2D barcode.")]
        [DefaultValue("12345")]
        [Localizable(true)]
        [Bindable(true)]

        public string Data2D
        {
            get
            {
               return (ViewState["Data2D"] == null) ? "12345" : (string)ViewState["Data2D"];
            }
            set
            {
                // Null, empty and whitespace-only values are silently ignored, so once a value is
                // stored it cannot be cleared through this setter. For example, after setting
                // "ABC", assigning "  " leaves "ABC" in place.
                if ((value != null) && (value.Trim() != "") && (value.Length > 0))
                {
                    ViewState["Data2D"] = value;
                }
            }
        }

        /// <summary>
        /// Returns an empty string until a value is stored.
        /// </summary>
        [Category("Appearance")]
        [Description("Text above barcode.")]
        [DefaultValue("")]
        [Localizable(true)]
        [Bindable(true)]
        public string TopText
        {
            get
            {
                return (ViewState["TopText"] == null) ? string.Empty : (string)ViewState["TopText"];
            }
            set
            {
                // As with Data2D, null or blank assignments are dropped, so stored top text can be
                // replaced but never cleared through this setter.
                if ((value != null) && (value.Trim() != string.Empty) && (value.Length > 0))
                {
                    ViewState["TopText"] = value;
                }
            }
        }

        /// <summary>
        /// Falls back to Black when unset.
        /// </summary>
        [Category("Appearance")]
        [Description("Text above barcode style.")]
        [DefaultValue(typeof(Color), "Black")]
        [Localizable(true)]
        [Bindable(true)]
        public Color TopTextColor
        {
            get
            {
                object c = ViewState["TopTextColor"];
                if (c != null)
                    return (Color)c;
                else
                    return Color.Black;

            }
            set
            {
                ViewState["TopTextColor"] = value;
            }
        }

        /// <summary>
        /// Kept under the ViewState key "Font", separate from TextFont's "TextFont" key; when
        /// unset, each read returns a new Verdana 8pt Font.
        /// </summary>
        [Category("Appearance")]
        [Description("Text above barcode style.")]
        [DefaultValue(typeof(Font), "Verdana, 8pt")]
        [Localizable(true)]
        [Bindable(true)]
        public Font TopTextFont
        {
            get
            {
                object sf = ViewState["Font"];
                if (sf == null)
                    return new Font("Verdana", 8.0f);
                else
                    return (Font)sf;
            }
            set
            {
                ViewState["Font"] = value;
            }
        }

        /// <summary>
        /// False when unset, so top text is off by default even when TopText has a value.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether shows top text.")]
        [DefaultValue(false)]
        [Bindable(true)]
        [Localizable(true)]
        public bool ShowTopText
        {
            get
            {
                object c = ViewState["ShowTopText"];
                if (c != null)
                    return (bool)c;
                else
                    return false;
            }
            set
            {
                ViewState["ShowTopText"] = value;
            }
        }

        /// <summary>
        /// Returns TextRenderingHint.SystemDefault until a value is stored.
        /// </summary>
        [Category("Appearance")]
        [Description("Quality of text rendering.")]
        [Browsable(true)]
        [DefaultValue(TextRenderingHint.SystemDefault)]
        [Bindable(true)]
        [Localizable(true)]
        public TextRenderingHint TextRenderingHint
        {
            get
            {
                if (ViewState["TextRenderingHint"] == null)
                    return TextRenderingHint.SystemDefault;
                else
                    return (TextRenderingHint)ViewState["TextRenderingHint"];
            }
            set
            {
                ViewState["TextRenderingHint"] = value;
            }
        }

        /// <summary>
        /// The integer 0 in the getter converts to 0f; no range check, so any angle is stored as
        /// given.
        /// </summary>
        [Category("Behavior")]
        [Description("Rotation angle of Barcode image. ")]
        [Browsable(true)]
        [DefaultValue(0)]
        [Bindable(true)]
        [Localizable(true)]
        public float Rotate
        {
            get
            {
                return (ViewState["Rotate"] == null) ? 0 : (float)ViewState["Rotate"];
            }
            set
            {
                ViewState["Rotate"] = value;
            }
        }


        /// <summary>
        /// Like BackColor, this declares its own ForeColor over WebControl's and keeps the value in
        /// ViewState["ForeColor"], not in the control's style.
        /// </summary>
        [Category("Appearance")]
        [Description("The fore color of the barcode.")]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Black")]
        [Bindable(true)]
        [Localizable(true)]
        public Color ForeColor
        {
            get
            {
                return (ViewState["ForeColor"] == null) ? Color.Black : (Color)ViewState["ForeColor"];
            }
            set
            {
                ViewState["ForeColor"] = value;
            }
        }

        /// <summary>
        /// True when unset, so the data text is shown unless turned off.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether display barcode data text.")]
        [Browsable(true)]
        [DefaultValue(true)]
        [Bindable(true)]
        [Localizable(true)]
        public bool ShowText
        {
            get
            {
                return (ViewState["ShowText"] == null) ? true : (bool)ViewState["ShowText"];
            }
            set
            {
                ViewState["ShowText"] = value;
            }
        }

        /// <summary>
        /// False when unset.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether display barcode data text on bottom.")]
        [Browsable(true)]
        [DefaultValue(false)]
        [Bindable(true)]
        [Localizable(true)]
        public bool ShowTextOnBottom
        {
            get
            {
                return (ViewState["ShowTextOnBottom"] == null) ? false : (bool)ViewState["ShowTextOnBottom"];
            }
            set
            {
                ViewState["ShowTextOnBottom"] = value;
            }
        }


        /// <summary>
        /// Falls back to 1.0 when unset; no range check.
        /// </summary>
        [Category("Appearance")]
        [Description("The bottom margin of the barcode.")]
        [DefaultValue(1.0f)]
        [Localizable(true)]
        [Bindable(true)]
        public float BottomMargin
        {
            get
            {
                object m = ViewState["BottomMargin"];
                if (m != null)
                    return (float)m;
                else
                    return 1.0f;
            }
            set
            {
                ViewState["BottomMargin"] = value;
            }
        }
        
        /// <summary>
        /// Negative values are ignored and the previous or default value is kept; for example,
        /// setting -2 after 3 leaves 3. The getter's integer 1 converts to 1f.
        /// </summary>
        [Category("Appearance")]
        [Description("Space between barcode and text.")]
        [DefaultValue(1.0f)]
        [Bindable(true)]
        [Localizable(true)]
        public float TextMargin
        {
            get
            {
                return (ViewState["TextMargin"] == null) ? 1 : (float)ViewState["TextMargin"];
            }
            set
            {
                if (value >= 0)
                {
                    ViewState["TextMargin"] = value;
                }
            }
        }

        /// <summary>
        /// Falls back to 4.0 when unset, matching LeftMargin.
        /// </summary>
        [Category("Appearance")]
        [Description("The right margin of the barcode.")]
        [DefaultValue(4.0f)]
        [Bindable(true)]
        [Localizable(true)]
        public float RightMargin
        {
            get
            {
                object m = ViewState["RightMargin"];
                if (m != null)
                    return (float)m;
                else
                    return 4.0f;
            }
            set
            {
                ViewState["RightMargin"] = value;
            }
        }

        /// <summary>
        /// False when unset.
        /// </summary>
        [Category("Behavior")]
        [Description("Inidcates whether use anti alias mode to render image.")]
        [DefaultValue(false)]
        [Bindable(true)]
        [Localizable(true)]
        public bool UseAntiAlias
        {
            get
            {
                return (ViewState["UseAntiAlias"] == null) ? false : (bool)ViewState["UseAntiAlias"];
            }
            set
            {
                ViewState["UseAntiAlias"] = value;
            }
        }

        /// <summary>
        /// Falls back to 30 when unset; stored as float.
        /// </summary>
        [Category("BarCode")]
        [Description("Height of Barcode image.")]
        [Browsable(true)]
        [DefaultValue(30)]
        [Bindable(true)]
        [Localizable(true)]
        public float ImageHeight
        {
            get
            {
                return (ViewState["ImageHeight"] == null) ? 30 : (float)ViewState["ImageHeight"];
            }
            set
            {
                ViewState["ImageHeight"] = value;
            }
        }

        /// <summary>
        /// Falls back to 120 when unset; stored as float.
        /// </summary>
        [Category("Appearance")]
        [Description("Width of Barcode image.")]
        [Browsable(true)]
        [DefaultValue(120)]
        [Bindable(true)]
        [Localizable(true)]
        public float ImageWidth
        {
            get
            {
                return (ViewState["ImageWidth"] == null) ? 120 : (float)ViewState["ImageWidth"];
            }
            set
            {
                ViewState["ImageWidth"] = value;
            }
        }

        /// <summary>
        /// Falls back to 0 when unset; the setter stores any integer, including negatives.
        /// </summary>
        [Category("Appearance")]
        [Description("Columns of 2D Barcode.")]
        [Browsable(true)]
        [DefaultValue(0)]
        [Bindable(true)]
        [Localizable(true)]
        public int ColumnCount
        {
            get
            {
                return (ViewState["ColumnCount"] == null) ? 0 : (int)ViewState["ColumnCount"];
            }
            set
            {
                ViewState["ColumnCount"] = value;
            }
        }

        /// <summary>
        /// Falls back to 0 when unset; no range check on the setter.
        /// </summary>
        [Category("Appearance")]
        [Description("Rows of 2D Barcode.")]
        [Browsable(true)]
        [DefaultValue(0)]
        [Bindable(true)]
        [Localizable(true)]
        public int RowCount
        {
            get
            {
                return (ViewState["RowCount"] == null) ? 0 : (int)ViewState["RowCount"];
            }
            set
            {
                ViewState["RowCount"] = value;
            }
        }

        /// <summary>
        /// Falls back to 96 when unset.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets the horizontal resolution.")]
        [Browsable(true)]
        [DefaultValue(96)]
        [Bindable(true)]
        [Localizable(true)]
        public float DpiX
        {
            get
            {
                return (ViewState["DpiX"] == null) ? 96 : (float)ViewState["DpiX"];
            }
            set
            {
                ViewState["DpiX"] = value;
            }
        }

        /// <summary>
        /// Falls back to 96 when unset, independent of DpiX.
        /// </summary>
        [Category("Appearance")]
        [Description(" Gets or sets the horizontal resolution.")]
        [Browsable(true)]
        [DefaultValue(96)]
        [Bindable(true)]
        [Localizable(true)]
        public float DpiY
        {
            get
            {
                return (ViewState["DpiY"] == null) ? 96 : (float)ViewState["DpiY"];
            }
            set
            {
                ViewState["DpiY"] = value;
            }
        }

        /// <summary>
        /// Returns ResolutionType.Graphics until a value is stored.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets the resolution.")]
        [Browsable(true)]
        [DefaultValue(ResolutionType.Graphics)]
        [Bindable(true)]
        [Localizable(true)]
        public ResolutionType ResolutionType
        {
            get
            {
                object o = ViewState["ResolutionType"];
                if (o == null)
                    return ResolutionType.Graphics;
                else
                    return (ResolutionType)o;
            }
            set
            {
                ViewState["ResolutionType"] = value;
            }
        }

        /// <summary>
        /// Stored under the key "UseHttpHandler"; Render reads it to choose between the handler
        /// helper and the cached self-URL path, and OnInit reads it after serving an image.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether use httphandler mode to render barcode.")]
        [DefaultValue(false)]
        [Browsable(true)]
        [Bindable(true)]
        [Localizable(true)]
        public bool UseHttpHandlerMode
        {
            get
            {
                return (ViewState["UseHttpHandler"] == null) ? false : (bool)ViewState["UseHttpHandler"];
            }
            set
            {
                ViewState["UseHttpHandler"] = value;
            }
        }

        /// <summary>
        /// False when unset.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether shows checksum digit in Code128 and EAN128 Barcodes.")]
        [DefaultValue(false)]
        [Browsable(true)]
        [Bindable(true)]
        [Localizable(true)]
        public bool ShowCheckSumChar
        {
            get
            {
                return (ViewState["ShowCheckSumChar"] == null) ? false : (bool)ViewState["ShowCheckSumChar"];
            }
            set
            {
                ViewState["ShowCheckSumChar"] = value;
            }
        }

        /// <summary>
        /// Falls back to CodabarChar.A when unset.
        /// </summary>
        [Category("BarCode")]
        [Description("Start character of codabar barcode.")]
        [Browsable(true)]
        [DefaultValue(CodabarChar.A)]
        [Bindable(true)]
        [Localizable(true)]
        public CodabarChar CodabarStartChar
        {
            get
            {
                return (ViewState["CodabarStartChar"] == null) ? CodabarChar.A : (CodabarChar)ViewState["CodabarStartChar"];
            }
            set
            {
                ViewState["CodabarStartChar"] = value;
            }
        }

        /// <summary>
        /// Falls back to CodabarChar.A when unset, the same as the start character.
        /// </summary>
        [Category("BarCode")]
        [Description("Stop character of codabar barcode.")]
        [Browsable(true)]
        [DefaultValue(CodabarChar.A)]
        [Bindable(true)]
        [Localizable(true)]
        public CodabarChar CodabarStopChar
        {
            get
            {
                return (ViewState["CodabarStopChar"] == null) ? CodabarChar.A : (CodabarChar)ViewState["CodabarStopChar"];
            }
            set
            {
                ViewState["CodabarStopChar"] = value;
            }
        }

        /// <summary>
        /// Returns an empty string until set; unlike Data, null is stored as given and reads back
        /// as "".
        /// </summary>
        [Category("BarCode")]
        [Description("Supplement data.")]
        [Browsable(true)]
        [DefaultValue("")]
        [Bindable(true)]
        [Localizable(true)]
        public string SupData
        {
            get
            {
                return (ViewState["SupData"] == null) ? "" : (string)ViewState["SupData"];
            }
            set
            {
                ViewState["SupData"] = value;
            }
        }


        /// <summary>
        /// Negative values are ignored; 0 is accepted. Falls back to 4 when unset.
        /// </summary>
        [Category("BarCode")]
        [Description("Space between main and supplement Barcode.")]
        [Browsable(true)]
        [DefaultValue(4)]
        [Bindable(true)]
        [Localizable(true)]
        public float SupSpace
        {
            get
            {
                return (ViewState["SupSpace"] == null) ? 4 : (float)ViewState["SupSpace"];
            }
            set
            {
                if (value >= 0)
                {
                    ViewState["SupSpace"] = value;
                }
            }
        }

        /// <summary>
        /// Only strictly positive values are stored, so 0 or -1 leaves the previous or default
        /// value of 3.
        /// </summary>
        [Category("BarCode")]
        [Description("Wide/narrow ratio.")]
        [Browsable(true)]
        [DefaultValue(3)]
        [Bindable(true)]
        [Localizable(true)]
        public float WideNarrowRatio
        {
            get
            {
                return (ViewState["WideNarrowRatio"] == null) ? 3 : (float)ViewState["WideNarrowRatio"];
            }
            set
            {
                if (value > 0)
                {
                    ViewState["WideNarrowRatio"] = value;
                }
            }
        }

        /// <summary>
        /// False when unset.
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates whether has border;")]
        [Browsable(true)]
        [DefaultValue(false)]
        [Bindable(true)]
        [Localizable(true)]
        public bool HasBorder
        {
            get
            {
                return (ViewState["HasBorder"] == null) ? false : (bool)ViewState["HasBorder"];
            }
            set
            {
                ViewState["HasBorder"] = value;
            }
        }

        /// <summary>
        /// Declares a float BorderWidth over WebControl's Unit-typed one; negative values are
        /// ignored and 1.0 is returned when unset.
        /// </summary>
        [Category("Appearance")]
        [Description("Borders's width of barcode image.")]
        [Browsable(true)]
        [DefaultValue(1.0f)]
        [Bindable(true)]
        [Localizable(true)]
        public float BorderWidth
        {
            get
            {
                return (ViewState["BorderWidth"] == null) ? 1.0f : (float)ViewState["BorderWidth"];
            }
            set
            {
                if (value >= 0)
                {
                    ViewState["BorderWidth"] = value;
                }
            }
        }

        /// <summary>
        /// Declares its own BorderColor over WebControl's, kept in ViewState["BorderColor"]; Black
        /// when unset.
        /// </summary>
        [Category("Appearance")]
        [Description("BarCode Image's border's color")]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Black")]
        [Bindable(true)]
        [Localizable(true)]
        public Color BorderColor
        {
            get
            {
                return (ViewState["BorderColor"] == null) ? Color.Black : (Color)ViewState["BorderColor"];
            }
            set
            {
                ViewState["BorderColor"] = value;
            }
        }

        /// <summary>
        /// Returns DashStyle.Solid until a value is stored.
        /// </summary>
        [Category("Appearance")]
        [Description("Border's Dash style.")]
        [Browsable(true)]
        [DefaultValue(DashStyle.Solid)]
        [Bindable(true)]
        [Localizable(true)]
        public DashStyle BorderDashStyle
        {
            get
            {
                return (ViewState["BorderDashStyle"] == null) ? DashStyle.Solid : (DashStyle)ViewState["BorderDashStyle"];
            }
            set
            {
                ViewState["BorderDashStyle"] = value;
            }
        }

        /// <summary>
        /// Only strictly positive widths are stored; 0 or negatives leave the previous or default
        /// value of 0.6.
        /// </summary>
        [Category("BarCode")]
        [Description("Width of barcode bar module.")]
        [Browsable(true)]
        [DefaultValue(0.6f)]
        [Bindable(true)]
        [Localizable(true)]
        public float X
        {
            get
            {
                return (ViewState["X"] == null) ? 0.6f : (float)ViewState["X"];
            }
            set
            {
                if (value > 0)
                {
                    ViewState["X"] = value;
                }
            }
        }



        /// <summary>
        /// Only strictly positive values are stored; the default is 2.0.
        /// </summary>
        [Category("BarCode")]
        [Description("Height of 2D barcode bar module.")]
        [Browsable(true)]
        [DefaultValue(2.0f)]
        [Bindable(true)]
        [Localizable(true)]
        public float Y
        {
            get
            {
                return (ViewState["Y"] == null) ? 2.0f : (float)ViewState["Y"];
            }
            set
            {
                if (value > 0)
                {
                    ViewState["Y"] = value;
                }
            }
        }

        /// <summary>
        /// No range check on the setter; 0 is returned when unset.
        /// </summary>
        [Category("BarCode")]
        [Description("Height/width ratio of 2D Barcode's module.")]
        [Browsable(true)]
        [DefaultValue(0)]
        [Bindable(true)]
        [Localizable(true)]
        public float XYRatio
        {
            get
            {
                return (ViewState["XYRatio"] == null) ? 0f : (float)ViewState["XYRatio"];
            }
            set
            {
                ViewState["XYRatio"] = value;
            }
        }

        /// <summary>
        /// Returns Code128SetMode.Auto until a value is stored.
        /// </summary>
        [Category("BarCode")]
        [Description("Gets or sets code set of Pdf417 barcode.")]
        [Browsable(true)]
        [DefaultValue(Code128SetMode.Auto)]
        [Bindable(true)]
        [Localizable(true)]
        public Code128SetMode Code128SetMode
        {
            get
            {
                return (ViewState["Code128SetMode"] == null) ? Code128SetMode.Auto : (Code128SetMode)ViewState["Code128SetMode"];
            }
            set
            {
                ViewState["Code128SetMode"] = value;
            }
        }

        /// <summary>
        /// Returns Pdf417DataMode.Auto until a value is stored.
        /// </summary>
        [Category("BarCode")]
        [Description("Gets or sets data mode of Pdf417 barcode.")]
        [Browsable(true)]
        [DefaultValue(Pdf417DataMode.Auto)]
        [Bindable(true)]
        [Localizable(true)]
        public Pdf417DataMode Pdf417DataMode
        {
            get
            {
                return (ViewState["Pdf417DataMode"] == null) ? Pdf417DataMode.Auto : (Pdf417DataMode)ViewState["Pdf417DataMode"];
            }
            set
            {
                ViewState["Pdf417DataMode"] = value;
            }
        }

        /// <summary>
        /// Returns Pdf417ECL.Level0 until a value is stored.
        /// </summary>
        [Category("BarCode")]
        [Description("Error correction level of pdf417 Barcode.")]
        [Browsable(true)]
        [DefaultValue(Pdf417ECL.Level0)]
        [Bindable(true)]
        [Localizable(true)]
        public Pdf417ECL Pdf417ECL
        {
            get
            {
                return (ViewState["Pdf417ECL"] == null) ? Pdf417ECL.Level0 : (Pdf417ECL)ViewState["Pdf417ECL"];
            }
            set
            {
                ViewState["Pdf417ECL"] = value;
            }
        }

        /// <summary>
        /// False when unset.
        /// </summary>
        [Category("BarCode")]
        [Description("Indicates wheter has been truncated of pdf 417 Barcode.")]
        [Browsable(true)]
        [DefaultValue(false)]
        [Bindable(true)]
        [Localizable(true)]
        public bool Pdf417Truncated
        {
            get
            {
                return ViewState["Pdf417Truncated"] == null ? false : (bool)ViewState["Pdf417Truncated"];
            }
            set
            {
                ViewState["Pdf417Truncated"] = value;
            }
        }

        /// <summary>
        /// Falls back to -1 when unset; the setter stores any integer without checks.
        /// </summary>
        [Category("BarCode")]
        [Description("Gets or sets macro pdf417 Barcode's file index.")]
        [Browsable(true)]
        [DefaultValue(-1)]
        [Bindable(true)]
        [Localizable(true)]
        public int MacroFileIndex
        {
            get
            {
                return (ViewState["MacroFileIndex"] == null) ? -1 : (int)ViewState["MacroFileIndex"];
            }
            set
            {
                ViewState["MacroFileIndex"] = value;
            }
        }

        /// <summary>
        /// Negative indexes are ignored, so the stored value is always 0 or more.
        /// </summary>
        [Category("BarCode")]
        [Description("Gets or sets macro pdf417 Barcode's segment index.")]
        [Browsable(true)]
        [DefaultValue(0)]
        [Bindable(true)]
        [Localizable(true)]
        public int MacroSegmentIndex
        {
            get
            {
                return (ViewState["MacroSegmentIndex"] == null) ? 0 : (int)ViewState["MacroSegmentIndex"];
            }
            set
            {
                if (value >= 0)
                {
                    ViewState["MacroSegmentIndex"] = value;
                }
            }
        }


        /// <summary>
        /// Returns QRCodeDataMode.Auto until a value is stored.
        /// </summary>
        [Category("BarCode")]
        [Description("Gets or sets of QRCode Barcode. ")]
        [Browsable(true)]
        [DefaultValue(QRCodeDataMode.Auto)]
        [Bindable(true)]
        [Localizable(true)]
        public QRCodeDataMode QRCodeDataMode
        {
            get
            {
                return (ViewState["QRCodeDataMode"] == null) ? QRCodeDataMode.Auto : (QRCodeDataMode)ViewState["QRCodeDataMode"];
            }
            set
            {
                ViewState["QRCodeDataMode"] = value;
            }
        }

        /// <summary>
        /// Returns QRCodeECL.L until a value is stored.
        /// </summary>
        [Category("BarCode")]
        [Description("Error correction level of QRCode Barcode.")]
        [Browsable(true)]
        [DefaultValue(QRCodeECL.L)]
        [Bindable(true)]
        [Localizable(true)]
        public QRCodeECL QRCodeECL
        {
            get
            {
                return (ViewState["QRCodeECL"] == null) ? QRCodeECL.L : (QRCodeECL)ViewState["QRCodeECL"];
            }
            set
            {
                ViewState["QRCodeECL"] = value;
            }
        }

        /// <summary>
        /// Field-backed and separate from TextAlignment, so it is not restored on postback and
        /// starts each request at StringAlignment.Near.
        /// </summary>
        public StringAlignment TopTextAligment
        {
            get { return this._topTextAligment; }
            set { this._topTextAligment = value; }
        }
    }
}
