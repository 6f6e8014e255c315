/*
 * Exposes one application's logging and profiling settings to a property grid, reading and writing
 * them in the registry, an INI file, a web.config-style appSettings file, or a fixed path held in
 * memory. A location kind string chooses which settings struct the untyped LogfileSettings or
 * ProfilingSettings object is cast to, and each getter, setter and toggle switches on that string.
 * Turning a path setting off parks the path under the value name plus "-disabled" so it can be
 * brought back later, while bool and DWORD settings are flipped in place. GetLoggingStatus and
 * EnableLogging also drive the read-only flags of the path properties, gated by
 * DoNotUpdateReadOnlyStatus. Changes end with a grid refresh and, when a restart is required, a
 * warning through the main form.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataNo
{
	public class DornenoLogObject
	{ 
		/// <summary>
		/// Settings for the in-memory location, used when the location string matches none of the
		/// named storage kinds, including when it is empty.
		/// </summary>
		public struct NoLocation_Settings
		{
			public string Path;
		}
		/// <summary>
		/// Registry location: Key is the full key path given to Registry.GetValue/SetValue, Value
		/// is the value name, and Type is string/reg_sz, bool or dword/reg_dword.
		/// </summary>
		public struct RegistrySettings
		{
			public string Key;
			public string Value;
			public string Type;
		}
		/// <summary>
		/// appSettings location: ValueName is the setting key. For Type "bool" the key holds only
		/// the on/off flag, and Path supplies the path that is shown.
		/// </summary>
		public struct WebConfigSettings
		{
			public string Filename;
			public string ValueName;
			public string Type;
			public string Path;
		}
		/// <summary>
		/// INI location: Section and Value name the entry. Type "string" means the entry holds the
		/// path, and "bool" means it holds a flag.
		/// </summary>
		public struct InifileSettings
		{
			public string Filename;
			public string Section;
			public string Value;
			public string Type;
		}
		#region Privates

		[Browsable(false)]
		public bool ProfileUserSpecific{get{return m_bProfileUserSpecific;}set{m_bProfileUserSpecific=value;}}
		/// <summary>
		/// When set, OpenFileEnabled looks for any file that matches the base name plus a wildcard
		/// instead of requiring the exact path.
		/// </summary>
		[Browsable(false)]
		public bool LogfileUserSpecific{get{return m_bLogfileUserSpecific;}set{m_bLogfileUserSpecific=value;}}
		private bool m_bLogfileUserSpecific = false;
		private bool m_bProfileUserSpecific = false;
		/// <summary>
		/// Starts false, so the first GetLoggingStatus calls may set the read-only flags.
		/// EnableLogging sets it true when it finishes, and from then on only the next
		/// EnableLogging run can change the flags.
		/// </summary>
		private bool m_bNoUpdate = false;
		/// <summary>
		/// Fallback paths used when the store holds neither a path nor a parked "-disabled" path.
		/// They are also what gets written when logging is enabled with nothing parked.
		/// </summary>
		private string m_sLogfileDefault;
		private string m_sProfilingDefault;
		private frmMain m_frmMain;

		[Browsable(false)]
		public bool DoNotUpdateReadOnlyStatus{
			get {return m_bNoUpdate;}
			set {m_bNoUpdate = value;}
		}

		[Browsable(false)]
		public string LogfileDefault{
			get {return m_sLogfileDefault;}
			set {m_sLogfileDefault = value;}
		}

		[Browsable(false)]
		public string ProfilingDefault{
			get {return m_sProfilingDefault;}
			set {m_sProfilingDefault = value;}
		}

		[Browsable(false)]
		public string LogfileRequires{get{return m_sLogfileRequirements;}set{m_sLogfileRequirements = value;}}

		[Browsable(false)]
		public string ProfilingRequires{get{return m_sProfilingRequirements;}set{m_sProfilingRequirements = value;}}

		/// <summary>
		/// The filename and directory requirements share one string field. Setting either flag true
		/// replaces the other, and setting either false clears both; for example, RequiresDirectory
		/// = true followed by RequiresFilename = false leaves no requirement.
		/// </summary>
		[Browsable(false)]
		public bool ProfilingRequiresFilename{
			get {return ( string.Compare (m_sProfilingRequirements,"filename",true)==0);}
			set {m_sProfilingRequirements = value?"filename":string.Empty;}
		}

		[Browsable(false)]
		public bool ProfilingRequiresDirectory{
			get {return ( string.Compare (m_sProfilingRequirements,"directory",true)==0);}
			set {m_sProfilingRequirements = value?"directory":string.Empty;}
		}

		[Browsable(false)]
		public bool LogfileRequiresFilename{
			get {return ( string.Compare (m_sLogfileRequirements,"filename",true)==0);}
			set {m_sLogfileRequirements = value?"filename":string.Empty;}
		}
		[Browsable(false)]
		public bool LogfileRequiresDirectory{
			get {return ( string.Compare (m_sLogfileRequirements,"directory",true)==0);}
			set {m_sLogfileRequirements = value?"directory":string.Empty;}
		}

		private string m_sInternalLogfile = string.Empty;
		private string m_sLogfileSuffix = string.Empty;
		#endregion
		/// <summary>
		/// The main form is used for warnings and grid refreshes after changes. Nothing else is set
		/// here, so settings objects, location kinds and defaults have to be assigned before the
		/// getters return meaningful values.
		/// </summary>
		public DornenoLogObject(frmMain mainform)
		{
			m_frmMain = mainform;
		}
		private bool m_bLogfilePathReadonly = false;

		/// <summary>
		/// Writes are ignored while DoNotUpdateReadOnlyStatus is true, so the flag keeps the value
		/// last written during EnableLogging, or before the first EnableLogging call.
		/// </summary>
		[Browsable(false)]
		public bool LogFilePathReadonly{
			get {return m_bLogfilePathReadonly;}
			set 
			{
				if (!DoNotUpdateReadOnlyStatus) 
					m_bLogfilePathReadonly=value;
			}
		}
		#region private vars
		private string m_sInternalName = string.Empty;
		private string m_sExternalName = string.Empty; 
		#endregion
		[Browsable(false)]
		public string InternalName {get{return m_sInternalName;} set{m_sInternalName=value;}}

		/// <summary>
		/// Storage kind for the logfile settings, assigned through SettingsLocation:
		/// "registry"/"reg", "inifile"/"ini", "webconfig", or anything else for the in-memory path.
		/// </summary>
		private string m_sLogfileSettingsLocation = string.Empty;
		[Browsable(false)]
		public string ExternalName {get{return m_sExternalName;} set{m_sExternalName=value;}}

		[Browsable(false)]
		public string Logfile_Suffix{get{return m_sLogfileSuffix;} set{m_sLogfileSuffix = value;}}
		[Browsable(false)]
		public string Profiling_Suffix{get{return m_sProfilingSuffix;} set{m_sProfilingSuffix = value;}}
		/// <summary>
		/// Defaults to true, so path and enable changes warn that the application must be restarted
		/// unless this is turned off.
		/// </summary>
		private bool m_bRestartApp = true;

		#region Public properties
		[Category("Logging"),
			Description("Enables or disables logging for this application"),
			DisplayName("Enable logging")]
		public virtual bool LoggingEnabled
		{
			// Reads the store on every get instead of returning the cached field. As a side
			// effect, it may update LogFilePathReadonly.
			get{
				m_bLogfileEnabled = GetLoggingStatus(false);
				return m_bLogfileEnabled;
			}
			set{
				EnableLogging(value, false);
			}
		}
		
		[DisplayName("Logfile path"),
			Description("Gets or sets the full path to the logging file"),
			Category("Logging"),
			TypeConverter(typeof(LogFilePathConverter))]
		public virtual string LogFilePath
		{
			get{
				string sReturn = string.Empty;
				try
				{
					sReturn = string.Empty; //Ensured true mix and match between registry, settings, webconfig is possible

					RegistrySettings registrySettings;
					InifileSettings inifileSettings;
					WebConfigSettings wcsLogging;
					// The location string is matched exactly as stored here, without lower-casing.
					switch (m_sLogfileSettingsLocation)
					{
						case "registry":
						case "reg":
							// An empty stored value, or a bool/DWORD type, leaves sReturn empty.
							// The path parked under the "-disabled" name, or the default, is then
							// shown instead, so the remembered path stays visible while logging is
							// off.
							registrySettings = (RegistrySettings)LogfileSettings;
							if (registrySettings.Type.ToLower()=="string" || registrySettings.Type.ToLower() =="reg_sz")
								sReturn = (string)GetFromRegistry(registrySettings);
							if (string.IsNullOrEmpty(sReturn))
							{
								sReturn = this.GetDefaultFromRegistry(registrySettings, false);
							}
							break;
						case "inifile":
						case "ini":
							inifileSettings = (InifileSettings)LogfileSettings;
							if (inifileSettings.Type.ToLower()=="string")
								sReturn = ReadIniFile(inifileSettings);
							if (string.IsNullOrEmpty(sReturn))
							{
								sReturn = this.GetDefaultFromInifile(inifileSettings, false);
							}
						
							break;
						case "webconfig":
							wcsLogging = (WebConfigSettings)LogfileSettings;
							if (string.Compare(wcsLogging.Type, "string", true)==0)
							{
								sReturn = GetWebConfigSetting(wcsLogging.ValueName, wcsLogging.Filename);
							}
							else if (string.Compare(wcsLogging.Type, "bool", true)==0)
							{
								// A bool-type setting stores only the flag, so the path comes from
								// the struct's own Path field.
								sReturn = wcsLogging.Path;
							}
							if (string.IsNullOrEmpty(sReturn))
							{
								sReturn = this.GetDefaultFromAppSettings(wcsLogging, false);
							}
							break;
						default:
							sReturn = ((NoLocation_Settings)LogfileSettings).Path;
							break;
					}
					// Final fallback. The Get*Default helpers already apply the default, so this
					// mainly covers the in-memory branch.
					if (string.IsNullOrEmpty(sReturn))
					{
						sReturn = this.LogfileDefault;
					}

					return sReturn;
				}
				catch (Exception ex)
				{
					// Any failure is traced and the getter returns null. This includes an
					// InvalidCastException when the settings object doesn't match the location
					// kind.
					Trace.Write(ex);
				}
				return null;
			}
			set{
				try
				{
					// Read before writing, so the restart warning below fires only when the
					// effective path actually changes.
					string oldValue = this.LogFilePath;
					// An empty value skips validation. It is written as-is and then turns logging
					// off.
					if (value.Length>0)
					{
						if (!PathIsValid(value, false))
						{
							string sValidation = string.Empty;

							// The two flags share one field, so at most one of these applies. With
							// neither, the message gets an empty requirement text.
							if (this.LogfileRequiresFilename) sValidation = "a filename, in an existing directory";
							if (this.LogfileRequiresDirectory) sValidation="an existing directory";
							m_frmMain.ShowWarning(m_sInvalidLogfilePath.Replace("%", sValidation));
							return;
						}
					}
					// Only string-typed settings store a path. For bool or DWORD types the write
					// is skipped, and the in-memory location has no case here, so nothing is
					// stored for it.
					RegistrySettings registrySettings;
					InifileSettings inifileSettings;
					switch (m_sLogfileSettingsLocation)
					{
						case "registry":
						case "reg":
							registrySettings = (RegistrySettings)LogfileSettings;
							if (registrySettings.Type.ToLower()=="string" || registrySettings.Type.ToLower() =="reg_sz")
								SetRegistry(registrySettings, value);
							break;
						case "inifile":
						case "ini":
							inifileSettings = (InifileSettings)LogfileSettings;
							if (inifileSettings.Type.ToLower()=="string")
								WriteIniValue(inifileSettings, value);
							break;
						case "webconfig":
							WebConfigSettings wcsLogging = (WebConfigSettings)LogfileSettings;
							if (string.Compare(wcsLogging.Type, "string", true)==0)
							{
								WriteWebConfigValue(wcsLogging, value);
							}
							break;
					}

					// An empty path also runs the disable branch of EnableLogging for the logfile
					// side.
					if (value.Length == 0)
						EnableLogging(false, false);
					if (ApplicationRestartRequired && oldValue != this.LogFilePath)
						m_frmMain.ShowWarning(m_sRestartNeeded.Replace("%", this.ExternalName));
					// Refreshes the grid so that values and read-only flags recomputed by the
					// getters are shown.
					m_frmMain.ForceUpdatePropGrid();
				}
				catch (Exception ex) 
				{
					Trace.Write(ex);
				}
			}
		}
		/// <summary>
		/// Returns the path parked under ValueName + "-disabled" in the appSettings file; for
		/// example, ValueName "LogPath" reads "LogPath-disabled". When that entry is missing, empty
		/// or unreadable, it returns the profiling or logfile default chosen by bCheckProfiling.
		/// </summary>
		private string GetDefaultFromAppSettings(WebConfigSettings wcs, bool bCheckProfiling)
		{
			string sReturn = string.Empty;
			try
			{
				AppSettingsReader asr = new AppSettingsReader(wcs.Filename);
				sReturn = asr.GetValue(wcs.ValueName+DEFAULT_DISABLED);

			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
			if (string.IsNullOrEmpty(sReturn))
			{
				sReturn = (bCheckProfiling?this.ProfilingDefault:this.LogfileDefault);
			}
			return sReturn;
	
		}
		/// <summary>
		/// Same lookup as GetDefaultFromAppSettings, but in the INI section. It reads Value +
		/// "-disabled" and falls back to the configured default.
		/// </summary>
		private string GetDefaultFromInifile(InifileSettings ifs, bool bCheckProfiling)
		{
			string sReturn = string.Empty;
			try
			{
				IniFile ini = new IniFile(ifs.Filename, ifs.Section);
				sReturn = ini.IniReadValue(ifs.Value+DEFAULT_DISABLED);
			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
			if (string.IsNullOrEmpty(sReturn))
			{
				sReturn = (bCheckProfiling?this.ProfilingDefault:this.LogfileDefault);
			}
			return sReturn;
	
		}
		/// <summary>
		/// Registry variant. Registry.GetValue returns null for a missing key and the supplied null
		/// default for a missing value name, and both lead to the configured default. A non-string
		/// value makes the cast throw, which is traced and also ends at the default.
		/// </summary>
		private string GetDefaultFromRegistry(RegistrySettings rs, bool bCheckProfiling)
		{
			string sReturn = string.Empty;
			try
			{
				object oReturn = Registry.GetValue(rs.Key, rs.Value+DEFAULT_DISABLED, null);
				if (oReturn != null) sReturn = (string)oReturn;

			}
			catch(Exception ex)
			{
				Trace.Write(ex);
			}
			if (string.IsNullOrEmpty(sReturn))
			{
				sReturn = (bCheckProfiling?this.ProfilingDefault:this.LogfileDefault);
			}
			return sReturn;

		}


		/// <summary>
		/// Checks a candidate path against the requirement of the logfile or profiling side. A
		/// directory requirement needs an existing directory. A filename requirement needs an
		/// existing parent directory and a non-empty extension, so "C:\logs\app.log" passes when
		/// C:\logs exists but "C:\logs\app" fails. With no requirement any value passes, and an
		/// exception such as one from an illegal path character yields false.
		/// </summary>
		private bool PathIsValid(string sValue, bool bUseProfiling)
		{
			bool bReturn = false;
			try
			{
				// The empty case is marked valid here, but the requirement checks below still run
				// and decide the final result.
				if (string.IsNullOrEmpty(sValue))
				{
					bReturn = true;
				}
				if (this.RequiresDirectory(bUseProfiling) && !Directory.Exists(sValue))
				{
					bReturn = false;
				}
				else if (this.RequiresFilename(bUseProfiling))
				{
					if (!Directory.Exists(Path.GetDirectoryName(sValue)) ||
						string.IsNullOrEmpty(Path.GetExtension(sValue)))
					{
						bReturn = false;
					}
					else
					{
						bReturn = true;
					}
				}
				else
				{
					bReturn = true;
				}
			}
			catch(Exception ex)
			{
				Trace.Write(ex);
			}
			return bReturn;
		}

		private bool RequiresFilename(bool bUseProfiling)
		{
			return (!bUseProfiling?this.LogfileRequiresFilename:this.ProfilingRequiresFilename);
		}

		private bool RequiresDirectory(bool bUseProfiling)
		{
			return (!bUseProfiling?this.LogfileRequiresDirectory:this.ProfilingRequiresDirectory);
		}

		/// <summary>
		/// Creates an empty file first when none exists, ignoring any failure at that step. The
		/// write is attempted regardless, and its errors are traced.
		/// </summary>
		private void WriteIniValue(InifileSettings ifs, string value)
		{
			string sFilename = ifs.Filename;
			try
			{
				if (!File.Exists(sFilename))
				{
					File.CreateText(sFilename).Close();
				}
			}
			catch{}
			try
			{
				IniFile ini = new IniFile(ifs.Filename, ifs.Section);
				ini.IniWriteValue(ifs.Value, value);

			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
		}
		/// <summary>
		/// When the target file is missing, copies sample_web.config from the same directory to
		/// create it. If no sample exists, the write is still attempted and any error is traced.
		/// </summary>
		private void WriteWebConfigValue(WebConfigSettings wcs, string sValue)
		{
			try
			{
				if (!File.Exists(wcs.Filename))
				{
					string _fileToCopy = Path.Combine(Path.GetDirectoryName(wcs.Filename), "sample_web.config");
					if (File.Exists(_fileToCopy))
					{
						File.Copy(_fileToCopy, wcs.Filename);
					}
				}
				AppSettingsReader asr = new AppSettingsReader(wcs.Filename);
				asr.SetValue(wcs.ValueName, sValue);
			}
			catch(Exception ex)
			{
				Trace.Write(ex);
			}
		}

		/// <summary>
		/// Maps the setting type to a registry value kind: string, reg_sz and bool are written as
		/// REG_SZ, dword and reg_dword as REG_DWORD, and any other type with kind Unknown.
		/// </summary>
		private void SetRegistry(RegistrySettings registrySettings, object value)
		{
			try
			{
				RegistryValueKind rvKind = RegistryValueKind.Unknown;
				switch (registrySettings.Type.ToLower())
				{
					case "string":
					case "reg_sz":
					case "bool":
						rvKind = RegistryValueKind.String;
					break;
					case "dword":
					case "reg_dword":
						rvKind = RegistryValueKind.DWord;
						break;
				}


				Registry.SetValue(registrySettings.Key, registrySettings.Value, value, rvKind);
			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
		}

		/// <summary>
		/// Returns the raw value typed by the setting: string for string/reg_sz/bool and int for
		/// dword/reg_dword. A missing key or value gives null, an empty string is returned
		/// unchanged, and an unknown type returns the object as read. A runtime type that doesn't
		/// match the cast throws; the error is traced and null is returned.
		/// </summary>
		private object GetFromRegistry(RegistrySettings registrySettings)
		{
			try
			{
				object oValue = Registry.GetValue(registrySettings.Key, registrySettings.Value, null);
				if (oValue !=null)
				{
					// For a non-string value, "as string" gives null, which differs from empty, so
					// DWORD values also reach the switch.
					if ((oValue as string) != string.Empty)
					{
						switch (registrySettings.Type.ToLower())
						{
							case "string":
							case "reg_sz":
							case "bool":
								return (string)oValue;
							case "dword":
							case "reg_dword":
								return (Int32)oValue;
						}
					}
				}
				return oValue;
			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
			return null;
		}

		[Category("Logging"),
			DisplayName("Logfile settings location"),
			Description("The location where the settings for the logfile are stored"),
			ReadOnly(true)]
		public virtual string SettingsLocation
		{
			// The getter doesn't echo what was set. The setter stores the location kind, while the
			// getter reports where that kind keeps its data: the registry key, the file name, or
			// empty for the in-memory path.
			get
			{
				RegistrySettings registrySettings;
				InifileSettings inifileSettings;
				WebConfigSettings wcsLogging;
				switch (m_sLogfileSettingsLocation.ToLower())
				{
					case "registry":
					case "reg":
						registrySettings = (RegistrySettings)LogfileSettings;
						return registrySettings.Key;
					case "inifile":
					case "ini":
						inifileSettings = (InifileSettings)LogfileSettings;
						return inifileSettings.Filename;
					case "webconfig":
						wcsLogging = (WebConfigSettings)LogfileSettings;
						return wcsLogging.Filename;
					default:
						return string.Empty;
				}
			}
			set
			{
				m_sLogfileSettingsLocation = value;
			}
		}
		[Category("Profiling"),
			DisplayName("Profile settings location"),
			Description("The location where the settings for the profiling file are stored"),
			ReadOnly(true)]
		public virtual string ProfilingSettingsLocation
		{
			get
			{
				// Profiling counterpart of SettingsLocation, with the same split between the
				// stored kind and the reported key or file name.
				RegistrySettings registrySettings;
				InifileSettings inifileSettings;
				WebConfigSettings wcsProfiling;
				switch (m_sProfilingSettingsLocation.ToLower())
				{
					case "registry":
					case "reg":
						registrySettings = (RegistrySettings)ProfilingSettings;
						return registrySettings.Key;
					case "inifile":
					case "ini":
						inifileSettings = (InifileSettings)ProfilingSettings;
						return inifileSettings.Filename;
					case "webconfig":
						wcsProfiling = (WebConfigSettings)ProfilingSettings;
						return wcsProfiling.Filename;
					default:
						return string.Empty;
				}
			}
			set
			{
				m_sProfilingSettingsLocation = value;
			}
		}
		#endregion
		#region Public methods

        /// <summary>
        /// Reports whether logging, or profiling when bUseProfiling is set, is on, by reading the
        /// stored setting. It also refreshes the matching path read-only flag: for string settings
        /// the path stays editable only while logging is on, and bool, DWORD and in-memory settings
        /// keep it read-only. These flag writes only take effect while DoNotUpdateReadOnlyStatus is
        /// false.
        /// </summary>
        public virtual bool GetLoggingStatus(bool bUseProfiling)
		{
			if (!this.ProfilingPossible & bUseProfiling)
			{
				this.ProfilingPathReadonly = true;
				throw new NotSupportedException(m_sProfilingNotPossible);
			}
			// The location kind is lower-cased here, so "Registry" and "registry" reach the same
			// case.
			string sLogType = bUseProfiling?m_sProfilingSettingsLocation.ToLower():m_sLogfileSettingsLocation.ToLower();
			bool bReturn = false;

			RegistrySettings registrySettings;
			InifileSettings inifileSettings;
			WebConfigSettings webConfigSettings;
			NoLocation_Settings noLocation;
			switch (sLogType)
			{
				case "registry":
				case "reg":
					if (!bUseProfiling)
						registrySettings = (RegistrySettings)this.LogfileSettings;
					else
						registrySettings = (RegistrySettings)this.ProfilingSettings;
						string sReg = string.Empty;
						switch (registrySettings.Type.ToLower())
						{
							case "string":
							case "reg_sz":
								sReg = (string)GetFromRegistry(registrySettings);
								// A string setting counts as on when it holds a non-empty path.
								// Disabling blanks the value after parking the path under the
								// "-disabled" name.
								if (sReg!=null && sReg.Length>0) bReturn = true;
								if (bUseProfiling)
									this.ProfilingPathReadonly = !bReturn;
								else
									this.LogFilePathReadonly = !bReturn;
								break;
							case "bool":
								if (!bUseProfiling)
									this.LogFilePathReadonly = true;
								else
									this.ProfilingPathReadonly = true;
								sReg = (string)GetFromRegistry(registrySettings);
								// A bool registry setting is on only for the exact string "1".
								// "true" reads as off here, unlike the INI bool case, which uses
								// IsTrue.
								if (sReg!=null && sReg.Length>0) bReturn = (sReg=="1");
								break;
							case "dword":
							case "reg_dword":
								if (!bUseProfiling)
									this.LogFilePathReadonly = true;
								else
									this.ProfilingPathReadonly = true;
								object reg = GetFromRegistry(registrySettings);
								// -1 marks a missing value, so a missing DWORD reads as off; only
								// exactly 1 counts as on.
								int iBool = -1;
								if (reg != null) iBool = (int)reg;
								bReturn = (iBool==1);
								break;

						}
					break;
				case "inifile":
				case "ini":
					if (!bUseProfiling)
						inifileSettings = (InifileSettings)this.LogfileSettings;
					else
						inifileSettings = (InifileSettings)this.ProfilingSettings;

					bReturn = false;
					string sTempIni = ReadIniFile(inifileSettings);
					switch (inifileSettings.Type.ToLower())
					{
						case "string":
							// ReadIniFile returns empty when the file is missing, so a missing
							// file reads as off.
							if (sTempIni.Length>0) bReturn = true;
							if (bUseProfiling)
								this.ProfilingPathReadonly = !bReturn;
							else
								this.LogFilePathReadonly = !bReturn;
							break;
						case "bool":
							if (!bUseProfiling)
								this.LogFilePathReadonly = true;
							else
								this.ProfilingPathReadonly = true;
							// IsTrue accepts "1" or "true" in any casing.
							bReturn = IsTrue(sTempIni);
							break;
					}
					break;
				case "webconfig":
					if (!bUseProfiling)
						webConfigSettings = (WebConfigSettings)this.LogfileSettings;
					else
						webConfigSettings = (WebConfigSettings)this.ProfilingSettings;
					bReturn = false;
					switch (webConfigSettings.Type.ToLower())
					{
						case "string":
							if (!string.IsNullOrEmpty(GetWebConfigSetting(webConfigSettings.ValueName, webConfigSettings.Filename)))
								bReturn = true;
							if (bUseProfiling)
								this.ProfilingPathReadonly = !bReturn;
							else
								this.LogFilePathReadonly = !bReturn;
							break;
						case "bool":
							if (!bUseProfiling)
								this.LogFilePathReadonly = true;
							else
								this.ProfilingPathReadonly = true;
							// The flag is compared case-insensitively with "true".
							// GetWebConfigSetting returns empty on a read failure, which reads as
							// off.
							bReturn = (GetWebConfigSetting(webConfigSettings.ValueName, webConfigSettings.Filename).ToLower()=="true");
							break;
					}
					break;
				default:
					if (!bUseProfiling)
						noLocation = (NoLocation_Settings)this.LogfileSettings;
					else
						noLocation = (NoLocation_Settings)this.ProfilingSettings;
					if (bUseProfiling) 
						this.ProfilingPathReadonly = true;
					else
						LogFilePathReadonly = true;
					// The in-memory location counts as enabled whenever it has a path. It returns
					// directly, with the path left read-only.
					return (!string.IsNullOrEmpty(noLocation.Path));
			}
			return bReturn;
		}

		/// <summary>
		/// Reads one appSettings value, first creating the file from sample_web.config in the same
		/// directory when it is missing. Read errors give an empty string, but errors from the copy
		/// step are not caught here and reach the caller.
		/// </summary>
		private string GetWebConfigSetting(string sValueName, string sFilename)
		{
			if (!File.Exists(sFilename))
			{
				string _fileToCopy = Path.Combine(Path.GetDirectoryName(sFilename), "sample_web.config");
				if (File.Exists(_fileToCopy))
				{
					File.Copy(_fileToCopy, sFilename);
				}
			}

			try 
			{
				AppSettingsReader asr = new AppSettingsReader(sFilename);
				return asr.GetValue(sValueName);
			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
			return string.Empty;
		}

		/// <summary>
		/// Overload that drops the "written as a word" result.
		/// </summary>
		private bool IsTrue(string sValue)
		{
			bool bTrueInText = false;
			return IsTrue(sValue, out bTrueInText);
		}

		/// <summary>
		/// Returns empty instead of creating the file when it doesn't exist, so reading never
		/// touches the disk.
		/// </summary>
		private string ReadIniFile(InifileSettings inifileSettings)
		{
			string sFilename = inifileSettings.Filename;
			string sReturn = string.Empty;
			try
			{
				if (File.Exists(sFilename))
				{
					IniFile ini = new IniFile(sFilename, inifileSettings.Section);
					sReturn = ini.IniReadValue(inifileSettings.Value);
				}
			}
			catch(Exception ex)
			{
				Trace.Write(ex);
			}
			return sReturn;
		}

		/// <summary>
		/// Turns logging or profiling on or off in the store. It records the current status and
		/// unlocks the read-only flags. It then sets the path read-only for bool/DWORD types, or to
		/// !value for string types, and runs the storage-specific toggle. Finally it locks the
		/// flags, refreshes the grid, and warns about a restart if the status changed. A profiling
		/// request is ignored silently when ProfilingPossible is false.
		/// </summary>
		public virtual void EnableLogging(bool value, bool bUseProfiling)
		{
			if (!this.ProfilingPossible & bUseProfiling) return;
			// Read before any write, so the restart warning compares against the status before
			// this call.
			bool bOldStatus = GetLoggingStatus(bUseProfiling);
			string sLogType = bUseProfiling?m_sProfilingSettingsLocation.ToLower():m_sLogfileSettingsLocation.ToLower();
			// Unlock so the read-only flags below can be written. The lock at the end freezes them
			// until the next call here.
			this.DoNotUpdateReadOnlyStatus = false;
			RegistrySettings registrySettings;
			InifileSettings inifileSettings;
			WebConfigSettings webConfigSettings;
			switch (sLogType)
			{
				case "registry":
				case "reg":
					if (bUseProfiling)
					{
						registrySettings = (RegistrySettings)this.ProfilingSettings;
						if (string.Compare(registrySettings.Type, "bool", true)==0 || string.Compare(registrySettings.Type, "dword", true)==0 || string.Compare(registrySettings.Type, "reg_dword", true)==0)
						{
							this.ProfilingPathReadonly = true;
						}
						else
						{
							this.ProfilingPathReadonly = !value;
						}
					}
					else
					{
						registrySettings = (RegistrySettings)this.LogfileSettings;
						if (string.Compare(registrySettings.Type, "bool", true)==0 || string.Compare(registrySettings.Type, "dword", true)==0 || string.Compare(registrySettings.Type, "reg_dword", true)==0) 
						{
							this.LogFilePathReadonly = true;
						}
						else
						{
							this.LogFilePathReadonly = !value;
						}
					}
					ToggleRegistryValue(registrySettings, value, bUseProfiling);
					break;
				case "inifile":
				case "ini":
					if (bUseProfiling)
					{
						inifileSettings = (InifileSettings)this.ProfilingSettings;
						if (string.Compare(inifileSettings.Type, "bool", true)==0)
						{
							this.ProfilingPathReadonly = true;
						}
						else
						{
							this.ProfilingPathReadonly = !value;
						}
					}
					else
					{
						inifileSettings = (InifileSettings)this.LogfileSettings;
						if (string.Compare(inifileSettings.Type, "bool", true)==0)
						{
							this.LogFilePathReadonly = true;
						}
						else
						{
							this.LogFilePathReadonly = !value;
						}
					}
					ToggleIniValue(inifileSettings, value, bUseProfiling);
					break;
				case "webconfig":
					if (bUseProfiling)
					{
						webConfigSettings = (WebConfigSettings)this.ProfilingSettings;
						if (string.Compare(webConfigSettings.Type, "bool", true)==0)
						{
							this.ProfilingPathReadonly = true;
						}
						else
						{
							this.ProfilingPathReadonly = !value;
						}
					}
					else
					{
						webConfigSettings = (WebConfigSettings)this.LogfileSettings;
						if (string.Compare(webConfigSettings.Type, "bool", true)==0)
						{
							this.LogFilePathReadonly = true;
						}
						else
						{
							this.LogFilePathReadonly = !value;
						}
					}
					ToggleAppSettingsValue(webConfigSettings, value, bUseProfiling);
					break;
				default:
					// The in-memory location has nothing to toggle; only the logfile path flag is
					// set.
					this.LogFilePathReadonly = true;
					break;
			}
			// The status re-read below runs after the lock, so it cannot overwrite the flags set
			// above.
			this.DoNotUpdateReadOnlyStatus = true;
			m_frmMain.ForceUpdatePropGrid();
			if (ApplicationRestartRequired && bOldStatus != this.GetLoggingStatus(bUseProfiling))
				m_frmMain.ShowWarning(m_sRestartNeeded.Replace("%", this.ExternalName));

		}
		/// <summary>
		/// For bool settings, writes "true" or "false" directly. For string settings, disabling
		/// moves the path to ValueName + "-disabled" and removes the original entry; for example,
		/// LogPath=C:\log.txt becomes LogPath-disabled=C:\log.txt with LogPath gone. Enabling moves
		/// the path back and removes the parked entry, or writes the configured default, or warns
		/// that a path must be given when there is no default.
		/// </summary>
		private void ToggleAppSettingsValue(WebConfigSettings wcs, bool bValue, bool bCheckProfiling)
		{
			try
			{
				string sFilename = wcs.Filename;
				if (!File.Exists(wcs.Filename))
				{
					string _fileToCopy = Path.Combine(Path.GetDirectoryName(wcs.Filename), "sample_web.config");
					if (File.Exists(_fileToCopy))
					{
						File.Copy(_fileToCopy,wcs.Filename);
					}
				}

				// sFilename was read before the copy step but names the same path, so it points at
				// the copied file.
				AppSettingsReader asr = new AppSettingsReader(sFilename);
				switch (wcs.Type.ToLower())
				{
					case "bool":
						if (!bValue)
							asr.SetValue(wcs.ValueName, "false");
						else
							asr.SetValue(wcs.ValueName,"true");
						break;
					case "string":
						if (bValue)
						{
							string sPathFromDisableString = asr.GetValue(wcs.ValueName+DEFAULT_DISABLED);
							if (!string.IsNullOrEmpty(sPathFromDisableString))
							{
								asr.SetValue(wcs.ValueName, sPathFromDisableString);
								asr.removeElement(wcs.ValueName+DEFAULT_DISABLED);
							}
							else
							{
								string sPath = (bCheckProfiling?this.ProfilingDefault:this.LogfileDefault);
								if (!string.IsNullOrEmpty(sPath))
								{
									asr.SetValue(wcs.ValueName, sPath);
								}
								else
								{
									this.m_frmMain.ShowWarning(this.m_sSpecifyPath.Replace("%", (bCheckProfiling?"profiling":"logging")));
								}
							}
						}
						else
						{
							string sPath = asr.GetValue(wcs.ValueName);
							asr.SetValue(wcs.ValueName+DEFAULT_DISABLED, sPath);
							asr.removeElement(wcs.ValueName);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
		}
		/// <summary>
		/// INI counterpart of ToggleAppSettingsValue, except that entries are blanked instead of
		/// removed. Disabling copies the path to Value + "-disabled" and writes an empty Value. A
		/// bool entry is flipped with ToggleStringBool, so the requested value is not consulted for
		/// it.
		/// </summary>
		private void ToggleIniValue(InifileSettings ifs, bool value, bool bCheckProfiling)
		{
			string sFilename = ifs.Filename;
			try
			{
				if (!File.Exists(sFilename))
				{
					
					// Unlike the read path, toggling creates an empty INI file when none exists.
					File.CreateText(sFilename).Close();
				}
				IniFile ini = new IniFile(ifs.Filename, ifs.Section);
				if (ifs.Type.ToLower()=="string")
				{
					if (value)
					{
						// Enable is requested
						string sPathFromDisableString = ini.IniReadValue(ifs.Value+DEFAULT_DISABLED);
						if (!string.IsNullOrEmpty(sPathFromDisableString))
						{
							ini.IniWriteValue(ifs.Value, sPathFromDisableString);	
							ini.IniWriteValue(ifs.Value+DEFAULT_DISABLED, string.Empty);
						}
						else
						{
							string sPath = (bCheckProfiling?this.ProfilingDefault:this.LogfileDefault);
							if (!string.IsNullOrEmpty(sPath))
							{
								ini.IniWriteValue(ifs.Value, sPath);	
							}
							else
							{
								this.m_frmMain.ShowWarning(this.m_sSpecifyPath.Replace("%", (bCheckProfiling?"profiling":"logging")));
							}
						}
					}
					else
					{
						// disable
						string sPathFromIni = ini.IniReadValue(ifs.Value);
						ini.IniWriteValue(ifs.Value+DEFAULT_DISABLED, sPathFromIni);
						ini.IniWriteValue(ifs.Value, string.Empty);
					}
				}
				else if (ifs.Type.ToLower()=="bool")
				{
					string sBool = ini.IniReadValue(ifs.Value);
					string sToggledBool = this.ToggleStringBool(sBool);
					ini.IniWriteValue(ifs.Value, sToggledBool);
				}

			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
		}

		/// <summary>
		/// Suffix appended to a value name to park a path while logging is off. The Get*Default
		/// helpers read it back, so the path getters still show the parked path.
		/// </summary>
		private const string DEFAULT_DISABLED = "-disabled";
		/// <summary>
		/// Registry counterpart: string/reg_sz settings park and restore the path under Value +
		/// "-disabled". DWORD and bool settings are flipped from their current value instead of
		/// being set from bEnable. A missing value is read as the opposite of the requested state;
		/// for example, enabling with no DWORD present reads the default 0 and writes 1.
		/// </summary>
		private void ToggleRegistryValue(RegistrySettings registrySettings, bool bEnable, bool bCheckProfiling)
		{
			try 
			{
				if (bEnable)
				{
					if (registrySettings.Type.ToLower()=="string" || registrySettings.Type.ToLower()=="reg_sz")
					{
						// Registry.GetValue returns null when the key itself is missing, and
						// IsNullOrEmpty treats that like an empty parked value.
						string sPathFromDisableString = ((string)Registry.GetValue(registrySettings.Key, registrySettings.Value+DEFAULT_DISABLED, string.Empty));
						if (!string.IsNullOrEmpty(sPathFromDisableString))
						{
							Registry.SetValue(registrySettings.Key, registrySettings.Value, sPathFromDisableString);
							Registry.SetValue(registrySettings.Key, registrySettings.Value+DEFAULT_DISABLED, string.Empty);
						}
						else
						{
							string sPath = (bCheckProfiling?this.ProfilingDefault:this.LogfileDefault);
							if (!string.IsNullOrEmpty(sPath))
							{
								Registry.SetValue(registrySettings.Key, registrySettings.Value, sPath);
							}
							else
							{
								this.m_frmMain.ShowWarning(this.m_sSpecifyPath.Replace("%", (bCheckProfiling?"profiling":"logging")));
							}
						}
					}
					else if (registrySettings.Type.ToLower()=="dword" || registrySettings.Type.ToLower()=="reg_dword")
					{
						object tempValue = Registry.GetValue(registrySettings.Key, registrySettings.Value, 0);
						if (tempValue==null) tempValue = 0;
						// 0 becomes 1, and any other number becomes 0.
						int iValue = ((int)tempValue==0?1:0);
						Registry.SetValue(registrySettings.Key, registrySettings.Value, iValue, RegistryValueKind.DWord);
					}
					else if (registrySettings.Type.ToLower()=="bool")
					{
						string sBool = (string)Registry.GetValue(registrySettings.Key, registrySettings.Value, "0");
						string strValue = this.ToggleStringBool(sBool);
						Registry.SetValue(registrySettings.Key, registrySettings.Value, strValue, RegistryValueKind.String);
					}
				}
				else
				{
					if (registrySettings.Type.ToLower()=="string" || registrySettings.Type.ToLower()=="reg_sz")
					{
						string sPathFromRegistry = ((string)Registry.GetValue(registrySettings.Key, registrySettings.Value, string.Empty));
						// Nothing is parked or cleared when the value is already empty, so an
						// earlier parked path survives repeated disables.
						if (!string.IsNullOrEmpty(sPathFromRegistry))
						{
							Registry.SetValue(registrySettings.Key, registrySettings.Value+DEFAULT_DISABLED, sPathFromRegistry);
							Registry.SetValue(registrySettings.Key, registrySettings.Value, string.Empty);
						}
					}
					else if (registrySettings.Type.ToLower()=="dword" || registrySettings.Type.ToLower()=="reg_dword")
					{
						object tempValue = Registry.GetValue(registrySettings.Key, registrySettings.Value, 1);
						if (tempValue==null) tempValue = 1;
						// 1 becomes 0, and any other number becomes 1.
						int iValue = ((int)tempValue==1?0:1);
						Registry.SetValue(registrySettings.Key, registrySettings.Value, iValue, RegistryValueKind.DWord);
					}
					else if (registrySettings.Type.ToLower()=="bool")
					{
						string sBool = (string)Registry.GetValue(registrySettings.Key, registrySettings.Value, "1");
						string strValue = this.ToggleStringBool(sBool);
						Registry.SetValue(registrySettings.Key, registrySettings.Value, strValue, RegistryValueKind.String);
					}
				}
			} 
			catch (UnauthorizedAccessException ex)
			{
				// Access denied is shown to the user in a dialog as well as traced; other failures
				// are only traced.
				MessageBox.Show(ex.Message, "JOIN Configuration Editor", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Trace.WriteLine(ex);
			}
			catch(Exception ex)
			{
				Trace.Write(ex); 
			}
		}

		/// <summary>
		/// Inverts a textual flag while keeping its style: "1" becomes "0", "true" in any casing
		/// becomes "false", and "false" becomes "true". Anything not recognised as true counts as
		/// false, so "0", empty or null become "1", and a longer word such as "no" becomes "true".
		/// </summary>
		private string ToggleStringBool(string sValue)
		{
			bool bBool = false;
			if (IsTrue(sValue, out bBool))
			{
				return (bBool?"false":"0");
			}
			return (bBool?"true":"1");

		}
		/// <summary>
		/// Strings longer than one character are treated as words and compared with "true" ignoring
		/// case, while single characters are true only for "1". bTrueInWords reports which form was
		/// seen; for example, "TRUE" gives true in words and "1" gives true without.
		/// </summary>
		private bool IsTrue(string sValue, out bool bTrueInWords)
		{
			if (!string.IsNullOrEmpty(sValue))
			{
				bTrueInWords = sValue.Length>1;
			}
			else
			{
				bTrueInWords = false;
			}
			
			if (bTrueInWords)
			{
				return (sValue.ToLower() == "true");
			}
			return (sValue == "1");
		}

		/// <summary>
		/// Untyped holder for one of the four settings structs. The location kind decides which
		/// struct every reader casts it to, so the two have to be set consistently or the casts
		/// throw.
		/// </summary>
		[Browsable(false)]
		public object LogfileSettings{set{m_oLogfileSettings = value;} get{return m_oLogfileSettings;}}
		[Browsable(false)]
		public object ProfilingSettings{set{m_oProfilingSettings = value;} get{return m_oProfilingSettings;}}

		private object m_oLogfileSettings;
		private object m_oProfilingSettings;
		private bool m_bLogfileEnabled = false;
		private string m_sLogfileRequirements = string.Empty;
		
#region Profiling
		/// <summary>
		/// Defaults to false, so profiling getters throw and profiling toggles do nothing until
		/// this is turned on.
		/// </summary>
		private bool m_bProfilingPossible = false;
		[Browsable(false)]
		public bool ProfilingPossible {set{m_bProfilingPossible=value;} get {return m_bProfilingPossible;}}
		#region Private vars
		private bool m_bProfilingPathReadonly = false;
		private bool m_bProfilingEnabled = false;
		private string m_sProfilingRequirements;
	    #endregion
		[Category("Profiling"),
			Description("Enables or disables profiling for this application"),
			DisplayName("Enable profiling")]
		public virtual bool ProfilingEnabled
		{
			// Like LoggingEnabled, reads the store on every get. It throws NotSupportedException
			// when profiling isn't possible.
			get{
				m_bProfilingEnabled = GetLoggingStatus(true);
				return m_bProfilingEnabled;
			}
			set{
				EnableLogging(value, true);
			}
		}
		[Browsable(false)]
		public bool ProfilingPathReadonly{
			get {return m_bProfilingPathReadonly;}
			set 
			{
				if (!DoNotUpdateReadOnlyStatus)
					m_bProfilingPathReadonly=value;
			}
		}


		[Category("Profiling"),
			Description("Gets or sets the full path to the profile file."),
			DisplayName("Profile path"),
			TypeConverter(typeof(ProfilingPathConverter))]
        public virtual string ProfilePath
		{
			get{
				// Unlike the logfile getter, this check sits outside the try, so
				// NotSupportedException reaches the caller.
				if (!this.ProfilingPossible) throw new NotSupportedException(m_sProfilingNotPossible);
				string sReturn = string.Empty;
				try
				{
					sReturn = string.Empty;
					RegistrySettings registrySettings;
					InifileSettings inifileSettings;
					WebConfigSettings wcsProfiling;
					// Same lookup order as LogFilePath: the stored path, then the parked
					// "-disabled" path or the default, then ProfilingDefault.
					switch (m_sProfilingSettingsLocation)
					{
						case "registry":
						case "reg":
							registrySettings = (RegistrySettings)ProfilingSettings;
							if (registrySettings.Type.ToLower()=="string" || registrySettings.Type.ToLower() =="reg_sz")
								sReturn = (string)GetFromRegistry(registrySettings);
							if (string.IsNullOrEmpty(sReturn))
							{
								sReturn = this.GetDefaultFromRegistry(registrySettings, true);
							}
							break;
						case "inifile":
						case "ini":
							inifileSettings = (InifileSettings)ProfilingSettings;
							if (inifileSettings.Type.ToLower()=="string")
								sReturn = ReadIniFile(inifileSettings);
							if (string.IsNullOrEmpty(sReturn))
							{
								sReturn = this.GetDefaultFromInifile(inifileSettings, true);
							}
							break;
						case "webconfig":
							wcsProfiling = (WebConfigSettings)ProfilingSettings;
							if (string.Compare(wcsProfiling.Type, "string", true)==0)
							{
								sReturn = GetWebConfigSetting(wcsProfiling.ValueName, wcsProfiling.Filename);
							}
							else if (string.Compare(wcsProfiling.Type, "bool", true)==0)
							{
								sReturn = wcsProfiling.Path;
							}
							if (string.IsNullOrEmpty(sReturn))
							{
								sReturn = this.GetDefaultFromAppSettings(wcsProfiling, true);
							}
							break;
						default:
							sReturn = ((NoLocation_Settings)ProfilingSettings).Path;
							break;
					}
					if (string.IsNullOrEmpty(sReturn))
					{
						sReturn = this.ProfilingDefault;
					}

					return sReturn;
				}
				catch (Exception ex)
				{
					Trace.Write(ex);
				}
				return null;
			}
			set{
				try
				{
					// Read first for the restart comparison, as in the LogFilePath setter.
					string oldValue = ProfilePath;
					if (value.Length>0)
					{
						if (!PathIsValid(value, true))
						{
							string sValidation = string.Empty;

							if (this.ProfilingRequiresFilename) sValidation = "a filename, in an existing directory.";
							if (this.ProfilingRequiresDirectory) sValidation="an existing directory.";
							
							m_frmMain.ShowWarning(m_sInvalidLogfilePath.Replace("%", sValidation));
						}
					}
					RegistrySettings registrySettings;
					InifileSettings inifileSettings;
					switch (m_sProfilingSettingsLocation)
					{
						case "registry":
						case "reg":
							registrySettings = (RegistrySettings)ProfilingSettings;
							if (registrySettings.Type.ToLower()=="string" || registrySettings.Type.ToLower() =="reg_sz")
								SetRegistry(registrySettings, value);
							break;
						case "inifile":
						case "ini":
							inifileSettings = (InifileSettings)ProfilingSettings;
							if (inifileSettings.Type.ToLower()=="string")
								WriteIniValue(inifileSettings, value);
							break;
						case "webconfig":
							WebConfigSettings wcsProfiling = (WebConfigSettings)ProfilingSettings;
							if (string.Compare(wcsProfiling.Type, "string", true)==0)
							{
								WriteWebConfigValue(wcsProfiling, value);
							}
							break;
					}


					// An empty path also disables profiling.
					if (value.Length == 0)
						EnableLogging(false, true);
					if (ApplicationRestartRequired && oldValue != this.ProfilePath)
						m_frmMain.ShowWarning(m_sRestartNeeded.Replace("%", this.ExternalName));
					m_frmMain.ForceUpdatePropGrid();
				}
				catch (Exception ex) 
				{
					Trace.Write(ex);
				}
			}
		}


#endregion
		/// <summary>
		/// Resolves the concrete file the application writes, falling back to the in-memory path
		/// when no location kind is set. Only a valid path is extended: registry directory settings
		/// get a generated file name, and unless bExcludeSuffix is set the time-formatted suffix is
		/// inserted. Invalid paths are returned unchanged, and any failure yields an empty string.
		/// </summary>
		public string InternalLogfile(bool bProfiling, bool bExcludeSuffix)
		{
			try
			{
				// Returning here before ProfilePath is read avoids its NotSupportedException.
				if (!this.ProfilingPossible & bProfiling) return string.Empty;
				string sReturn = bProfiling?ProfilePath:LogFilePath;

				if (string.IsNullOrEmpty(sReturn))
				{
					if (string.IsNullOrEmpty((bProfiling?this.m_sProfilingSettingsLocation:this.m_sLogfileSettingsLocation)))
					{
						sReturn = ((NoLocation_Settings)(bProfiling?this.ProfilingSettings:this.LogfileSettings)).Path;
					}
				}

				if (!string.IsNullOrEmpty(sReturn))
				{
					if (PathIsValid(sReturn, bProfiling))
					{
						// A registry setting that names only a directory gets a file name built
						// from the last segment of the key. For example, key
						// "HKEY_LOCAL_MACHINE\Software\App" gives "DORNENO-App.svclog" inside that
						// directory. This check looks at the logfile location, even for profiling.
						if (this.RequiresDirectory(bProfiling) && this.m_sLogfileSettingsLocation.ToLower()=="registry")
						{
							// Everything after the last backslash is used; a key with no backslash
							// gives index -1 and so keeps the whole key.
							string sBaseRegistryPath = ((RegistrySettings)(bProfiling?this.ProfilingSettings:this.LogfileSettings)).Key;
							int iBackSlash = sBaseRegistryPath.LastIndexOf('\\');
							string sBaseRegistryKey = sBaseRegistryPath.Substring(iBackSlash+1);
							sReturn = Path.Combine(sReturn, "DORNENO-"+sBaseRegistryKey+".svclog");
						}

						if(!bExcludeSuffix)
							sReturn = GetFileNameWithSuffix(bProfiling, sReturn);
					}
				}
				return sReturn;
			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
			return string.Empty;
		}

		/// <summary>
		/// Inserts the current suffix between the base name and the extension; for example,
		/// "C:\logs\app.log" with suffix "_x" gives "C:\logs\app_x.log". If the result contains "*"
		/// or "?" after its first character, it is used as a search pattern in the same directory,
		/// and the newest matching file wins. The base file is kept when no match was written
		/// later, and on any error the base name is returned unchanged.
		/// </summary>
		private string GetFileNameWithSuffix(bool bProfiling, string sBaseFileName)
		{
			string sReturn = string.Empty;
			try
			{
				string sExt = Path.GetExtension(sBaseFileName);
                string sSuffix = GetCurrentSuffix (bProfiling);
				string sPath = Path.GetDirectoryName(sBaseFileName);
				sReturn = Path.GetFileNameWithoutExtension(sBaseFileName)+sSuffix+sExt;

				if (sReturn.IndexOf("*")>0 || sReturn.IndexOf("?")>0)
				{
					string sFile = sBaseFileName;
					// MinValue lets any existing match win when the base file doesn't exist.
					DateTime dFilemod = DateTime.MinValue;
					if (System.IO.File.Exists(sBaseFileName))
					{
						dFilemod = System.IO.File.GetLastWriteTime(sBaseFileName);
					}
					string [] allFiles = System.IO.Directory.GetFiles(sPath, sReturn, System.IO.SearchOption.TopDirectoryOnly);
					foreach (string sFileInFolder in allFiles)
					{
						DateTime dFile = System.IO.File.GetLastWriteTime(sFileInFolder);
						if (dFile>dFilemod)
						{
							dFilemod = dFile;
							sFile = sFileInFolder;
						}
					}
					sReturn = sFile;
				}


				// A match from Directory.GetFiles already carries the directory, so only bare
				// names are joined with sPath. The prefix check ignores case.
				if (!string.IsNullOrEmpty(sReturn) && !sReturn.ToLower().StartsWith(sPath.ToLower()))
				{
					sReturn = Path.Combine(sPath, sReturn);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
				sReturn = sBaseFileName;
			}
			return sReturn;
		}
		private string m_sInternalProfilePath = string.Empty;
		private string m_sProfilingSettingsLocation = string.Empty;
        private string m_sProfilingSuffix = string.Empty;
        /// <summary>
        /// The configured suffix is a DateTime format string applied to the current local time, so
        /// "_yyyyMMdd" yields an underscore followed by eight date digits. A format that DateTime
        /// rejects leaves the suffix as configured, and an empty suffix stays empty.
        /// </summary>
        private string GetCurrentSuffix(bool bProfiling)
		{
            string sSuffix = ((bProfiling) ? Profiling_Suffix : Logfile_Suffix);
			try
			{
				if (!string.IsNullOrEmpty(sSuffix))
				{
					sSuffix = System.DateTime.Now.ToString(sSuffix);
				}
			}
			catch (System.FormatException)
			{
			}
			return sSuffix;
		}
		[Browsable(false)]
		public bool ApplicationRestartRequired {set{m_bRestartApp=value;} get{return m_bRestartApp;}}
		#region miscellaneous
		/// <summary>
		/// Message templates: each "%" is replaced with the application name, the requirement text,
		/// or "logging"/"profiling" before display.
		/// </summary>
		private string m_sProfilingNotPossible = "Profiling is not possible for this application.";
		private string m_sInvalidLogfilePath = "The value you entered is invalid. The logfile path requires %.";
		private string m_sRestartNeeded = "Changes will not take effect until you restart %.";
		private string m_sSpecifyPath = "To enable logging for this application, please specifify a % path.";
		#endregion

		/// <summary>
		/// Tells whether there is a file to open for the logfile or profiling side. With a
		/// user-specific setting, or when the exact file is missing, it builds a mask from the
		/// unsuffixed name, so "app.log" gives "app*.log", and returns true if any file in that
		/// directory matches. Otherwise the exact file has to exist. Errors, and profiling that
		/// isn't possible, return false.
		/// </summary>
		public bool OpenFileEnabled(bool bProfiling)
		{
			try
			{
				if (bProfiling && !ProfilingPossible) return false;
				string sFile = InternalLogfile(bProfiling, false);
				if (string.IsNullOrEmpty(sFile)) return false;
				
				if ((bProfiling?ProfileUserSpecific:LogfileUserSpecific) || !File.Exists(sFile))
				{
					/* Here we have no specific file to open, we open the latest that we can find, * may occur */
					string sPath = Path.GetDirectoryName(sFile);
					if (!string.IsNullOrEmpty(sPath) && System.IO.Directory.Exists(sPath))
					{
						sFile = InternalLogfile(bProfiling, true);
						string sExt = Path.GetExtension(sFile);
						// Without an extension no mask is built, so there is nothing to open.
						if (string.IsNullOrEmpty(sExt)) return false;

						string sMask = Path.GetFileNameWithoutExtension(sFile)+"*"+sExt;
						string[] files = Directory.GetFiles(sPath, sMask, System.IO.SearchOption.TopDirectoryOnly);
						if (files!=null && files.Length>0)
						{
							return true;
						}
					}
				}
				else if (File.Exists(sFile)) 
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Trace.Write(ex);
			}
			return false;
		}
		#endregion
	}
}
