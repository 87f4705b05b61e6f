// Stand-in for the Android plugin: this is never an Amazon device, and the game services keep a
// plain signed-in flag (set by the PluginScript stand-in). The cloud save is not rebuilt.
using UnityEngine;

namespace AndroidPlugin
{
	public static class Core
	{
		public static bool IsAmazon() { return false; }
	}

	public static class GameServices
	{
		public static bool signedIn = false;

		public static bool isSignedIn() { return signedIn; }

		public static class AppState
		{
			public static void updateImmediate(int slot, byte[] data) { Engine.Report("cloud slot " + slot + " set (" + data.Length + " bytes)"); }
		}
	}
}
