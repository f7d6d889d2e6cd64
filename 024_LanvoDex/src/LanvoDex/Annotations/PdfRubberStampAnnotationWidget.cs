/*
 * Wraps an existing widget dictionary as a rubber stamp annotation that holds text and a stamp
 * icon. The Icon getter reads the "Name" entry back from the dictionary on each call, through
 * GetIcon and then ParseIcon, which turns the stored name string into an enum value. The setter
 * writes the enum's name into that same entry, so a value set through Icon is read back by the
 * getter through the dictionary.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using LanvoDex.Graphics;

namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents the widget annotation in the document.
	/// </summary>
	public class PdfRubberStampAnnotationWidget : PdfStyledAnnotationWidget
	{
		#region Fields
		private PdfCrossTable crossTable;
		private PdfRubberStampAnnotationIcon icon;
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets icon to be displayed when the annotation is closed.
		/// </summary>
		public PdfRubberStampAnnotationIcon Icon
		{
			get
			{
				// Reading from the dictionary, not the field, means an icon already present in a
				// loaded dictionary is reported even if the setter was never called.
				return this.GetIcon();
			}
			set
			{
				this.icon = value;
				this.Dictionary.SetName("Name", this.icon.ToString());
			}
		}
		#endregion

		#region Constructors
		internal PdfRubberStampAnnotationWidget(PdfDictionary childDictionary, PdfCrossTable crossTable, RectangleF bounds, string text) 
			: base(childDictionary, crossTable)
		{
			// A null text is rejected before the dictionary or cross table is assigned.
			if (text == null) { throw new ArgumentNullException("text"); }
			this.Dictionary = childDictionary;
			this.crossTable = crossTable;
			this.Text = text;
		}
		#endregion

		#region Methods

		private PdfRubberStampAnnotationIcon GetIcon()
		{
			// Draft is the result when the dictionary has no "Name" entry.
			PdfRubberStampAnnotationIcon icon = PdfRubberStampAnnotationIcon.Draft;
			if (this.Dictionary.HasName("Name")) 
			{
				PdfName name = this.Dictionary.GetValue("Name") as PdfName;
				icon = this.ParseIcon(name.EncodedValue.ToString());
			}
			return icon;
		}

		private PdfRubberStampAnnotationIcon ParseIcon(string s)
		{
			// Matching is exact and case-sensitive, and any string outside the listed cases falls
			// back to Draft; for example, "approved" yields Draft.
			PdfRubberStampAnnotationIcon icon = PdfRubberStampAnnotationIcon.Draft;
			switch(s)
			{
					case "Approved": icon = PdfRubberStampAnnotationIcon.Approved;
					break;
					case "AsIs": icon = PdfRubberStampAnnotationIcon.AsIs;
					break;
					case "Confidential": icon = PdfRubberStampAnnotationIcon.Confidential;
					break;
					case "Departmental":icon = PdfRubberStampAnnotationIcon.Departmental;
					break;
					case "Draft": icon = PdfRubberStampAnnotationIcon.Draft;
					break;
					case "Experimental": icon = PdfRubberStampAnnotationIcon.Experimental;
					break;
					case "Expired": icon = PdfRubberStampAnnotationIcon.Expired;
					break;
					case "Final": icon = PdfRubberStampAnnotationIcon.Final;
					break;
					case "ForComment": icon = PdfRubberStampAnnotationIcon.ForComment;
					break;
					case "ForPublicRelease": icon = PdfRubberStampAnnotationIcon.ForPublicRelease;
					break;
					case "NotApproved": icon = PdfRubberStampAnnotationIcon.NotApproved;
					break;
					case "NotForPublicRelease": icon = PdfRubberStampAnnotationIcon.NotForPublicRelease;
					break;
					case "Sold": icon = PdfRubberStampAnnotationIcon.Sold;
					break;
					case "TopSecret": icon = PdfRubberStampAnnotationIcon.TopSecret;
					break;
		}
		return icon;
		}
		#endregion
	}
}
