using System;
using UnityEngine;

// What the mission tests share: a mission loaded as after a fresh start, frames until a condition.
public abstract class MissionTests
{
	protected const float dt = 1f / 30f;

	protected static GameManager G { get { return GameManager.instance; } }

	/// <summary>The last run left as the game leaves it and the host reset: as after a fresh start.</summary>
	protected static void FreshStart()
	{
		if (!ReferenceEquals(G, null)) G.destroyTheGame();   // the only reset of its start time
		Host.Reset();
		MainChara.isTouchEnabled = false;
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
