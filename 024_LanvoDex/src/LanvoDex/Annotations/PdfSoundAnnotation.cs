using System;
using System.Drawing;

using LanvoDex.General;
namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents annotation describes an object intended to be presented to the user and containing sounds.
	/// </summary>
	public class PdfSoundAnnotation : PdfFileAnnotation
	{
		#region Fields
		private PdfSoundIcon icon;
		private PdfSound sound;
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the icon that is displayed when the annotation is closed.
		/// </summary>
		public PdfSoundIcon Icon
		{
			get { return this.icon; }
			set
			{
				if (this.icon != value)
				{
					this.icon = value;
					this.Dictionary.SetName("Name", this.icon.ToString());
				}
			}
		}

		/// <summary>
		/// Gets or sets the sound.
		/// </summary>
		public PdfSound Sound
		{
			get { return this.sound; }
			set { if (value == null) { throw new ArgumentNullException("Sound"); } else if (this.sound != value) {this.sound = value; } }
		}
		/// <summary>
		/// Gets or sets the name of the file containing the sound.
		/// </summary>
		public override string FileName
		{
			get { return this.sound.FileName; }
			set
			{
				if (value == null) 
				{ throw new ArgumentNullException("FileName"); } 
				else if (value.Length == 0)
				{ throw new ArgumentException("FileName"); } 
				else if (this.sound.FileName != value) 
				{ this.sound.FileName = value;}
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <b>PdfSoundAnnotation</b> class with location of the annotation, name of the file containing the sound.
		/// </summary>
		/// <param name="rectangle">Location of the annotation.</param>
		/// <param name="fileName">Name of the file containing the sound.</param>
		public PdfSoundAnnotation(RectangleF rectangle, string fileName) 
			: base(rectangle)
		{
			if (fileName == null) { throw new ArgumentNullException("fileName"); }
			this.sound = new PdfSound(fileName);
		}
		#endregion

		#region Methods
		protected override void Initialize()
		{
			base.Initialize();
			this.Dictionary.SetOrRemove("S", new PdfName("Sound"));
		}

		protected override void Save()
		{
			base.Save();
			this.Dictionary.SetOrRemove("Sound", new PdfReference(this.sound));
		}
		#endregion
	}
}
