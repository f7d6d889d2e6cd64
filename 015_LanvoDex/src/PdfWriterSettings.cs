/*
 * Holds the options that a PDF write reads: document info strings, numeric output settings,
 * content and image compression, compliance, security and closing behaviour. Compression choices
 * map to PDF filter types through two static tables, which the static constructor fills once and
 * all instances share. Setting non-null security options resets Compliance to None, so assigning
 * Compliance afterwards overrides that reset. Enabled is static, so one value applies to every
 * instance.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;
using PdfSecurityOptions = LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity.PdfSecurityOptions;

class PdfWriterSettings
{
      /// <summary>
      /// Callback that takes a font descriptor, an IntKeyedSortedList and a target stream; it stays
      /// null until a caller assigns it.
      /// </summary>
      internal PdfWriterSettings.PdfWriteCallback Writer;

      /// <summary>
      /// Static and false until set, so every instance shares it.
      /// </summary>
      private static bool enabled;

      private string title;

      private string author;

      private string subject;

      private string creator;

      private string producer;

      private string keywords;

      private int precision;

      private int threshold;

      private bool linearized;

      private bool incremental;

      /// <summary>
      /// Both filter tables are read-only references that only the static constructor fills;
      /// nothing else in this class changes them.
      /// </summary>
      private static readonly Hashtable contentFilters;

      private static readonly Hashtable imageFilters;

      /// <summary>
      /// Content and image data both default to Flate compression.
      /// </summary>
      private PdfCompressionCore contentCompression = PdfCompressionCore.Flate;

      private PdfImageCompressionCore imageCompression = PdfImageCompressionCore.Flate;

      private PdfCompliance compliance;
      /// <summary>
      /// Defaults to false.
      /// </summary>
      internal bool EmbedFonts;
      private PdfSecurityHandler cipher;
      private PdfSecurityOptions securityOptions;
      /// <summary>
      /// Defaults to 50; the setter keeps it within 0 to 100.
      /// </summary>
      private int imageQuality = 50;

      /// <summary>
      /// Defaults to true.
      /// </summary>
      private bool autoClose = true;

      internal PdfWriterSettings()
      {
      }

      public static bool Enabled
      {
        get { return enabled; }
        set { enabled = value; }
      }

      internal int Precision
      {
        get { return this.precision; }
        set { this.precision = value; }
      }

      internal int Threshold
      {
        get { return this.threshold; }
        set { this.threshold = value; }
      }

      internal PdfCompressionCore ContentCompression
      {
        get { return this.contentCompression; }
        set { this.contentCompression = value; }
      }

      internal PdfImageCompressionCore ImageCompression
      {
        get { return this.imageCompression; }
        set { this.imageCompression = value; }
      }

      internal int ImageQuality
      {
        get { return this.imageQuality; }
        set
        {
          // Both bounds are inclusive, so 0 and 100 are accepted, while 101 or -1 throws and
          // leaves the previous value in place.
          if (value < 0 || value > 100)
          {
            throw new ArgumentException(PdfNamedAction.b(string.Empty, 1));
          }
          this.imageQuality = value;
        }
      }

      internal bool Linearized
      {
        get { return this.linearized; }
        set { this.linearized = value; }
      }

      internal bool UsesImageFilterCompression
      {
        get
        {
          // True only for Jpeg, Ccitt3 and Ccitt4, whose image filters are DCTDecode or
          // CCITTFaxDecode; None, Rle, Lzw and Flate give false.
          switch (this.imageCompression)
          {
            case PdfImageCompressionCore.Jpeg:
            case PdfImageCompressionCore.Ccitt3:
            case PdfImageCompressionCore.Ccitt4:
              return true;
          }
          return false;
        }
      }

      internal PdfFilterType GetContentFilter()
      {
        // Looks up the filter for the current content compression; the table has entries for None,
        // Rle, Lzw and Flate.
        return (PdfFilterType)PdfWriterSettings.contentFilters[(object)contentCompression];
      }

      internal PdfFilterType GetImageFilter()
      {
        // Ccitt3 and Ccitt4 both map to CCITTFaxDecode, so the returned filter alone cannot tell
        // them apart.
        return (PdfFilterType)PdfWriterSettings.imageFilters[(object)imageCompression];
      }

      internal bool Incremental
      {
        get { return this.incremental; }
        set { this.incremental = value; }
      }

      internal string Title
      {
        get { return this.title; }
        set { this.title = value; }
      }

      internal string Author
      {
        get { return this.author; }
        set { this.author = value; }
      }

      internal string Keywords
      {
        get { return this.keywords; }
        set { this.keywords = value; }
      }

      internal string Subject
      {
        get { return this.subject; }
        set { this.subject = value; }
      }

      internal string Creator
      {
        get { return this.creator; }
        set { this.creator = value; }
      }

      internal string Producer
      {
        get { return this.producer; }
        set { this.producer = value; }
      }

      internal PdfCompliance Compliance
      {
        get { return this.compliance; }
        set { this.compliance = value; }
      }

      internal PdfSecurityHandler Cipher
      {
        get { return this.cipher; }
        set { this.cipher = value; }
      }

      internal PdfSecurityOptions SecurityOptions
      {
        get { return this.securityOptions; }
        set
        {
          this.securityOptions = value;
          // Only a non-null value forces Compliance to None; setting the options back to null
          // leaves Compliance as it was.
          if (value != null)
          {
            this.Compliance = PdfCompliance.None;
          }
        }
      }

      public bool AutoClose
      {
        get { return this.autoClose; }
        set { this.autoClose = value; }
      }

      static PdfWriterSettings()
      {
        // Runs once, before first use of the type. Hashtable.Add throws on a repeated key, so each
        // compression value is added exactly once.
        PdfWriterSettings.enabled = false;
        PdfWriterSettings.contentFilters = new Hashtable();
        PdfWriterSettings.imageFilters = new Hashtable();
        PdfWriterSettings.contentFilters.Add(PdfCompressionCore.None, PdfFilterType.None);
        PdfWriterSettings.contentFilters.Add(PdfCompressionCore.Rle, PdfFilterType.RunLengthDecode);
        PdfWriterSettings.contentFilters.Add(PdfCompressionCore.Lzw, PdfFilterType.LZWDecode);
        PdfWriterSettings.contentFilters.Add(PdfCompressionCore.Flate, PdfFilterType.FlateDecode);
        PdfWriterSettings.imageFilters.Add(PdfImageCompressionCore.None, PdfFilterType.None);
        PdfWriterSettings.imageFilters.Add(PdfImageCompressionCore.Rle, PdfFilterType.RunLengthDecode);
        PdfWriterSettings.imageFilters.Add(PdfImageCompressionCore.Lzw, PdfFilterType.LZWDecode);
        PdfWriterSettings.imageFilters.Add(PdfImageCompressionCore.Flate, PdfFilterType.FlateDecode);
        PdfWriterSettings.imageFilters.Add(PdfImageCompressionCore.Jpeg, PdfFilterType.DCTDecode);
        PdfWriterSettings.imageFilters.Add(PdfImageCompressionCore.Ccitt3, PdfFilterType.CCITTFaxDecode);
        PdfWriterSettings.imageFilters.Add(PdfImageCompressionCore.Ccitt4, PdfFilterType.CCITTFaxDecode);
      }

      /// <summary>
      /// Signature of the Writer field's callback.
      /// </summary>
      internal delegate void PdfWriteCallback(FontDescriptor font, IntKeyedSortedList items, Stream stream);
    }
