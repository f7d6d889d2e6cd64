using System;
using System.Drawing.Printing;
using System.Collections.Generic;

namespace LanvoDex.Print
{
	/// <summary>
	/// Contains the index of the paper chosen, the paper source chosen, and 
	/// the paper sources available to the user.
	/// </summary> 
	public class PdfPaperSettingsEventArgs
	{
		private string m_kind;
		private int[] m_ids;
		private int m_id;
		private int m_currentidx;
		private PaperSource[] m_sources;
		private int[] m_sourceIds;
		private int[] m_kinds;
		private PaperSource m_currentsource;

		/// <summary> 
		/// Gets the index of the paper size selected by the user.
		/// </summary>
		/// <value>
		/// The index of the paper size selected by the user.
		/// </value>
		/// <remarks>
		/// This property is read only.
		/// </remarks>
		public int CurrentPaper { get { return this.m_currentidx; } }

		/// <summary>
		/// Gets all paper sources.
		/// </summary>
		/// <value>
		/// The paper sources.
		/// </value>
		/// <remarks>
		/// This property is read only and you can't select which
		/// paper source you use to print, you can select the 
		/// paper source in <see cref="CurrentPaperSource"/>.
		/// </remarks>
		public PaperSource[] PaperSources { get { return this.m_sources; } }

		/// <summary>
		/// Gets or set the paper source that the user selected.
		/// </summary>
		/// <value>
		/// The paper source the user selected.
		/// </value>
		public PaperSource CurrentPaperSource { 
			// Starts as the source passed to the constructor, which need not be one of the entries
			// in PaperSources.
			get { return this.m_currentsource; }
			set { this.m_currentsource = value; }
		}
		
		/// <summary>
		/// Only the paper source can be changed after construction; the paper index and the list of
		/// sources stay as given here.
		/// </summary>
		internal PdfPaperSettingsEventArgs(int currentIndex, PrinterSettings.PaperSourceCollection sources, PaperSource currentSource)
		{
			this.m_currentidx = currentIndex;
			this.m_sources = new PaperSource[ sources.Count ];
			// CopyTo fills a new array, so later changes to the printer's collection do not alter
			// PaperSources; an empty collection gives an empty array.
			sources.CopyTo(this.m_sources, 0);
			this.m_currentsource = currentSource;
		}
	}
}
