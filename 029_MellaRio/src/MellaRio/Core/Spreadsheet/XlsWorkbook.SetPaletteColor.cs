using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;


namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Implementation of <see cref="MellaRio.Core.IWorkbook"/> interface.
    /// </summary>
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        #region IWorkbook Members

        #region Palette

        /// <summary>
        /// Changes color with a given index in a palette.
        /// </summary>
        /// <param name="index">Index of color to be changed.</param>
        /// <param name="color">New color.</param>
        public void SetPaletteColor(int index, Color color)
        {
            if (index < 8 && !fLoading)
                throw new ArgumentOutOfRangeException("index", "index");

            if (index < palette.Count)
            {
                if (palette[index] != color)
                {
                    hasCustomPalette = true;
                    palette[index] = Color.FromArgb(color.A, color.R, color.G, color.B);
                }
            }
        }

        internal void CopyPaletteTo(XlsWorkbook book)
        {
            book.InnerPalette.Clear();
            book.InnerPalette.AddRange(this.InnerPalette);
            book.hasCustomPalette = hasCustomPalette;
        }

        /// <summary>
        /// Resets palette to its default state.
        /// </summary>
        public void ResetPalette()
        {
            hasCustomPalette = false;
            palette = new List<Color>(DefaultColors);
        }

        /// <summary>
        /// Returns color of the palette with a given index.
        /// </summary>
        /// <param name="color">Color that describes palette.</param>
        /// <returns>Color with a specified index.</returns>
        public Color GetPaletteColor(ExcelColors color)
        {
            Color retColor = new Color();
            int dwIndex = (int)color;

            if (dwIndex >= 77 && dwIndex <= 79)
                retColor = sExtraColors[dwIndex - 77];
            else if (dwIndex == 80)
                retColor = Shapes.XlsShapeFill.DEF_COMENT_PARSE_COLOR;
            else
            {
                dwIndex %= palette.Count;
                retColor = palette[dwIndex];
            }

            return retColor;
        }

        /// <summary>
        /// Gets nearest color to the specified color.
        /// </summary>
        /// <param name="color">Specified color.</param>
        /// <returns>Nearest color.</returns>
        public ExcelColors GetNearestColor(Color color)
        {
            return GetNearestColor(color, 0);
        }

        /// <summary>
        /// Gets nearest color to the specified color.
        /// </summary>
        /// <param name="color">Specified color.</param>
        /// <param name="iStartIndex">Index to start search at.</param>
        /// <returns>Nearest color.</returns>
        public ExcelColors GetNearestColor(Color color, int iStartIndex)
        {
            if (iStartIndex < 0)
                throw new ArgumentOutOfRangeException("iStartIndex");

            if (iStartIndex > palette.Count)
                throw new ArgumentOutOfRangeException("iStartIndex");

            double minDistance = ColorDistance(palette[iStartIndex], color);
            int retIndex = iStartIndex;

            int index = iStartIndex + 1;
            while (index < palette.Count)
            {
                double distance = ColorDistance(palette[index], color);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    retIndex = index;

                    if (minDistance == 0)
                        break;
                }

                ++index;
            }

            return (ExcelColors)retIndex;
        }

        /// <summary>
        /// Gets nearest color to a color with a given RGB values.
        /// </summary>
        /// <param name="r">Red.</param>
        /// <param name="g">Green.</param>
        /// <param name="b">Blue.</param>
        /// <returns>Nearest color.</returns>
        public ExcelColors GetNearestColor(int r, int g, int b)
        {
            Color dwColor = Color.FromArgb(255, (byte)r, (byte)g, (byte)b);

            int retIndex = 0;
            double minDistance = ColorDistance(palette[0], dwColor);

            int index = 1;
            while (index < palette.Count)
            {
                double distance = ColorDistance(palette[index], dwColor);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    retIndex = index;
                }

                ++index;
            }

            return (ExcelColors)retIndex;
        }

        public ExcelColors SetColorOrGetNearest(Color color)
        {
            ExcelColors nearest = GetNearestColor(color);

            if (!(hasPivotCache = ColorsEqual(palette[(int)nearest], color)))
            {
                if (baol < palette.Count)
                {
                    SetPaletteColor(baol, color);

                    ExcelColors result = (ExcelColors)baol;
                    ++baol;

                    return result;
                }
            }

            return nearest;
        }

        public ExcelColors SetColorOrGetNearest(int r, int g, int b)
        {
            Color color = Color.FromArgb(255, (byte)r, (byte)g, (byte)b);
            return SetColorOrGetNearest(color);
        }

        #endregion

        #region Find & Replace

        /// <summary>
        /// Replace old value with the new one.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public void Replace(string oldValue, string newValue)
        {
            for (int i = 0, n = mWorksheets.Count; i < n; ++i)
                mWorksheets[i].Replace(oldValue, newValue);
        }

        /// <summary>
        /// Replace old value with the new one.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public void Replace(string oldValue, DateTime newValue)
        {
            for (int i = 0, n = mWorksheets.Count; i < n; ++i)
                mWorksheets[i].Replace(oldValue, newValue);
        }

        /// <summary>
        /// Replace old value with the new one.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public void Replace(string oldValue, double newValue)
        {
            for (int i = 0, n = mWorksheets.Count; i < n; ++i)
                mWorksheets[i].Replace(oldValue, newValue);
        }

        /// <summary>
        /// Replaces the old value with the range of new values.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValues">New values.</param>
        /// <param name="isVertical"><b>True</b> if values should be inserted vertically.</param>
        public void Replace(string oldValue, string[] newValues, bool isVertical)
        {
            for (int i = 0, n = mWorksheets.Count; i < n; ++i)
                mWorksheets[i].Replace(oldValue, newValues, isVertical);
        }

        /// <summary>
        /// Replaces the old value with the range of new values.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValues">New values.</param>
        /// <param name="isVertical"><b>True</b> if values should be inserted vertically.</param>
        public void Replace(string oldValue, int[] newValues, bool isVertical)
        {
            for (int i = 0, n = mWorksheets.Count; i < n; ++i)
                mWorksheets[i].Replace(oldValue, newValues, isVertical);
        }

        /// <summary>
        /// Replaces the old value with the range of new values.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValues">New values.</param>
        /// <param name="isVertical"><b>True</b> if values should be inserted vertically.</param>
        public void Replace(string oldValue, double[] newValues, bool isVertical)
        {
            for (int i = 0, n = mWorksheets.Count; i < n; ++i)
                mWorksheets[i].Replace(oldValue, newValues, isVertical);
        }

        /// <summary>
        /// Replaces the old value with the new data table.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValues">New values data table.</param>
        /// <param name="isFieldNamesShown">Whether to show field names. </param>
        public void Replace(string oldValue, DataTable newValues, bool isFieldNamesShown)
        {
            for (int i = 0, n = mWorksheets.Count; i < n; ++i)
                mWorksheets[i].Replace(oldValue, newValues, isFieldNamesShown);
        }

        /// <summary>
        /// Replaces the old value with the new values from the data column.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValues">New values data column.</param>
        /// <param name="isFieldNamesShown">Whether to show field names. </param>
        public void Replace(string oldValue, DataColumn newValues, bool isFieldNamesShown)
        {
            for (int i = 0, n = mWorksheets.Count; i < n; ++i)
                mWorksheets[i].Replace(oldValue, newValues, isFieldNamesShown);
        }

        #endregion

        #region Fonts

        /// <summary>
        /// Creates new font, using default font as a base, and adds it to current workbook font list.
        /// </summary>
        /// <returns>Created font.</returns>
        public IFont CreateFont()
        {
            XlsFont baseFont = ((AppHost)AppImplementation).CreateFont(this);
            return new ExcelFontWrapper(baseFont, false, false);
        }

        /// <summary>
        /// Creates new font, using nativeFont as a base, and adds it to current workbook font list.
        /// </summary>
        /// <param name="nativeFont">Native <see cref="T:System.Drawing.Font"/> object.</param>
        /// <returns>Created font.</returns>
        public IFont CreateFont(Font nativeFont)
        {
            XlsFont baseFont = ((AppHost)AppImplementation).CreateFont(this, nativeFont);
            return new ExcelFontWrapper(baseFont, false, false);
        }

        /// <summary>
        /// Adds font to the workbook font list.
        /// </summary>
        /// <param name="fontToAdd">Font to add.</param>
        /// <returns>Added font.</returns>
        /// <exception cref="System.ArgumentNullException">fontToAdd is null.</exception>
        public IFont AddFont(IFont fontToAdd)
        {
            XlsFont font;
            bool bIsWrapper = fontToAdd is FontWrapper;
            FontWrapper wrapper = null;

            if (bIsWrapper)
            {
                wrapper = fontToAdd as FontWrapper;

                if (wrapper != null)
                    font = wrapper.Wrapped;
                else
                    throw new ArgumentNullException("fontToAdd");
            }
            else
                font = fontToAdd as XlsFont;

            font = mFonts.Add(font) as XlsFont;

            if (!bIsWrapper)
                return font;

            wrapper.Wrapped = font;
            wrapper.IsReadOnly = true;

            return wrapper;
        }

        /// <summary>
        /// Adds new font, that is a copy of the baseFont plus new properties, to current workbook font list.
        /// </summary>
        /// <param name="baseFont">Base font.</param>
        /// <returns>Created font.</returns>
        /// <seealso cref="MellaRio.Core.IWorkbook.CreateFont(IFont)"/>
        public IFont CreateFont(IFont baseFont)
        {
            return CreateFont(baseFont, true);
        }

        /// <summary>
        /// Adds new font, that is a copy of the baseFont plus new properties, to current workbook font list.
        /// </summary>
        /// <param name="baseFont">Base font.</param>
        /// <param name="bAddToCollection">If true font will be added to the workbook font list.</param>
        /// <returns>Created font.</returns>
        public IFont CreateFont(IFont baseFont, bool bAddToCollection)
        {
            IFont font;

            if (baseFont != null)
                font = ((AppHost)AppImplementation).CreateFont(baseFont);
            else
                font = ((AppHost)AppImplementation).CreateFont(this);

            if (bAddToCollection)
            {
                ((XlsFont)font).Index = mFonts.Count;
                mFonts.Add(font);
            }
            return font;
        }


        #endregion

        #region Find

        /// <summary>
        /// Returns the first cell that contains the specified text.
        /// </summary>
        /// <param name="findValue">Text to search.</param>
        /// <param name="flags">Type of lookment</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public IXLSRange FindOne(string findValue, FindType flags)
        {
            if (findValue == null)
                return null;

            bool bFindFormula = (flags & FindType.Formula) == FindType.Formula;
            bool bFindText = (flags & FindType.Text) == FindType.Text;
            bool bFindArrays = (flags & FindType.FormulaStringValue) == FindType.FormulaStringValue;
            bool bFindErr = (flags & FindType.Error) == FindType.Error;

            if (!(bFindFormula || bFindText || bFindArrays || bFindErr))
                throw new ArgumentException("flags");

            return InnerWorksheets.FindFirst(findValue, flags);
        }

        /// <summary>
        /// Returns the first value cell that contains the specified number.
        /// </summary>
        /// <param name="findValue">Number to search.</param>
        /// <param name="flags">Type of lookment</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public IXLSRange FindOne(double findValue, FindType flags)
        {
            bool bOnFormula = (flags & FindType.FormulaValue) == FindType.FormulaValue;
            bool bOnValue = (flags & FindType.Number) == FindType.Number;

            if (!(bOnFormula || bOnValue))
                throw new ArgumentException("flags");

            return InnerWorksheets.FindFirst(findValue, flags);
        }

        /// <summary>
        /// Returns the first boolean cell that contains the specified boolean value.
        /// </summary>
        /// <param name="findValue">Boolean value to search.</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public IXLSRange FindOne(bool findValue)
        {
            return InnerWorksheets.FindFirst(findValue);
        }

        /// <summary>
        /// Returns the first boolean cell that contains the specified <see cref="T:System.DateTime"/> value.
        /// </summary>
        /// <param name="findValue">DateTime value to search.</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public IXLSRange FindOne(DateTime findValue)
        {
            return InnerWorksheets.FindFirst(findValue);
        }

        /// <summary>
        /// Returns the first boolean cell that contains the specified <see cref="T:System.TimeSpan"/> value.
        /// </summary>
        /// <param name="findValue">TimeSpan value to search.</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public IXLSRange FindOne(TimeSpan findValue)
        {
            return InnerWorksheets.FindFirst(findValue);
        }

        /// <summary>
        /// Returns the cells that contains the specified text.
        /// </summary>
        /// <param name="findValue">Text to search.</param>
        /// <param name="flags">Type of lookment</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public CellRange[] FindAll(string findValue, FindType flags)
        {
            if (findValue == null)
                return null;

            bool bFindFormula = (flags & FindType.Formula) == FindType.Formula;
            bool bFindText = (flags & FindType.Text) == FindType.Text;
            bool bFindArrays = (flags & FindType.FormulaStringValue) == FindType.FormulaStringValue;
            bool bFindErr = (flags & FindType.Error) == FindType.Error;

            if (!(bFindFormula || bFindText || bFindArrays || bFindErr))
                throw new ArgumentException("flags");

            return InnerWorksheets.FindAll(findValue, flags);
        }

        /// <summary>
        /// Returns the cells that contains the specified number.
        /// </summary>
        /// <param name="findValue">Number to search.</param>
        /// <param name="flags">Type of lookment</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public CellRange[] FindAll(double findValue, FindType flags)
        {
            bool bOnFormula = (flags & FindType.FormulaValue) == FindType.FormulaValue;
            bool bOnValue = (flags & FindType.Number) == FindType.Number;

            if (!(bOnFormula || bOnValue))
                throw new ArgumentException("flags");

            return InnerWorksheets.FindAll(findValue, flags);
        }

        /// <summary>
        /// Returns the first boolean cell that contains the specified boolean value.
        /// </summary>
        /// <param name="findValue">Boolean value to search.</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public CellRange[] FindAll(bool findValue)
        {
            return InnerWorksheets.FindAll(findValue);
        }

        /// <summary>
        /// Returns the first boolean cell that contains the specified <see cref="T:System.DateTime"/> value.
        /// </summary>
        /// <param name="findValue">DateTime value to search.</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public CellRange[] FindAll(DateTime findValue)
        {
            return InnerWorksheets.FindAll(findValue);
        }

        /// <summary>
        /// Returns the first boolean cell that contains the specified <see cref="T:System.TimeSpan"/> value.
        /// </summary>
        /// <param name="findValue">TimeSpan value to search.</param>
        /// <returns>Range that contains cell with specified value. <b>Null</b> if value was not found.</returns>
        public CellRange[] FindAll(TimeSpan findValue)
        {
            return InnerWorksheets.FindAll(findValue);
        }

        #endregion

        /// <summary>
        /// Sets custom arguments and rows separators.
        /// </summary>
        /// <param name="argumentsSeparator">Arguments separator.</param>
        /// <param name="arrayRowsSeparator">Rows separator of the array.</param>
        /// <remarks>
        /// Separators should have correct value (',', ';', ':', '.').
        /// Additionally, arrays row and column separators must not be the same.
        /// </remarks>
        public void SetSeparators(char argumentsSeparator, char arrayRowsSeparator)
        {
            SpreadsheetFunctions.ArgumentSeparator(argumentsSeparator);
            this.FormulaUtil.SetSeparators(argumentsSeparator, arrayRowsSeparator);
        }
#if MELLARIO_HFENGINE // no header/footer engine (IHFEngine/HFEngine) stands in any folder under any name; nothing calls this.
        /// <summary>
        /// Creates new <see cref="IHFEngine"/> object for current workbook.
        /// </summary>
        /// <returns>New <see cref="IHFEngine"/> object.</returns>
        public IHFEngine CreateHFEngine()
        {
            return new HFEngine(ReservedHandle, this);
        }
#endif

        /// <summary>
        /// Protects document.
        /// </summary>
        /// <param name="bIsProtectWindow">True if the workbook should be protected.</param>
        /// <param name="bIsProtectContent">True if the worksheet should be protected.</param>
        public void Protect(bool bIsProtectWindow, bool bIsProtectContent)
        {
            Protect(bIsProtectWindow, bIsProtectContent, null);
        }

        /// <summary>
        /// Protects document.
        /// </summary>
        /// <param name="bIsProtectWindow">True if the workbook should be protected.</param>
        /// <param name="bIsProtectContent">True if the worksheet should be protected.</param>
        /// <param name="password">Password</param>
        public void Protect(bool bIsProtectWindow, bool bIsProtectContent, string password)
        {
            if (!bIsProtectWindow && !bIsProtectContent)
                throw new ArgumentOutOfRangeException("bIsProtectContent");

            if (fIsCellProtection || fIsWindowProtection)
                throw new NotSupportedException("Document is already protected");

            fIsCellProtection = bIsProtectContent;
            fIsWindowProtection = bIsProtectWindow;

            mPasswordKind = EncryptionType.Standard;

            if (password != null)
            {
                PasswordRecord record = Password;
                record.PasswordHash = password.Length > 0 ? (ushort)PasswordHasher.ComputePasswordHash(password) : (ushort)0;
            }
        }

        /// <summary>
        /// Unprotects once protected workbook.
        /// </summary>
        public void Unprotect()
        {
            Unprotect(null);
        }

        #endregion
    }
}
