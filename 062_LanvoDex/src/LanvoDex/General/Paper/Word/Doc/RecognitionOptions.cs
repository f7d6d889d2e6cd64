/*
 * Exposes recognition options as paired getter and setter methods that hold no state of their own.
 * Every call reads or writes the wrapped RecognitionSettings, so changes made here and changes
 * made on that settings object directly are the same changes. Mode and Context also convert
 * between the public types and the settings' own types.
 */
using LanvoDex.General.Paper.Word.Doc.Structures.Drawing;
using LanvoDex.General.Paper.Word.Doc.Structures.Drawing.Group;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Drawing.Imaging;
namespace LanvoDex.General.Paper.Word.Doc
{
	internal class RecognitionOptions
	{
		/// <summary>
		/// Internal, so code in the same assembly can reach the settings directly. It is the only
		/// storage behind every accessor below.
		/// </summary>
		internal RecognitionSettings settings = new RecognitionSettings();
		public LanvoDex.General.Paper.Word.Doc.DocRecognitionMode Mode()
		{
			// An enum cast keeps the underlying integer. DocRecognitionMode and RecognitionMode
			// members therefore correspond only by equal numeric values.
			return (LanvoDex.General.Paper.Word.Doc.DocRecognitionMode)this.settings.Mode();
		}
		public void Mode(LanvoDex.General.Paper.Word.Doc.DocRecognitionMode value)
		{
			this.settings.Mode((LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)value);
		}
		public bool MergeLines()
		{
			return this.settings.MergeLines();
		}
		public void MergeLines(bool value)
		{
			this.settings.MergeLines(value);
		}
		public bool DetectTables()
		{
			return this.settings.DetectTables();
		}
		public void DetectTables(bool value)
		{
			this.settings.DetectTables(value);
		}
		public object Context()
		{
			return this.settings.Context();
		}
		public void Context(object value)
		{
			// The object is cast to RecognitionContext. A value of any other type makes this throw
			// InvalidCastException before settings is touched.
			this.settings.Context((RecognitionContext)value);
		}
		public bool EmbedFonts()
		{
			return this.settings.EmbedFonts();
		}
		public void EmbedFonts(bool value)
		{
			this.settings.EmbedFonts(value);
		}
		public float Scale()
		{
			return this.settings.Scale();
		}
		public void Scale(float value)
		{
			this.settings.Scale(value);
		}
		public bool KeepImages()
		{
			return this.settings.KeepImages();
		}
		public void KeepImages(bool value)
		{
			this.settings.KeepImages(value);
		}
		public bool DetectColumns()
		{
			return this.settings.DetectColumns();
		}
		public void DetectColumns(bool value)
		{
			this.settings.DetectColumns(value);
		}
	}
}
