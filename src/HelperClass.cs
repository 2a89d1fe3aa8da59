using System;
using System.Linq;
using System.Windows.Forms;
// regular expressions
using System.Text.RegularExpressions;
using Diagdata.Model;

namespace Diagdata
{
    /// <summary>
    /// Search helpers shared by text and tree views for plain, whole-word and pattern searches.
    /// </summary>
    public static class HelperClass
    {
        /// <summary>
        /// Rebuilt on every IndexOfWord call; the field only keeps the last pattern and is not safe
        /// to share across threads.
        /// </summary>
        static Regex myRegex = null;
        /// <summary>
        /// do not search for a word, only accept the string when the string matches complete
        /// </summary>
        /// <param name="searchIn">the text to search in</param>
        /// <param name="searchFor">the text to search for</param>
        /// <param name="stringCompType">enum that this is a compare-operation for strings</param>
        /// <returns></returns>
        public static int IndexOfWord(string searchIn, string searchFor,            //looks for searchFor in the text searchIn from the start; comparison type see stringCompType
                                        StringComparison stringCompType, bool bRegExp)
        {
            // Always searches forward from index 0.
            return IndexOfWord(searchIn, searchFor, 0, stringCompType, false, bRegExp);

        }


        /// <summary>
        /// do not search for a word, only accept the string when the string matches complete 
        /// </summary>
        /// <param name="searchIn">the text to search in</param>
        /// <param name="searchFor">the text to search for</param>
        /// <param name="startPos">position where to start search</param>
        /// <param name="stringCompType">enum that this is a compare-operation for strings</param>
        /// <param name="upwards">searches backwards if true</param>
        /// <returns></returns>
        public static int IndexOfWord(string searchIn, string searchFor,            //looks for searchFor in the text searchIn, starts at startPost; comparison type see stringCompType, upwards for backwards search
                                        int startPos, StringComparison stringCompType,bool upwards, bool bRegExp)
        {
            // word boundaries are not used - the "findall" uses split with spaces so escaping them won't work here

            string patternMatch;
            RegexOptions searchOptions = RegexOptions.None;

            // Only OrdinalIgnoreCase enables case-insensitive matching; other ignore-case
            // comparison types are treated as case-sensitive.
            if (stringCompType == StringComparison.OrdinalIgnoreCase)
            {
                searchOptions |= RegexOptions.IgnoreCase;
            }
            if (upwards)
            {
                // With RightToLeft, Match(searchIn, startPos) looks only at text before startPos,
                // which gives the upward search.
                searchOptions |= RegexOptions.RightToLeft;
            }

            // Pattern mode uses searchFor unchanged; an invalid pattern finds nothing.
            if (bRegExp)
            {
                // just use the regex
                patternMatch = searchFor;
            }
            else
            {
                // Trimming first means "abc " matches the word abc; an all-space search becomes
                // empty and then matches at the first whitespace-bounded position.
                searchFor = searchFor.Trim();       // makes the FindNext/LastIndexOf behave as it normally would, i.e. ignoring the trailing spaces
                searchFor = Regex.Escape(searchFor);
                // The lookarounds require whitespace or a text edge on both sides, e.g. "foo"
                // matches in "a foo b" but not in "foobar" or "foo.".
                searchFor = "(?<![\\S])" + searchFor + "(?![\\S])";
                patternMatch = searchFor;
            }
            try
            {
                myRegex = new Regex(patternMatch,
                           searchOptions);
            }
            catch (ArgumentException)
            {
                return -1;
            }

            Match match = myRegex.Match(searchIn,startPos);
            if (match.Success)
                return match.Index;
            else
                return -1;
        }

        /// <summary>
        /// selects between word/non-word search and upward/downward search
        /// </summary>
        /// <param name="searchIn">the text to search in</param>
        /// <param name="searchFor">the text to search for</param>
        /// <param name="startPos">position where to start search</param>
        /// <param name="stringCompType">enum that this is a compare-operation for strings</param>
        /// <param name="onlyWord">determines if this should be a onlyword search or not</param>
        /// <param name="upwards">determines if searching should be forward or backwards</param>
        /// <returns></returns>
        public static int IndexOfString(string searchIn, string searchFor,          //looks for searchFor in the text searchIn, starts at startPost, comparison type see stringCompType;
                                        int startPos, StringComparison stringCompType, bool onlyWord, bool upwards, bool bRegExp)    // select between word search and non-word-search
        {
            // Pattern searches also go through IndexOfWord, since plain IndexOf cannot evaluate
            // them; onlyWord is ignored in that case.
            if (onlyWord | bRegExp)
            {
                return (IndexOfWord(           searchIn, searchFor, startPos,stringCompType, upwards, bRegExp));
            }
            else
            {
                if (upwards)
                {
                    // LastIndexOf searches from startPos toward the start; startPos must lie
                    // inside searchIn or it throws.
                    return (  searchIn.LastIndexOf(searchFor, startPos, stringCompType));
                }
                else
                {
                    // A startPos beyond the text length throws ArgumentOutOfRangeException.
                    return (  searchIn.IndexOf(    searchFor, startPos, stringCompType));
                }
            }
        }

        /// <summary>
        /// selects between word/non-word search and upward/downward search
        /// </summary>
        /// <param name="searchIn">the tree to search in</param>
        /// <param name="startPos">node where to start search</param>
        /// <param name="searchFor">the text to search for</param>
        /// <param name="stringCompType">enum that this is a compare-operation for strings</param>
        /// <param name="onlyWord">determines if this should be a onlyword search or not</param>
        /// <param name="upwards">determines if searching should be forward or backwards</param>
        /// <returns></returns>
        public static TreeNode NodeOfString(TreeView searchIn, TreeNode startPos, string searchFor,          //looks for searchFor in the nodes of searchIn, starts at startPos, comparison type see stringCompType;
                                        StringComparison stringCompType, bool onlyWord, bool upwards, bool bRegExp)    // select between word search and non-word-search
        {

            // Returns the first node from startPos onward whose own text matches, or null when the
            // tree end is reached; startPos itself is checked first.
            bool found = false;
            string[] temp;

            do
            {
                // define temporary separator for easy splitting
                char[] separator = new char[] { '@' };
                string treeSeparator = searchIn.PathSeparator;
                // Swaps in '@' so the last path segment is the node's own text; a node text
                // containing '@' is cut at the last one.
                searchIn.PathSeparator = separator[0].ToString();
                temp = startPos.FullPath.Split(separator);
                // Restores the caller's separator right away so the tree's visible behaviour is
                // unchanged.
                searchIn.PathSeparator = treeSeparator;
                
                // search the last string
                if (temp.Length>0)
                {
                    if (onlyWord | bRegExp)
                    {
                        // Only the node text is searched, never the full path, so ancestors do not
                        // cause matches.
                        if (-1!=IndexOfWord(temp[temp.Length - 1], searchFor,0, stringCompType, false, bRegExp))
                        {
                            found = true;
                        }
                    }
                    else
                    {
                        if (-1 != temp[temp.Length - 1].IndexOf(searchFor, 0, stringCompType))
                        {
                            found = true;
                        }
                    }
                }

                
                // search in next or previous entry otherwise
                if (!found)
                {
                    if (upwards)
                    {
                        // PrevTreeNode and NextTreeNode are extension methods of this program that
                        // walk the tree in display order.
                        startPos = startPos.PrevTreeNode();
                    }
                    else
                    {
                        startPos = startPos.NextTreeNode();
                    }
                    // stops searching if no more items are on the tree
                    if (startPos == null)
                    {
                        // Used only to leave the loop; the null startPos returned tells the caller
                        // nothing was found.
                        found = true;
                    }
                }
            } while (!found);

            return (startPos);
        }

    }
}
