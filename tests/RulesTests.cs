/*
 * Pins every thread to the invariant culture and checks rules that need no scene: the level table
 * and its lookups, the time format, the goal rectangle and the vector helpers. The module
 * initializer runs when the test module loads, before any test code. The assembly-wide attribute
 * runs all test classes one at a time, since they share GameManager, Host and PlayerPrefs.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test runs in the invariant culture (English texts, "." in the times the game writes and parses), whatever the machine's.
static class InvariantCulture
{
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Pin() { CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture; }
}

// The rules the game rests on: level table, time string, goal area, vector helpers.
public class RulesTests
{
	[Fact]
	public void LevelTableRanksAtAndBetweenBoundsAndPastTheEnd()
	{
		LevelUtils.setLevel(1, 0);
		Assert.Equal(100, LevelUtils.levels.Count);
		Assert.Equal(0, (int)LevelUtils.levels[0]);
		Assert.Equal(20, (int)LevelUtils.levels[1]);     // (16 + 220 - 56) / 9
		Assert.Equal(66, (int)LevelUtils.levels[2]);     // (81 + 57 * 9) / 9: every third level
		// Level 49 is 49270 times 1.0548 to the 50th, truncated.
		Assert.Equal((int)(System.Math.Pow(1.0548, 50) * 49270), (int)LevelUtils.levels[49]);
		// Ranks count from 1: 0 to 19 are rank 1 and 20 is rank 2.
		Assert.Equal(1, LevelUtils.getRank(0));
		Assert.Equal(1, LevelUtils.getRank(19));
		Assert.Equal(2, LevelUtils.getRank(20));
		// For 30, the lower bound is 20 and the upper bound is 65, one below the next entry of 66.
		Assert.Equal(20, LevelUtils.getMinMax(30, 0));
		Assert.Equal(65, LevelUtils.getMinMax(30, 1));
		// Past the table, the rank caps at 99 and the lower bound is -1.
		Assert.Equal(99, LevelUtils.getRank(int.MaxValue));
		Assert.Equal(-1, LevelUtils.getMinMax(int.MaxValue, 0));

		LevelUtils.setLevel(2, 5);                        // the offset is added from level 2 on
		Assert.Equal(0, (int)LevelUtils.levels[0]);
		// Here level 1 moves from 20 to 45.
		Assert.Equal(45, (int)LevelUtils.levels[1]);
	}

	[Fact]
	public void TimeStringPadsSecondsUnderTen()
	{
		// Minutes are not padded, seconds are padded to two digits, and one decimal is kept.
		Assert.Equal("0:09.5", RankingUtils.getTimeString(9.5f));
		Assert.Equal("1:05.5", RankingUtils.getTimeString(65.5f));
		Assert.Equal("2:15.5", RankingUtils.getTimeString(135.5f));
	}

	[Fact]
	public void GoalIsAnOpenRectangleOnTheGround()
	{
		Host.Reset();
		GameObject kyojin = new GameObject("kyojin");
		GoalManager.setGoalPos(true, new Vector2(0, 0), new Vector2(10, 20));
		kyojin.transform.position = new Vector3(5, 100, 15);
		// Height is ignored: y = 100 still counts as inside.
		Assert.True(GoalManager.isInGoal(kyojin));
		kyojin.transform.position = new Vector3(10, 0, 15);
		// Both edges are excluded: x = 10 and z = 0 fall outside.
		Assert.False(GoalManager.isInGoal(kyojin));
		kyojin.transform.position = new Vector3(5, 0, 0);
		Assert.False(GoalManager.isInGoal(kyojin));

		kyojin.transform.position = new Vector3(5, 0, 15);
		GoalManager.setGoalPos(false, new Vector2(0, 0), new Vector2(10, 20));
		// A disabled goal contains nothing, and neither do corners given in reverse order.
		Assert.False(GoalManager.isInGoal(kyojin));
		GoalManager.setGoalPos(true, new Vector2(10, 20), new Vector2(0, 0));
		Assert.False(GoalManager.isInGoal(kyojin));
	}

	[Fact]
	public void VectorHelpersProjectAndSwapAxes()
	{
		Assert.Equal(new Vector2(0, 3), MainChara.getShadow(new Vector2(2, 3), new Vector2(0, 5)));
		Assert.Equal(new Vector3(0, 4, 0), MainChara.getShadow(new Vector3(1, 2, 3), new Vector3(0, 2, 0)));
		// vec2to3 maps (x, y) to (x, 0, y), and vec3to2 drops y.
		Assert.Equal(new Vector3(1, 0, 2), MainChara.vec2to3(new Vector2(1, 2)));
		Assert.Equal(new Vector2(1, 3), MainChara.vec3to2(new Vector3(1, 2, 3)));
	}
}
