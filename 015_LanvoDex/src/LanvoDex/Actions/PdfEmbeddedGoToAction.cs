using System.Collections.Generic;
using System.Text;
using LanvoDex.General;

namespace LanvoDex.Actions
{
	/// <summary>
	/// Embedded Go to action can go to a specific destination in the file 
	/// which is different with the current file.
	/// </summary>
	public class PdfEmbeddedGoToAction : PdfAction
	{
		#region Fields
		bool newWindow = false ;
		string fileName = "" ;
		PdfDestination destination;
		#endregion

		#region Propeties

		/// <summary>
		/// Gets/Sets whether a new window should be used when opening a document.
		/// </summary>
		public bool IsNewWindow
		{
			get
			{
				return this.newWindow;
			}
			set
			{
				this.newWindow = value;
			}
		}

		/// <summary>
		/// Gets/Sets the destination file name.
		/// </summary>
		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}

		/// <summary>
		/// Gets the goto destination.
		/// </summary>
		public PdfDestination Destination
		{
			get
			{
				return this.destination;
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Initilaize a new instance of the PdfEmbeddedGotoAction with the specified file name, destination and whether new window should be used.
		/// </summary>
		/// <param name="fileName">destination file name.</param>
		/// <param name="dest">GoTo Destination.</param>
		/// <param name="newWindow">Whether a new window should be used when opening a document.</param>
		public PdfEmbeddedGoToAction(string fileName, PdfDestination dest, bool newWindow)
		{
			this.fileName = fileName;
			this.destination = dest;
			this.newWindow = newWindow;

			Initialize();
		}
		#endregion

		#region methods
		/// <summary>
		/// Builds the action dictionary.
		/// </summary>
		private void Initialize()
		{
			Dictionary.SetProperty(PdfNamedAction.b("" , 15), new PdfName(SR.GetString(SR.SpecialItemName[0])));
			Dictionary.SetProperty(PdfNamedAction.b("" , 15), new PdfBoolean(this.newWindow));
			PdfArray array = new PdfArray();
			array.Add(new PdfNumber(this.destination.PageNumber));
			switch (this.destination.Mode)
			{
				case PdfDestinationMode.FitToPage :
				{
					array.Add(new PdfName(SR.GetString(SR.SpecialItemName[1])));
					break;
				}
				case PdfDestinationMode.Location :
				{
					array.Add(new PdfName(PdfNamedAction.b("" , 15)));
					array.Add(new PdfNumber(this.destination.Location.X));
					array.Add(new PdfNumber(this.destination.Location.Y));
					array.Add(new PdfNumber(this.destination.Zoom));
					break;
				}
			}
			Dictionary.SetProperty(PdfNamedAction.b("" , 15), array);
			PdfDictionary targetDictionary = new PdfDictionary();
			targetDictionary.SetProperty(SR.GetString(SR.SpecialItemName[0]), new PdfName(SR.GetString(SR.EmbeddedGoToAction)));
			targetDictionary.SetProperty(SR.GetString(SR.SpecialItemName[2]), new PdfString(this.fileName));
			Dictionary.SetProperty(PdfNamedAction.b("" , 15), targetDictionary);
		}
		#endregion
	}
}
