// Class held by no folder: the drawing shapes of one sheet (XlsWorksheetBase.InnerShapes / Shapes), written from
// its callers: the xlsx and BIFF shape readers add shapes (Add, AddShape), remove them, and the writers walk them.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsShapesCollection : ShapeCollectionBase, IShapes
    {
        internal XlsShapesCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal void Add(XlsShape shape)
        {
            AddShape(shape);
        }

        // a new chart shape (the public MellaRio.Chart) on the sheet: XlsWorksheetChartsCollection.Add/AddChart
        public XlsShape Add()
        {
            XlsShape chart = new MellaRio.Chart((ExcelObjectFactory)AppImplementation, this);
            AddShape(chart);
            return chart;
        }

        // a new combo box on the sheet: ComboBoxCollection.AddComboBox
        public XlsShape AddComboBox()
        {
            XlsShape comboBox = new XlsComboBoxShape(AppImplementation, this);
            AddShape(comboBox);
            return comboBox;
        }

        // a new text box on the sheet: the xlsx drawing reader (WorksheetXmlReader.DrawingShapes ReadShape)
        public ITextBoxLinkShape AddTextBox()
        {
            XlsTextBoxShape textBox = new XlsTextBoxShape(AppImplementation, this);
            AddShape(textBox);
            return textBox;
        }

        // a new picture on the sheet (XlsPicturesCollection.Add): the image goes into the workbook's picture store
        // (XlsBitmapShape.Picture) and the shape takes its size in pixels. A format other than Original stores the
        // picture encoded as PNG or JPEG; the image handed in is left as it is.
        public IPictureShape AddPicture(Image image, string pictureName, ImageFormatType imageFormat)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            XlsBitmapShape picture = new XlsBitmapShape(AppImplementation, this);
            picture.Name = pictureName;
            AddShape(picture);
            if (imageFormat == ImageFormatType.Original)
            {
                picture.Picture = image;
            }
            else
            {
                MemoryStream stream = new MemoryStream();
                image.Save(stream, imageFormat == ImageFormatType.Png ? ImageFormat.Png : ImageFormat.Jpeg);
                stream.Position = 0;
                picture.Picture = Image.FromStream(stream);
            }
            picture.Width = image.Width;
            picture.Height = image.Height;
            return picture;
        }

        // a new picture from an image file, named as a new shape is (XlsShape.GenerateDefaultName)
        public IPictureShape AddPicture(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            MemoryStream stream = new MemoryStream(File.ReadAllBytes(fileName));
            XlsBitmapShape picture = (XlsBitmapShape)AddPicture(Image.FromStream(stream), null, ImageFormatType.Original);
            picture.GenerateDefaultName();
            return picture;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }
    }
}
