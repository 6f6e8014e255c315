using System;
using System.Collections.Generic;
using System.IO;

namespace DrataNo
{
	/// <summary>
	/// Reads and writes keys of an ini file. Section and key names are matched ignoring case, values
	/// are trimmed, and a missing file, section or key gives the default. A write replaces the key in
	/// its section, or adds it at the end of the section, or adds the section at the end of the file.
	/// </summary>
	public class IniFile
	{
		private string m_sPath;
		private string m_sSection;

		public IniFile(string sPath) : this(sPath, string.Empty) { }

		public IniFile(string sPath, string sSection)
		{
			m_sPath = sPath;
			m_sSection = sSection;
		}

		public string IniReadValue(string sKey)
		{
			return IniReadValue(m_sSection, sKey, string.Empty);
		}

		public string IniReadValue(string sSection, string sKey, string sDefault)
		{
			if (!File.Exists(m_sPath))
				return sDefault;
			string[] lines = File.ReadAllLines(m_sPath);
			int iLine = FindKey(lines, sSection, sKey, out int iSectionEnd);
			if (iLine < 0)
				return sDefault;
			return lines[iLine].Substring(lines[iLine].IndexOf('=') + 1).Trim();
		}

		public void IniWriteValue(string sKey, string sValue)
		{
			IniWriteValue(m_sSection, sKey, sValue);
		}

		public void IniWriteValue(string sSection, string sKey, string sValue)
		{
			List<string> lines = new List<string>(File.Exists(m_sPath) ? File.ReadAllLines(m_sPath) : new string[0]);
			string sLine = sKey + "=" + (sValue ?? string.Empty);
			int iLine = FindKey(lines.ToArray(), sSection, sKey, out int iSectionEnd);
			if (iLine >= 0)
				lines[iLine] = sLine;
			else if (iSectionEnd >= 0)
				lines.Insert(iSectionEnd, sLine);
			else
			{
				lines.Add("[" + sSection + "]");
				lines.Add(sLine);
			}
			File.WriteAllLines(m_sPath, lines.ToArray());
		}

		/// <summary>
		/// The line of the key, or -1; iSectionEnd is the line after the section's last key (-1 when
		/// the section is absent).
		/// </summary>
		private static int FindKey(string[] lines, string sSection, string sKey, out int iSectionEnd)
		{
			iSectionEnd = -1;
			bool bInSection = false;
			for (int i = 0; i < lines.Length; i++)
			{
				string s = lines[i].Trim();
				if (s.StartsWith("[") && s.EndsWith("]"))
				{
					bInSection = string.Equals(s.Substring(1, s.Length - 2).Trim(), sSection, StringComparison.OrdinalIgnoreCase);
					if (bInSection)
						iSectionEnd = i + 1;
				}
				else if (bInSection)
				{
					int iEq = s.IndexOf('=');
					if (iEq > 0 && !s.StartsWith(";") && string.Equals(s.Substring(0, iEq).Trim(), sKey, StringComparison.OrdinalIgnoreCase))
						return i;
					if (s.Length > 0)
						iSectionEnd = i + 1;
				}
			}
			return -1;
		}
	}
}
