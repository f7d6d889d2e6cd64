/*
 * Plain holder of one section's header, footer, margins, columns, name, protection, title settings
 * and layout, with no behaviour.
 */
using WelriTec.Collections;

internal class SectionInfo
{
	internal string HeaderText;

	internal string FooterText;

	internal int LeftMargin;

	internal int RightMargin;

	internal ColumnCollection Columns;

	internal string SectionName;

	internal bool IsProtected;

	internal bool IsTitlePage;

	internal string Title;

	internal BorderFormat Layout;
}
