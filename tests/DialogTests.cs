using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// The dialogs behind their OK buttons, the forms' resources, the bundled backgrounds and the Help
// menu's host programs (the stand-ins in stubs/HostPrograms).
public class DialogTests : IDisposable
{
	readonly Settings s = Settings.Instance;
	readonly ArrayList profiles = Settings.Instance.Profiles;
	readonly int selected = Settings.Instance.selectedProfile;
	readonly bool active = Settings.Instance.profilesActive;
	readonly string profilesFile = Settings.Instance.profilesFile, background = Settings.Instance.backgndFile;
	readonly float scale = Settings.Instance.bckgndPicScale;
	readonly string tmp = Path.GetTempFileName();

	public DialogTests()
	{
		s.Profiles = new ArrayList(profiles);
		s.profilesFile = tmp;
	}

	public void Dispose()
	{
		s.Profiles = profiles; s.selectedProfile = selected; s.profilesActive = active;
		s.profilesFile = profilesFile; s.backgndFile = background;
		s.bckgndPicScale = scale; s.ReloadBackground = false;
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
		f.MakeDefault(last);
		Assert.Same(p, s.Profiles[1]);
		Assert.Equal(1, s.selectedProfile);
		string xml = File.ReadAllText(tmp);
		Assert.Equal(xml.IndexOf("<Profile "), xml.IndexOf("<Profile Name=\"" + p.Name + "\""));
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
		Assert.False(create.CreateProfile(""));
		Assert.False(create.CreateProfile(((Profile)s.Profiles[1]).Name));
		Assert.Equal(count, s.Profiles.Count);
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

	[Fact]
	public void FormsFindEveryResourceTheyRead()
	{
		Check(typeof(PreviewForm), "bOpenDVD bPbackStop bPbackPlay pPbackPause bNextChapt bPrevChapt bRootMenu bAlignLeft bAlignCentre bAlignRight bPbackPlayBackwards bFind");
		Check(typeof(SUPPreviewForm), "bPrevSUP bNextChap");
		Check(typeof(ShiftTimeForm), "");
		Check(typeof(DvdWizardForm), "");
	}

	static void Check(Type form, string images)
	{
		ResourceManager rm = new ResourceManager(form);
		Assert.IsType<Icon>(rm.GetObject("$this.Icon"));
		foreach (string n in images.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			Assert.IsAssignableFrom<Image>(rm.GetObject(n + ".Image"));
	}

	[Fact]
	public void TheBundledBackgroundsLoadAfterReadingAnIfo()
	{
		string examples = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Examples");
		DVDinfo.Instance.ReadIFO(Path.Combine(examples, "VTS_01_1.IFO"));
		using (Bitmap b = new Bitmap(s.backgndFile)) Assert.Equal(480, b.Height);
		DVDinfo.Instance.ReadIFO(Path.Combine(examples, "VTS_01_0.IFO"));
		using (Bitmap b = new Bitmap(s.backgndFile)) Assert.Equal(576, b.Height);
	}

	[Fact]
	public void HelpOpensTheGuideInThePdfReaderAndAddressesInTheBrowser()
	{
		string path = Environment.GetEnvironmentVariable("PATH"), folder = Path.GetDirectoryName(Application.ExecutablePath);
		Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(folder, "../../../../stubs/HostPrograms")) + ":" + path);
		Environment.SetEnvironmentVariable("STANDIN_LOG", tmp);
		PreviewForm form = new PreviewForm();
		try
		{
			foreach (string handler in new[] { "miManual_Click", "miCheckForUpdates_Click" })
				typeof(PreviewForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
			for (int i = 0; i < 100 && File.ReadAllLines(tmp).Length < 2; i++) Thread.Sleep(50);
			string guide = Path.Combine(folder, "Documentation", "SubtitleCreator user guide.pdf");
			Assert.Contains("AcroRd32 " + guide, File.ReadAllLines(tmp));
			Assert.Contains("explorer http://www.updates.example/", File.ReadAllLines(tmp));
			Assert.True(File.Exists(guide));
		}
		finally
		{
			form.Dispose();
			Environment.SetEnvironmentVariable("PATH", path);
			Environment.SetEnvironmentVariable("STANDIN_LOG", null);
		}
	}
}
