/*
 * Checks how XBLParse turns a friends page into XBLFriend objects. Each test builds table rows
 * shaped like the site's, wraps them in a page, and reads the fields parseFriends extracts,
 * including missing and malformed values.
 */
using System.Globalization;
using Xunit;
using XBLFriendsClasses;

namespace XBLFriends.Tests
{
    /// <summary>
    /// XBLParse's rules, on friends pages written the way the site writes them.
    /// </summary>
    public class ParseTests
    {
        public ParseTests()
        {
            // language.DASHBOARD is compared below, so the culture is fixed first.
            language.Culture = CultureInfo.GetCultureInfo("en-US");
        }

        /// <summary>
        /// Builds one tbody per friend: a tile image, a gamertag link with an escaped ampersand, an
        /// optional strong score (left out when score is null), then a status heading and a
        /// paragraph line.
        /// </summary>
        private static string friend(string tile, string tag, string score, string status, string p)
        {
            return "<tbody>\n<tr><td class=\"XbcGamerTile\"><img src=\"" + tile + "\" alt=\"\" /></td>\n"
                + "<td class=\"XbcGamerTag\"><a href=\"http://live.xbox.com/en-US/profile/profile.aspx?pp=0&amp;GamerTag=" + tag + "\">" + tag + "</a><br />"
                + (score == null ? "" : "<strong>" + score + "</strong>") + "</td>\n"
                + "<td class=\"XbcGamerPresence\"><h4 class=\"XbcLiveText\">" + status + "</h4><p>" + p + "</p></td></tr>\n</tbody>\n";
        }

        private static XBLFriendCollection parse(params string[] friends)
        {
            return new XBLParse("<html><body><table>" + string.Concat(friends) + "</table></body></html>").parseFriends();
        }

        [Fact]
        public void ReadsEachFriendsFieldsInOrder()
        {
            var friends = parse(
                friend("/tiles/a.png", "Alice360", "8520", "Online", "Playing Halo 3 - Joinable<br />Campaign - Level 3"),
                friend("http://tiles.example/b.png", "Old Timer", "31000", "Offline", "Visit <a href=\"http://x.example\">my site</a> now"));

            Assert.Equal(2, friends.Count);
            XBLFriend alice = friends[0];
            // A relative tile path gets the site's host put in front, while an absolute one, as
            // for the second friend, is kept.
            Assert.Equal("http://live.xbox.com/tiles/a.png", alice.GAMERTILE);
            // The escaped ampersand in the link comes back decoded.
            Assert.Equal("http://live.xbox.com/en-US/profile/profile.aspx?pp=0&GamerTag=Alice360", alice.GAMERCARD.LINK);
            Assert.Equal("Alice360", alice.GAMERCARD.GAMERCARD);
            Assert.Equal(8520, alice.SCORE);
            Assert.Equal("Online", alice.STATUS);
            Assert.Equal("Halo 3", alice.PLAYINGGAME);
            // The game is the text before " - Joinable", and the line break becomes " - " in the
            // in-game status.
            Assert.Equal("Joinable - Campaign - Level 3", alice.STATUSINGAME);

            XBLFriend old = friends[1];
            Assert.Equal("http://tiles.example/b.png", old.GAMERTILE);
            Assert.Equal("Old Timer", old.GAMERCARD.GAMERCARD);
            Assert.Equal("Offline", old.STATUS);
            // A paragraph that is not a "Playing" line leaves the game and the in-game status
            // empty.
            Assert.Equal(string.Empty, old.PLAYINGGAME);
            Assert.Equal(string.Empty, old.STATUSINGAME);
        }

        [Fact]
        public void GameLineWithoutJoinableOrInGameStatus()
        {
            XBLFriend dash = parse(friend("/d.png", "DashKid", "1500", "Online", "Playing Xbox 360 Dashboard"))[0];
            // The dashboard name is replaced by the localized DASHBOARD text, with no in-game
            // status.
            Assert.Equal(language.DASHBOARD, dash.PLAYINGGAME);
            Assert.Equal(string.Empty, dash.STATUSINGAME);

            XBLFriend joinable = parse(friend("/n.png", "NewGuy", "900", "Online", "Playing Call of Duty 4 - Joinable"))[0];
            Assert.Equal("Call of Duty 4", joinable.PLAYINGGAME);
            // With Joinable and no second line, the status keeps the dash after it.
            Assert.Equal("Joinable -", joinable.STATUSINGAME);
        }

        [Fact]
        public void AScoreThatIsMissingOrNotANumberIsZeroAndTheNextFieldsStillRead()
        {
            var friends = parse(
                friend("/c.png", "Carl", null, "Pending", "Looking for a team"),
                friend("/e.png", "Elder", "n/a", "Away", ""));

            // A missing score element and a non-numeric score both give 0, and the status and
            // description after them still parse.
            Assert.Equal(0, friends[0].SCORE);
            Assert.Equal("Pending", friends[0].STATUS);
            Assert.Equal("Looking for a team", friends[0].DESCRIPTION);
            Assert.Equal(0, friends[1].SCORE);
            Assert.Equal("Away", friends[1].STATUS);
        }

        [Fact]
        public void APageWithoutFriendsGivesAnEmptyCollection()
        {
            // A page with no friend rows yields an empty collection rather than an error.
            Assert.Empty(new XBLParse("<html><body><p>Sign in</p></body></html>").parseFriends());
        }
    }
}
