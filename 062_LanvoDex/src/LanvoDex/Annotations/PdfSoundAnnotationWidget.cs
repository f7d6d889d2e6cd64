/*
 * Wraps a sound annotation dictionary read from a PDF and exposes its sound, source file name and
 * icon as properties, each rebuilt from the dictionary on every get. The constructor looks for a
 * file name in the appearance dictionary. When it finds one, it writes the embedded sound stream
 * to a file and builds the sound from that name; otherwise it starts with an empty sound. Setters
 * write back into the dictionary through the base class's Dictionary, so a later get reflects
 * them. Unknown icon names and encodings fall back to Mic and Raw.
 */
using System;
using System.IO;
using System.Drawing;

using LanvoDex.General;
using LanvoDex.Annotations.Appearance;

namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents sound annotation widget.
	/// </summary>
	public class PdfSoundAnnotationWidget : PdfStyledAnnotationWidget
	{
		#region Variables

		// Sound.
		PdfSound m_sound;
		bool[] m_styles = null;

		// Dictionary.
		PdfDictionary m_dictionary;

		// Cross table.
		PdfDocumentWriter2 m_crossTable;

		// Icon name.
		byte m_iconName;

		// Last modified.
		long m_lastModified;

		// Flags.
		float[] m_flags;

		// Icon
		PdfSoundIcon m_icon;		

		// Appearance object.
		PdfAppearance m_appearance;

		#endregion

		#region Constructors
		internal PdfSoundAnnotationWidget(PdfDictionary dictionary, PdfDocumentWriter2 crossTable,
			RectangleF bounds) : base(dictionary, crossTable)
		{
			// Obtain appearance.
			PdfDictionary appearance = PdfDocumentWriter2.Dereference(dictionary[PdfDictionary.AP]) as PdfDictionary;
			PdfString name = PdfDocumentWriter2.Dereference(appearance[PdfDictionary.FileName]) 
				as PdfString;
			// With no file name in the appearance, only the dictionary and cross table are kept
			// and an empty sound is used; nothing is written to disk.
			if (null == name)
			{
				// A Sound entry holding an indirect reference is required on both paths; without
				// it an ArgumentNullException is thrown.
				PdfReferenceHolder holder = dictionary[PdfDictionary.Sound] as PdfReferenceHolder;
				if (holder == null)
					throw new ArgumentNullException();

				m_dictionary = dictionary;
				m_crossTable = crossTable;
				m_sound = new PdfSound();
				return;
			}

			string file = name.Text;
			PdfReferenceHolder reference = dictionary[PdfDictionary.Sound] as PdfReferenceHolder;
			if (reference == null)
				throw new ArgumentNullException();

			// The referenced object is taken as a content stream, and its bytes go to a file named
			// by the last segment of the stored name, created or overwritten relative to the
			// current directory; for example a stored name of dir/clip.wav writes clip.wav.
			ContentStream stream = reference.GetObject() as ContentStream;
			byte[] sound = stream.ToBytes();
			string fileName = Path.GetFileName(file);
			FileStream fs = File.Create(fileName);
			fs.Write(sound, 0, sound.Length);
			fs.Close();

			// Initialize.
			m_dictionary = dictionary;
			m_crossTable = crossTable;
			// The sound keeps the full stored name, not the stripped name used for the file above.
			m_sound = new PdfSound(file, true);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the sound object.
		/// </summary>
		public PdfSound Sound
		{
			get
			{				
				return ObtainSound();
			}
			set
			{
				// Replaces the Sound entry with a reference to the new object and marks the
				// dictionary modified; the getter rebuilds from the dictionary, so it does not
				// hand back this instance.
				m_sound = value;
				Dictionary.Remove(PdfDictionary.Sound);
				PdfReferenceHolder s = new PdfReferenceHolder(m_sound);
				Dictionary[PdfDictionary.Sound] = s;
				Dictionary.Modify();
			}
		}

		/// <summary>
		/// Gets the sound source file name.
		/// </summary>
		public string FileName
		{
			get
			{				
				return ObtainFileName();
			}
		}

		/// <summary>
		/// Gets or sets the sound icon.
		/// </summary>
		public PdfSoundIcon Icon
		{
			get
			{				
				return ObtainIcon();
			}
			set
			{
				m_icon = value;
				// The enum's name becomes the Name entry, which ObtainIcon later compares against
				// the Mic and Speaker defaults.
				Dictionary.SetName(PdfDictionary.Name, m_icon.ToString());
			}
		}
		#endregion
		#region Methods

		/// <summary>
		/// Returns an empty string when there is no appearance entry; otherwise the appearance's
		/// FileName entry is read as a string.
		/// </summary>
		string ObtainFileName()
		{
			string result;
			if (Dictionary.ContainsKey(PdfDictionary.AP))
			{
				PdfDictionary AP = m_crossTable.ResolveObject(Dictionary[PdfDictionary.AP]) as PdfDictionary;
				PdfString s = AP[PdfDictionary.FileName] as PdfString;
				result = s.Text.ToString();
			}
			else
			{
				result = String.Empty;
			}
			return result;
		}
		/// <summary>
		/// A missing Name entry means Mic.
		/// </summary>
		PdfSoundIcon ObtainIcon()
		{
			PdfSoundIcon icon;			
			if (Dictionary.ContainsKey(PdfDictionary.Name))
			{
				PdfName name = Dictionary[PdfDictionary.Name] as PdfName;
				icon = ObtainIcon(name.Value.ToString());
			}
			else
			{
				icon = PdfSoundIcon.Mic;
			}
			return icon;
		}
		/// <summary>
		/// Any name other than the two known defaults also maps to Mic.
		/// </summary>
		PdfSoundIcon ObtainIcon(string icon)
		{
			PdfSoundIcon result;
			switch (icon)
			{
				case PdfAnnotationDefaults.Mic:
					result = PdfSoundIcon.Mic;
					break;

				case PdfAnnotationDefaults.Speaker:
					result = PdfSoundIcon.Speaker;
					break;

				default:
					result = PdfSoundIcon.Mic;
					break;
			}
			return result;
		}
		/// <summary>
		/// Each call builds a fresh sound from the stored file name, then copies bits, rate,
		/// channels and encoding from the resolved sound dictionary for each key present; absent
		/// keys keep PdfSound's own values.
		/// </summary>
		PdfSound ObtainSound()
		{
			PdfDictionary ms = null;
			int channels = 0;
			string file = ObtainFileName();
			PdfSound sound = new PdfSound(file);
			if (Dictionary.ContainsKey(PdfDictionary.Sound))
			{
				ms = m_crossTable.ResolveObject(
					Dictionary[PdfDictionary.Sound]) as PdfDictionary;
			}
			else
			{
				return sound;
			}
			if (ms.ContainsKey(PdfDictionary.B))
				sound.Bits = (ms[PdfDictionary.B] as PdfNumber).IntValue;

			if (ms.ContainsKey(PdfDictionary.R))
			{
				sound.Rate = (ms[PdfDictionary.R] as PdfNumber).IntValue;
			}
			if (ms.ContainsKey(PdfDictionary.C))
			{
				channels = (ms[PdfDictionary.C] as PdfNumber).IntValue;
				// Only a channel count of exactly 1 is mono; 2, 0 or any other count becomes
				// stereo.
				if (channels == 1)
					sound.Channels = PdfSoundChannels.Mono;
				else
					sound.Channels = PdfSoundChannels.Stereo;
			}
			if (ms.ContainsKey(PdfDictionary.E))
			{
				PdfName encoding = ms[PdfDictionary.E] as PdfName;
				sound.Encoding = this.ObtainEncoding(encoding.Value.ToString());
			}
			return sound;
		}
		/// <summary>
		/// Unrecognized encoding names return Raw, the same result as the Raw case.
		/// </summary>
		PdfSoundEncoding ObtainEncoding(string encoding)
		{			
			switch (encoding)
			{
				case PdfAnnotationDefaults.Signed:
					return PdfSoundEncoding.Signed;

				case PdfAnnotationDefaults.Raw:
					return PdfSoundEncoding.Raw;

				case PdfAnnotationDefaults.ALaw:
					return PdfSoundEncoding.ALaw;

				case PdfAnnotationDefaults.MuLaw:
					return PdfSoundEncoding.MuLaw;				
			}
			return PdfSoundEncoding.Raw;
		}
		#endregion
	}
}
