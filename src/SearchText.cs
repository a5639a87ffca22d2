using System;


namespace SubtitleCreator
{
   /// <summary>
   /// Search phrase and case option are static, so every SearchText instance shares and overwrites
   /// the same settings.
   /// </summary>
   public  class SearchText 
	{
       private static string SearchTerm = "";
      private static bool SearchCaseSentitive;



        public SearchText()
		{
        
		}

        /// <summary>
        /// stores the entity of search phrase
        /// </summary>
        public string searchTerm
        {
            get
            {
                return SearchTerm;
            }
            set
            {
                SearchTerm = value;
            }
        }
        /// <summary>
        /// stores if search requires to be case-sentive or not
        /// </summary>
        public bool CaseSentitive
        {
            get
            {
                return SearchCaseSentitive;
            }
            set
            {
                SearchCaseSentitive = value;
            }
        }

        /// <summary>
        /// function to find the subtitle containing stored text in searchTerm
        /// </summary>
        /// <param name="StartIndex">starting subtitle id to be used for the search</param>
        /// <returns>subtitle id of the search result</returns>
        public int FindSubtitle(int StartIndex)
        {
            // Stays -1 when no subtitle matches, which is what callers get back.
            int foundIndex = -1;
            string searchText = "";
            if (SearchCaseSentitive)
            {
                searchText = SearchTerm;
            }
            else
            {
                // Lowercasing both phrase and subtitle text makes the comparison ignore case.
                searchText = SearchTerm.ToLower();
            }

            // ToLower has already run above, so a null phrase fails before this check is reached.
            if (searchText == null) {
                return foundIndex;
            }

            Subtitles subs = Subtitles.Instance;
            // search from given position till end of file
            for (int i = StartIndex; i < subs.GetNoOfSubtitles(); i++)
            {
                string searchInText;
                if (SearchCaseSentitive)
                {
                    searchInText = subs.GetSubtitleText(i);
                }
                else
                {
                    searchInText = subs.GetSubtitleText(i).ToLower();
                }
               
                int idx = searchInText.IndexOf(searchText, 0, searchInText.Length);
                if( idx >= 0 )
                {
                    foundIndex = i;
                    break;
                }
            }

            // if not found till end of file then search from begining of file.
            if (foundIndex == -1)
            {
                // Wraps round to the start; StartIndex is scanned again, so a match there is found
                // on either pass.
                for (int i = 0; i <= StartIndex && i < subs.GetNoOfSubtitles(); i++)
                {
                    string searchInText;
                    if (SearchCaseSentitive)
                    {
                        searchInText = subs.GetSubtitleText(i);
                    }
                    else
                    {
                        searchInText = subs.GetSubtitleText(i).ToLower();
                    }

                    // An empty phrase matches at position 0, so the first subtitle scanned is
                    // returned.
                    int idx = searchInText.IndexOf(searchText, 0, searchInText.Length);
                    if (idx >= 0)
                    {
                        foundIndex = i;
                        break;
                    }
                }
            }
            return foundIndex;
        }
    }
}
