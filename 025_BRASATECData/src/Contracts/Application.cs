// The BRASATEC.Application contracts that no part holds, written from their callers in 025,
// 019 and 049: dirty and error-query support, progress, tracing, map names, a bounded cache,
// and the utility-provider interfaces with their record and enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Application
{
	public class DirtyEventArgs : EventArgs
	{
		public static readonly DirtyEventArgs Dirty = new DirtyEventArgs(true);
		public static readonly DirtyEventArgs NotDirty = new DirtyEventArgs(false);

		public bool IsDirty { get; private set; }

		public DirtyEventArgs(bool dirty) { IsDirty = dirty; }
	}

	public delegate void DirtyEventHandler(object sender, DirtyEventArgs e);

	public interface ISupportDirtyEvents
	{
		event DirtyEventHandler DirtyChanged;
		bool IsDirty { get; }
		void SetDirty();
		void ClearDirty();
	}

	public enum ErrorQueryType
	{
		Error,
		Warning
	}

	public class ErrorQueryInfo
	{
		public ErrorQueryType Type { get; set; }
		public string Message { get; set; }

		public override string ToString() { return Message; }
	}

	public class ErrorQueryList : List<ErrorQueryInfo>
	{
		public void Add(string format, params object[] args)
		{
			Add(ErrorQueryType.Error, format, args);
		}

		public void Add(ErrorQueryType type, string format, params object[] args)
		{
			Add(new ErrorQueryInfo { Type = type, Message = string.Format(format, args) });
		}
	}

	public interface ISupportErrorQueries
	{
		IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null);
	}

	public interface IProgressMeter
	{
		void Begin();
		void End();
		void EnableVisualProgress(bool bEnable);
		bool EnableCancel(bool bEnable);
		bool CheckForCancel();
	}

	/// <summary>Writes to the System.Diagnostics trace listeners.</summary>
	public static class Trace
	{
		public static void WriteLine(string message)
		{
			System.Diagnostics.Trace.WriteLine(message);
		}

		public static void WriteLine(string format, params object[] args)
		{
			System.Diagnostics.Trace.WriteLine(string.Format(format, args));
		}
	}

	/// <summary>Times an operation and traces its duration when finished.</summary>
	public class TraceTimer
	{
		private readonly string label;
		private readonly System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

		public TraceTimer(string label)
		{
			this.label = label;
		}

		/// <summary>Traces the elapsed time; <paramref name="bConsole"/> also prints it.</summary>
		public void Finish(bool bConsole)
		{
			watch.Stop();
			string msg = string.Format("{0}: {1} ms", label, watch.ElapsedMilliseconds);
			Trace.WriteLine(msg);
			if (bConsole) Console.WriteLine(msg);
		}
	}

	public static class UniqueIdentifier
	{
		/// <summary>A new name that no other map or file uses.</summary>
		public static string Generate() { return Guid.NewGuid().ToString("N"); }
	}

	/// <summary>Keeps at most <c>capacity</c> entries and drops the oldest first.</summary>
	public class Cache<TKey, TValue> : IDisposable
	{
		private readonly int capacity;
		private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
		private readonly Queue<TKey> order = new Queue<TKey>();

		public Cache(int capacity) { this.capacity = capacity; }

		/// <summary>A key that is not cached gives the default value.</summary>
		public TValue this[TKey key]
		{
			get { TValue v; return items.TryGetValue(key, out v) ? v : default(TValue); }
		}

		public void Add(TKey key, TValue value)
		{
			if (!items.ContainsKey(key))
			{
				if (items.Count >= capacity) items.Remove(order.Dequeue());
				order.Enqueue(key);
			}
			items[key] = value;
		}

		public void Dispose()
		{
			items.Clear();
			order.Clear();
		}
	}

	public interface IMemoryMappedFileSerialization
	{
		int GetSerializedSize(bool bIncludeData);
		void Serialize(BinaryWriter writer, bool bIncludeData);
		void Deserialize(MemoryMappedViewAccessor accessor, bool bIncludeData);
	}

	public enum UtilityType
	{
		Aggregate,
		Individual,
		Draws,
		Logit,
		AllocationExperiment
	}

	public enum UtilityProviderType
	{
		File
	}

	public class UtilityRecord
	{
		public string ID { get; set; }
		public double Weight { get; set; }
		public double UtilityFit { get; set; }
		public double[] Utilities { get; set; }
	}

	/// <summary>A utility source read from a file; the simulator (049) knows it as IUtilityDataProvider.</summary>
	public interface IUtilityFileDataProvider : BRASATEC.Analysis.IUtilityDataProvider
	{
		string Name { get; }
		UtilityProviderType ProviderType { get; }
		bool SupportsFitStatistic { get; }
		int UtilityCount { get; }
		string FileFilter { get; }
		string DataFile { get; }
	}

	public interface IAggregateUtilities : IUtilityAttributeModelProvider
	{
		int UtilityCount { get; }
		double[] Utilities { get; }
	}

	public interface IIndividualUtilities : IUtilityAttributeModelProvider
	{
		int UtilityCount { get; }
		int RespondentCount { get; }
		IEnumerable<string> RespondentIDs { get; }
		UtilityRecord GetRespondent(int idx);
	}

	public interface IUtilityDraws
	{
		int UtilityCount { get; }
		int RespondentCount { get; }
		int DrawCount { get; }
		IEnumerable<string> RespondentIDs { get; }
		bool IsRespondentAvailable(string strID);
		UtilityRecord GetDraw(string strID, int draw);
		UtilityRecord GetDraw(int idx, int draw);
	}
}

namespace BRASATEC.Analysis
{
	/// <summary>Any source of utilities the simulator can run on (049).</summary>
	public interface IUtilityDataProvider
	{
		BRASATEC.Application.UtilityType UtilityType { get; }
	}
}

namespace BRASATEC
{
	/// <summary>Named here, not in BRASATEC.Application, because 049 uses it without that namespace.</summary>
	public interface IUtilityAttributeModelProvider
	{
		bool ContainsNoneParameter { get; }
		BRASATEC.Data.Conjoint.IAttributeModel GetAttributeModel();
	}
}
