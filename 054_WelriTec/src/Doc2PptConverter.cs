/*
 * Turns a word-processing document into a presentation. It lays out the document's pages, renders
 * each page to a metafile image and adds each image to the presentation as its own page. Every
 * public To overload ends in To(Document, Stream), which runs layout with a BaseRenderer and then
 * calls the private To(BaseRenderer, Stream) to build and serialize the pages. The page setups
 * gathered in m_imgs are read by page index, so they must line up with the renderer's pages. The
 * file also holds a 32-bit record that writes itself to a BinaryWriter, and a footnote/endnote
 * holder that reads and writes its reference and text tables at positions kept in a FIB.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;

    [ToolboxItem(false)]
    internal class Doc2PptConverter : Component
    {
        private const ImageType format = ImageType.Metafile;
        private List<PageSetup> m_imgs;
        /// <summary>
        /// Set only by the overload that takes a parameter list; later calls on this instance keep
        /// using it.
        /// </summary>
        private ToPdfParameterList m_toPdfParameterList;
        private List<PageSetup> imgs
        {
            get
            {
                return m_imgs;
            }
        }

        /// <summary>
        /// Creates a default list on first access, so layout always gets a non-null list, even
        /// after null was passed in.
        /// </summary>
        private ToPdfParameterList parameter
        {
            get
            {
                if (m_toPdfParameterList == null)
                    m_toPdfParameterList = new ToPdfParameterList();
                return m_toPdfParameterList;
            }

        }

        /// <summary>
        /// The background color of the  image.
        /// </summary>
        internal int BkColor
    	{
    		set { m_BkColor = value; }
    	}int m_BkColor = 80;
        public Doc2PptConverter()
		{
			m_imgs = new List<PageSetup>();
		}

        /// <summary>
        /// Convert document to ppt file.
        /// </summary>
        /// <param name="doc">Source word document.</param>
        /// <param name="destStream">Destination PowerPoint file.</param>
        public void To(Document doc, Stream destStream)
        {
            BaseRenderer writer = new BaseRenderer();
            try
            {
                // The document is marked as being in layout only for the DocLayout call, and is
                // reset to None before pages are rendered.
                doc.OperationType = DocumentOperationType.Layout;
                writer.ToPdfParameterList = this.parameter;
                writer.EditFlag = true;
                writer.DocLayout(doc);

                doc.OperationType = DocumentOperationType.None;
                this.To(writer, destStream);
            }
            finally
            {
                // Disposing in finally releases the renderer even when layout or rendering throws.
                if(writer != null)
                    writer.Dispose();
            }
        }

        /// <summary>
        /// Convert document to ppt file.
        /// </summary>
        /// <param name="doc">Source word document.</param>
        /// <param name="destStream">Destination PowerPoint file.</param>
        /// <param name="parameter">The pdf parameters</param>
        public void To(Document doc, Stream destStream, ToPdfParameterList parameter)
        {
            // The list stays on this instance, so later calls through the other overloads reuse
            // it.
            m_toPdfParameterList = parameter;
            To(doc, destStream);
        }

        /// <summary>
        /// Convert document to ppt file.
        /// </summary>
        /// <param name="doc">Source word document.</param>
        /// <param name="destStream">Destination PowerPoint file.</param>
        /// <param name="embeddedFontList">The embedded fonts name</param>
        public void To(Document doc, Stream destStream, List<string> embeddedFontList)
        {
            // A fresh list holding only the font names replaces any list stored before.
            ToPdfParameterList parameter = new ToPdfParameterList();
            parameter.EmbeddedFontNameList = embeddedFontList;
            To(doc, destStream, parameter);
        }

        /// <summary>
        /// Converts word file to ppt file.
        /// </summary>
        /// <param name="sourceWordFile">The word file.</param>
        /// <param name="destPPTFile">The ppt file.</param>
        public void To(string sourceWordFile, string destPPTFile)
        {
            // The document is loaded before the output file is opened, so a load failure leaves an
            // existing destination file untouched. FileMode.Create truncates that file only once
            // loading succeeds.
            Document doc = new Document(sourceWordFile, FileFormat.Auto);
            using (FileStream fs = new FileStream(destPPTFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                To(doc, fs);
            }
        }

        /// <summary>
        /// Converts word file to ppt file.
        /// </summary>
        /// <param name="sourceWordStream">The word stream.</param>
        /// <param name="destPPTStream">The ppt stream.</param>
        public void To(Stream sourceWordStream, Stream destPPTStream)
        {
            // Neither stream is disposed here; the caller keeps ownership of both.
            Document doc = new Document(sourceWordStream, FileFormat.Auto);

            To(doc, destPPTStream);
        }

        private PresentationDocument CreatePresentation(DocProperties properties)
        {
            PresentationOptions options = new PresentationOptions();
            PresentationDocument pr = new PresentationDocument(properties, options);
            return pr;
        }

        private void WritePageSetup(BaseRenderer fileWriter)
        {
            // Appends one setup per laid-out page, in page order, so imgs[i] matches
            // fileWriter.Pages[i] in the render loop.
            for (int i = 0; i < fileWriter.Pages.Count; i++)
            {
                PageLayout2 si = fileWriter.Pages[i];
                imgs.Add(si.PageSetup);
            }
        }

        /// <summary>
        /// Copies only author, creation date, company, keywords, subject and title; no other
        /// built-in properties reach the presentation.
        /// </summary>
        private DocProperties CreateProperties(BuiltinDocumentProperties builtinProperties)
        {
            DocProperties properties = new DocProperties();
            properties.Author = builtinProperties.Author;
            properties.CreateDate = builtinProperties.CreateDate;
            properties.Company = builtinProperties.Company;
            properties.Keywords = builtinProperties.Keywords;
            properties.Subject = builtinProperties.Subject;
            properties.Title = builtinProperties.Title;
            return properties;
        }

        private void To(BaseRenderer fileWriter, Stream destStream)
        {
            WritePageSetup(fileWriter);

            int count = fileWriter.Pages.Count;

            int collectInterval;
            // A larger document gets a shorter interval and so more frequent collections. With 100
            // pages the interval is 3 (collections at i = 0, 3, 6, ...). With 45 pages it is 10.
            // With 20 pages it equals the count, so collection runs only at i = 0. With 0 pages
            // the loop never runs, so the modulo by zero is never reached.
            if (count > 90)
                collectInterval = 3;
            else if (count > 60)
                collectInterval = 5;
            else if (count > 30)
                collectInterval = 10;
            else
                collectInterval = count;

            DocProperties properties = CreateProperties(fileWriter.Document.BuiltinDocumentProperties);
            PresentationDocument presentation = CreatePresentation(properties);

            for (int i = 0; i < count; i++)
            {
                MemoryStream ms = new MemoryStream();
                try
                {
                    // Each page is written as a metafile into its own memory stream, and that
                    // stream is disposed in finally once the page has been wrapped.
                    fileWriter.SaveToImage(i, 1, ImageType.Metafile, ms, false, false, GraphicsUnit.Point);
                    MetafileSource mEx = new MetafileSource(ms);
                    PageImageOptions metaSourcer = new PageImageOptions();
                    // The laid-out page's property bag goes to the image renderer together with
                    // the metafile.
                    metaSourcer.PropertyBag = fileWriter.Layout.Pages[i].PropertyBag;
                    IPageRenderer render = new ImageRenderer(mEx, metaSourcer);

                    // The layer is rendered at the page's own size, then placed on a canvas with
                    // the same width and height, so every output page keeps its source page
                    // dimensions.
                    PdfPageLayer mFile = render.Render(imgs[i].PageSize, true);
                    PageCanvas ps = new PageCanvas(imgs[i].PageSize.Width, imgs[i].PageSize.Height);
                    ((IPaintContainer)ps).Add(mFile);

                    presentation.AddPage(ps);
                    // The page image is disposed and cleared right after its page is added, which
                    // frees image memory as the loop moves on.
                    fileWriter.Layout.Pages[i].Image.Dispose();
                    fileWriter.Layout.Pages[i].Image = null;
                }
                finally
                {
                    ms.Dispose();
                }

                if (i % collectInterval == 0)
                {
                    GC.Collect();
                }
            }
            // Called once, after every page has been rendered.
            fileWriter.PartRenderedDone();

            // Fonts are released before serialization. The stream is written but not closed here.
            presentation.ReleaseFonts();
            ((IPdfOutput)presentation.Output).Serialize(destStream);
            
        }
    }

    #region Structures

    /// <summary>
    /// Represent a 32-bit integer value.
    /// </summary>
    internal class IntegerRecord : IBinarySerializable
    {
        /// <summary>
        /// Matches the four bytes BinaryWriter.Write(int) writes for Value.
        /// </summary>
        internal const int IntSize = 4;
        internal int Value;

        internal IntegerRecord(int value)
        {
            this.Value = value;
        }

        void IBinarySerializable.WriteTo(BinaryWriter writer)
        {
            writer.Write(this.Value);
        }
    }
    #endregion

    #region class FootnoteAssociatedData

    internal class FootnoteAssociatedData
    {
        private readonly FootnoteType type;

        private readonly NoteReferenceTable charRelations;
        private readonly NoteTextTable spans;

        internal FootnoteAssociatedData(FootnoteType type)
        {
            this.type = type;

            this.charRelations = new NoteReferenceTable();
            this.spans = new NoteTextTable();
        }

        internal FootnoteAssociatedData(FootnoteType type, FIB fib, BinaryReader reader) : this(type)
        {
            bool isFootnote = (type == FootnoteType.Footnote);
            // Any type other than Footnote reads the endnote blocks from the FIB.
            this.charRelations.Read(reader, isFootnote ? fib.RgFcnCnt.PlcffndRef : fib.RgFcnCnt.PlcfendRef);
            this.spans.Read(reader, isFootnote ? fib.RgFcnCnt.PlcffndText : fib.RgFcnCnt.PlcfendText);
			
        }

        internal void SaveTo(FIB fib, BinaryWriter writer)
        {
            // The start position is taken before each table's GetSize call. The second position is
            // read after the first call, so the text block starts wherever the stream was left.
            int pos = (int)writer.BaseStream.Position;
            int length = this.charRelations.GetSize(writer);
			FileBlockInfo relations = new FileBlockInfo(pos, length);

			pos = (int)writer.BaseStream.Position;
			length = this.spans.GetSize(writer);
			FileBlockInfo spans = new FileBlockInfo(pos, length);

			// Only Footnote and Endnote are accepted here; other types throw, unlike the reading
			// constructor, which treats them as endnotes.
			switch (this.type)
			{
				case FootnoteType.Footnote:
					fib.RgFcnCnt.PlcffndRef = relations;
					fib.RgFcnCnt.PlcffndText = spans;
					break;

				case FootnoteType.Endnote:
					fib.RgFcnCnt.PlcfendRef = relations;
					fib.RgFcnCnt.PlcfendText = spans;
					break;

				default:
					throw new InvalidOperationException();
			}
        }

        internal FootnoteEntry GetNoteRange(int index)
        {
            // A negative result means no reference is registered for this index, and the method
            // returns null.
            int from = this.charRelations.LocateChar1(index);
            if (from < 0)
                return null;

            // The note text runs from span `from` to span `from + 1`. For example, from = 2 gives
            // spans 2 and 3, plus the cr1 of relation 2.
            return new FootnoteEntry(this.spans.GetSpan(from), this.spans.GetSpan(from + 1), this.charRelations[from].cr1);
        }

        internal void SetReferenceFlag(int index, bool isEmpty)
        {
            ReferenceFlag data = new ReferenceFlag();
            data.isEmpty = isEmpty;
            // Stores a flag saying whether the note at this index is empty.
            this.charRelations.RegisterRelation(index, (object)data);
        }

        internal void ClearTextPosition(int index)
        {
            // Records the index with a null span instead of removing it, unlike
            // RemoveTextPosition.
            this.spans.Add(index, null);
        }

        internal void RemoveTextPosition(int index)
        {
            this.spans.Remove(index);
        }

        internal static SubDocumentType ToSubDocumentType(FootnoteType type)
        {
            // Any type that is not Footnote maps to Endnote.
            if (type != FootnoteType.Footnote)
                return SubDocumentType.Endnote;

            return SubDocumentType.Footnote;
        }

        #region Properties

        internal FootnoteType NoteType
        {
            get { return this.type; }
        }

        internal NoteReferenceTable ReferenceTable
        {
            get { return this.charRelations; }
        }

        internal NoteTextTable TextTable
        {
            get { return this.spans; }
        }

        #endregion
    }
	#endregion
