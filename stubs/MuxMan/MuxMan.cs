// MuxMan.exe: a plain stand-in for the Windows DVD multiplexer that the DVD authoring wizard runs.
// It takes the wizard's arguments (the project file, -l log file, -run), reads the project and writes
// the new DVD into its Destination Folder: VTS_01_1.VOB (the project's stream files one after the
// other, not multiplexed) and VTS_01_0.IFO / .BUP (only the video standard and the languages of the
// audio and sub-picture streams, at their places in a title set IFO), and lists what it did in the log.
using System;
using System.IO;
using System.Collections.Generic;

class MuxMan
{
	static int Main(string[] args)
	{
		string project = null, log = null;
		for (int i = 0; i < args.Length; i++)
			if (args[i] == "-l") log = Fix(args[++i]);
			else if (args[i] != "-run") project = Fix(args[i]);
		if (project == null)
		{
			Console.Error.WriteLine("Usage: MuxMan project.mxp [-l logfile] [-run]");
			return 1;
		}
		string dest = null, item = "";
		List<string> files = new List<string>(), audio = new List<string>(), subs = new List<string>();
		byte[] ifo = new byte[2048];
		foreach (string raw in File.ReadAllLines(project))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (eq < 0)
				continue;
			string key = line.Substring(0, eq), value = line.Substring(eq + 1);
			if (key == "Item" && !value.EndsWith("Play")) item = value;
			else if (key == "Destination Folder") dest = Fix(value);
			else if (key == "File") files.Add(Fix(value));
			else if (key == "Standard" && value == "PAL") ifo[0x200] = 0x10;
			else if (key == "Language" && item == "Audio Stream") audio.Add(value);
			else if (key == "Language" && item == "Sub-Picture Stream") subs.Add(value);
		}
		Directory.CreateDirectory(dest);
		using (StreamWriter sw = new StreamWriter(log ?? Path.Combine(dest, "muxmanlog")))
		{
			using (FileStream vob = File.Create(Path.Combine(dest, "VTS_01_1.VOB")))
				foreach (string f in files)
				{
					sw.WriteLine("Muxing " + f);
					using (FileStream s = File.OpenRead(f))
						s.CopyTo(vob);
				}
			// Title set IFO: audio count at 0x202 and 8-byte attributes from 0x204, sub-picture
			// count at 0x254 and 6-byte attributes from 0x256, the language code at +2 of each.
			System.Text.Encoding.ASCII.GetBytes("DVDVIDEO-VTS").CopyTo(ifo, 0);
			ifo[0x203] = (byte)audio.Count;
			for (int a = 0; a < audio.Count; a++)
				System.Text.Encoding.ASCII.GetBytes(audio[a]).CopyTo(ifo, 0x206 + 8 * a);
			ifo[0x255] = (byte)subs.Count;
			for (int s = 0; s < subs.Count; s++)
			{
				ifo[0x256 + 6 * s] = 1;
				System.Text.Encoding.ASCII.GetBytes(subs[s]).CopyTo(ifo, 0x258 + 6 * s);
			}
			File.WriteAllBytes(Path.Combine(dest, "VTS_01_0.IFO"), ifo);
			File.WriteAllBytes(Path.Combine(dest, "VTS_01_0.BUP"), ifo);
			sw.WriteLine("Done: " + files.Count + " streams into " + dest);
		}
		return 0;
	}

	static string Fix(string path)
	{
		return path.Replace('\\', Path.DirectorySeparatorChar);
	}
}
