/*
 * Writes the time and text of every pending crash report to the file log, then removes them all.
 */
using UnityEngine;

public class Crashes : MonoSingleton<Crashes>
{
	public void Log()
	{
		CrashReport[] reports = CrashReport.reports;

		foreach (CrashReport report in reports)
		{
			string message = string.Format("IOS Crash Time:{0}, \t {1}", report.time, report.text);
			Singleton<FileLog>.Instance.WriteLog(message);
		}

		CrashReport.RemoveAll();
	}
}
