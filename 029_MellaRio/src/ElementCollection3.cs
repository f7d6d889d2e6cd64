#pragma warning disable
using System;
using System.Collections;





using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;




internal partial class ElementCollection3 : System.Collections.CollectionBase {
#if MELLARIO_FILTERVALUES_UNUSED // the filter value list: a repeat of the built ConditionCollection (MellaRio.Wpf.26.cs:315, same RemoveMatching/RemoveByName/CopyFrom); its readers and writers (SheetRecordReader.2, SheetReader3.4, SheetXmlWriter8.3, CellRecordWriter2, RecordGroup, NameRecord3) are out; AttributeKind2 held nowhere, Element2 internal to LanvoDex
    private bool active;

    internal string label;




    /// <summary>
    /// Removes only the first Element2 of the same kind whose fields match. Coarser kinds compare
    /// fewer fields, so a Month entry ignores day, hour, minute and second.
    /// </summary>
    internal void RemoveMatching(AttributeKind2 kind, int year, int month, int day, int hour, int minute, int second) {
        for (int index = 0; index < Count; index++) {
            object item = this[index];
            if (!(item is Element2)) {
                continue;
            }
            Element2 element = (Element2) item;
            if (element.vns() != kind) {
                continue;
            }
            bool matches;
            switch (kind) {
                case AttributeKind2.Year:
                    matches = element.vnt() == year;
                    break;
                case AttributeKind2.Month:
                    matches = element.vnt() == year && element.vnu() == month;
                    break;
                case AttributeKind2.Day:
                    matches = element.vnt() == year && element.vnu() == month && element.vnw() == day;
                    break;
                case AttributeKind2.Hour:
                    matches = element.vnt() == year && element.vnu() == month && element.vnw() == day
                        && element.vnx() == hour;
                    break;
                case AttributeKind2.Minute:
                    matches = element.vnt() == year && element.vnu() == month && element.vnw() == day
                        && element.vnx() == hour && element.vnv() == minute;
                    break;
                case AttributeKind2.Second:
                    matches = element.vnt() == year && element.vnu() == month && element.vnw() == day
                        && element.vnx() == hour && element.vnv() == minute && element.vnq() == second;
                    break;
                default:
                    matches = false;
                    break;
            }
            if (matches) {
                // Returning right after RemoveAt keeps the loop from reading shifted indexes.
                InnerList.RemoveAt(index);
                return;
            }
        }
    }

    /// <summary>
    /// A null name does not remove anything. It clears the include-blanks flag instead. Otherwise
    /// only the first string entry equal to the name is removed.
    /// </summary>
    internal void RemoveByName(string name) {
        if (name == null) {
            active = false;
        } else {
            for (int index = 0; index < Count; index++) {
                object item = this[index];
                if (item is string && (string) item == name) {
					InnerList.RemoveAt(index);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Appends to the current entries without clearing them. Element2 entries are copied into new
    /// objects through vnq, and every other entry is added as the same reference.
    /// </summary>
    internal void CopyFrom(ElementCollection3 source) {
        foreach (object item in source) {
            if (item is Element2) {
                Element2 original = (Element2) item;
                Element2 copy = new Element2();
                copy.vnq(original);
                InnerList.Add(copy);
            } else {
                InnerList.Add(item);
            }
        }
        active = source.active;
    }

    [System.Runtime.CompilerServices.SpecialName]public bool IsActive() {
        return active;
    }

    [System.Runtime.CompilerServices.SpecialName]public void SetActive(bool value) {
        active = value;
    }

    public object this [int index] {
        get {
            return InnerList[index];
        }
    }

    internal void AddName(string name) {
        InnerList.Add(name);
    }

    internal void AddElement(Element2 element) {
        InnerList.Add(element);
    }

    internal void AddWithDefaults(AttributeKind2 kind, int year, int month, int day) {
        Element2 element = new Element2(kind, year, month, day, 0 , 0,0);
        InnerList.Add(element);
    }

    internal void AddFull(AttributeKind2 kind, int year, int month, int day, int hour, int minute, int second) {
        Element2 element = new Element2(kind, year, month, day, hour, minute, second);
        InnerList.Add(element);
    }

    /// <summary>
    /// A null or blank cell matches only when the include-blanks flag is set. It never reaches the
    /// entry loop.
    /// </summary>
    internal bool HasMatch(Cell3 cell) {
        if (IsActive() && (cell == null || cell.ValueType() == CellType2.Blank)) {
            return true;
        }
        if (cell == null || cell.ValueType() == CellType2.Blank) {
            return false;
        }
        foreach (object obj in this) {
            Element2 element;
            if (obj is Element2) {
                element = (Element2) obj;
                if (element.vnq(cell)) {
                    return true;
                }
            } else if (obj.ToString().Equals(cell.GetDisplayText())) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Works like HasMatch, but on a raw value. Here null stands for blank, and plain entries are
    /// compared with value.ToString().
    /// </summary>
    internal bool ContainsItem(object value) {
        if (IsActive() && value == null) {
            return true;
        }
        if (value == null) {
            return false;
        }
        foreach (object obj in this) {
            Element2 element;
            if (obj is Element2) {
                element = (Element2) obj;
                if (element.vnq(value)) {
                    return true;
                }
            } else if (obj.ToString().Equals(value.ToString())) {
                return true;
            }
        }
        return false;
    }
#endif
}



#if MELLARIO_LAYOUTITEM_SPOKED // SpokedShape: a LayoutItem preset renderer (ShapeRenderer3.2 base) that nothing built names or constructs
internal class SpokedShape : ShapeRenderer3 {

    internal SpokedShape(Canvas context, float x, float y, LayoutItem item):base (context,x,y,item)
	{
	}

	/// <summary>
	/// The adjustment is in 1/100000 of the shape size, and 38542 is used when none is given. For a
	/// 200x100 box, R_adj = 100 * 38542 / 100000 = 38.542.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float X=bounds.X;
		float Y=bounds.Y;
		
		float width=bounds.Width;
		float height=bounds.Height;
	
		float R_adj=0;

		if (this.Shape.placement!= null)
		{
			if (this.Shape.placement.kqt.Count >0)
			{
				if (width > height)
				{
					R_adj= Math.Min(width, height) * System.Convert.ToSingle(this.Shape.placement.kqt[0]) /100000;
				}
				else
				{
					R_adj= Math.Max(width, height) * System.Convert.ToSingle(this.Shape.placement.kqt[0]) /100000;
				}	
			}
			else
			{
				if (width > height)
				{
					
					R_adj= Math.Min(width, height) * 38542/100000;
				}
				else
				{
					
					R_adj= Math.Max(width, height) * 38542/100000;
				}	
			}
		}
		else
		{
			if (width > height)
			{
				
				R_adj= Math.Min(width, height) * 38542/100000;
			}
			else
			{
				
				R_adj= Math.Max(width, height) * 38542/100000;
			}	
		}
		


		// Continuing the 200x100 example, R = 50 - 38.542 = 11.458, r = 100 - 22.916 = 77.084, and
		// l = r * 2 = 154.168. So the inner ellipse keeps the box's aspect ratio.
		float R= bounds.Height / 2- R_adj;
		float r= height-2*R;
		float l=r*width/height;

		GraphicsPath gp=new GraphicsPath();
		PointF[] arrP=new PointF[3];

		int i=0;
		// There are 24 spokes 15 degrees apart. Each outer point pair on the bounding ellipse is
		// joined through an inner point at the half-step angle of 7.5 degrees, on the l by r
		// ellipse.
		while(i<24)
		{
            // Sine is negated because screen y grows downward, so angles run counterclockwise. The
            // int casts truncate every point to whole pixels.
            arrP[0] = new PointF((float)(int)(X + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(i * 15)) * width / 2.0), (float)(int)(Y + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(i * 15)) * height / 2.0));
            arrP[2] = new PointF((float)(int)(X + width / 2f + System.Math.Cos(AngleConverter3.ToRadians((i + 1) * 15)) * width / 2.0), (float)(int)(Y + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians((i + 1) * 15)) * height / 2.0));
            arrP[1] = new PointF((float)(int)(X + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(7.5 + i * 15)) * l / 2.0), (float)(int)(Y + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(7.5 + i * 15)) * r / 2.0));
   

			gp.AddLine(arrP[0],arrP[1]);
            gp.AddLine(arrP[1], arrP[2]);
			
			
			i++;
		}

	
		   
		return gp;
		
	}

}
#endif
