// batchupdateifo.exe: a plain stand-in for the Windows IFO updater that the DVD authoring wizard runs
// to put the new movie into the original DVD's menus. It takes the wizard's arguments (-o"original
// IFO" -a"authored IFO" -u) and updates the original IFO, and its .BUP when there is one, with the
// authored IFO's stream attributes (video, audio and sub-picture, 0x200 to 0x316); nothing else.
using System;
using System.IO;

class BatchUpdateIFO
{
	static int Main(string[] args)
	{
		string original = null, authored = null;
		foreach (string arg in args)
			if (arg.StartsWith("-o")) original = arg.Substring(2).Replace('\\', Path.DirectorySeparatorChar);
			else if (arg.StartsWith("-a")) authored = arg.Substring(2).Replace('\\', Path.DirectorySeparatorChar);
		if (original == null || authored == null)
		{
			Console.Error.WriteLine("Usage: BatchUpdateIFO -o\"original.IFO\" -a\"authored.IFO\" [-u]");
			return 1;
		}
		byte[] from = File.ReadAllBytes(authored);
		foreach (string ifo in new string[] { original, Path.ChangeExtension(original, "BUP") })
			if (File.Exists(ifo))
			{
				byte[] to = File.ReadAllBytes(ifo);
				Array.Copy(from, 0x200, to, 0x200, 0x316 - 0x200);
				File.WriteAllBytes(ifo, to);
			}
		return 0;
	}
}
