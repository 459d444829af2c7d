using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Appends lines, each with its time, to a log file under the app's data path.
/// </summary>
public class FileLog : Singleton<FileLog>
{
	public const string FILE_NAME = "log.txt";

	public string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}

	public void WriteLog(string message)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.AppendAllText(FilePath, string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}{2}", DateTime.Now, message, Environment.NewLine));
	}
}
