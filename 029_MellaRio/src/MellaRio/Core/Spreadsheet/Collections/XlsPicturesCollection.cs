using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    /// <summary>
    /// Used to store pictures in single worksheet.
    /// </summary>
    public class XlsPicturesCollection : CollectionExtended<IPictureShape>, IPictures, IDisposable
    {
        #region fields

        private long m_lUniqueCounter = 0;
        private int [] m_iNextUniqueNumbers;
        private string m_strPicturePrefix = null;
        private bool[] m_bIsUsed;
        private string m_strFakeImageFileName = null;
        private byte[] m_bytesFakeImageData = null;
        private bool m_bIsFakeImageLoaded = false;
        private XlsWorksheetBase m_currentSheet = null;

        #endregion

        #region public interface

        /// <summary>
        /// Indexator of the picture with the specified name.
        /// </summary>
        internal IPictureShape this[String pictureName]
        {
            get
            {
                IPictureShape picture = null;
                for (int i = 0, len = Count; i < len; i++)
                {
                    picture = this[i];
                    if (picture.Name == pictureName)
                        return picture;
                }
                return null;
            }
        }

        #endregion

        #region interface methods

        /// <summary>
        /// Add picture from image, image will be in original size.
        /// </summary>
        /// <param name="image">Image will be added.</param>
        /// <param name="pictureName">Will be added picture name.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Image image, String pictureName)
        {
            return Add(image, pictureName, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture from image, image will be in original size.
        /// </summary>
        /// <param name="image">Image will be added.</param>
        /// <param name="pictureName">Will be added picture name.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Image image, String pictureName, ImageFormatType imageFormat)
        {
            IShapes pictures = m_currentSheet.Shapes as IShapes;

            return pictures.AddPicture(image, pictureName, imageFormat);
        }

        /// <summary>
        /// Add picture from file, image in the excel will be in original size.
        /// </summary>        
        /// <param name="strFileName">Specified file name.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(String strFileName)
        {
            return Add(strFileName, ImageFormatType.Original);
        }

        /// <summary>
        /// Addpicture from file, image in the excel will be in original size.
        /// </summary>
        /// <param name="strFileName">Specified file name.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        public IPictureShape Add(String strFileName, ImageFormatType imageFormat)
        {
            IShapes pictures = m_currentSheet.Shapes as IShapes;
            IPictureShape picture = pictures.AddPicture(strFileName);

            return picture;
        }

        /// <summary>
        /// Add picture from image, image in the excel will be in original size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="image">Original image.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Image image)
        {
            return Add(topRow, leftColumn, image, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture from image, image in the excel will be in original size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="image">Original image.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Image image, ImageFormatType imageFormat)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            XlsBitmapShape picture = (XlsBitmapShape)Add(image, GetNextPictureName(), imageFormat);

            picture.LeftColumn = leftColumn;
            picture.TopRow = topRow;
            picture.EvaluateTopLeftPosition();
            // the client anchor flag ajbr sets is named nowhere (ClientAnchor2 has no such member, no twin calls it)
#if MELLARIO_UNSETTLED_PICTURE_ANCHOR_FLAG
            picture.ClientAnchor.ajbr(true);
#endif

            return picture;
        }

        /// <summary>
        /// Add picture from Stream, image in the excel will be in original size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="stream">Origginal image's Stream.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Stream stream)
        {
            return Add(topRow, leftColumn, stream, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture from Stream, image in the excel will be in original size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="stream">Origginal image's Stream.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Stream stream, ImageFormatType imageFormat)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            Stream streamTemp = new MemoryStream();
            streamTemp.Seek(0, SeekOrigin.Begin);
            byte[] imageByte = new byte[stream.Length];

            stream.Read(imageByte, 0, imageByte.Length);
            streamTemp.Write(imageByte, 0, imageByte.Length);
            streamTemp.Flush();

            Image image = UnitConverter.LoadImage(streamTemp);

            return Add(topRow, leftColumn, image, imageFormat);
        }

        /// <summary>
        /// Add picture to current worksheet, dimension is original image size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="fileName">Original image file name.</param>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, String fileName)
        {
            return Add(topRow, leftColumn, fileName, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture to current worksheet, dimension is original image size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="fileName">Original image file name.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, String fileName, ImageFormatType imageFormat)
        {
            if (fileName == null)
                throw new ArgumentNullException("stream");
            if (fileName.Length == 0)
                throw new ArgumentException("fileName");

            FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            Image image = UnitConverter.LoadImage(stream);

            IPictureShape pic = Add(topRow, leftColumn, image, imageFormat);
            pic.Name = Path.GetFileNameWithoutExtension(fileName);
            return pic;
        }

        /// <summary>
        /// Add picture from Image.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="bottomRow">Bottom position.</param>
        /// <param name="rightColumn">Right position.</param>
        /// <param name="image">Original Image.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, Image image)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            return Add(topRow, leftColumn, bottomRow, rightColumn, image, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture from Image.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="bottomRow">Bottom position.</param>
        /// <param name="rightColumn">Right position.</param>
        /// <param name="image">Original Image.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, Image image, ImageFormatType imageFormat)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            XlsBitmapShape picture = (XlsBitmapShape)Add(topRow, leftColumn, image, imageFormat);

            picture.UpdateHeight(topRow, 0, bottomRow + 1, 0);
            picture.UpdateWidth(leftColumn, 0, rightColumn + 1, 0);

            return picture;
        }

        /// <summary>
        /// Add picture from image Stream.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="bottomRow">Bottom position.</param>
        /// <param name="rightColumn">Right position.</param>
        /// <param name="stream">Original image Stream.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, Stream stream)
        {
            return Add(topRow, leftColumn, bottomRow, rightColumn, stream, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture from image Stream.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="bottomRow">Bottom position.</param>
        /// <param name="rightColumn">Right position.</param>
        /// <param name="stream">Original image Stream.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, Stream stream, ImageFormatType imageFormat)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            Image image = UnitConverter.LoadImage(stream);

            return Add(topRow, leftColumn, bottomRow, rightColumn, image, imageFormat);
        }

        /// <summary>
        /// Add picture from file.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="bottomRow">Bottom position.</param>
        /// <param name="rightColumn">Right position.</param>
        /// <param name="fileName">Original image file name.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, String fileName)
        {
            return Add(topRow, leftColumn, bottomRow, rightColumn, fileName, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture from file.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="bottomRow">Bottom position.</param>
        /// <param name="rightColumn">Right position.</param>
        /// <param name="fileName">Original image file name.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, String fileName, ImageFormatType imageFormat)
        {
            if (fileName == null)
                throw new ArgumentNullException("stream");
            if (fileName.Length == 0)
                throw new ArgumentException("fileName");

            Image tempImage = Image.FromFile(fileName);
            MemoryStream stream = new MemoryStream();
            tempImage.Save(stream, tempImage.RawFormat);
            Image image = Image.FromStream(stream);
            tempImage.Dispose();

            IPictureShape picture = Add(topRow, leftColumn, bottomRow, rightColumn, image);
            picture.Name = Path.GetFileNameWithoutExtension(fileName);
            return picture;
        }

        /// <summary>
        /// Add picture from image.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="image">Original image.</param>
        /// <param name="scaleWidth">Scale width,it's used to set picture's width is larger than original.</param>
        /// <param name="scaleHeight">Scale height,it's used to set picture's height is smaller than original.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Image image, Int32 scaleWidth, Int32 scaleHeight)
        {
            return Add(topRow, leftColumn, image, scaleWidth, scaleHeight, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture from image.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="image">Original image.</param>
        /// <param name="scaleWidth">Scale width,it's used to set picture's width is larger than original.</param>
        /// <param name="scaleHeight">Scale height,it's used to set picture's height is smaller than original.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Image image, Int32 scaleWidth, Int32 scaleHeight, ImageFormatType imageFormat)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            IPictureShape pic = Add(topRow, leftColumn, image, imageFormat);
            pic.Scale(scaleWidth, scaleHeight);

            return pic;
        }

        /// <summary>
        /// Add picture from image Stream.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="stream">Original image Stream.</param>
        /// <param name="scaleWidth">Scale width,it's used to set picture's width is larger than original.</param>
        /// <param name="scaleHeight">Scale height,it's used to set picture's height is smaller than original.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Stream stream, Int32 scaleWidth, Int32 scaleHeight)
        {
            return Add(topRow, leftColumn, stream, scaleWidth, scaleHeight, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture from image Stream.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="stream">Original image Stream.</param>
        /// <param name="scaleWidth">Scale width,it's used to set picture's width is larger than original.</param>
        /// <param name="scaleHeight">Scale height,it's used to set picture's height is smaller than original.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, Stream stream, Int32 scaleWidth, Int32 scaleHeight, ImageFormatType imageFormat)
        {
            IPictureShape pic = Add(topRow, leftColumn, stream, imageFormat);
            pic.Scale(scaleWidth, scaleHeight);

            return pic;
        }


        /// <summary>
        /// Add picture from file.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="fileName">Original image file name.</param>
        /// <param name="scaleWidth">Scale width,it's used to set picture's width is larger than original.</param>
        /// <param name="scaleHeight">Scale height,it's used to set picture's height is smaller than original.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, String fileName, Int32 scaleWidth, Int32 scaleHeight)
        {
            return Add(topRow, leftColumn, fileName, scaleWidth, scaleHeight, ImageFormatType.Original);
        }

        /// <summary>
        /// Add picture from file.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="fileName">Original image file name.</param>
        /// <param name="scaleWidth">Scale width,it's used to set picture's width is larger than original.</param>
        /// <param name="scaleHeight">Scale height,it's used to set picture's height is smaller than original.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added IPictureShape.</returns>
        public IPictureShape Add(Int32 topRow, Int32 leftColumn, String fileName, Int32 scaleWidth, Int32 scaleHeight, ImageFormatType imageFormat)
        {
            if (fileName == null)
                throw new ArgumentNullException("stream");
            if (fileName.Length == 0)
                throw new ArgumentException("fileName");

            IPictureShape pic = Add(topRow, leftColumn, fileName, imageFormat);
            pic.Scale(scaleWidth, scaleHeight);

            return pic;
        }

        #endregion

        #region ctor
        internal XlsPicturesCollection(IApplicationContext parent, object owner)
            : base(parent, owner)
        {
            m_strPicturePrefix = XlsConstants.DEFALUT_PICTURE_PREFIX;

            ExtractFakeImage();
        }
        #endregion

        #region internal functions
        /// <summary>
        /// Deletes reference to the picture.
        /// Used when picture is reset.
        /// </summary>
        /// <param name="picture">Picture that need to be deleted from collection.</param>
        internal void RemovePicture(IPictureShape picture)
        {
            InnerList.Remove(picture);
        }

        /// <summary>
        /// Adds reference to the existing picture to the collection.
        /// </summary>
        /// <param name="picture">Picture that need to be added to collection.</param>
        internal void InsertPicture(IPictureShape picture)
        {
            InnerList.Add(picture);
        }

        #endregion

        #region private functions
        /// <summary>
        /// Finds the parent worksheet.
        /// </summary>
        private void ExtractFakeImage()
        {
            m_currentSheet = this.FindParent(typeof(XlsWorksheetBase), true) as XlsWorksheetBase;
            if (m_currentSheet == null)
                throw new ArgumentNullException("currentSheet");
        }

        /// <summary>
        /// Generates next picture's name.
        /// </summary>
        /// <returns>Generated name of the next picture.</returns>
        private string GetNextPictureName()
        {
            return m_strPicturePrefix + Count.ToString();
        }


        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion
    }
}
