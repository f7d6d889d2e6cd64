/*
 * Writes the floating-position settings of a table and the style reference for a table or row as
 * XML through xmlWriter. WriteTablePositioning opens one element and fills it with attributes:
 * offsets and distances scaled by 20, then relation and alignment attributes added by four helper
 * methods. The helpers only add attributes, so they must run while that element is still open.
 * WriteRowFormat chooses a style id from the table or from the row's owning table, and turns style
 * names into ids with FindStyleId through msg.StyleNameIds.
 */
using System;
using System.Collections.Generic;

using Spire.CompoundFile.Doc;

using WelriTec;
using WelriTec.Formatting;


internal partial class DocumentXmlWriter : IDisposable
    {
        private void WriteTablePositioning(RowFormat.TablePositioning positioning)
        {
            string value;
            int key = 12;

            this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            value = null;

            // Each of these four values is written only when it is nonzero, so zero values are
            // left out of the element; for example, a HorizPosition of 1.5 gives 30 before
            // FloatToRoundedString runs.
            if (positioning.HorizPosition != 0f)
            {
                value = this.FloatToRoundedString(positioning.HorizPosition * 20f);
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);
            }
            if (positioning.VertPosition != 0f)
            {
                value = this.FloatToRoundedString(positioning.VertPosition * 20f);
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);
            }
            if (positioning.DistanceFromTop != 0f)
            {
                value = this.FloatToRoundedString(positioning.DistanceFromTop * 20f);
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);
            }
            if (positioning.DistanceFromBottom != 0f)
            {
                value = this.FloatToRoundedString(positioning.DistanceFromBottom * 20f);
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);
            }

            // Unlike the four values above, the left and right distances have no zero check and
            // are written every time, even as 0.
            value = this.FloatToRoundedString(positioning.DistanceFromLeft * 20f);
            this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);
            value = this.FloatToRoundedString(positioning.DistanceFromRight * 20f);
            this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);

            // These helper calls add attributes to the element opened above, so they must come
            // before WriteEndElement; the vertical relation is always written, while the other
            // three are skipped at their zero or Left value.
            this.WriteVerticalRelation(positioning.VertRelationTo);

            if (positioning.HorizRelationTo != 0)
                this.WriteHorizontalRelation(positioning.HorizRelationTo);
            if (positioning.HorizPositionAbs != HorizontalPosition.Left)
                this.WriteHorizontalPosition(positioning.HorizPositionAbs);
            if (positioning.VertPositionAbs != 0)
                this.WriteVerticalPosition(positioning.VertPositionAbs);

            this.xmlWriter.WriteEndElement();

            // This element is a sibling written after the positioning element has closed, and it
            // is emitted only when TableOverlap is false.
            if (!positioning.TableOverlap)
            {
                this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
                this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                this.xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Only Center, Right, Inside and Outside get a value; WriteTablePositioning never calls
        /// this method with Left.
        /// </summary>
        private void WriteHorizontalPosition(HorizontalPosition position)
		{
			string value = null;
			int key = 12;
			switch (position)
			{
				case HorizontalPosition.Center:
					value = ClipboardData.b("", key);
					break;
				case HorizontalPosition.Right:
					value = ClipboardData.b("", key);
					break;
				case HorizontalPosition.Inside:
					value = ClipboardData.b("", key);
					break;
				case HorizontalPosition.Outside:
					value = ClipboardData.b("", key);
					break;
			}
			this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);
		}
		
        /// <summary>
        /// Five members are mapped; WriteTablePositioning skips the call when the position is 0.
        /// </summary>
        private void WriteVerticalPosition(VerticalPosition position)
        {
            string value = null;
            int key = 17;
            switch (position)
            {
                case VerticalPosition.Top:
                    value = ClipboardData.b("", key);
                    break;
                case VerticalPosition.Center:
                    value = ClipboardData.b("", key);
                    break;
                case VerticalPosition.Bottom:
                    value = ClipboardData.b("", key);
                    break;
                case VerticalPosition.Inside:
                    value = ClipboardData.b("", key);
                    break;
                case VerticalPosition.Outside:
                    value = ClipboardData.b("", key);
                    break;
            }
            this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);
        }

        /// <summary>
        /// This is the only relation attribute written without a guard in WriteTablePositioning;
        /// members other than the three listed leave value null.
        /// </summary>
        private void WriteVerticalRelation(VerticalRelation relation)
        {
            string value = null;
            int key = 15;
            switch (relation)
            {
                case VerticalRelation.Margin:
                    value = ClipboardData.b("", key);
                    break;
                case VerticalRelation.Page:
                    value = ClipboardData.b("", key);
                    break;
                case VerticalRelation.Paragraph:
                    value = ClipboardData.b("", key);
                    break;
            }
            this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);
        }
        
        /// <summary>
        /// WriteTablePositioning calls this only when the relation is nonzero; Column, Margin and
        /// Page each get their own value.
        /// </summary>
        private void WriteHorizontalRelation(HorizontalRelation relation)
        {
			string value = null;
			int key = 1;
			switch (relation)
			{
				case HorizontalRelation.Column:
					value = ClipboardData.b("", key);
					break;
				case HorizontalRelation.Margin:
					value = ClipboardData.b("", key);
					break;
				case HorizontalRelation.Page:
					value = ClipboardData.b("", key);
					break;
			}
			this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), value);
		}
		
        private void WriteRowFormat(RowFormat format)
        {
            int key = 8;
            Table table = null;

            // When the table has its own non-default format and no style name, the method returns
            // early and writes no style element.
            if (format.OwnerBase != null && (object)format.OwnerBase is Table)
            {
                table = (object)format.OwnerBase as Table;
                if (table.DocxTableFormat.HasFormat
                    && !table.DocxTableFormat.Format.IsDefault
                    && string.IsNullOrEmpty(table.DocxTableFormat.StyleName))
                    return;
            }

            // This default id remains when the owner is neither a Table nor a TableRow with an
            // owning table, or when no style is resolved.
            string styleId = ClipboardData.b("", key);

            if (table != null)
            {
                if (!string.IsNullOrEmpty(table.DocxTableFormat.StyleName))
                    styleId = ((object)format.OwnerBase as Table).DocxTableFormat.StyleName;
                // TableStyleName is checked after StyleName, so an id resolved through FindStyleId
                // replaces the raw StyleName.
                if (table.TableStyleName != null)
                    styleId = this.FindStyleId(table.TableStyleName);
            }
            else if ((object)format.OwnerBase is TableRow)
            {
                TableRow row = (object)format.OwnerBase as TableRow;
                if (row.OwnerTable != null)
                {
                    string rowStyleId = row.OwnerTable.DocxTableFormat.StyleName;
                    if (row.OwnerTable.TableStyleName != null)
                        rowStyleId = this.FindStyleId(row.OwnerTable.TableStyleName);
                    // The default is replaced only when a source gave a value; because FindStyleId
                    // never returns null for a non-null name, a set TableStyleName always replaces
                    // the default.
                    if (rowStyleId != null)
                        styleId = rowStyleId;
                }
            }

			this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
			this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), styleId);
			this.xmlWriter.WriteEndElement();
		}

        /// <summary>
        /// Does a reverse lookup in StyleNameIds, whose keys are ids and whose values are names,
        /// and returns the key of the first pair in enumeration order whose value matches, so
        /// duplicate names resolve to one id. An unknown name is returned with one substring
        /// removed and used as the id.
        /// </summary>
        private string FindStyleId(string styleName)
        {
            int key = 12;
            string styleId = "";
            if (this.msg.StyleNameIds.ContainsValue(styleName))
            {
                foreach (KeyValuePair<string, string> pair in this.msg.StyleNameIds)
                {
                    if (pair.Value == styleName)
                    {
                        styleId = pair.Key;
                        break;
                    }
                }
                return styleId;
            }
            return styleName.Replace(ClipboardData.b("", key), string.Empty);
        }
    }
