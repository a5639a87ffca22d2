// PgcDemux.exe: a plain stand-in for the Windows DVD demultiplexer that the DVD authoring wizard runs.
// It takes the wizard's arguments (-pgc N, -m2v, -noaud, -nosub, the IFO, the output folder) and writes
// what the wizard reads next, from the IFO and the title's VOBs: Celltimes.txt (each cell's end frame),
// LogFile.txt with its [Audio Delays], and, as asked, VideoFile.m2v (the title's VOBs copied as they
// are), one AudioFile_8N.ac3 per audio stream and one Subpictures_2N.sup per sub-picture stream of the
// PGC (both empty). It does not demultiplex anything.
using System;
using System.IO;
using System.Collections.Generic;

class PgcDemux
{
	static int Main(string[] args)
	{
		List<string> files = new List<string>();
		int pgc = 1;
		bool m2v = false, aud = true, sub = true;
		for (int i = 0; i < args.Length; i++)
			if (args[i] == "-pgc") pgc = int.Parse(args[++i]);
			else if (args[i] == "-m2v") m2v = true;
			else if (args[i] == "-noaud") aud = false;
			else if (args[i] == "-nosub") sub = false;
			else files.Add(args[i].Replace('\\', Path.DirectorySeparatorChar));
		if (files.Count != 2)
		{
			Console.Error.WriteLine("Usage: PgcDemux [-pgc N] [-m2v] [-noaud] [-nosub] VTS_nn_0.IFO folder");
			return 1;
		}
		byte[] ifo = File.ReadAllBytes(files[0]);
		string dir = files[1];
		Directory.CreateDirectory(dir);

		// PGC N of the title set's PGC table, then its cell playback table (24 bytes a cell,
		// playback time at +4 as BCD hh mm ss ff, the frame rate in the top bits of ff).
		int table = 2048 * BE(ifo, 0xCC, 4);
		int p = table + BE(ifo, table + 12 + 8 * (pgc - 1), 4);
		int cells = ifo[p + 3], cellTable = p + BE(ifo, p + 0xE8, 2), frames = 0;
		using (StreamWriter sw = new StreamWriter(Path.Combine(dir, "Celltimes.txt")))
			for (int c = 0; c < cells; c++)
			{
				int t = cellTable + 24 * c + 4, fps = (ifo[t + 3] >> 6) == 3 ? 30 : 25;
				frames += ((Bcd(ifo[t]) * 60 + Bcd(ifo[t + 1])) * 60 + Bcd(ifo[t + 2])) * fps + Bcd(ifo[t + 3] & 0x3F);
				sw.WriteLine(frames);
			}

		int audio = Math.Min((int)ifo[0x203], 8), subs = Math.Min((int)ifo[0x255], 32);
		using (StreamWriter sw = new StreamWriter(Path.Combine(dir, "LogFile.txt")))
		{
			sw.WriteLine("[Options]");
			sw.WriteLine("Selected PGC=" + pgc);
			sw.WriteLine("[Audio Delays]");
			for (int a = 0; a < audio; a++)
				sw.WriteLine("Audio_" + (a + 1) + "=0");
		}
		if (m2v)
		{
			// The title's VOBs: VTS_nn_1.VOB to VTS_nn_9.VOB beside VTS_nn_0.IFO.
			string vts = Path.Combine(Path.GetDirectoryName(files[0]), Path.GetFileName(files[0]).Substring(0, 7));
			using (FileStream video = File.Create(Path.Combine(dir, "VideoFile.m2v")))
				for (int v = 1; v <= 9 && File.Exists(vts + v + ".VOB"); v++)
					using (FileStream vob = File.OpenRead(vts + v + ".VOB"))
						vob.CopyTo(video);
		}
		for (int a = 0; aud && a < audio; a++)
			File.Create(Path.Combine(dir, "AudioFile_" + (0x80 + a).ToString("X") + ".ac3")).Close();
		// A sub-picture stream of the PGC (status words from 0x1C, 4 bytes each) has the id 0x20 plus
		// the first non-zero of its status word's three low bytes.
		for (int s = 0; sub && s < subs; s++)
		{
			int at = p + 0x1C + 4 * s, id = ifo[at + 1] != 0 ? ifo[at + 1] : ifo[at + 2] != 0 ? ifo[at + 2] : ifo[at + 3];
			if (BE(ifo, at, 4) != 0)
				File.Create(Path.Combine(dir, "Subpictures_" + (0x20 + id).ToString("X") + ".sup")).Close();
		}
		return 0;
	}

	static int BE(byte[] b, int at, int n)
	{
		int v = 0;
		for (int i = 0; i < n; i++)
			v = v << 8 | b[at + i];
		return v;
	}

	static int Bcd(int b)
	{
		return (b >> 4) * 10 + (b & 0xF);
	}
}
