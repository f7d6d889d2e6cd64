using System;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor
{
	[System.Diagnostics.DebuggerNonUserCode]
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class LocalizedStrings
	{
		private static System.Resources.ResourceManager resourceManager;

		private static System.Globalization.CultureInfo resourceCulture;

		internal LocalizedStrings()
		{
		}

		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(LocalizedStrings.resourceManager, null))
				{
					LocalizedStrings.resourceManager = new System.Resources.ResourceManager("MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.spr1837", typeof(LocalizedStrings).Assembly);
				}
				return LocalizedStrings.resourceManager;
			}
		}

		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return LocalizedStrings.resourceCulture;
			}
			set
			{
				LocalizedStrings.resourceCulture = value;
			}
		}

		internal static string ResourceText24
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvg", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText01
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText02
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvi", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText03
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText04
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvk", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText05
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText06
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvm", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText07
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText08
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvi", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText09
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvp", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText10
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText11
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvk", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText12
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvm", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText13
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvg", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText14
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvp", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText15
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvk", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText16
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvi", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText17
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvg", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText18
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvk", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText19
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvp", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText20
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvk", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText21
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvg", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText22
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auwc", LocalizedStrings.resourceCulture);
			}
		}

		internal static string ResourceText23
		{
			get
			{
				return LocalizedStrings.ResourceManager.GetString("auvf", LocalizedStrings.resourceCulture);
			}
		}
	}
}
