using System;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

public class Is2008UnitTests
{
	const string Key = "Software\\Hewlett-Packard\\HP Quick Launch Buttons";

	/// <summary>Runs Is2008Unit's Main against the stand-in BIOS with the given Command B data.</summary>
	static void Run(string biosCommandB)
	{
		Scratch.Clear("Software\\Hewlett-Packard");
		Environment.SetEnvironmentVariable("BIOS_COMMAND_B", biosCommandB);
		Assembly.Load("Is2008Unit").GetType("Is2008Unit.Program")
			.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
			.Invoke(null, new object[] { new string[0] });
	}

	static string Value(RegistryKey hive, string name)
	{
		return hive.OpenSubKey(Key)?.GetValue(name)?.ToString();
	}

	[Fact]
	public void Records2009Unit()
	{
		Run("10");
		Assert.Equal("Yes", Value(Registry.CurrentUser, "2009Unit"));
		Assert.Equal("Yes", Value(Registry.LocalMachine, "2009Unit"));
		Assert.Equal("16", Value(Registry.LocalMachine, "2009Data"));
		Assert.Equal("No", Value(Registry.CurrentUser, "OldUnit"));
		Assert.Equal("No", Value(Registry.LocalMachine, "OldUnit"));
	}

	[Fact]
	public void RecordsOtherUnits()
	{
		// Bit 0x10 clear: not a 2009 unit.
		Run("00");
		Assert.Equal("No", Value(Registry.LocalMachine, "2009Unit"));
		Assert.Equal("0", Value(Registry.LocalMachine, "2009Data"));
		Assert.Equal("No", Value(Registry.LocalMachine, "OldUnit"));

		// An older BIOS that lacks Command B answers a non-zero return code.
		Run(null);
		Assert.Equal("Yes", Value(Registry.CurrentUser, "OldUnit"));
		Assert.Equal("Yes", Value(Registry.LocalMachine, "OldUnit"));
		Assert.Equal("No", Value(Registry.CurrentUser, "2009Unit"));
		Assert.Equal("No", Value(Registry.LocalMachine, "2009Unit"));
	}
}
