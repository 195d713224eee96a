// Stand-in for Unity's engine: Debug (not the real engine). Lines go to Host.Log and the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string line)
		{
			lock (Host.Log) Host.Log.Add(line); // scripts may log from their own threads
			Console.WriteLine(line);
		}

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }
	}
}
