using System;
using System.Collections.Generic;

internal class UniqueIdAllocator
{

	[ThreadStatic]
	private static Random _random;

	[ThreadStatic]
	private static List<int> _generatedIDs;

	[ThreadStatic]
	private static List<int> _knownIDs;

	[ThreadStatic]
	private static Dictionary<int, int> _converterList;

	internal static Random ThreadRandom
	{
		get
		{
			if (_random == null)
				_random = new Random(1000);

			return _random;
		}
	}

	internal static Dictionary<int, int> IdMap
	{
		get
		{
			if (_converterList == null)
				_converterList = new Dictionary<int, int>();

			return _converterList;
		}
	}

	internal static List<int> UsedIds
	{
		get
		{
			if (_generatedIDs == null)
				_generatedIDs = new List<int>();

			return _generatedIDs;
		}
	}

	internal static List<int> FreeIds
	{
		get
		{
			if (_knownIDs == null)
				_knownIDs = new List<int>();

			return _knownIDs;
		}
	}

	/// <summary>
	/// Matches a given ID to a generated (integer) ID that is not yet in use.
	/// </summary>
	/// <param name="id">The ID to map.</param>
	/// <returns>The mapped integer ID.</returns>
	internal static int GetOrAssignId(int id)
	{
		if (FreeIds.Contains(id))
			return id;

		int outID = -1;
		if (IdMap.ContainsKey(id))
		{
			outID = IdMap[id];
			if (!IsUnused(outID))
			{
				outID = ThreadRandom.Next();
				UsedIds.Add(outID);
				return outID;
			}

			UsedIds.Add(outID);
			return outID;
		}

		outID = ThreadRandom.Next();
		IdMap.Add(id, outID);
		UsedIds.Add(outID);

		return outID;
	}

	private static bool IsUnused(int id)
	{
		if (_generatedIDs != null && _generatedIDs.Count > 0)
		{
			foreach (int i in _generatedIDs)
			{
				if (i == id)
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Hash a given integer, updating the translation table.
	/// </summary>
	/// <param name="idvalue"></param>
	/// <param name="forceNew"></param>
	/// <returns></returns>
	internal static int ResolveId(int idvalue, bool forceNew)
	{
		int newId;

		if (FreeIds.Contains(idvalue))
			return idvalue;

		if (IdMap.ContainsKey(idvalue) && !forceNew)
			return IdMap[idvalue];

		newId = ThreadRandom.Next();
		if (IdMap.ContainsKey(idvalue))
			IdMap[idvalue] = newId;
		else
			IdMap.Add(idvalue, newId);

		return newId;
	}
}
