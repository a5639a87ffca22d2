/*
 * Checks the profile dialogs, the find dialog, the background scale and the Help and Download
 * menus against the shared Settings.Instance singleton. The fields capture each setting a test may
 * change, and Dispose puts every one back, clears the shared search and deletes the temporary
 * file. The constructor gives each test a copy of the profile list and points profilesFile at that
 * file, so saves land there. HostPrograms reuses the same file as the log that the programs on the
 * adjusted PATH write to, one line per launch.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// The dialogs behind their OK buttons and the Help menu's host programs (the stand-ins in
// stubs/HostPrograms).
public class DialogTests : IDisposable
{
	readonly Settings s = Settings.Instance;
	/// <summary>
	/// The original list objects are kept here so that Dispose can reinstate them unchanged.
	/// </summary>
	readonly ArrayList profiles = Settings.Instance.Profiles, sites = Settings.Instance.SubtitleDownloads;
	readonly int selected = Settings.Instance.selectedProfile;
	readonly bool active = Settings.Instance.profilesActive;
	readonly string profilesFile = Settings.Instance.profilesFile, background = Settings.Instance.backgndFile;
	readonly float scale = Settings.Instance.bckgndPicScale;
	/// <summary>
	/// tmp is both the profiles file and the launch log; folder is the executable's directory, the
	/// base for the stub folder and the guide path.
	/// </summary>
	readonly string tmp = Path.GetTempFileName(), folder = Path.GetDirectoryName(Application.ExecutablePath);

	public DialogTests()
	{
		// A copy, so MakeDefault and DeleteProfile reorder and shrink it while the original list
		// stays intact for Dispose.
		s.Profiles = new ArrayList(profiles);
		s.profilesFile = tmp;
	}

	public void Dispose()
	{
		s.Profiles = profiles; s.SubtitleDownloads = sites; s.selectedProfile = selected; s.profilesActive = active;
		s.profilesFile = profilesFile; s.backgndFile = background;
		s.bckgndPicScale = scale; s.ReloadBackground = false;
		// A new SearchText sees the stored search, as FindTextStoresTheSearch shows, so setting it
		// here clears it for later tests.
		new SearchText().searchTerm = "";
		new SearchText().CaseSentitive = false;
		File.Delete(tmp);
	}

	[Fact]
	public void ManagesProfilesMakingOneTheDefaultAndDeletingOne()
	{
		ProfileManagerForm f = new ProfileManagerForm();
		int last = s.Profiles.Count - 1;
		Profile p = (Profile)s.Profiles[last];
		s.selectedProfile = last;
		// The default moves to index 1, and the selection, which pointed at it, follows it there.
		f.MakeDefault(last);
		Assert.Same(p, s.Profiles[1]);
		Assert.Equal(1, s.selectedProfile);
		string xml = File.ReadAllText(tmp);
		// The first <Profile element in the saved file must be the moved one, so the file was
		// rewritten in the new order.
		Assert.Equal(xml.IndexOf("<Profile "), xml.IndexOf("<Profile Name=\"" + p.Name + "\""));
		// Deleting the selected default must also reset the selection to 0 and switch profiles
		// off.
		Assert.True(f.DeleteProfile(1));
		Assert.False(s.Profiles.Contains(p));
		Assert.Equal(0, s.selectedProfile);
		Assert.False(s.profilesActive);
		Assert.DoesNotContain("Name=\"" + p.Name + "\"", File.ReadAllText(tmp));
	}

	[Fact]
	public void ProfileDialogsRefuseWhatReadProfilesCouldNotReadBack()
	{
		int count = s.Profiles.Count;
		CreateNewProfileForm create = new CreateNewProfileForm();
		// An empty name and a name already in the list are both refused, and nothing is added.
		Assert.False(create.CreateProfile(""));
		Assert.False(create.CreateProfile(((Profile)s.Profiles[1]).Name));
		Assert.Equal(count, s.Profiles.Count);
		// Only indices 0 and 1 remain, and deleting index 1 is then refused.
		s.Profiles.RemoveRange(2, count - 2);
		Assert.False(new ProfileManagerForm().DeleteProfile(1));
		Assert.Equal(2, s.Profiles.Count);
	}

	[Fact]
	public void FindTextStoresTheSearch()
	{
		new FindText().SetSearch("Needle", true);
		SearchText st = new SearchText();
		Assert.Equal("Needle", st.searchTerm);
		Assert.True(st.CaseSentitive);
	}

	[Fact]
	public void BackgroundFormatSetsTheScaleOfTheMenuAndReloads()
	{
		new BgndPicScale().SetScale(3);
		Assert.Equal(0.5625f, s.bckgndPicScale);
		Assert.True(s.ReloadBackground);
	}

	// Runs act on a main window with the host programs on PATH; returns what they were asked to open.
	string[] HostPrograms(int expected, Action<PreviewForm> act)
	{
		string path = Environment.GetEnvironmentVariable("PATH");
		// The stub folder is four levels above the build output and goes first on PATH, joined
		// with ':', so its programs are found before any others.
		Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(folder, "../../../../stubs/HostPrograms")) + ":" + path);
		Environment.SetEnvironmentVariable("STANDIN_LOG", tmp);
		PreviewForm form = new PreviewForm();
		try
		{
			act(form);
			// Launches finish on their own schedule, so this polls up to 100 times at 50 ms (about
			// 5 s) for the expected line count, then returns whatever lines exist.
			for (int i = 0; i < 100 && File.ReadAllLines(tmp).Length < expected; i++) Thread.Sleep(50);
			return File.ReadAllLines(tmp);
		}
		finally
		{
			// Runs even when act throws, so PATH and the log variable never leak into other tests.
			form.Dispose();
			Environment.SetEnvironmentVariable("PATH", path);
			Environment.SetEnvironmentVariable("STANDIN_LOG", null);
		}
	}

	[Fact]
	public void HelpOpensTheGuideInThePdfReaderAndAddressesInTheBrowser()
	{
		string[] opened = HostPrograms(2, form =>
		{
			// Both handlers are private and are invoked with a null sender.
			foreach (string handler in new[] { "miManual_Click", "miCheckForUpdates_Click" })
				typeof(PreviewForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
		});
		string guide = Path.Combine(folder, "Documentation", "SubtitleCreator user guide.pdf");
		Assert.Contains("AcroRd32 " + guide, opened);
		Assert.Contains("explorer http://www.updates.example/", opened);
		Assert.True(File.Exists(guide));
	}

	[Fact]
	public void DownloadSubtitlesOpensTheChosenSiteAndAnEmptyAddressNothing()
	{
		s.SubtitleDownloads = new ArrayList(sites) { new SubtitleDownload { Name = "No address", URL = "" } };
		string[] opened = HostPrograms(1, form =>
		{
			MenuItem download = (MenuItem)typeof(PreviewForm).GetField("miDownloadSubtitles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			// The empty-address item is clicked first and must launch nothing, so the single
			// expected line comes from item 1.
			download.MenuItems[sites.Count].PerformClick();
			download.MenuItems[1].PerformClick();
		});
		Assert.Equal(new[] { "explorer " + ((SubtitleDownload)sites[1]).URL }, opened);
	}
}
