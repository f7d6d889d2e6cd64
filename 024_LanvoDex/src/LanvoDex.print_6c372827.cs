/*
 * Computes named numbers from expression entries, divides a rectangle into equal columns that
 * rendering fills one after another, and wraps environment access: embedded resources, file or web
 * streams, platform and version checks, registry font paths, search paths and thread culture.
 * FieldCollector seeds two values in ResetState, then evaluates provider entries, annotations and
 * links in that order, and each entry can read values stored before it through LookupNumber.
 * ColumnLayout needs Layout before Render, because every per-cell call goes through the cells
 * array that Layout builds. EnvironmentHelper has only static members, and its culture switches
 * share the culture captured when the type is first initialized.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security;
using System.Threading;
using Microsoft.Win32;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Ps;

internal class FieldCollector : ActionBase3
{
	internal ArrayList Annotations
	{
		get
		{
			return this.annotations;
		}
	}

	internal ArrayList Links
	{
		get
		{
			return this.links;
		}
	}

	public IEntryProvider Provider
	{
		get
		{
			return this.provider;
		}
		set
		{
			this.provider = value;
		}
	}

	/// <summary>
	/// Values exist only after ResetState has run. A missing name, or one stored as null, throws
	/// instead of returning a default. The unboxing cast succeeds only if the stored object is a
	/// boxed double.
	/// </summary>
	public double LookupNumber(string name)
	{
		object obj = this.values[name];
		if (obj == null)
		{
			throw new ArgumentOutOfRangeException(name, string.Format(PdfNamedAction.b("\u0010\u0013&9W\"\u001d4y6\u001c\u0002OP\u000f\u0005!9)&\u001c5[#?\u0017 \u00116\u001df\t>P]\u0003/", 8), name));
		}
		return (double)obj;
	}

	/// <summary>
	/// The entry is only built and stored here. It gets a value at the next ResetState, after the
	/// provider entries, so its expression can read their results.
	/// </summary>
	internal void AddAnnotation(string name, string expression)
	{
		FieldEntry entry = this.Provider.__n5feceb66ffc86f38d952786c(expression, name);
		this.annotations.Add(entry);
	}

	internal void AddLink(string name, string expression)
	{
		FieldEntry entry = this.Provider.__n5feceb66ffc86f38d952786c(expression, name);
		this.links.Add(entry);
	}

	/// <summary>
	/// Clearing first removes results from the previous run. The order of the three Evaluate calls
	/// matters: links can read annotations, and annotations can read provider entries, but not the
	/// other way round. Entries are fetched again from Provider on each call, so a replaced
	/// provider takes effect here.
	/// </summary>
	internal void ResetState(double first, double second)
	{
		this.values.Clear();
		this.values[PdfNamedAction.b("Ortx`\\Tzide\u000b\u0001\u0016\u000b\u0014\u0003\u0003\u000f", 0)] = first;
		this.values[PdfNamedAction.b("\u0002\u000b\u0014\u0003\u0003\u000f", 0)] = second;
		this.entries = this.Provider.__n5feceb66ffc86f38d952786c();
		this.Evaluate(this.entries);
		this.Evaluate(this.annotations);
		this.Evaluate(this.links);
	}

	/// <summary>
	/// Each expression receives this collector, so it can call LookupNumber on names stored earlier
	/// in the same pass. A name that appears twice keeps the later result.
	/// </summary>
	private void Evaluate(ArrayList list)
	{
		foreach (FieldEntry entry in list)
		{
			this.values[entry.uck()] = entry.ucl().__n5feceb66ffc86f38d952786c(this);
		}
	}

	private readonly ArrayList annotations = new ArrayList();

	private readonly Hashtable values = new Hashtable();

	private readonly ArrayList links = new ArrayList();

	private IEntryProvider provider = new EntryProvider();

	private ArrayList entries;
}

internal class ColumnLayout : LayoutBase
{
	private RectangleF bounds;

	private LayoutCell[] cells;

	private int currentIndex;

	public bool Highlighted { get; set; }

	public LayoutCell[] Cells
	{
		get
		{
			return this.cells;
		}
	}

	/// <summary>
	/// Null once currentIndex has moved past the last cell, which turns the per-cell setters and
	/// Render into no-ops.
	/// </summary>
	private LayoutCell CurrentCell
	{
		get
		{
			if (this.currentIndex >= this.cells.Length)
			{
				return null;
			}
			return this.cells[this.currentIndex];
		}
	}

	/// <summary>
	/// Renders into the current cell. When the cursor's __n7902699be42c8a8e46fbbb45() returns true
	/// and a later cell exists, the current cell is given the cursor, the index advances and
	/// rendering continues in the next column. Recursion depth is bounded by the cell count. On the
	/// last cell the method stops even if the cursor still reports true.
	/// </summary>
	public void Render(ItemCursor cursor, RenderContext context)
	{
		if (this.CurrentCell == null)
		{
			return;
		}
		this.CurrentCell.akek = this.Highlighted;
		this.CurrentCell.__nef2d127de37b942baad06145(cursor, context);
		if (!cursor.__n7902699be42c8a8e46fbbb45())
		{
			return;
		}
		if (this.currentIndex >= this.cells.Length - 1)
		{
			return;
		}
		this.CurrentCell.__nef2d127de37b942baad06145(cursor);
		this.currentIndex++;
		this.Render(cursor, context);
	}

	public void SetOffset(double value)
	{
		if (this.CurrentCell == null)
		{
			return;
		}
		this.CurrentCell.__n19581e27de7ced00ff1ce50b(value);
	}

	public void SetHeight(double value)
	{
		if (this.CurrentCell == null)
		{
			return;
		}
		this.CurrentCell.__n4a44dc15364204a80fe80e90(value);
	}

	/// <summary>
	/// Starts from 0, so negative cell values never lower the result.
	/// </summary>
	public double MaxOffset
	{
		get
		{
			double num = 0.0;
			foreach (LayoutCell cell in this.cells)
			{
				if (num >= cell.__n19581e27de7ced00ff1ce50b())
				{
					continue;
				}
				num = cell.__n19581e27de7ced00ff1ce50b();
			}
			return num;
		}
	}

	/// <summary>
	/// Layout always creates at least one cell, so index 0 exists once Layout has run.
	/// </summary>
	public double FirstWidth
	{
		get
		{
			return this.cells[0].__ne7f6c011776e8db7cd330b54();
		}
	}

	public double FirstHeight
	{
		get
		{
			return this.cells[0].__nef2d127de37b942baad06145();
		}
	}

	/// <summary>
	/// A column count of 0 is treated as 1. Gaps come only between columns. For example, width 300,
	/// 3 columns and gap 15 give (300 - 30) / 3 = 90 per column, at X + 0, X + 105 and X + 210.
	/// Every cell gets the full height and the area's Y.
	/// </summary>
	public void Layout(LayoutMeasure measure, RectangleF area)
	{
		this.bounds = area;
		int num = measure.__n4b227777d4dd1fc61c6f884f();
		if (num == 0)
		{
			num = 1;
		}
		double num2 = measure.__nef2d127de37b942baad06145();
		double num3 = (this.bounds.Width - num2 * (double)(num - 1)) / (double)num;
		this.cells = new LayoutCell[num];
		int num4 = 0;
		while (num4 < num)
		{
			LayoutCell cell = new LayoutCell();
			cell.__n4a44dc15364204a80fe80e90((double)this.bounds.Height);
			cell.__ne7f6c011776e8db7cd330b54(num3);
			cell.__n7902699be42c8a8e46fbbb45((double)this.bounds.X + (num3 + num2) * (double)num4);
			cell.__n2c624232cdd221771294dfbb((double)this.bounds.Y);
			this.cells[num4] = cell;
			num4++;
		}
	}
}

internal class EnvironmentHelper
{
	/// <summary>
	/// GetCallingAssembly makes the lookup use the assembly of the method that called this one, not
	/// this class's assembly. A name that is not found throws InvalidOperationException.
	/// </summary>
	public static Stream OpenEmbeddedResource(string name)
	{
		Assembly callingAssembly = Assembly.GetCallingAssembly();
		Stream manifestResourceStream = callingAssembly.GetManifestResourceStream(name);
		if (manifestResourceStream == null)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.b("d<$%Q)>%wX.pRU'F~T?o\\~=/Tn/'*Xo:<cQ86&", 13), name));
		}
		return manifestResourceStream;
	}

	/// <summary>
	/// When UrlHelper.sze accepts the path, the whole response is copied into memory and rewound to
	/// position 0, so the caller reads from the start. Otherwise the file is opened for reading. In
	/// both cases the caller owns the returned stream.
	/// </summary>
	public static Stream OpenStream(string path)
	{
		if (UrlHelper.sze(path))
		{
			WebRequest webRequest = WebRequest.Create(path);
			WebResponse response = webRequest.GetResponse();
			MemoryStream memoryStream = new MemoryStream();
			using (Stream responseStream = response.GetResponseStream())
			{
				FileHelper.yle(responseStream, memoryStream);
			}
			memoryStream.Position = 0L;
			return memoryStream;
		}
		return File.OpenRead(path);
	}

	public static Platform GetPlatform()
	{
		PlatformID platform = Environment.OSVersion.Platform;
		bool flag = platform == PlatformID.Win32NT || platform == PlatformID.Win32Windows || platform == PlatformID.Win32S || platform == PlatformID.WinCE;
		if (flag)
		{
			return Platform.Windows;
		}
		PlatformID current = Environment.OSVersion.Platform;
		// MacOSX and the raw value 128 also map to Unix. Any other platform falls through to
		// MacOS.
		if (current == PlatformID.Unix || current == PlatformID.MacOSX || (int)current == 128)
		{
			return Platform.Unix;
		}
		return Platform.MacOS;
	}

	public static bool IsUnix()
	{
		return EnvironmentHelper.GetPlatform() == Platform.Unix;
	}

	public static bool IsWindows7OrLater()
	{
		OperatingSystem osversion = Environment.OSVersion;
		Version version = osversion.Version;
		if (osversion.Platform != PlatformID.Win32NT)
		{
			return false;
		}
		// Returns true for NT with a major version above 6, or major 6 with minor 1 or higher. For
		// example, 6.0 gives false and 6.1 gives true.
		if (version.Major <= 6)
		{
			if (version.Major != 6 || version.Minor <= 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Registry values that hold relative paths are resolved against the directory from
	/// GetAppDataPath. Each path is stored as both key and value, so repeated paths collapse into
	/// one entry. An ArgumentException skips only that value. Any other exception, such as a
	/// non-string value failing the cast, is absorbed by the outer catch and ends the scan.
	/// </summary>
	public static void ReadRegistryFonts(IDictionary fonts)
	{
		try
		{
			string text = EnvironmentHelper.GetAppDataPath();
			if (!FileHelper.ylj(text))
			{
				return;
			}
			using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(PdfNamedAction.b("\u000b@/-+u'* .0k 7u%==", 6), false))
			{
				if (registryKey != null)
				{
					string[] valueNames = registryKey.GetValueNames();
					foreach (string text2 in valueNames)
					{
						try
						{
							string text3 = (string)registryKey.GetValue(text2);
							if (!Path.IsPathRooted(text3))
							{
								text3 = Path.Combine(text, text3);
							}
							fonts[text3] = text3;
						}
						catch (ArgumentException)
						{
						}
					}
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// When reading the environment variable is denied, the result is an empty string rather than
	/// an exception.
	/// </summary>
	public static string GetAppDataPath()
	{
		string result;
		try
		{
			result = Path.Combine(Environment.GetEnvironmentVariable(PdfNamedAction.b("66+=qw77", 6)), PdfNamedAction.b("66+=qw77", 6));
		}
		catch (SecurityException)
		{
			result = string.Empty;
		}
		return result;
	}

	public static string[] GetSearchPaths()
	{
		return new string[]
		{
			EnvironmentHelper.GetHomePath(),
			PdfNamedAction.b("7\"!?y!(\"???\"", 18),
			PdfNamedAction.b("\u000f% 1\f#0)'/\t)", 18),
			PdfNamedAction.b("7\"!?y!(\"??-?(", 18)
		};
	}

	private static string GetHomePath()
	{
		// Returns an empty string when FileHelper.ylj rejects the variable's value.
		string environmentVariable = Environment.GetEnvironmentVariable(PdfNamedAction.b("<\"-0", 12));
		if (!FileHelper.ylj(environmentVariable))
		{
			return "";
		}
		return Path.Combine(environmentVariable, PdfNamedAction.b("<\"-0", 12));
	}

	public static int GetTickCount()
	{
		return Environment.TickCount;
	}

	public static void SetCulture(string name)
	{
		CultureInfo cultureInfo = new CultureInfo(name);
		Thread.CurrentThread.CurrentCulture = cultureInfo;
		Thread.CurrentThread.CurrentUICulture = cultureInfo;
	}

	/// <summary>
	/// The culture is constructed before the switch, so an unknown name throws even when the target
	/// matches no case. A target matching no case changes nothing.
	/// </summary>
	public static void SetCulture(string name, PsCultureInfo target)
	{
		CultureInfo cultureInfo = new CultureInfo(name);
		switch (target)
		{
		case PsCultureInfo.CurrentCulture:
			Thread.CurrentThread.CurrentCulture = cultureInfo;
			break;
		case PsCultureInfo.CurrentUICulture:
			Thread.CurrentThread.CurrentUICulture = cultureInfo;
			break;
		default:
			return;
		}
	}

	public static string GetUICultureName()
	{
		return Thread.CurrentThread.CurrentUICulture.Name;
	}

	public static string GetCultureName()
	{
		return Thread.CurrentThread.CurrentCulture.Name;
	}

	public static void UseFixedCulture()
	{
		Thread.CurrentThread.CurrentCulture = EnvironmentHelper.fixedCulture;
		Thread.CurrentThread.CurrentUICulture = EnvironmentHelper.fixedCulture;
	}

	/// <summary>
	/// Both properties return to the CurrentCulture captured at type initialization, so a UI
	/// culture that differed from it is not restored.
	/// </summary>
	public static void RestoreCulture()
	{
		Thread.CurrentThread.CurrentCulture = EnvironmentHelper.originalCulture;
		Thread.CurrentThread.CurrentUICulture = EnvironmentHelper.originalCulture;
	}

	/// <summary>
	/// Captures the CurrentCulture of whichever thread first touches this type, and that value is
	/// what RestoreCulture later uses on every thread.
	/// </summary>
	static EnvironmentHelper()
	{
		EnvironmentHelper.originalCulture = Thread.CurrentThread.CurrentCulture;
		EnvironmentHelper.fixedCulture = new CultureInfo(PdfNamedAction.b("$$!?y!(\"??-?(+????,)?$.>#", 19));
	}

	private EnvironmentHelper()
	{
	}

	private static readonly CultureInfo originalCulture;

	private static readonly CultureInfo fixedCulture;
}
