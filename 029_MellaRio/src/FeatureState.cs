internal class FeatureState
{
	internal RuntimeContext context;

	internal string title;

	internal string path;

	internal string label;

	/// <summary>
	/// Stored as long so flags above bit 31 fit, e.g. 140737488355328 is bit 47.
	/// </summary>
	private long flags;

	/// <summary>
	/// A field initializer cannot have run before this check, so context is always null here and
	/// every new instance gets its own RuntimeContext.
	/// </summary>
	internal FeatureState()
	{
		if (context == null)
		{
			context = new RuntimeContext();
		}
	}

	/// <summary>
	/// A flag value with several bits set counts as present when any one of them is set; CellFlags
	/// 0 is never reported as set.
	/// </summary>
	internal bool HasFlag(CellFlags flag)
	{
		return (flags & (long)flag) != 0;
	}

	/// <summary>
	/// Bits accumulate: setting a flag never clears another, and only ClearFlags resets them.
	/// </summary>
	internal void SetFlag(CellFlags flag)
	{
		flags |= (long)flag;
	}

	internal void ClearFlags()
	{
		flags = 0L;
	}

	/// <summary>
	/// Returns null when the context is missing, when the requested flag is set on this item, or
	/// when the object holding that field is null; a set flag suppresses the field even if the
	/// context has a value for it.
	/// </summary>
	internal string GetFieldValue(CellFlags flag)
	{
		if (context == null || HasFlag(flag))
		{
			return null;
		}
		// Only single-bit values listed below are recognised; any other value, including a
		// combination of bits, falls through to null.
		switch (flag)
		{
		case (CellFlags)8L:
			return context.wah;
		case (CellFlags)32L:
			return context.waj;
		case (CellFlags)4L:
			return context.wag;
		case (CellFlags)16L:
			return context.wai;
		case (CellFlags)64L:
			return context.wam;
		case (CellFlags)128L:
			return context.wan;
		case (CellFlags)256L:
			// Each nested source is checked level by level so a missing intermediate object yields
			// null instead of throwing.
			if (context.wak == null)
			{
				return null;
			}
			return context.wak.srh;
		case (CellFlags)140737488355328L:
			if (context.wak == null || context.wak.srg == null)
			{
				return null;
			}
			return context.wak.srg.lek;
		case (CellFlags)8192L:
			if (context.wak == null || context.wak.srg == null)
			{
				return null;
			}
			return context.wak.srg.lei;
		case (CellFlags)16384L:
			if (context.wak == null || context.wak.srg == null)
			{
				return null;
			}
			return context.wak.srg.lej;
		case (CellFlags)512L:
			if (context.wak == null || context.wak.srg == null)
			{
				return null;
			}
			return context.wak.srg.leh;
		// Every case from here through 1073741824 reads from context.wal.zii, so both wal and zii
		// must be non-null.
		case (CellFlags)8589934592L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iuo;
		case (CellFlags)4398046511104L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iux;
		case (CellFlags)2147483648L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.ium;
		case (CellFlags)4294967296L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iun;
		case (CellFlags)274877906944L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iut;
		case (CellFlags)35184372088832L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iva;
		case (CellFlags)68719476736L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iur;
		case (CellFlags)8796093022208L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iuy;
		case (CellFlags)1099511627776L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iuv;
		case (CellFlags)17179869184L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iup;
		case (CellFlags)137438953472L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.ius;
		case (CellFlags)549755813888L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iuu;
		case (CellFlags)2199023255552L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iuw;
		case (CellFlags)34359738368L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iuq;
		case (CellFlags)17592186044416L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iuz;
		case (CellFlags)1073741824L:
			if (context.wal == null || context.wal.zii == null)
			{
				return null;
			}
			return context.wal.zii.iul;
		// The cases from here on read directly from context.wal and need only wal to be non-null.
		case (CellFlags)8388608L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zic;
		case (CellFlags)32768L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zhu;
		case (CellFlags)131072L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zhw;
		case (CellFlags)67108864L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zif;
		case (CellFlags)134217728L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zig;
		case (CellFlags)536870912L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zij;
		case (CellFlags)2097152L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zia;
		case (CellFlags)16777216L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zid;
		case (CellFlags)524288L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zhy;
		case (CellFlags)4194304L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zib;
		case (CellFlags)262144L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zhx;
		case (CellFlags)33554432L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zie;
		case (CellFlags)1048576L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zhz;
		case (CellFlags)268435456L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zih;
		case (CellFlags)65536L:
			if (context.wal == null)
			{
				return null;
			}
			return context.wal.zhv;
		default:
			return null;
		}
	}
}
