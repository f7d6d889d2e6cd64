using System;
using System.IO;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;


namespace MellaRio.Collections
{
    /// <summary>
    /// Used to store pictures in single worksheet.
    /// </summary>
    public class PicturesCollection : XlsPicturesCollection
    {
        #region properties

        /// <summary>
        /// ExcelPicture at specified index.
        /// </summary>
        public new ExcelPicture this[int Index] 
        {
            get 
            {
                return InnerList[Index] as ExcelPicture;
            }

        }
        #endregion

        #region ctor

        internal PicturesCollection(ExcelObjectFactory parent, object owner)
            :base(parent, owner )
        {
        }
        #endregion

        #region interface methods

        /// <summary>
        /// Add picture from image, image will be in original size.
        /// </summary>
        /// <param name="image">Image will be added.</param>
        /// <param name="pictureName">Will be added picture name.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Image image, String pictureName )
        {
            return base.Add(image, pictureName) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from image, image will be in original size.
        /// </summary>
        /// <param name="image">Image will be added.</param>
        /// <param name="pictureName">Will be added picture name.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Image image, String pictureName, ImageFormatType imageFormat)
        {
            return base.Add(image, pictureName, imageFormat) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from file, image in the excel will be in original size.
        /// </summary>        
        /// <param name="fileName">Specified file name.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(String fileName)
        {
            return base.Add(fileName) as ExcelPicture;
        }

        /// <summary>
        /// Addpicture from file, image in the excel will be in original size.
        /// </summary>
        /// <param name="fileName">Specified file name.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        public new ExcelPicture Add(String fileName, ImageFormatType imageFormat)
        {
            return base.Add(fileName, imageFormat) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from image, image in the excel will be in original size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="image">Original image.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Image image)
        {
            return base.Add(topRow, leftColumn, image, ImageFormatType.Original) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from image, image in the excel will be in original size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="image">Original image.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Image image, ImageFormatType imageFormat)
        {
            return base.Add(topRow, leftColumn, image, imageFormat) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from Stream, image in the excel will be in original size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="stream">Origginal image's Stream.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Stream stream)
        {
            return base.Add(topRow, leftColumn, stream, ImageFormatType.Original) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from Stream, image in the excel will be in original size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="stream">Origginal image's Stream.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Stream stream, ImageFormatType imageFormat)
        {
            return base.Add(topRow, leftColumn, stream, imageFormat) as ExcelPicture;
        }

        /// <summary>
        /// Add picture to current worksheet, dimension is original image size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="fileName">Original image file name.</param>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, String fileName)
        {
            return base.Add(topRow, leftColumn, fileName, ImageFormatType.Original) as ExcelPicture;
        }

        /// <summary>
        /// Add picture to current worksheet, dimension is original image size.
        /// </summary>
        /// <param name="topRow">Top picture position.</param>
        /// <param name="leftColumn">Left picture position.</param>
        /// <param name="fileName">Original image file name.</param>
        /// <param name="imageFormat">Only changes image format of the picture(not the image). 
        /// Image in the worksheet will always be original format.</param>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, String fileName, ImageFormatType imageFormat)
        {
            return base.Add(topRow, leftColumn, fileName, imageFormat) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from Image.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="bottomRow">Bottom position.</param>
        /// <param name="rightColumn">Right position.</param>
        /// <param name="image">Original Image.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, Image image)
        {
            return base.Add(topRow, leftColumn, bottomRow, rightColumn, image) as ExcelPicture;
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
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, Image image, ImageFormatType imageFormat)
        {
            return base.Add(topRow, leftColumn, bottomRow, rightColumn, image, imageFormat) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from image Stream.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="bottomRow">Bottom position.</param>
        /// <param name="rightColumn">Right position.</param>
        /// <param name="stream">Original image Stream.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn,Stream stream)
        {
            return base.Add(topRow, leftColumn, bottomRow, rightColumn, stream, ImageFormatType.Original) as ExcelPicture;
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
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, Stream stream, ImageFormatType imageFormat)
        {
            return base.Add(topRow, leftColumn, bottomRow, rightColumn, stream, imageFormat) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from file.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="bottomRow">Bottom position.</param>
        /// <param name="rightColumn">Right position.</param>
        /// <param name="fileName">Original image file name.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, String fileName)
        {
            return base.Add(topRow, leftColumn, bottomRow, rightColumn, fileName, ImageFormatType.Original) as ExcelPicture;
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
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Int32 bottomRow, Int32 rightColumn, String fileName,ImageFormatType imageFormat)
        {
            return base.Add(topRow, leftColumn, bottomRow, rightColumn, fileName, imageFormat) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from image.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="image">Original image.</param>
        /// <param name="scaleWidth">Scale width,it's used to set picture's width is larger than original.</param>
        /// <param name="scaleHeight">Scale height,it's used to set picture's height is smaller than original.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Image image, Int32 scaleWidth, Int32 scaleHeight)
        {
            return base.Add(topRow, leftColumn, image, scaleWidth, scaleHeight) as ExcelPicture;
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
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Image image, Int32 scaleWidth, Int32 scaleHeight, ImageFormatType imageFormat)
        {
            return base.Add(topRow, leftColumn, image, scaleWidth, scaleHeight,imageFormat) as ExcelPicture;
        }

        /// <summary>
        /// Add picture from image Stream.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="stream">Original image Stream.</param>
        /// <param name="scaleWidth">Scale width,it's used to set picture's width is larger than original.</param>
        /// <param name="scaleHeight">Scale height,it's used to set picture's height is smaller than original.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Stream stream, Int32 scaleWidth, Int32 scaleHeight)
        {
            return base.Add(topRow, leftColumn, stream, scaleWidth, scaleHeight) as ExcelPicture;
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
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, Stream stream, Int32 scaleWidth, Int32 scaleHeight, ImageFormatType imageFormat)
        {
            return base.Add(topRow, leftColumn, stream, scaleWidth, scaleHeight, imageFormat) as ExcelPicture;
        }


        /// <summary>
        /// Add picture from file.
        /// </summary>
        /// <param name="topRow">Top position.</param>
        /// <param name="leftColumn">Left position.</param>
        /// <param name="fileName">Original image file name.</param>
        /// <param name="scaleWidth">Scale width,it's used to set picture's width is larger than original.</param>
        /// <param name="scaleHeight">Scale height,it's used to set picture's height is smaller than original.</param>
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, String fileName, Int32 scaleWidth, Int32 scaleHeight)
        {
            return base.Add(topRow, leftColumn, fileName, scaleWidth, scaleHeight) as ExcelPicture;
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
        /// <returns>A reference for added ExcelPicture.</returns>
        public new ExcelPicture Add(Int32 topRow, Int32 leftColumn, String fileName, Int32 scaleWidth, Int32 scaleHeight,ImageFormatType imageFormat)
        {
            return base.Add(topRow, leftColumn, fileName, scaleWidth, scaleHeight, imageFormat) as ExcelPicture;
        }
    
        #endregion
    }
}
