/*
 * Writes resource bytes to numbered files in one folder and reports a path for each.
 * GetResourceName hands out res_01, res_02 and so on from a per-instance counter, and SaveImage
 * adds an extension before writing the bytes.
 */
using System.IO;

internal class ImageFileWriter
	{
		private readonly string _imagepath;

		private readonly string _imagerealpath;

		private int counter = 1;

		public ImageFileWriter(string _imagepath)
		{
			this._imagepath = _imagepath;
			_imagerealpath = FormatHelper.GetFileName(this._imagepath);
		}

		private string GetResourceName(ImageFileWriter.ResourceFormat resourceFormat)
		{
			// The "00" format pads to two digits; from 100 on, the number simply grows.
			string name = "res_" + counter.ToString("00");
			counter++;
			return name;
		}

		public void SaveImage(byte[] resource_byte, ImageFileWriter.ResourceFormat format, out string _imagepath_ret)
		{
			string fileName = this.GetResourceName(format);
			// Image extensions come from the format BitmapImage detects; a format outside the five
			// listed leaves the name without an extension.
			if (format == ImageFileWriter.ResourceFormat.Image)
			{
				BitmapImage image = new BitmapImage(resource_byte);
				if (image.GetFormat() == LanvoDex.General.Paper.Base.FileFormat.Png)
				{
					fileName += ".png";
				}
				else if (image.GetFormat() == LanvoDex.General.Paper.Base.FileFormat.Jpeg)
				{
					fileName += ".jpg";
				}
				else if (image.GetFormat() == LanvoDex.General.Paper.Base.FileFormat.Gif)
				{
					fileName += ".gif";
				}
				else if (image.GetFormat() == LanvoDex.General.Paper.Base.FileFormat.Bmp)
				{
					fileName += ".bmp";
				}
				else if (image.GetFormat() == LanvoDex.General.Paper.Base.FileFormat.Tiff)
				{
					fileName += ".tiff";
				}
			}
			else if (format == ImageFileWriter.ResourceFormat.Svg)
			{
				fileName += ".svg";
			}
			// FileMode.Create overwrites any file of the same name.
			using (FileStream fileStream = new FileStream(Path.Combine(this._imagepath, fileName), FileMode.Create))
			{
				fileStream.Write(resource_byte, 0, resource_byte.Length);
			}
			// The reported path joins the value from FormatHelper.GetFileName, not the folder
			// written to, with a backslash.
			_imagepath_ret = this._imagerealpath + "\\" + fileName;
		}

		public enum ResourceFormat
		{
			Image,
			Svg
		}
	}
