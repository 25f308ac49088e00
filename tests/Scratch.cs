using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The tests share the registry and the programs' static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The registry lies in a scratch folder (tests.runsettings); the files that tests make go to
/// Folder.
/// </summary>
static class Scratch
{
	public static readonly string Folder = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid());

	public static void Clear(string key)
	{
		Registry.LocalMachine.DeleteSubKeyTree(key, false);
		Registry.CurrentUser.DeleteSubKeyTree(key, false);
	}
}
