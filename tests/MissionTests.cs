using System;
using System.Globalization;
using UnityEngine;

// What the mission tests share: a mission loaded as after a fresh start, frames until a condition, the culture put back.
public abstract class MissionTests : IDisposable
{
	protected const float dt = 1f / 30f;
	readonly CultureInfo culture = CultureInfo.CurrentCulture, uiCulture = CultureInfo.CurrentUICulture;

	public void Dispose()
	{
		CultureInfo.CurrentCulture = culture;
		CultureInfo.CurrentUICulture = uiCulture;
	}

	protected static GameManager G { get { return GameManager.instance; } }

	/// <summary>The last run left as the game leaves it, the host reset, English texts: as after a fresh start.</summary>
	protected static void FreshStart()
	{
		if (!ReferenceEquals(G, null)) G.destroyTheGame();   // the only reset of its start time
		Host.Reset();
		MainChara.isTouchEnabled = false;
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
	}

	/// <summary>A fresh start, then the mission loaded.</summary>
	protected static void Load(int mission)
	{
		FreshStart();
		MissionScene.Load(mission);
	}

	/// <summary>Frames until the condition holds (false after max seconds of game time).</summary>
	protected static bool RunUntil(Func<bool> done, float max, float step = dt)
	{
		for (float end = Time.time + max; !done(); Host.Frame(step))
			if (Time.time > end) return false;
		return true;
	}
}
