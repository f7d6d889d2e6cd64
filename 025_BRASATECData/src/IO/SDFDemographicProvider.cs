/*
 * Holds a demographics file in memory as an ordered list of variables plus one label-to-value
 * dictionary per respondent ID. Open fills both from SDFDemographicFileReader, and Save hands the
 * whole provider to SDFDemographicFileWriter.CreateFromSource; nothing reaches disk in between.
 * Renaming, adding or removing a variable also updates the matching key in every respondent's
 * dictionary, so the variable labels and the respondent keys stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.IO
{
	public class SDFDemographicProvider : IDemographicFileProvider
	{
		private SDFDemographicProvider()
		{
			this.DemographicsFile = string.Empty;
			// A default label; Open replaces it, and CreateFromObject replaces it only when the
			// source is also a file provider.
			this.RespondentIDLabel = "RespondentID";
		}

		/// <summary>
		/// Creates a new demographics file that is bound to file <paramref name="file"/> and containing the variables provides in <paramref name="variables"/>.
		/// The file is not actually written to disk until the Save method is called.
		/// </summary>
		public static SDFDemographicProvider CreateNew(string file, IEnumerable<DemographicVariable> variables)
		{
			SDFDemographicProvider provider = new SDFDemographicProvider();
			provider.DemographicsFile = file;
			if (variables != null)
				provider.DemographicVariables = variables;
			return provider;
		}

		public static SDFDemographicProvider CreateFromObject(string file, IDemographicProvider provider)
		{
			SDFDemographicProvider newprov = new SDFDemographicProvider();
			newprov.DemographicsFile = file;
			newprov.DemographicVariables = provider.DemographicVariables;
			if (provider is IDemographicFileProvider)
			{
				IDemographicFileProvider fprov = (IDemographicFileProvider)provider;
				newprov.RespondentIDLabel = fprov.RespondentIDLabel;

			}
			foreach (string id in provider.RespondentIDs)
			{
				// Each dictionary is stored as GetRespondent returned it, without a copy being
				// made here.
				Dictionary<string, string> demos = provider.GetRespondent(id);
				newprov.SetRespondent(id, demos);
			}
			return newprov;
		}

		public static SDFDemographicProvider Open(string file)
		{
			SDFDemographicProvider newprov = new SDFDemographicProvider();
			newprov.DemographicsFile = file;
			SDFDemographicFileReader reader = SDFDemographicFileReader.Open(file);
			newprov.DemographicVariables = reader.Variables;
			newprov.RespondentIDLabel = reader.RespondentIDLabel;
			// Values come back by position, so each respondent's array must have at least as many
			// entries as there are labels. For example, labels [Age, Region] and values [34,
			// North] become {Age: 34, Region: North}.
			string[] labels = newprov.DemographicVariables.Select(v => v.Label).ToArray();
			foreach (string id in reader.RespondentIDs)
			{
				string[] demos = reader.GetRespondent(id);
				Dictionary<string, string> newdemos = new Dictionary<string, string>();
				for (int ci = 0; ci < labels.Count(); ci++)
					newdemos[labels[ci]] = demos[ci];
				// This writes to the field directly and throws if the reader yields the same ID
				// twice, unlike SetRespondent, which overwrites.
				newprov.respondents.Add(id, newdemos);
			}
			return newprov;
		}

		public void Save()
		{
			SDFDemographicFileWriter.CreateFromSource(this.DemographicsFile, this, null);
		}

		#region IDemographicProvider Members


		private List<DemographicVariable> variables = new List<DemographicVariable>();
		public IEnumerable<DemographicVariable> DemographicVariables
		{
			get
			{
				return this.variables;
			}
			set
			{
				// ToList copies the sequence, so later Add or Remove calls leave the caller's
				// collection untouched; a null value throws, which is why CreateNew checks for it.
				this.variables = value.ToList();
			}
		}

		public DemographicVariable this[string label]
		{
			get
			{
				// Returns the first variable with this label, or null if there is none.
				return variables.Where(v => v.Label == label).FirstOrDefault();
			}
			set
			{
				// Only replaces an existing variable; an unknown label is ignored rather than
				// added.
				int existingIndex = variables.IndexOf(v => v.Label == label);
				if (existingIndex > -1)
				{
					variables[existingIndex] = value;
				}
			}
		}

		public void RenameVariable(string oldlabel, string newlabel)
		{
			int existingIndex = variables.IndexOf(v => v.Label == oldlabel);
			if (existingIndex > -1)
			{
				// Changes the label on the variable object itself, then moves each respondent's
				// value to the new key, overwriting any value already stored under that key.
				variables[existingIndex].Label = newlabel;
				foreach(string id in this.respondents.Keys)
					if (this.respondents[id].ContainsKey(oldlabel))
					{
						this.respondents[id][newlabel] = this.respondents[id][oldlabel];
						this.respondents[id].Remove(oldlabel);
					}
			}
		}

		public void AddVariable(DemographicVariable variable)
		{
			variables.Add(variable);
			foreach (string id in this.respondents.Keys)
				this.respondents[id][variable.Label] = string.Empty;
		}

		public void RemoveVariable(string label)
		{
			int existingIndex = variables.IndexOf(v => v.Label == label);
			if (existingIndex > -1)
			{
				variables.RemoveAt(existingIndex);
				foreach (string id in this.respondents.Keys)
					if (this.respondents[id].ContainsKey(label))
						this.respondents[id].Remove(label);
			}
		}

		private Dictionary<string, Dictionary<string, string>> respondents = new Dictionary<string, Dictionary<string, string>>();
		public IEnumerable<string> RespondentIDs
		{
			get { return this.respondents.Keys; }
		}

		public Dictionary<string, string> GetRespondent(string id)
		{
			if (this.respondents.ContainsKey(id))
				return this.respondents[id];
			return null;
		}

		public void SetRespondent(string id, Dictionary<string, string> demographics)
		{
			this.respondents[id] = demographics;
		}

		public void RenameRespondent(string oldid, string newid)
		{
			// Builds a new dictionary because keys cannot be renamed in place. If newid already
			// belongs to another respondent, one of the two entries overwrites the other.
			Dictionary<string, Dictionary<string, string>> newdict = new Dictionary<string, Dictionary<string, string>>();
			foreach (string k in respondents.Keys)
			{
				if (k == oldid)
					newdict[newid] = respondents[k];
				else
					newdict[k] = respondents[k];
			}
			respondents = newdict;
		}

		public void RemoveRespondent(string id)
		{
			if (this.respondents.ContainsKey(id))
				this.respondents.Remove(id);
		}

		#endregion

		#region IDemographicFileProvider Members

		public string DemographicsFile { get; private set; }

		public bool SupportsVariableInfo
		{
			get { return true; }
		}

		public string RespondentIDLabel { get; set; }

		#endregion
	}
}
