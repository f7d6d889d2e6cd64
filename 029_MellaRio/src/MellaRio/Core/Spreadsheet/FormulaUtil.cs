/*
 * Sets up formula parsing for one workbook. The constructor finds the owning XlsWorkbook, seeds
 * the bayx name list with the built-in names, sizes bayy to match bayw and builds the operator
 * tables. It then creates a FormulaParser over that workbook, with the given number format, and
 * applies the separators. The static helpers use reflection to register every Ptg subclass as a
 * token class, and to add one function entry for each ExcelFunction member.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Parser.Biff_Records.Formula;
using ParseFunctionInfo = DepthAttribute; // the function table's argument info: DepthAttribute (token type, depth per argument)

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// A class that helps in the parsing of formulas
    /// </summary>
    public partial class FormulaUtil : XlsObject
    {
        #region Methods

        #region Public

        internal FormulaUtil(IApplicationContext book, object owner, NumberFormatInfo nf, char parametersSeparator, char alternativeSeparator)
            :base(book, owner)
        {
            bayw = new string[][]
            {
                new string[] { "", "" },
                new string[] { "" },
                new string[] { "", "" },
                new string[] { "", "" },
                new string[] { "" },
                new string[] { "", "", "", "", "", "" }
            };
            // bayx must exist before FillReservedNames adds keys to it.
            bayx = new SortedList(new StringComparer());
            bayz = "";
            baza = "";
            // Must run before the FormulaParser is created, because the parser is given bayu; if
            // no workbook is found, construction stops with an exception.
            ResolveWorkbook();
            FillReservedNames();
            // One SortedList slot for each of the six groups in bayw, so bayw must be filled
            // first.
            bayy = new SortedList[bayw.Length];

            BuildOperatorTables();

            Parser = new FormulaParser(bayu);
            Parser.NumberFormat = nf;
            bayt = nf;
            SetSeparators(parametersSeparator, alternativeSeparator);
        }
        #endregion

        #region Private

        private void ResolveWorkbook()
        {
            bayu = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
            // The "as" cast yields null both when no parent is found and when the parent is not an
            // XlsWorkbook.
            if (bayu == null)
                throw new ArgumentNullException("parent", "Wrong parent - could not find recognized workbook");
        }

        private void FillReservedNames()
        {
            // SortedList.Add throws on a duplicate key, so BuiltInNames must hold no names the
            // comparer treats as equal.
            for (int i = 0; i < BuiltInNames.Length; i++)
                bayx.Add(BuiltInNames[i], null);
        }

		// ================================================
		// Built-in functions section 
		private static void RegisterPtgTypes()
        {
            Type[] declaredClasses = UnitConverter.tdl;
            Type ptgClass = typeof(Ptg);
            for (int i = 0; i < declaredClasses.Length; i++)
            {
                // Only strict subclasses are registered; Ptg itself and unrelated types are
                // skipped.
                if (declaredClasses[i].IsSubclassOf(ptgClass))
                {
                    RegisterTokenClass(declaredClasses[i]);
                }
            }
        }


        /// <summary>
        /// Registers built-in functions using reflection
        /// </summary>
        private static void LoadFunctionMetadata()
        {
            String[] funcNames = Enum.GetNames(typeof(ExcelFunction));
            Type excelFunctionClass = typeof(ExcelFunction);
            for (int i = 0; i < funcNames.Length; i++)
            {
                String funcName = funcNames[i];
                ExcelFunction func = (ExcelFunction)Enum.Parse(typeof(ExcelFunction), funcName, true);
                System.Reflection.MemberInfo[] funcMembers = excelFunctionClass.GetMember(funcName);
                // GetMember on an enum name returns that field, whose attributes hold the
                // function's metadata.
                System.Reflection.MemberInfo funcMember = funcMembers[0];

                System.ComponentModel.DefaultValueAttribute defaultValueAnnotation =
                    (System.ComponentModel.DefaultValueAttribute)Attribute.GetCustomAttribute(funcMember, typeof(System.ComponentModel.DefaultValueAttribute));
                System.ComponentModel.DescriptionAttribute descriptionAnnotation =
                    (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(funcMember, typeof(System.ComponentModel.DescriptionAttribute));
                ParseFunctionInfo[] paramAnnotations =
                    (ParseFunctionInfo[])Attribute.GetCustomAttributes(funcMember, typeof(ParseFunctionInfo));

                String description;
                if (descriptionAnnotation == null)
                {
                    description = funcName;
                }
                else
                {
                    description = descriptionAnnotation.Description;
                }
                // A missing DefaultValue gives -1. A DefaultValue whose value is not a boxed int
                // makes the cast throw.
                AddFunctionEntry(description, func, paramAnnotations, (defaultValueAnnotation == null) ? -1 : (int)defaultValueAnnotation.Value);
            }
        }
        #endregion

        #endregion
    }
}
