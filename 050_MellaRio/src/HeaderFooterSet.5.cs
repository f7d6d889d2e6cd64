using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;
using System.IO;

/// <summary>
/// Header or footer set.
/// </summary>
/// <remarks>
/// One HeaderFooterSet object holds the left, center and right parts of either the header or the footer.
/// </remarks>
class HeaderFooterSet
{
	#region Fields

	bool _isHeader;

	HeaderFooterPart _left;
	HeaderFooterPart _center;
	HeaderFooterPart _right;

	#endregion

	#region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="HeaderFooterSet"/> class.
    /// </summary>
	private HeaderFooterSet()
	{
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the left part.
	/// </summary>
	internal HeaderFooterPart Left
	{
		get{return _left;}
		private set{_left = value;}
    }

    /// <summary>
    /// Gets the center part.
    /// </summary>
	internal HeaderFooterPart Center
	{
		get{return _center;}
		private set{_center = value;}
    }

    /// <summary>
    /// Gets the right part.
    /// </summary>
	internal HeaderFooterPart Right
	{
		get{return _right;}
		private set{_right = value;}
	}

    /// <summary>
    /// Gets a value indicating whether this set is the header.
    /// </summary>
	internal bool IsHeader
	{
		get{return _isHeader;}
		private set{_isHeader = value;}
	}

	#endregion

	#region Methods

	internal static HeaderFooterSet[] BuildSets(Worksheet sheet)
	{
        Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> dictReplaceFields = new Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string>();

		Workbook book = sheet.Workbook;
		PageSetup pageSetup = sheet.PageSetup;

        DateTime currentDate = DateTime.Now;

        dictReplaceFields[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Date] = currentDate.ToShortDateString();
        dictReplaceFields[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Time] = currentDate.ToShortTimeString();
        dictReplaceFields[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.SheetName] = sheet.Name;

		if (book != null)
		{
			if (book.FileName != null && book.FileName != String.Empty)
			{
                FileInfo fileInfo;
                fileInfo = new FileInfo(book.FileName);
                string filePath = fileInfo.FullName;
				string fileName = fileInfo.Name;
				filePath = filePath.Substring(0, filePath.Length - fileName.Length);

				dictReplaceFields[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FilePath] = filePath;
				dictReplaceFields[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FileName] = fileName;
			}
		}


		HeaderFooterSet[] secs = new HeaderFooterSet[]
			{
				new HeaderFooterSet { IsHeader = true },
				new HeaderFooterSet { IsHeader = false }
			};

		secs[0].Left = HeaderFooterPart.Create(pageSetup.LeftHeader, pageSetup.LeftHeaderImage, dictReplaceFields);
		secs[0].Center = HeaderFooterPart.Create(pageSetup.CenterHeader, pageSetup.CenterHeaderImage, dictReplaceFields);
		secs[0].Right = HeaderFooterPart.Create(pageSetup.RightHeader, pageSetup.RightHeaderImage, dictReplaceFields);

		secs[1].Left = HeaderFooterPart.Create(pageSetup.LeftFooter, pageSetup.LeftFooterImage, dictReplaceFields);
		secs[1].Center = HeaderFooterPart.Create(pageSetup.CenterFooter, pageSetup.CenterFooterImage, dictReplaceFields);
		secs[1].Right = HeaderFooterPart.Create(pageSetup.RightFooter, pageSetup.RightFooterImage, dictReplaceFields);

		return secs;
	}

    #endregion
}
