/*
 * Turns the HTML of the friends page into an XBLFriendCollection. parseFriends cuts the page into
 * chunks, each ending at a </tbody>. parseOneFriend reads each chunk's fields in a fixed order
 * through getData, which shares one moving offset. It then derives the score, a cleaned
 * description, the current game and the in-game status from those strings. parseFriends adds to
 * the collection created in the constructor and returns it.
 */
using System;
using System.Collections.Generic;
using XBLFriendsClasses;
using System.Windows.Forms;

namespace XBLFriends
{
    /// <summary>
    /// This class is useful to parse the xbl friend's page
    /// </summary>
    public class XBLParse
    {
        private XBLFriendCollection _oFriends;
        private string _toParse;

        /// <summary>
        /// Default constructor
        /// </summary>
        public XBLParse(string toParse)
        {
            // "oFriends" empty is init
            _oFriends = new XBLFriendCollection();
            //Input html page, warning the datas must include 'xbcDataListLive..."
            _toParse = toParse;
        }

        /// <summary>
        /// Parse all friends
        /// In the protected parameter
        /// Exception : none
        /// </summary>
        public XBLFriendCollection parseFriends()
        {
            //find first element which describes a friend
            int i = _toParse.IndexOf("<tbody");

            // If there is no tbody, or no closing tag, a new empty collection is returned instead
            // of _oFriends.
            if (i == -1)
                return new XBLFriendCollection();

            //find last element which describes a friend
            int iEnd = _toParse.LastIndexOf("</tbody>");

            if (iEnd == -1)
                return new XBLFriendCollection();

            //find each element which describes a friend, and parse friend
            for (int j = i; j < iEnd; )
            {
                // Each chunk runs from j to the end of the next </tbody>, which is 8 characters
                // long. Example: for <tbody>A</tbody><tbody>B</tbody> the first chunk spans 0 to
                // 16. j then becomes 8, and the second chunk runs from 8 to 32, starting with the
                // previous closing tag. j is then 24, past iEnd 16, and the loop stops.
                int jtmp = _toParse.IndexOf("</tbody>", j + 1);

                if (jtmp == -1)
                    break;

                _oFriends.add(parseOneFriend(_toParse.Substring(j, jtmp - j + 8)));
                j = jtmp;
            }
            return _oFriends;
        }

        /// <summary>
        /// Parse one friend
        /// </summary>
        private XBLFriend parseOneFriend(string toParse)
        {
            // All getData calls below share this one offset, so the fields must be read in the
            // order they appear in the chunk: tile image, card link, gamertag text, score, status,
            // description.
            int iOffset = 0;

            XBLFriend oFriend = new XBLFriend();

            // These replacements let a plain <h4> match the status heading, turn line breaks into
            // the newlines that separate the game from the in-game status, and decode ampersands.
            toParse = toParse.Replace("<h4 class=\"XbcLiveText\">", "<h4>");
            toParse = toParse.Replace("&nbsp;", string.Empty);
            toParse = toParse.Replace("<br />", "\n");
            toParse = toParse.Replace("&amp;", "&");


            oFriend.GAMERTILE = getData(toParse, "src=\"", "\"", ref iOffset);
            oFriend.GAMERCARD.LINK = getData(toParse, "href=\"", "\"", ref iOffset);
            oFriend.GAMERCARD.GAMERCARD = getData(toParse, ">", "<", ref iOffset);
            oFriend.SCORE = getScore(getData(toParse, "<strong>", "<", ref iOffset));
            oFriend.STATUS = getData(toParse, "<h4>", "<", ref iOffset);
            oFriend.DESCRIPTION = getDescription(getData(toParse, "<p>", "</", ref iOffset));

            // Both values come from the cleaned description, so they depend on getDescription and
            // on the br replacement above.
            oFriend.PLAYINGGAME = getPlayingGame(oFriend.DESCRIPTION);
            oFriend.STATUSINGAME = getStatusInGame(oFriend.DESCRIPTION);

            return oFriend;
        }

        /// <summary>
        /// Get the data ... between 2 strings
        /// </summary>
        private string getData(string toParse, string start, string end, ref int since)
        {
            //Chercher debut de la donnee
            int i = toParse.IndexOf(start, since);
            // Case-sensitive search from since; a miss returns an empty string and leaves since
            // unchanged, so later fields still search from the last hit.
            if (i == -1) return string.Empty;
            i += start.Length;

            //Chercher fin de la donnee
            int iEnd = toParse.IndexOf(end, i);
            if (iEnd == -1) return string.Empty;
            // A multi-character end leaves its first character in the result, and TrimEnd removes
            // it: with end </ on <p>Online</p>, the substring is Online< and the result is Online.
            iEnd += end.Length - 1;

            since = iEnd;

            return toParse.Substring(i, iEnd - i).Trim().TrimEnd('<');
        }

        /// <summary>
        /// Parse the score
        /// </summary>
        private int getScore(string dataToParse)
        {
            int iScore = 0;
            try
            {
                // Empty or non-numeric text is caught and gives 0.
                iScore = int.Parse(dataToParse);
            }
            catch (Exception)
            {
            }

            return iScore;
        }

        /// <summary>
        /// Parse for the playing game
        /// </summary>
        private string getPlayingGame(string description)
        {
            string playingGame = string.Empty;

            // Only the first line of the description is the game line; the playing label and any
            // joinable text are removed from it.
            if (description.Contains(language.PLAYING_GAME))
            {
                int i = description.IndexOf("\n");
                if (i == -1)
                    playingGame = description;
                else
                    playingGame = description.Substring(0, i);

                if (playingGame.Contains(language.PLAYING_GAME))
                    playingGame = playingGame.Replace(language.PLAYING_GAME, string.Empty).Trim();
                else
                    playingGame = string.Empty;

                if (playingGame.Contains(language.JOINABLE))
                {
                    playingGame = playingGame.Replace(language.JOINABLE, string.Empty).Trim();
                    // Removes the dash together with the character next to it. Example: a first
                    // line of PLAYING_GAME + " Game X - " + JOINABLE is trimmed to Game X -, which
                    // ends with a dash, and dropping two characters leaves Game X.
                    if (playingGame.StartsWith("-"))
                        playingGame = playingGame.Substring(2);
                    else if (playingGame.EndsWith("-"))
                        playingGame = playingGame.Substring(0, playingGame.Length - 2);
                }
            }

            return playingGame;
        }

        /// <summary>
        /// Parse for the way he is playing
        /// </summary>
        private string getStatusInGame(string description)
        {
            string statusInGame = string.Empty;
            if (description.Contains(language.PLAYING_GAME))
            {
                // The in-game status is the second line, up to the first carriage return; a
                // one-line description leaves it empty.
                int i = description.IndexOf("\n");
                if (i != -1)
                {
                    statusInGame = description.Substring(i + 1);
                    i = statusInGame.IndexOf('\r');
                    if (i != -1)
                        statusInGame = statusInGame.Substring(0, i); 
                }
            }

            // This check sits outside the playing test, so any description that holds the joinable
            // text gets the prefix, giving for example JOINABLE - Solo.
            if (description.Contains(language.JOINABLE))
                statusInGame = language.JOINABLE + " - " + statusInGame;

            return statusInGame;
        }

        /// <summary>
        /// Parse description to remove html tags
        /// </summary>
        private string getDescription(string description)
        {
            // ************ Controle de description avec lien html
            int iStartDescription = description.IndexOf("<");

            // Removes the first tag, from the first < to the first >. Example: Visit <a href="x">my
            // site has < at 6 and > at 17, so Remove(6, 12) returns Visit my site.
            if (iStartDescription != -1)
            {
                // Il y a du Html dans la description, il faut l'enlever
                int iEndDescription = description.IndexOf(">");

                if (iEndDescription != -1)
                {
                    description = description.Remove(iStartDescription, iEndDescription - iStartDescription + 1);
                }
            }
            return description;
        }

    }
}
