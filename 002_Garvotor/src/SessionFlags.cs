/*
 * Keeps named boolean switches in a static dictionary that lasts for the process. Anything can
 * set, read or remove them, and SessionFlagsUnlockChecker reads them.
 */
using System.Collections.Generic;

public class SessionFlags
{
	public static Dictionary<string, bool> Flags = new Dictionary<string, bool>();

	public static void SetFlag(string key, bool value)
	{
		SessionFlags.Flags[key] = value;
	}

	/// <summary>
	/// Unknown keys read as false, so an absent flag and a flag set to false look the same.
	/// </summary>
	public static bool GetFlag(string key)
	{
		var value = false;

		if (SessionFlags.Flags.ContainsKey(key))
			value = SessionFlags.Flags[key];

		return value;
	}

	public static void RemoveFlag(string key)
	{
		if (SessionFlags.Flags.ContainsKey(key))
			SessionFlags.Flags.Remove(key);
	}
}
