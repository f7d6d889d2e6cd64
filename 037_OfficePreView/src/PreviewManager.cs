/*
 * Serves preview requests over a named pipe. PipeConnectionWait connects as a client, then
 * RunPreviewEvent loops: it reads a length-prefixed request, turns the first page, sheet or slide
 * of the enclosed office file into a JPEG, and writes back a length-prefixed reply. The connection
 * must be made before the loop runs, because the loop reads and writes through the shared pipe
 * field. A conversion that throws or produces nothing is answered with a length of zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using WelriTec;
using Spire.Presentation;
using Math = System.Math;
using FileFormat = Spire.Presentation.FileFormat;

namespace OfficePreView
{
    internal class PreviewManager
    {
        /// <summary>
        /// Shared by the connect step and the request loop; it stays null until PipeConnectionWait
        /// runs.
        /// </summary>
        NamedPipeClientStream? m_pipePreview;
        public void PipeConnectionWait(string pipename)
        {
            // "." means the local machine. Connect waits up to 3000 ms and throws TimeoutException
            // if no server accepts by then.
            m_pipePreview = new NamedPipeClientStream(".", pipename, PipeDirection.InOut);
            m_pipePreview.Connect(3000);
        }
        /// <summary>
        /// Blocks until exactly requiredSize bytes have arrived, because a single Read on a pipe
        /// may return fewer. A request for zero bytes returns an empty array without reading.
        /// </summary>
        public static byte[] ReadExactBytes(NamedPipeClientStream stream, int requiredSize)
        {
            if (requiredSize < 0)
                throw new System.IO.InvalidDataException("Invalid message length.");

            // Buffer grows with the data actually received instead of trusting the announced size up front
            using (var collected = new MemoryStream())
            {
                // The chunk is capped at 81920 bytes; a 4-byte request gets a 4-byte chunk.
                byte[] chunk = new byte[Math.Min(requiredSize, 81920)];
                // Despite its name, this holds the bytes still missing. For example, for 100000
                // bytes it drops to 18080 after one full chunk.
                int totalBytesRead = requiredSize;

                while (totalBytesRead > 0)
                {
                    // It never asks for more than remains, so the bytes of the next message stay
                    // in the pipe.
                    int readNow = stream.Read(chunk, 0, Math.Min(chunk.Length, totalBytesRead));
                    if (readNow == 0)
                    {
                        // If nothing was read, pipe has probably been closed
                        throw new System.IO.EndOfStreamException("管道已关闭，未读取到足够数据。");
                    }
                    collected.Write(chunk, 0, readNow);
                    totalBytesRead -= readNow;
                }

                return collected.ToArray();
            }
        }
        /// <summary>
        /// Shrinks an image to fit inside maxwidth by maxheight while keeping its aspect ratio. It
        /// never enlarges an image.
        /// </summary>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image image, int maxwidth, int maxheight)
        {
            int oldWidth = image.Width;
            int oldHeight = image.Height;

            float widthRatio = (float)maxwidth / oldWidth;
            float heightRatio = (float)maxheight / oldHeight;

            // 计算缩放比例
            float scalingFactor = Math.Min(widthRatio, heightRatio);
            // A factor of 1 or more means the image already fits, so the caller gets back its own
            // object unchanged.
            if (scalingFactor >= 1.0f)
                return image;

            // The smaller ratio governs. Fitting 3840x1200 into 1920x1080 gives ratios 0.5 and
            // 0.9, so the factor is 0.5 and the result is 1920x600.
            int newWidth = (int)(oldWidth * scalingFactor);
            int newHeight = (int)(oldHeight * scalingFactor);


            // A new 32-bit ARGB bitmap is returned; the input image is not disposed here.
            System.Drawing.Bitmap resizeBitmap = new System.Drawing.Bitmap(newWidth, newHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var graphics = System.Drawing.Graphics.FromImage(resizeBitmap))
            {//等比例拉伸
                // 设置绘图质量
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                // 开始绘图
                graphics.DrawImage(image,
                    new System.Drawing.Rectangle(0, 0, newWidth, newHeight),
                    new System.Drawing.Rectangle(0, 0, oldWidth, oldHeight),
                    System.Drawing.GraphicsUnit.Pixel);
            }
            return resizeBitmap;
        }
        /// <summary>
        /// The client sends these as a 32-bit integer: 0 and 1 are doc and docx, 2 and 3 are xls
        /// and xlsx, 4 and 5 are ppt and pptx. The numeric order is therefore part of the pipe
        /// protocol.
        /// </summary>
        enum OfficeType
        {
            OFFT_DOC,
            OFFT_DOCX,
            OFFT_XLS,
            OFFT_XLSX,
            OFFT_PPT,
            OFFT_PPTX
        }
        /// <summary>
        /// Serves one request at a time with no exit of its own; it ends only when a read, a write
        /// or the length check throws, and that exception goes to the caller.
        /// </summary>
        public void RunPreviewEvent()
        {
            while (true)
            {
                // A request is a 4-byte body length, then a body whose first 4 bytes hold the
                // OfficeType and whose remainder is the file. For example, length 1004 with type 5
                // carries a 1000-byte pptx.
                byte[] sizeb = ReadExactBytes(m_pipePreview, 4);
                int nsize = BitConverter.ToInt32(sizeb);
                // A body shorter than 4 bytes cannot hold the type field, so it is rejected and
                // the loop ends.
                if (nsize < 4)
                    throw new System.IO.InvalidDataException("Invalid message length.");
                sizeb = ReadExactBytes(m_pipePreview, nsize);
                OfficeType ntype = (OfficeType)BitConverter.ToInt32(sizeb);
                // Stays null for a type value outside 0 to 5, since no case matches.
                System.IO.Stream ret = null;
                try
                {
                    switch (ntype)
                    {
                        case OfficeType.OFFT_DOC:
                        case OfficeType.OFFT_DOCX:
                            // AsSpan(4) skips the type field, and ToArray copies only the file
                            // bytes.
                            ret = ConvertDocToJpeg(sizeb.AsSpan(4).ToArray(), ntype == OfficeType.OFFT_DOCX);
                            break;
                        case OfficeType.OFFT_XLS:
                        case OfficeType.OFFT_XLSX:
                            ret = ConvertExcelToJpeg(sizeb.AsSpan(4).ToArray(), ntype == OfficeType.OFFT_XLSX);
                            break;
                        case OfficeType.OFFT_PPT:
                        case OfficeType.OFFT_PPTX:
                            ret = ConvertPptToJpeg(sizeb.AsSpan(4).ToArray(), ntype == OfficeType.OFFT_PPTX);
                            break;
                    }
                }
                catch(Exception e)
                {

                }
                // A reply is a 4-byte length followed by the JPEG bytes, or only a zero length
                // when nothing was produced.
                if (ret != null)
                {
                    m_pipePreview.Write(BitConverter.GetBytes((int)ret.Length));
                    System.IO.MemoryStream to = new System.IO.MemoryStream();
                    // Only an exact MemoryStream is used as it is; any other stream type is first
                    // copied into a new buffer so that ToArray can write it out.
                    if ( ret.GetType()== typeof(System.IO.MemoryStream) )
                    {
                        to = (System.IO.MemoryStream)ret;
                    }
                    else
                    {
                        ret.CopyTo(to);
                    }
                    m_pipePreview.Write(to.ToArray());
                }
                else
                {
                    m_pipePreview.Write(BitConverter.GetBytes((int) 0));
                }
              
                // 强制回收垃圾
                GC.Collect();
                // Waiting for finalizers and then collecting again also frees objects that became
                // unreachable only once their finalizers had run.
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }
        /// <summary>
        /// Renders page index 0 as a JPEG stream and returns null when the document has no pages.
        /// </summary>
        public static Stream ConvertDocToJpeg(byte[] data, bool isdocx)
        {
            Stream retstream = null;
            using (Document doc = new Document(new MemoryStream(data)))
            {
                if (doc.PageCount != 0)
                    retstream = doc.SaveToImages(0, System.Drawing.Imaging.ImageFormat.Jpeg);
                doc.Dispose();
            }
            return retstream;
        }
        /// <summary>
        /// Loads xlsx data as Version2010 and anything else as Version2007. It renders the first
        /// worksheet, scales it to fit 1920x1080 and saves it as JPEG, returning null when there
        /// are no worksheets.
        /// </summary>
        public static Stream ConvertExcelToJpeg(byte[] data, bool isxlsx)   
        {
            Stream retstream = null;
            // 加载工作簿
            using (var workbook = new MellaRio.Workbook())
            {
                workbook.LoadFromStream(new MemoryStream(data), isxlsx ? MellaRio.ExcelVersion.Version2010 :  MellaRio.ExcelVersion.Version2007);
                if (workbook.Worksheets.Count > 0)
                {
                    // The stream is created only when a sheet exists. After saving, its position
                    // is at the end, which is harmless because the caller uses ToArray.
                    retstream = new MemoryStream();
                    // 获取第一个工作表
                    MellaRio.Worksheet sheet = workbook.Worksheets[0];
                    // 不自动切割图片适应页面
                    workbook.ConverterSetting.SheetFitToPage = false;
                    // 将工作表保存为图片
                    ResizeImage( sheet.ToImage(0,0,0,0),  1920, 1080).Save(retstream, System.Drawing.Imaging.ImageFormat.Jpeg); 
               }
                workbook.Dispose();
            }
            return retstream;
        }

        /// <summary>
        /// Loads pptx as PowerPoint2010 and ppt as PowerPoint97To2003, then saves only slide 0 as
        /// JPEG without resizing; it returns null when there are no slides.
        /// </summary>
        public static Stream ConvertPptToJpeg(byte[] data, bool isPptx)
        {
            Stream retstream = null;
            using (var presentation = new Presentation(new MemoryStream(data), isPptx ? FileFormat.PowerPoint2010 : FileFormat.PowerPoint97To2003))
            {
                if (presentation.Slides.Count > 0)
                {
                    retstream = new MemoryStream();
                    var slideImg = presentation.Slides[0].SaveAsImage();
                    slideImg.Save(retstream, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                presentation.Dispose();
            }
            return retstream;
        }

    }
}
