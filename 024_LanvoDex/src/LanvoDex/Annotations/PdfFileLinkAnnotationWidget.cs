/*
 * Exposes the file name of a loaded file link annotation by reading and writing entries in its
 * underlying dictionary. Both FileName accessors follow the same path: resolve the annotation's A
 * entry through the cross table, then resolve that dictionary's own A entry, and use its F text.
 */
using System;
using LanvoDex.Actions;
using System.Drawing;

using d = System.Drawing;

namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents an annotation that provides a file.
	/// </summary>
	public class PdfFileLinkAnnotationWidget : PdfStyledAnnotationWidget
	{
		#region Constructors


		internal PdfFileLinkAnnotationWidget( PdfDictionary dictionary, 
			PdfCrossTable crossTable, d.RectangleF bounds, String fileName ) : 
			base( dictionary, crossTable )
		{			
			// A null name is rejected before any state is stored.
			if ( fileName == null )	
				throw new ArgumentNullException( "m_fileName" );


			Dictionary = dictionary;
			m_crossTable = crossTable;

			m_pdfParameter = new PdfLaunchAction(fileName);
			

		}


		#endregion


		#region Properties

		/// <summary>
		/// Get or set the file of link annotation.
		/// </summary>
		public String FileName
		{
			get
			{
				return innerFileName;
			}
			set
			{
				if (Dictionary.HasName("A"))
				{
					PdfDictionary dict2 = m_crossTable.ResolveReference(Dictionary.GetValue("A")) as PdfDictionary;
					PdfDictionary dict = m_crossTable.ResolveReference(dict2.GetValue("A")) as PdfDictionary;
					dict.SetText("F", value);
					// UF is rewritten only when it is already present, so a dictionary without it
					// keeps only F.
					if (dict.HasName("UF"))
						dict.SetText("UF", value);
					Dictionary.MarkChanged();
				}
			}
		}

		private string innerFileName
		{
			get
			{
				// Stays empty when the annotation has no A entry.
				string result = string.Empty;
				if (Dictionary.HasName("A"))
				{
					PdfDictionary dict2 = m_crossTable.ResolveReference(Dictionary.GetValue("A")) as PdfDictionary;
					PdfDictionary dict = m_crossTable.ResolveReference(dict2.GetValue("A")) as PdfDictionary;
					PdfString pstr = dict.GetValue("F") as PdfString;

					result = pstr.ReadText().ToString();
				}

				return result;
			}
		}

		#endregion

		#region Fields

		private PdfCrossTable m_crossTable;

		private PdfLaunchAction m_pdfParameter;



		#endregion
	}
}
