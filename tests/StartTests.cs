/*
 * Runs the assembly's entry point as its user would, with one argument, and checks its exit code
 * and printed lines. Each run starts from FreshStart, with stdout and stderr captured in one
 * StringWriter and then restored.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start (example/Program) as its user runs it: a mission, then the levels the scripts load by name.
public class StartTests : MissionTests
{
	static int Start(string argument, StringWriter output)
	{
		TextWriter console = Console.Out, errors = Console.Error;
		FreshStart();
		Console.SetOut(output);
		Console.SetError(output);
		// The argument array is wrapped in object[] so Invoke passes it as Main's single
		// parameter; the cast expects Main to return an int.
		try { return (int)typeof(MissionScene).Assembly.EntryPoint.Invoke(null, new object[] { new[] { argument } }); }
		finally
		{
			Console.SetOut(console);
			Console.SetError(errors);
		}
	}

	[Fact]
	public void AClearIsRankedOnTheServerAndOpensTheNextMissionInTheMenu()
	{
		var output = new StringWriter();
		Assert.Equal(0, Start("1", output));
		string run = output.ToString();
		Assert.Contains("level Ranking (mission 1, time ", run);
		// The first ranking line is guest with the high score just saved for mission 1.
		Assert.Contains("1. guest " + RankingUtils.getTimeString(PlayerPrefs.GetFloat("HighScore_new_mi_1")), run);   // the run just registered
		Assert.Contains("level menu", run);
		Assert.Contains("mission 2 open", run);
		Assert.Contains("mission 3 locked", run);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void AMissionOutsideOneToTenPrintsTheUsage()
	{
		// "0" and "11" fall outside the range and "x" is not a number; each exits with code 2.
		foreach (string argument in new[] { "0", "11", "x" })
		{
			var output = new StringWriter();
			Assert.Equal(2, Start(argument, output));
			Assert.StartsWith("usage:", output.ToString());
		}
	}
}
