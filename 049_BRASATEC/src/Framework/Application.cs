// BRASATEC.Application helpers that no part holds, written from their callers in 049: the .sim
// archive (a zip of named entries worked on in a temporary folder), reading XML whose root
// element names its versioned type, and unique labels.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace BRASATEC.Application
{
	public class BRASATECArchive : IDisposable
	{
		private string file;
		private string folder;

		private BRASATECArchive(string strFile)
		{
			file = strFile;
			folder = Path.Combine(Path.GetTempPath(), UniqueIdentifier.Generate());
			Directory.CreateDirectory(folder);
		}

		/// <summary>A new, empty archive; nothing is written to <paramref name="strFile"/> before Save.</summary>
		public static BRASATECArchive Create(string strFile)
		{
			return new BRASATECArchive(strFile);
		}

		public static BRASATECArchive Open(string strFile)
		{
			var archive = new BRASATECArchive(strFile);
			ZipFile.ExtractToDirectory(strFile, archive.folder);
			return archive;
		}

		public IEnumerable<string> FileList
		{
			get { return Directory.GetFiles(folder).Select(Path.GetFileName).ToList(); }
		}

		/// <summary>Moves the file at <paramref name="strSourcePath"/> into the archive as <paramref name="strName"/>.</summary>
		public void AddFile(string strSourcePath, string strName)
		{
			string target = GetWorkingPath(strName);
			if (File.Exists(target)) File.Delete(target);
			File.Move(strSourcePath, target);
		}

		public void AddFile(string strName, string content, Encoding encoding)
		{
			File.WriteAllText(GetWorkingPath(strName), content, encoding);
		}

		public void DeleteFile(string strName)
		{
			File.Delete(GetWorkingPath(strName));
		}

		public string ExtractFile(string strName)
		{
			string path = GetWorkingPath(strName);
			if (!File.Exists(path)) throw new FileNotFoundException(string.Format("The archive has no entry '{0}'.", strName));
			return File.ReadAllText(path);
		}

		/// <summary>Where the entry lives while the archive is open.</summary>
		public string GetWorkingPath(string strName)
		{
			return Path.Combine(folder, strName);
		}

		public void Save()
		{
			string temp = file + ".tmp";
			if (File.Exists(temp)) File.Delete(temp);
			ZipFile.CreateFromDirectory(folder, temp);
			if (File.Exists(file)) File.Delete(file);
			File.Move(temp, file);
		}

		public void Dispose()
		{
			if (folder != null && Directory.Exists(folder))
			{
				try { Directory.Delete(folder, true); }
				catch (IOException) { }
			}
			folder = null;
		}
	}

	public static class XmlSerialization
	{
		/// <summary>Reads an object whose type is named by the root element, such as SimArchiveProjectInfo_v100.</summary>
		public static object ReadVersionedObjectFromString(string xml)
		{
			string root;
			using (var reader = XmlReader.Create(new StringReader(xml)))
			{
				reader.MoveToContent();
				root = reader.LocalName;
			}
			Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes)
				.FirstOrDefault(t => t.Name == root && (t.IsPublic || t.IsNestedPublic) && !t.IsAbstract);
			if (type == null) throw new InvalidDataException(string.Format("The data type '{0}' is unknown.", root));
			using (var reader = new StringReader(xml))
				return new System.Xml.Serialization.XmlSerializer(type).Deserialize(reader);
		}

		public static object ReadVersionedObjectFromFile(string strFile)
		{
			return ReadVersionedObjectFromString(File.ReadAllText(strFile));
		}

		private static IEnumerable<Type> LoadableTypes(Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}
	}

	/// <summary>Hands out labels no other holds: a taken label gets a number appended, from 2 up.</summary>
	public class UniqueLabelManager
	{
		private readonly List<string> labels = new List<string>();

		private bool Contains(string label, bool bIgnoreCase)
		{
			return labels.Any(l => string.Compare(l, label, bIgnoreCase) == 0);
		}

		/// <summary>Takes the label as it is; false when it was taken already.</summary>
		public bool Add(string label, bool bIgnoreCase)
		{
			if (Contains(label, bIgnoreCase)) return false;
			labels.Add(label);
			return true;
		}

		public string Uniqueify(string label, bool bIgnoreCase)
		{
			string result = label;
			for (int i = 2; Contains(result, bIgnoreCase); i++) result = label + i;
			labels.Add(result);
			return result;
		}

		public void Remove(string label)
		{
			labels.Remove(label);
		}
	}
}
