/*
 * Holds a code page number paired with its descriptive name.
 */
namespace SubtitleCreator {
	public struct CodePageDef {
		public int CodePage;
		public string Name;

		public CodePageDef(int CodePageNumber, string Description) {
			CodePage = CodePageNumber;
			Name = Description;
		}
	}
}
