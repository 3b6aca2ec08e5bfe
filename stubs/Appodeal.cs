// Stand-in for the Appodeal ads SDK, which can't be had here: no ad network is reached. An
// initialised type is loaded as soon as it is cached; showing a loaded type prints a line and
// unloads it.
using System;
using System.Collections.Generic;

public static class Appodeal
{
	static readonly HashSet<int> initialised = new HashSet<int>();
	static readonly HashSet<int> loaded = new HashSet<int>();

	public static void initialize(string appKey, int adTypes)
	{
		initialised.Add(adTypes);
	}

	public static void cache(int adType)
	{
		if (initialised.Contains(adType)) loaded.Add(adType);
	}

	public static bool isLoaded(int adType)
	{
		return loaded.Contains(adType);
	}

	public static bool show(int adType)
	{
		if (!loaded.Remove(adType)) return false;
		Console.WriteLine("ad shown: type " + adType);
		return true;
	}
}
