/*
 * Helpers for Newtonsoft JSON conversion to and from strings or UTF-8 bytes, for starting an
 * external downloader program, and for reading the local game version from an INI-style text file.
 * The methods share no state. The byte pair is the string pair with a UTF-8 step added, so data
 * from SerializeByte can be read back with DeSerializeByte.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Debugger = MS.Debugger;
using Process = System.Diagnostics.Process;

namespace MS
{
	public static class CommonUtil
	{
		#region Serialization

		public static string SerializeJson(this object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public static T DeSerializeJson<T>(this string str) where T : class, new()
		{
			return JsonConvert.DeserializeObject<T>(str);
		}

		/// <summary>
		/// Encodes the JSON text as UTF-8 bytes, so the result is readable only by a JSON-aware
		/// reader such as DeSerializeByte.
		/// </summary>
		public static byte[] SerializeByte(this object t)
		{
			return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(t));
		}

		public static T DeSerializeByte<T>(this byte[] data) where T : class
		{
			return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data));
		}

		// 自动化安装版本
		public static void AutoInstallNewVersionGame(string remoteVersionUrl, string baseInstallFilePath)
		{
			string downloaderFilePath = Path.Combine(baseInstallFilePath, "MyLandDownloader.exe");
			// A null URL becomes an empty quoted argument. Double quotes are turned into %22 so
			// that the whole URL stays one argument inside the surrounding quotes.
			string safeUrl = (remoteVersionUrl ?? string.Empty).Replace("\"", "%22");
			ProcessStartInfo startInfo = new ProcessStartInfo
			{
				FileName = downloaderFilePath,
				Arguments = $"\"{safeUrl}\"",
				UseShellExecute = false,
				CreateNoWindow = false
			};

			// A failure to start is only logged, not rethrown, so the caller cannot tell whether
			// the downloader ran.
			try
			{
				Process process = Process.Start(startInfo);
				Debugger.Log($"已启动进程，PID:{process.Id}");
			}
			catch (Exception ex)
			{
				Debugger.Log($"启动失败：" + ex.Message);
			}
		}

		public static GameVersion GetLocalGameVersion(string baseVersinFilePath)
		{
			string filePath = string.Empty;
			if (File.Exists(baseVersinFilePath + "/GameVersion.txt"))
			{
				filePath = baseVersinFilePath + "/GameVersion.txt";
			}
			else
			{
				filePath = baseVersinFilePath + "/GameVersion.txt";
			}

			Debugger.Log($"GameVersion File Path:" + filePath);
			INIParser localVersionIni = new INIParser();
			localVersionIni.Open(filePath);

			GameVersion version = new GameVersion();
			// "error" is the default returned when the key is absent. A second read under the
			// capitalised section name covers files that spell it that way.
			string serverVersion = localVersionIni.ReadValue("version", "Version", "error");
			if (serverVersion.Contains("error"))
			{
				serverVersion = localVersionIni.ReadValue("Version", "Version", "error");
			}

			Debugger.Log($"Local game version:" + serverVersion);

			// When neither section gave a version, the file is read once more. The returned
			// GameVersion is a fresh object whose fields were not filled from the file.
			if (serverVersion == "error")
			{
				filePath = baseVersinFilePath + "/GameVersion.txt";
				localVersionIni.Open(filePath);
				version = new GameVersion();
				serverVersion = localVersionIni.ReadValue("Version", "Version", "error");
				Debugger.Log($"Local game version:" + serverVersion);
				return version;
			}

			version.Version = serverVersion;
			// A missing DownloadAddress key yields an empty string rather than null.
			version.DownloadAddress = localVersionIni.ReadValue("DownloadAddress", "DownloadAddress", "");
			localVersionIni.Close();

			return version;
		}

		#endregion
	}
}
