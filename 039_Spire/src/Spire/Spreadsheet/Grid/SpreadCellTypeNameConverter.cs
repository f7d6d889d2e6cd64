/*
 * Provides a property-editor converter for a grid cell's type name: a string source passes through
 * unchanged, and any other source falls back to the base TypeConverter. When the editing context's
 * instance is a GridStyleInfo, GetStandardValues offers a sorted drop-down of names. These come
 * from the base styles map reached through that style's identity, or from a built-in name list
 * when no map is found. Because GetStandardValuesExclusive returns false, the user can still enter
 * a name that is not in the list.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
    #region SpreadCellTypeNameConverter

    /// <summary>
    /// A type converter class to convert between cell type name and its string representation.
    /// </summary>
    internal class SpreadCellTypeNameConverter : TypeConverter
    {
        #region Fields
        // Cell type names.
		String[] cellTypeNames = new string[] { XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("EkLacctct.ZnYk", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("C7FdyseCYLEhchx", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("Dhe7hcRrhaC", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("hrre7Ca.cEb7ydl", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("h_TGiRhta7C.ACY7", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("bccDh_.Y_CGe7LfckYE", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("LiAh.eRkaEYkhhg.", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("LYhG7_ItklTl.kCk", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("yctAA_C.DGcgYcegk", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("CCEkyt_etkhcTbYAl", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("Gg.D_hd.eb7Ce7kc7", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("b7AchsdhE.YDCAg", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("cbEhctlh7t7STY.eC", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("Dae7_cIhhyC.ccc", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("hAA7y.eEkdbl_eaD", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("idhhcTESTa7PLek", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("Lgh7b_YYhGce7_A", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("7o7Ha7aGScCggEA", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("yYThh_cYleVcELC", 10), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("L.dkkgbIcaSG7TYg", 10) };
        #endregion

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
		}

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The string comes back as is, with no check against the list of known cell type
            // names.
            if (value is string)
            {
                return (string)value;
            }
            return base.ConvertFrom(context, culture, value);
        }

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // With a null context, or an instance that is not a GridStyleInfo, the base result is
            // returned, which for a plain TypeConverter is null.
            if (context != null)
            {
                GridStyleInfo objStyle = context.Instance as GridStyleInfo;
                if (objStyle != null)
                {
                    // The map is null when the value from ka() is neither identity type that
                    // GetBaseStylesMap recognises.
                    GridBaseStylesMap sm = GetBaseStylesMap(objStyle.ka());
                    ArrayList arrTypeNames = new ArrayList();

                    if (sm != null)
                    {
                        arrTypeNames.AddRange(sm.CellTypes);
                    }
                    else
                    {
                        // Falls back to the built-in names held in the cellTypeNames field.
                        arrTypeNames.AddRange(this.cellTypeNames);
                    }

                    // Sorting affects only this new list, because AddRange copied the elements in,
                    // so neither the map's CellTypes nor the field is reordered.
                    arrTypeNames.Sort();

                    return new StandardValuesCollection(arrTypeNames);
                }
            }
            return base.GetStandardValues(context);
        }

        /// <summary>
        /// Tries GridBaseStyleIdentity first and then GridStyleInfoIdentity through its Data; any
        /// other type yields null. Being virtual, a subclass can supply another lookup.
        /// </summary>
        protected virtual GridBaseStylesMap GetBaseStylesMap(StyleResolverBase objStyle)
        {
            GridBaseStylesMap sm = null;
            GridBaseStyleIdentity ih = objStyle as GridBaseStyleIdentity;
            if (ih != null)
            {
                sm = ih.BaseStylesMap;
            }
            else
            {
                GridStyleInfoIdentity si = objStyle as GridStyleInfoIdentity;
                if (si != null)
                {
                    sm = si.Data.BaseStylesMap;
                }
            }
            return sm;
        }

		/// <summary>
		/// False lets the user type free text as well as choose from the drop-down.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
            return false;
        }

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
            return true;
        }
    }

    #endregion
}
