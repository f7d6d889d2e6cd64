/*
 * Formula token lists are prepared for use by dropping control and memory tokens and placing each
 * composite token's parts ahead of it, and trailing percent signs in an operand are rewritten as a
 * prefix marker. Function table entries can be replaced by clearing four maps before adding the
 * entry again. A token array counts as external when the parent workbook reports an identifier as
 * external. The nested factory looks up a Ptg subtype's public constructors once, keys them by
 * signature in a dictionary, and invokes the matching one on each Create call, rethrowing the
 * constructor's own exception instead of the reflection wrapper.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Globalization;
using ParseFunctionInfo = DepthAttribute; // the function table's argument info: DepthAttribute (token type, depth per argument)

namespace MellaRio.Core.Spreadsheet
{
	public partial class FormulaUtil : XlsObject
	{
		#region Methods
		/// <summary>
		/// Builds a new array and leaves the input untouched; a null input throws from the foreach.
		/// Example, with a composite whose parts are B and C: [A, goto attr, Composite, D] becomes
		/// [A, B, C, Composite, D].
		/// </summary>
		static Ptg[] FlattenTokens(Ptg[] tokens)
		{
			List<Ptg> result = new List<Ptg>();
			foreach (Ptg token in tokens)
			{
				AttrToken attr = token as AttrToken;
				// Only goto, if and semi attribute tokens are dropped; any other AttrToken falls
				// through and is kept.
				if (attr != null && (attr.IsGoto || attr.IsIf || attr.IsSemi))
				{
					continue;
				}
				if (token is MemFuncToken)
				{
					continue;
				}
				CompositePtg composite = token as CompositePtg;
				if (composite != null)
				{
					// The parts go in before the composite, and the composite itself is still
					// added by the next statement.
					result.AddRange(composite.apys());
				}
				result.Add(token);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Each pass removes one trailing '%' and inserts "percentSign" in front of the left
		/// operand that GetLeftUnaryOperand finds, so "x%%" needs two passes. An empty string
		/// throws IndexOutOfRangeException at the loop test. The counter starts at the original
		/// length and drops by one per pass; reaching zero throws ArgumentException, so the loop
		/// runs fewer passes than the original length.
		/// </summary>
		string ConvertPercentPostfix(string operand)
		{
			if (operand == null)
			{
				throw new ArgumentNullException("operand");
			}
			int remaining = operand.Length;
			while (operand[operand.Length - 1] == '%')
			{
				string leftOperand = GetLeftUnaryOperand(operand, operand.Length - 1);
				// The start of the left operand: the total length minus that operand's length
				// minus the one '%' that follows it. Example: if the operand of "12%" is "12",
				// index is 3 - 2 - 1 = 0, giving "percentSign12%" and then "percentSign12".
				int index = operand.Length - leftOperand.Length - 1;
				operand = operand.Insert(index, "percentSign");
				operand = operand.Substring(0, operand.Length - 1);
				remaining--;
				if (remaining == 0)
				{
					throw new ArgumentException("operand");
				}
			}
			return operand;
		}

		/// <summary>
		/// The name and the function are cleared from every map first, so the entry that
		/// AddFunctionEntry writes replaces the earlier one instead of meeting its stale keys.
		/// </summary>
		internal static void ReRegisterFunction(string functionName, ExcelFunction function, ParseFunctionInfo[] paramInfos, int paramCount)
		{
			FunctionAliasToId.Remove(functionName);
			bayi.Remove(function);
			FunctionIdToAlias.Remove(function);
			FunctionIdToParamCount.Remove(function);
			AddFunctionEntry(functionName, function, paramInfos, paramCount);
		}

		/// <summary>
		/// A null array gives false. The loop stops at the first ExternalReferencePtg whose
		/// identifier the parent workbook reports as external, and ignores all other token types.
		/// </summary>
		internal bool ContainsExternalReference(Ptg[] tokens)
		{
			if (tokens == null)
			{
				return false;
			}
			for (int i = 0; i < tokens.Length; i++)
			{
				ExternalReferencePtg reference = tokens[i] as ExternalReferencePtg;
				if (reference != null && bayu.IsExternalReference(reference.Identifier))
				{
					return true;
				}
			}
			return false;
		}
		#endregion Methods

		#region Properties
		/// <summary>
		/// Gets the error code to name map.
		/// </summary>
		/// <value>The error code to name map.</value>
		public static Dictionary<int, string> ErrorCodeToName
		{
			get
			{
				// Returns the stored static dictionary itself, so a caller's changes affect every
				// other user of this map.
				return ErrorCodeToText;
			}
		}

		/// <summary>
		/// Gets the name to error code map.
		/// </summary>
		/// <value>The name to error code map.</value>
		public static Dictionary<string, int> ErrorNameToCode
		{
			get
			{
				// Returns the stored static dictionary itself, so changes made through it are
				// shared.
				return bayk;
			}
		}
		/// <summary>
		/// Gets the separator for array rows.
		/// </summary>
		/// <value>The array row separator.</value>
		public string ArrayRowSeparator
		{
			get
			{
				return bayz;
			}
		}
		/// <summary>
		/// Gets operands separator.
		/// </summary>
		/// <value>The operands separator.</value>
		public string OperandsSeparator
		{
			get
			{
				return baza;
			}
		}
		public NumberFormatInfo NumberFormat
		{
			get
			{
				return bayt;
			}
			set
			{
				bayt = value;
			}
		}

		/// <summary>
		/// Gets the parent workbook.
		/// </summary>
		/// <value>The parent workbook.</value>
		public IWorkbook ParentWorkbook
		{
			get
			{
				return bayu;
			}
		}
		#endregion Properties

		#region Utilities

		/// <summary>
		/// A linear search of the static function array, so each call costs time in proportion to
		/// the array's length.
		/// </summary>
		internal static bool IsReferenceFunction(ExcelFunction function)
		{
			return Array.IndexOf(bays, function) >= 0;
		}

		/// <summary>
		/// A linear search of the static function array, as in IsReferenceFunction.
		/// </summary>
		internal static bool IsArrayFunction(ExcelFunction function)
		{
			return Array.IndexOf(bayr, function) >= 0;
		}
		#endregion Utilities
		#region Nested Types
		/// <summary>
		/// Keys for the factory's constructor dictionary, one per supported signature; several
		/// names do not match the parameters, so go by the lookups in the factory constructor.
		/// </summary>
		internal enum ConstructorId
		{
			Default = 0,
			String = 1,
			ByteArrayOffset = 2,
			StringParent = 3,
			TwoUShorts = 4,
			FunctionIndex = 5,
			TwoStrings = 6,
			FourStrings = 7,
			Int3String4Bool = 8,
			TokenType = 9
		}


		/// <summary>
		/// Little inflexible helper for invoking constructors.
		/// Supports only simple constructors, for ex. public Class(string).
		/// </summary>
		internal class PtgFactory
		{
			#region Constructors
			Type ptgType;
			/// <summary>
			/// Holds only the signatures the type actually declares; a missing one has no key here.
			/// </summary>
			Dictionary<int, ConstructorInfo> constructors = new Dictionary<int, ConstructorInfo>();
			private PtgFactory()
			{
			}
			/// <summary>
			/// IsSubclassOf is false for Ptg itself, so only derived types pass.
			/// Type.GetConstructor returns null for a signature with no public constructor, and the
			/// setters drop nulls.
			/// </summary>
			public PtgFactory(Type type)
			{
				if (type == null)
				{
					throw new ArgumentNullException("operator");
				}
				if (!type.IsSubclassOf(typeof(Ptg)))
				{
					throw new ArgumentException("type of operator class does not inherit Ptg", "operator");
				}
				ptgType = type;
				DefaultConstructor = type.GetConstructor(Type.EmptyTypes);
				StringConstructor = type.GetConstructor(new Type[] { typeof(string) });
				ByteArrayOffsetConstructor = type.GetConstructor(new Type[] { typeof(DataProvider), typeof(int) });
				StringParentConstructor = type.GetConstructor(new Type[] { typeof(string), typeof(IWorkbook) });
				TwoUShortsConstructor = type.GetConstructor(new Type[] { typeof(ushort), typeof(ushort) });
				FunctionIndexConstructor = type.GetConstructor(new Type[] { typeof(ExcelFunction) });
				// Signature (int, int, string, string, bool).
				TwoStringsConstructor = type.GetConstructor(new Type[]
				{
					typeof(int), typeof(int), typeof(string), typeof(string), typeof(bool)
				});
				// Signature (int, int, four strings, bool, IWorkbook).
				FourStringsConstructor = type.GetConstructor(new Type[]
				{
					typeof(int), typeof(int), typeof(string), typeof(string),
					typeof(string), typeof(string), typeof(bool), typeof(IWorkbook)
				});
				// Signature (three ints, four strings, bool, IWorkbook).
				Int3String4BoolConstructor = type.GetConstructor(new Type[]
				{
					typeof(int), typeof(int), typeof(int), typeof(string), typeof(string),
					typeof(string), typeof(string), typeof(bool), typeof(IWorkbook)
				});
				TokenTypeConstructor = type.GetConstructor(new Type[] { typeof(FormulaToken) });
			}
			#endregion
			#region Instance managment

			/// <summary>
			/// When this type has no matching constructor, the lookup yields null and Invoke throws
			/// NullReferenceException, which the catch does not handle. Every Create below behaves
			/// the same way.
			/// </summary>
			public Ptg CreateDefault()
			{
				try
				{
					return (Ptg)DefaultConstructor.Invoke(null);
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}
			public Ptg Create(FormulaToken token)
			{
				try
				{
					return (Ptg)TokenTypeConstructor.Invoke(new object[] { token });
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			public Ptg Create(string value)
			{
				try
				{
					return (Ptg)StringConstructor.Invoke(new Object[] { value });
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			/// <summary>
			/// Reads one token at offset, then moves offset past it by the token's size for the
			/// given version, so the caller can read the next token. Example: offset 10 and size 3
			/// leave offset at 13. If the constructor throws, offset keeps its old value.
			/// </summary>
			public Ptg Create(DataProvider provider, ref int offset, ParseParameters parameters)
			{
				try
				{
					Ptg ptg = (Ptg)ByteArrayOffsetConstructor.Invoke(new Object[] { provider, offset });
					offset += ptg.GetSize(parameters.Version);
					return ptg;
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			/// <summary>
			/// Creates the instance using parameters. The constructor of the appropriate token must
			/// have all parameters in the same order!
			/// </summary>
			public Ptg Create(params object[] args)
			{
				// Uses each argument's runtime type for the lookup, so a null argument throws at
				// GetType, and an argument typed differently from the parameter may find no
				// constructor.
				Type[] types = new Type[args.Length];
				for (int i = 0; i < args.Length; i++)
				{
					types[i] = args[i].GetType();
				}
				// Looked up on every call rather than cached; a null result fails at Invoke with
				// NullReferenceException.
				ConstructorInfo constructor = ptgType.GetConstructor(types);
				try
				{
					return (Ptg)constructor.Invoke(args);
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			public Ptg Create(string value, IWorkbook parent)
			{
				try
				{
					return (Ptg)StringParentConstructor.Invoke(new Object[] { value, parent });
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			public Ptg Create(ushort first, ushort second)
			{
				try
				{
					return (Ptg)TwoUShortsConstructor.Invoke(new Object[] { first, second });
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			public Ptg Create(ExcelFunction function)
			{
				try
				{
					return (Ptg)FunctionIndexConstructor.Invoke(new object[] { function });
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			public Ptg Create(int row, int column, string rowText, string columnText, bool isR1C1)
			{
				try
				{
					return (Ptg)TwoStringsConstructor.Invoke(new object[] { row, column, rowText, columnText, isR1C1 });
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			/// <summary>
			/// The argument order must follow the cached signature exactly: position, four range
			/// texts, the R1C1 flag, then the workbook.
			/// </summary>
			public Ptg Create(int row, int column, string firstRow, string firstColumn, string lastRow, string lastColumn, bool isR1C1, IWorkbook book)
			{
				try
				{
					object[] args = new object[] { row, column, firstRow, firstColumn, lastRow, lastColumn, isR1C1, book };
					return (Ptg)FourStringsConstructor.Invoke(args);
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			/// <summary>
			/// Same order as the eight-argument overload, with the sheet index placed first.
			/// </summary>
			public Ptg Create(int sheetIndex, int row, int column, string firstRow, string firstColumn, string lastRow, string lastColumn, bool isR1C1, IWorkbook book)
			{
				try
				{
					object[] args = new object[] { sheetIndex, row, column, firstRow, firstColumn, lastRow, lastColumn, isR1C1, book };
					return (Ptg)Int3String4BoolConstructor.Invoke(args);
				}
				catch (TargetInvocationException exception)
				{
					throw exception.InnerException;
				}
			}

			ConstructorInfo DefaultConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.Default);
				}
				set
				{
					SetConstructor(ConstructorId.Default, value);
				}
			}
			ConstructorInfo StringConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.String);
				}
				set
				{
					SetConstructor(ConstructorId.String, value);
				}
			}
			ConstructorInfo ByteArrayOffsetConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.ByteArrayOffset);
				}
				set
				{
					SetConstructor(ConstructorId.ByteArrayOffset, value);
				}
			}
			ConstructorInfo StringParentConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.StringParent);
				}
				set
				{
					SetConstructor(ConstructorId.StringParent, value);
				}
			}
			ConstructorInfo TwoUShortsConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.TwoUShorts);
				}
				set
				{
					SetConstructor(ConstructorId.TwoUShorts, value);
				}
			}
			ConstructorInfo FunctionIndexConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.FunctionIndex);
				}
				set
				{
					SetConstructor(ConstructorId.FunctionIndex, value);
				}
			}
			ConstructorInfo TwoStringsConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.TwoStrings);
				}
				set
				{
					SetConstructor(ConstructorId.TwoStrings, value);
				}
			}
			ConstructorInfo FourStringsConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.FourStrings);
				}
				set
				{
					SetConstructor(ConstructorId.FourStrings, value);
				}
			}
			ConstructorInfo Int3String4BoolConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.Int3String4Bool);
				}
				set
				{
					SetConstructor(ConstructorId.Int3String4Bool, value);
				}
			}
			ConstructorInfo TokenTypeConstructor
			{
				get
				{
					return GetConstructor(ConstructorId.TokenType);
				}
				set
				{
					SetConstructor(ConstructorId.TokenType, value);
				}
			}
			ConstructorInfo GetConstructor(ConstructorId id)
			{
				ConstructorInfo constructor;
				// A missing key leaves constructor null, and callers get that null back.
				constructors.TryGetValue((int)id, out constructor);
				return constructor;
			}
			/// <summary>
			/// A non-null value replaces any earlier entry; null removes the key, so the dictionary
			/// never stores a null.
			/// </summary>
			void SetConstructor(ConstructorId id, ConstructorInfo constructor)
			{
				int key = (int)id;
				if (constructor != null)
				{
					constructors[key] = constructor;
					return;
				}
				constructors.Remove(key);
			}
			#endregion
		}
		#endregion

	}
}
