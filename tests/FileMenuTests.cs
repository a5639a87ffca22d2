/*
 * Drives the startup installer option, subtitle opening, drag and drop, IFO browsing and Exit
 * through PreviewForm, partly by reflection on its private members. The Settings, DVDinfo and
 * Subtitles singletons are shared by the whole process, so the fields capture the values the tests
 * change and Dispose puts them back, rereads the IFO and empties the subtitle list. Each test gets
 * its own temporary directory. Start must set InputSRTFile before it builds and shows the form,
 * because the new window then shows that file, as the drop test's first assertions expect.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// The command line's help and installer option and the File menu: one test for each item, through the
// program's own code as Main joins it.
public class FileMenuTests : IDisposable
{
	/// <summary>
	/// Static is included so that the same flags also find the static Main in the installer test.
	/// </summary>
	const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
	/// <summary>
	/// A new Guid for each test object, so tests never share or collide on files.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "filemenutests-" + Guid.NewGuid().ToString("N"));
	readonly string bin = Path.GetDirectoryName(Application.ExecutablePath);
	/// <summary>
	/// These values are read when the test object is built, before any test changes them, and
	/// Dispose writes them back.
	/// </summary>
	readonly Settings settings = Settings.Instance;
	readonly string srt = Settings.Instance.InputSRTFile, sup = Settings.Instance.OutputSUPFile, ifo = Settings.Instance.InputIFOFile;
	readonly bool checkForChanges = Settings.Instance.CheckForChanges;
	PreviewForm form;

	public FileMenuTests() { Directory.CreateDirectory(dir); }

	public void Dispose()
	{
		// form stays null when a test never calls Start, as in the installer test.
		if (form != null) form.Dispose();
		settings.InputSRTFile = srt;
		settings.OutputSUPFile = sup;
		settings.InputIFOFile = ifo;
		// Rereading the original IFO undoes the frame size that OpensTheIfoThatTheWizardNames
		// switches to NTSC.
		DVDinfo.Instance.ReadIFO(ifo);
		settings.CheckForChanges = checkForChanges;
		// Reset so that the next file opened replaces the list instead of being joined to it.
		settings.AddSubtitles = false;
		// Reading an empty stream leaves the shared subtitle list with no lines.
		Subtitles.Instance.ReadSubtitles(new StreamReader(new MemoryStream()), false, 0);
		Directory.Delete(dir, true);
	}

	// As Main: the window with the file named on the command line.
	void Start(string file)
	{
		settings.InputSRTFile = file;
		form = new PreviewForm();
		form.Show();
	}

	string Write(string name, string text)
	{
		string path = Path.Combine(dir, name);
		File.WriteAllText(path, text);
		return path;
	}

	/// <summary>
	/// Handlers take (sender, EventArgs); a null sender is enough for the handlers called here.
	/// </summary>
	void Call(string method) { typeof(PreviewForm).GetMethod(method, Any).Invoke(form, new object[] { null, EventArgs.Empty }); }

	T Field<T>(string name) { return (T)typeof(PreviewForm).GetField(name, Any).GetValue(form); }

	/// <summary>
	/// In this list, column 1 holds the number, 2 the start time and 5 the text, as the assertions
	/// read them.
	/// </summary>
	ListView List { get { return Field<ListView>("listViewEx1"); } }

	[Fact]
	public void HandsAPackageToTheInstaller()
	{
		// The old PATH is kept so that the finally block can restore it even when an assertion
		// fails.
		string path = Environment.GetEnvironmentVariable("PATH"), log = Path.Combine(dir, "log");
		// The stubs folder is four levels up from the executable's folder and goes first in PATH,
		// separated by ':' as on Unix, so msiexec.exe is found there first.
		Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(bin, "../../../../stubs/HostPrograms")) + ":" + path);
		Environment.SetEnvironmentVariable("STANDIN_LOG", log);
		try
		{
			// Main gets a /U= option whose file name contains quotes, as a real command line
			// might.
			typeof(PreviewForm).GetMethod("Main", Any).Invoke(null, new object[] { new[] { "/U=" + dir + "/my \"setup\".msi" } });
			// The installer runs in another process, so the test polls up to 100 times 50 ms,
			// about 5 s, until the log holds a whole line ending in a newline.
			for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).EndsWith("\n")); i++) Thread.Sleep(50);
			// The quotes are gone from the name: 'my "setup".msi' is passed on as 'my setup.msi'
			// after /i.
			Assert.Equal("msiexec.exe /i " + dir + "/my setup.msi\n", File.ReadAllText(log));
		}
		finally
		{
			Environment.SetEnvironmentVariable("PATH", path);
			Environment.SetEnvironmentVariable("STANDIN_LOG", null);
		}
	}

	[Fact]
	public void OpensMicroDvdSubtitlesAtTheRateOfTheirFirstLine()
	{
		Start(null);
		// The first line sets the frame rate: frame 240 at 23.976 fps is 240 / 23.976 = 10.010 s,
		// so the start shows 00:00:10,010.
		form.OpenSubtitleFile(Write("clip.sub", "{1}{1}23.976\n{240}{264}One\n"));
		Assert.Equal("00:00:10,010", List.Items[0].SubItems[2].Text);
		// Any file that starts with '{' is MicroDVD.
		form.OpenSubtitleFile(Write("clip.txt", "{1}{1}25\n{250}{275}Two\n"));
		// At 25 fps frame 250 is exactly 10 s, even though the file ends in .txt.
		Assert.Equal(new[] { "00:00:10,000", "Two" }, new[] { List.Items[0].SubItems[2].Text, List.Items[0].SubItems[5].Text });
	}

	DragEventArgs Drag(string file, int keys, DragDropEffects allowed)
	{
		// As Mono's drop brings a file: FileDrop holds the names, FileName the first one.
		DataObject data = new DataObject();
		data.SetData(DataFormats.FileDrop, new[] { file });
		data.SetData("FileName", file);
		// Keys is a WinForms key-state mask: 4 is Shift and 8 is Ctrl. The effect starts as None
		// so that only the form's handler can set it.
		return new DragEventArgs(data, keys, 0, 0, allowed, DragDropEffects.None);
	}

	DragDropEffects DragOver(string file, int keys, DragDropEffects allowed)
	{
		DragEventArgs e = Drag(file, keys, allowed);
		// OnDragEnter is protected on Control, so it is called by reflection to raise DragEnter on
		// the list itself.
		typeof(Control).GetMethod("OnDragEnter", Any).Invoke(List, new object[] { e });
		return e.Effect;
	}

	[Fact]
	public void DropsASubtitleFileToOpenItOrWithCtrlToJoinIt()
	{
		Start(Write("a.srt", "1\n00:00:01,000 --> 00:00:02,000\nOne\n\n"));
		string b = Write("b.srt", "1\n00:00:01,000 --> 00:00:02,000\nTwo\n\n");
		DragDropEffects all = DragDropEffects.Copy | DragDropEffects.Link;
		// No key with Link allowed gives Link, which opens; Ctrl gives Copy, which joins;
		// Ctrl+Shift goes back to Link. Copy is the fallback when Link is not allowed, and a .txt
		// file gets None.
		Assert.Equal(DragDropEffects.Link, DragOver(b, 0, all));
		Assert.Equal(DragDropEffects.Copy, DragOver(b, 0, DragDropEffects.Copy));
		Assert.Equal(DragDropEffects.Copy, DragOver(b, 8, all));
		Assert.Equal(DragDropEffects.Link, DragOver(b, 8 | 4, all));
		Assert.Equal(DragDropEffects.None, DragOver(Write("c.txt", ""), 8, all));

		// A drop with Ctrl joins b.srt to the open a.srt.
		typeof(Control).GetMethod("OnDragDrop", Any).Invoke(List, new object[] { Drag(b, 8, all) });
		Assert.Equal(new[] { "One", "Two" }, List.Items.Cast<ListViewItem>().Select(i => i.SubItems[5].Text));
		// The join leaves the AddSubtitles setting off, so the next open still replaces.
		Assert.False(settings.AddSubtitles);
		Assert.Equal("SubtitleCreator " + settings.VersionNumber + " (2 lines)", form.Text);
		// A drop without Ctrl replaces the list with b.srt alone.
		typeof(Control).GetMethod("OnDragDrop", Any).Invoke(List, new object[] { Drag(b, 0, all) });
		Assert.Equal("Two", List.Items.Cast<ListViewItem>().Single().SubItems[5].Text);
	}

	[Fact]
	public void OpensTheIfoThatTheWizardNames()
	{
		Start(null);
		// The handler takes the IFO path from InputIFOFile, where the wizard would have put it.
		settings.InputIFOFile = Path.Combine(bin, "Examples", "VTS_01_1.IFO");
		form.IDButtonBrowseRef_Click(null, EventArgs.Empty);
		Assert.Equal(480, DVDinfo.Instance.VideoSizeY);
		// The list's position changes with the frame's height; for this 480-line IFO the test
		// expects it at 488.
		Assert.Equal(488, List.Top);
		Assert.EndsWith("NTSC720x480.JPG", settings.backgndFile);
	}

	[Fact]
	public void ExitAsksToSaveOnlyWhenTheSubtitlesChangedAndTheCheckIsOn()
	{
		string text = "1\n00:00:01,000 --> 00:00:02,000\nOne\n\n", file = Write("movie.srt", text);
		settings.CheckForChanges = true;
		Start(file);
		// CheckForChanges is on, but nothing changed, so the window closes and the shared
		// reference to it is cleared.
		Field<MenuItem>("miExit").PerformClick();
		Assert.True(form.IsDisposed);
		Assert.Null(settings.myPreviewForm);

		settings.CheckForChanges = false;
		Start(file);
		// Making the text bold marks a change, but with the check off Exit neither asks nor saves,
		// so the file keeps its text.
		Call("miBold_Click");
		Assert.True(Field<bool>("SubtitleTextHasChanged"));
		Field<MenuItem>("miExit").PerformClick();
		Assert.True(form.IsDisposed);
		Assert.Equal(text, File.ReadAllText(file));

		// A deleted subtitle is a change: Yes saves the file without it.
		settings.CheckForChanges = true;
		Start(Write("two.srt", text + "2\n00:00:03,000 --> 00:00:04,000\nTwo\n\n"));
		Call("miDeleteSub_Click");
		// MessageBoxes.Answer, as used here, answers each box with the given result and returns
		// their texts: exactly one box is asked.
		Assert.Equal(new[] { "Save changes?" }, MessageBoxes.Answer(DialogResult.Yes, () => Field<MenuItem>("miExit").PerformClick()));
		Assert.True(form.IsDisposed);
		// Start has set InputSRTFile to two.srt, the file that the Yes answer saved.
		Assert.DoesNotContain("One", File.ReadAllText(settings.InputSRTFile));
	}
}
