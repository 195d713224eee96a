// Stand-in for Unity's engine: Application, SystemLanguage, SystemInfo (not the real engine).
using System.Globalization;

namespace UnityEngine
{
	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Done at the end of the frame: the scene is emptied and the host's loader for the name runs.</summary>
		public static void LoadLevel(string name) { Host.pendingLevel = name; }

		/// <summary>Recorded in Host.OpenedUrls and printed.</summary>
		public static void OpenURL(string url)
		{
			Host.OpenedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

		/// <summary>From the current UI culture; English when not one of the listed languages.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ja": return SystemLanguage.Japanese;
					case "zh": return SystemLanguage.Chinese;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "ko": return SystemLanguage.Korean;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					default: return SystemLanguage.English;
				}
			}
		}
	}

	public static class SystemInfo
	{
		/// <summary>Host.DeviceId: stable for the process unless the host changes it.</summary>
		public static string deviceUniqueIdentifier { get { return Host.DeviceId; } }
		public static string operatingSystem { get { return Host.OperatingSystem; } }
	}
}
