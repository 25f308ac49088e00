using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

public class HPInfoCenterExTests
{
	const string MainKey = "SOFTWARE\\HPQ\\{4264742F-0322-4ba5-9657-A798C5C37AD6}\\Main";
	const string Wow6432Key = "SOFTWARE\\WOW6432NODE\\HPQ\\{4264742F-0322-4ba5-9657-A798C5C37AD6}\\Main";
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

	public HPInfoCenterExTests()
	{
		Scratch.Clear("SOFTWARE\\HPQ");
		Scratch.Clear("SOFTWARE\\WOW6432NODE");
	}

	/// <summary>
	/// Registers a tool whose command is a script that writes its arguments to the file
	/// Command + ".out"; its icon is 16x16, its hover image 32x32.
	/// </summary>
	static RegistryKey Register(string key, string name, string parameters = null)
	{
		string folder = Directory.CreateDirectory(Path.Combine(Scratch.Folder, name)).FullName;
		string command = Path.Combine(folder, "tool.sh");
		File.WriteAllText(command, "#!/bin/sh\necho \"$@\" > \"$0.out\"\n");
		Process.Start("chmod", "+x " + command).WaitForExit();
		new Bitmap(16, 16).Save(Path.Combine(folder, "icon.png"), ImageFormat.Png);
		new Bitmap(32, 32).Save(Path.Combine(folder, "hover.png"), ImageFormat.Png);
		RegistryKey tool = Registry.LocalMachine.CreateSubKey(key + "\\" + name);
		tool.SetValue("Command", command);
		tool.SetValue("Description", name + " description");
		tool.SetValue("IconHoverPath", Path.Combine(folder, "hover.png"));
		tool.SetValue("IconPath", Path.Combine(folder, "icon.png"));
		if (parameters != null)
			tool.SetValue("Parameters", parameters);
		return tool;
	}

	/// <summary>As Main does: GetContents, then the window.</summary>
	static HPInfoScreen Open()
	{
		typeof(HPInfoScreen).GetField("iFilledIconArraySize", Private).SetValue(null, 0);
		typeof(HPInfoScreen).GetMethod("GetContents", Private).Invoke(null, null);
		return new HPInfoScreen();
	}

	static Button[] Buttons(HPInfoScreen screen, string field)
	{
		return (Button[])typeof(HPInfoScreen).GetField(field, Private).GetValue(screen);
	}

	static void Raise(Control control, string onEvent)
	{
		typeof(Control).GetMethod(onEvent, Private).Invoke(control, new object[] { EventArgs.Empty });
	}

	static string Output(string name)
	{
		string file = Path.Combine(Scratch.Folder, name, "tool.sh.out");
		for (int i = 0; i < 100 && !File.Exists(file); i++)
			Thread.Sleep(100);
		Thread.Sleep(100);
		return File.ReadAllText(file).Trim();
	}

	[Fact]
	public void CollectsAndShowsTools()
	{
		Register(MainKey, "alpha").CreateSubKey("EN").SetValue("Description", "Alpha");
		Register(MainKey, "gone").SetValue("Command", "/nonexistent/tool");
		RegistryKey localized = Register(Wow6432Key, "beta").CreateSubKey("EN");
		localized.SetValue("Name", "Beta Tool");
		localized.SetValue("Description", "Beta");

		using (HPInfoScreen screen = Open())
		{
			Assert.Equal("IXVEVO Info Center", screen.Text);
			Assert.Equal(new[] { new Size(760, 100), new Size(760, 47) },
				screen.Controls.OfType<PictureBox>().Select(p => p.Image.Size));
			Assert.Equal(new[] { "alpha", "Beta Tool" }, Buttons(screen, "ButtonTxtArray").TakeWhile(b => b != null).Select(b => b.Text));
			Assert.All(Buttons(screen, "ButtonImgArray").Take(2), b => Assert.Contains(b, screen.Controls.Cast<Control>()));
		}
	}

	[Fact]
	public void ShowsTwelveToolsAtMostInRowsOfFour()
	{
		for (int i = 0; i < 13; i++)
			Register(MainKey, "tool" + i);

		using (HPInfoScreen screen = Open())
		{
			Button[] icons = Buttons(screen, "ButtonImgArray");
			Assert.Equal(12, icons.Count(b => b != null && screen.Controls.Contains(b)));
			Assert.Equal(new[] { new Point(45, 102), new Point(201, 102), new Point(45, 252), new Point(45, 402), new Point(513, 402) },
				new[] { 0, 1, 4, 8, 11 }.Select(i => icons[i].Location));
		}
	}

	[Fact]
	public void HoverShowsTheHoverImage()
	{
		Register(MainKey, "alpha");
		using (HPInfoScreen screen = Open())
		{
			Button icon = Buttons(screen, "ButtonImgArray")[0];
			Raise(icon, "OnMouseHover");
			Assert.Equal(new Size(32, 32), icon.Image.Size);
			Raise(icon, "OnMouseLeave");
			Assert.Equal(new Size(16, 16), icon.Image.Size);

			Button caption = Buttons(screen, "ButtonTxtArray")[0];
			Raise(caption, "OnMouseHover");
			Assert.Equal(new Size(32, 32), icon.Image.Size);
			Raise(caption, "OnMouseLeave");
			Assert.Equal(new Size(16, 16), icon.Image.Size);
		}
	}

	[Fact]
	public void ClickStartsTheToolWithItsParameters()
	{
		Register(MainKey, "alpha", "--new");
		Register(Wow6432Key, "beta");
		using (HPInfoScreen screen = Open())
		{
			Button[] captions = Buttons(screen, "ButtonTxtArray");
			Raise(Buttons(screen, "ButtonImgArray")[0], "OnClick");
			Assert.Equal("--new", Output("alpha"));
			Assert.Equal(Color.Purple, captions[0].ForeColor);

			Raise(captions[1], "OnClick");
			Assert.Equal("", Output("beta"));
			Assert.Equal(Color.Purple, captions[1].ForeColor);
		}
	}

	[Fact]
	public void SecondCopyExitsWhileTheFirstRuns()
	{
		string start = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../002_HPInfoCenterEx/start.sh"));
		using (Process first = Process.Start(start))
		{
			try
			{
				Thread.Sleep(3000);
				Assert.False(first.HasExited);
				using (Process second = Process.Start(start))
					Assert.True(second.WaitForExit(10000));
				Assert.False(first.HasExited);
			}
			finally
			{
				first.Kill();
			}
		}
	}
}
