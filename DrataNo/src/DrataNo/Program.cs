using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Dorneno;

namespace DrataNo
{
	static class Program
	{
		/// <summary>
		/// The trace goes to DORNENO-DrataNo-yyyyMMdd.txt in the LOGFILESPATH of DornenoAdmin.ini's
		/// [DornenoAdmin] section, else in the LogFiles folder beside DornenoAdmin.ini.
		/// </summary>
		[STAThread]
		static void Main()
		{
			string sIni = Dorneno.DornenoApp.App.GetDornenoAdminIniPath();
			string sLogPath = new IniFile(sIni).IniReadValue("DornenoAdmin", "LOGFILESPATH", Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sIni)), "LogFiles"));
			Trace.Listeners.Add(new DornenoTraceListener("DrataNo", sLogPath));
			Trace.AutoFlush = true;
			Trace.WriteLine("DrataNo started with " + sIni);

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new frmMain());
		}
	}
}
