/*
 * Wraps a sound annotation's dictionary and exposes its sound, icon and file name, each read from
 * the dictionary on every access. The constructor checks the appearance (AP) dictionary's N entry:
 * when it is a string, that string is treated as a file name and the stream referenced by Rect is
 * written out to disk. Getters resolve indirect values through the cross table saved by the
 * constructor. Setting Sound or Icon writes straight into the dictionary.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.General;
using LanvoDex.Annotations.Appearance;
namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents sound annotation.
	/// </summary>
	public class PdfSoundAnnotationWidget:PdfStyledAnnotationWidget
	{
		#region Fields
		/// <summary>
		/// Used by GetFileName and GetSound to resolve dictionary values; both constructor branches
		/// assign it.
		/// </summary>
		private PdfFileWriter _crossTable;
		private PdfSound _sound;
		private bool embeded;
		private byte[] _data;
        private PdfObjectDictionary _soundDic;
        /// <summary>
        /// Icon of annotation.
        /// </summary>
		private PdfSoundIcon _icon;
		private float[] _borderEffect;
		private int[] _mk;
		PdfAppearance _ap;
		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the sound.
		/// </summary>
		public PdfSound Sound
		{
			get
			{
				// The sound is rebuilt from the dictionary on every read, so the instance stored
				// by the setter is not what comes back.
				return GetSound();
			}
			set
			{
				_sound = value;
                // Any existing Sound entry is dropped before the new sound is stored as an
                // indirect reference, and MarkDirty flags the dictionary as changed.
                Dictionary.RemoveName(PdfDictionary.Sound);
				IndirectObjectEntry sound = new IndirectObjectEntry((IProvider2)_sound);
                Dictionary.PutEntry(PdfDictionary.Sound, sound);
                Dictionary.MarkDirty();
            }
		}

		/// <summary>
		/// Gets the name of the sound file.
		/// </summary>
		public string FileName
		{
			get
			{
				return GetFileName();
			}
		}
		/// <summary>
		/// Gets or sets the icon of the annotation.
		/// </summary>
		public PdfSoundIcon Icon
		{
			get
			{
				return GetIcon();
			}
			set
			{
				_icon = value;
                // Stores the enum member name, e.g. Speaker, as the Name entry; GetIcon maps it
                // back by comparing it with the Mic and Speaker constants.
                Dictionary.SetNameValue(PdfDictionary.Name, _icon.ToString());
			}
		}

		#endregion
		private string GetFileName()
		{
            string fileName = String.Empty;
            // Without an AP entry the name is empty; otherwise it is the Name string of the
            // resolved AP dictionary.
            if (Dictionary.ContainsName(PdfDictionary.AP))
            {
                PdfObjectDictionary dic = _crossTable.WriteObject(Dictionary.GetValue(PdfDictionary.AP)) as PdfObjectDictionary;
                PdfString name = dic.GetValue(PdfDictionary.Name) as PdfString;
                fileName = name.GetText().ToString();
            }
            return fileName;
		}
		private PdfSoundIcon GetIcon()
		{
			// Mic is the result both when Name is absent and when its value matches neither known
			// icon.
			PdfSoundIcon icon = PdfSoundIcon.Mic;
            if (Dictionary.ContainsName(PdfDictionary.Name))
			{
                global::PdfName name = Dictionary.GetValue(PdfDictionary.Name) as global::PdfName;
                icon = GetIcon(name.Encoded().ToString());
			}
			return icon;
		}

		private PdfSoundIcon GetIcon(string icon)
		{
			PdfSoundIcon temp = PdfSoundIcon.Mic;
			switch (icon)
			{
                case PdfDictionary.Mic: temp = PdfSoundIcon.Mic; break;
                case PdfDictionary.Speaker: temp = PdfSoundIcon.Speaker; break;
			}
			return temp;
		}

		private PdfSound GetSound()
		{
			string fileName = FileName; 
			// Starts from a sound that carries only the file name; R, C, B and E each override a
			// property only when present, so missing keys keep PdfSound's own values.
			PdfSound sound = new PdfSound(fileName);

            if (Dictionary.ContainsName(PdfDictionary.Sound))
            {
                PdfObjectDictionary soundDic = _crossTable.WriteObject(Dictionary.GetValue(PdfDictionary.Sound)) as PdfObjectDictionary;

                if (soundDic.ContainsName(PdfDictionary.R))
                {
                    sound.Rate = (soundDic.GetValue(PdfDictionary.R) as global::PdfNumber).IntValue();
                }
                if (soundDic.ContainsName(PdfDictionary.C))
                {
                    global::PdfNumber channel = soundDic.GetValue(PdfDictionary.C) as global::PdfNumber;
                    // Only a channel count of exactly 1 gives mono; any other value, such as 2 or
                    // 0, gives stereo.
                    if (channel.IntValue() == 1)
                    {
                        sound.Channels = PdfSoundChannels.Mono;
                    }
                    else
                    {
                        sound.Channels = PdfSoundChannels.Stereo;
                    }
                }
                if (soundDic.ContainsName(PdfDictionary.B))
                {
                    sound.Bits = (soundDic.GetValue(PdfDictionary.B) as global::PdfNumber).IntValue();
                }
                if (soundDic.ContainsName(PdfDictionary.E))
                {
                    global::PdfName name = soundDic.GetValue(PdfDictionary.E) as global::PdfName;
                    sound.Encoding = GetSoundEncoding(name.Encoded().ToString());
                }
            }
			return sound;
		}

		private PdfSoundEncoding GetSoundEncoding(string encoding)
		{
			// Encoding names that match none of the cases fall back to Raw.
			PdfSoundEncoding temp = PdfSoundEncoding.Raw;
			switch (encoding)
			{
                case PdfDictionary.Signed: temp = PdfSoundEncoding.Signed; break;
                case PdfDictionary.MuLaw: temp = PdfSoundEncoding.MuLaw; break;
                case PdfDictionary.ALaw: temp = PdfSoundEncoding.ALaw; break;
                case PdfDictionary.Raw: temp = PdfSoundEncoding.Raw; break;
			}
			return temp;
		}

		internal PdfSoundAnnotationWidget(PdfObjectDictionary dictionary, PdfFileWriter crossTable, RectangleF bounds)
            : base(dictionary, crossTable)
		{
            // The N entry decides the branch: when it resolves to a string, that string is the
            // sound file name and the sound data is extracted to disk.
            PdfObjectDictionary _appearDic = PdfFileWriter.ResolveObject(dictionary.GetValue(PdfDictionary.AP)) as PdfObjectDictionary;
            PdfString fileName = PdfFileWriter.ResolveObject(_appearDic.GetValue(PdfDictionary.N)) as PdfString;
            if (fileName == null)
            {
                // If the as-cast of Rect yields no indirect entry, the constructor throws
                // ArgumentNullException.
                IndirectObjectEntry _rect = dictionary.GetValue(PdfDictionary.Rect) as IndirectObjectEntry;
                if (IndirectObjectEntry.AreEqual(_rect, null))
                {
                    throw new ArgumentNullException();
                }
                _soundDic = dictionary;
                _crossTable = crossTable;
                _sound = new PdfSound();
            }
            else
            {
                string name = fileName.GetText();
                IndirectObjectEntry rect = dictionary.GetValue(PdfDictionary.Rect) as IndirectObjectEntry;
                if (IndirectObjectEntry.AreEqual(rect, null))
                {
                    throw new ArgumentNullException();
                }

                global::PdfStream stream = rect.GetOrCreateObject() as global::PdfStream;
                byte[] data = stream.Bytes();
                // Only the last path segment is kept, e.g. dir/beep.wav becomes beep.wav, so
                // File.Create writes into the process's current directory and replaces any file of
                // that name.
                string file = Path.GetFileName(name);
                FileStream fs = File.Create(file);
                fs.Write(data, 0, data.Length);
                fs.Close();
                _soundDic = dictionary;
                _crossTable = crossTable;
                // The sound keeps the full stored name, not the shortened name used for the file
                // written above.
                _sound = new PdfSound(name, true);
            }
		}
	}
}
