/*
 * Drives the sign-in dialog and the friends connection against the test web fixture, then checks
 * what the program shows. The first test signs out, types a wrong and then a right password into
 * FrmLogOn, and checks that a second dialog signs in from the shared cookies without asking. The
 * second test hooks the browser's DocumentCompleted to rebuild a TreeView after each page. It then
 * edits the fixture's data and reconnects to see a friend's new status.
 */
using System.Globalization;
using System.Windows.Forms;
using Xunit;
using XBLFriendsClasses;

namespace XBLFriends.Tests
{
    /// <summary>
    /// Signing in and reading the friends list, through the program's classes against the
    /// stand-in site, as FrmMain joins them.
    /// </summary>
    [Collection("web")]
    public class ConnectTests
    {
        /// <summary>
        /// Shared by the "web" collection, so xUnit does not run these tests in parallel with other
        /// classes that use the same site.
        /// </summary>
        private readonly WebFixture _web;

        public ConnectTests(WebFixture web)
        {
            _web = web;
            // Set before any form is built, so the language.* strings compared below are the
            // English ones.
            language.Culture = CultureInfo.GetCultureInfo("en-US");
        }

        [Fact]
        public void SignInRefusesAWrongPasswordAsksAgainThenGivesTheGamertag()
        {
            // Signing out first makes the dialog ask for credentials instead of reusing cookies
            // left by an earlier test.
            _web.SignOut();
            var me = new XBLMyGamerTag();
            using (var logOn = new FrmLogOn(true, me))
            {
                logOn.Show();
                var ok = SettingsTests.control<Button>(logOn, "buttonOk");
                Assert.True(Ui.PumpUntil(() => ok.Enabled));
                // While it is asking, the dialog sits on screen, unlike the -10000 position
                // checked for the silent case below.
                Assert.True(logOn.Location.X >= 0);

                SettingsTests.control<TextBox>(logOn, "textBoxEmail").Text = WebFixture.EMAIL;
                SettingsTests.control<TextBox>(logOn, "textBoxPassword").Text = "wrong";
                ok.PerformClick();
                // A refused sign-in re-enables OK, fills labelMessage and leaves DialogResult at
                // None, so the dialog stays open for another try.
                Assert.True(Ui.PumpUntil(() => ok.Enabled));
                Assert.NotEqual(string.Empty, SettingsTests.control<Label>(logOn, "labelMessage").Text);
                Assert.Equal(DialogResult.None, logOn.DialogResult);

                SettingsTests.control<TextBox>(logOn, "textBoxPassword").Text = WebFixture.PASSWORD;
                ok.PerformClick();
                Assert.True(Ui.PumpUntil(() => logOn.DialogResult == DialogResult.OK));
                Assert.Equal(WebFixture.ME, me.GAMERTAG);
            }

            // Signed in by the shared cookies: no question, and nothing shown when minimized.
            var again = new XBLMyGamerTag();
            using (var logOn = new FrmLogOn(true, again))
            {
                logOn.Show();
                Assert.True(Ui.PumpUntil(() => logOn.DialogResult == DialogResult.OK));
                Assert.Equal(WebFixture.ME, again.GAMERTAG);
                // An X of -10000 puts the form off screen, so nothing shows when no question is
                // needed.
                Assert.Equal(-10000, logOn.Location.X);
            }
        }

        [Fact]
        public void FriendsPageFillsTheTreeAndFollowsTheDataFile()
        {
            // Signing in first lets connect reach the friends page without a sign-in step.
            _web.SignIn();
            var connection = new XBLConnectFriends();
            var tree = new TreeView();
            tree.ImageList = new ImageList();
            int pages = 0;
            // The test counts completed pages so it can wait for each load; the asserts rely on
            // FRIENDS already being filled when this handler runs.
            connection._webBrowser.DocumentCompleted += (s, e) =>
            {
                new XBLFillTreeView(connection.FRIENDS, tree).fillList();
                pages++;
            };
            Assert.Empty(connection.FRIENDS);

            connection.connect();
            Assert.True(Ui.PumpUntil(() => pages == 1));
            // The message counts 4 while the Online group holds 2 nodes, so the two figures are
            // not the same count.
            Assert.Equal(string.Format(language.FRIENDS_ONLINE, 4), connection.getFriendsOnlineMessage());
            Assert.Equal(language.GROUP_ONLINE + " (2)", tree.Nodes[language.GROUP_ONLINE].Text);
            TreeNode alice = tree.Nodes[language.GROUP_ONLINE].Nodes["Alice360"];
            Assert.Equal("Alice360 - Joinable - Campaign - Level 3", alice.Text);
            Assert.EndsWith(language.SCORE + " : 8520", alice.ToolTipText);
            Assert.Equal("DashKid - Score : 1500", tree.Nodes[language.GROUP_ONLINE].Nodes["DashKid"].Text);
            // fillList adds one image per friend to the tree's ImageList.
            Assert.Equal(connection.FRIENDS.Count, tree.ImageList.Images.Count);
            Assert.NotNull(tree.Nodes[language.GROUP_WAITING].Nodes["Carl"]);

            // After BusyBee goes offline in the data, the second page moves him to the offline
            // group and the online count drops from 4 to 3.
            _web.Edit(data => WebFixture.Gamer(data, "BusyBee").SetAttributeValue("status", "offline"));
            connection.connect();
            Assert.True(Ui.PumpUntil(() => pages == 2));
            Assert.Equal(language.GROUP_OFFLINE, connection.FRIENDS.getElementByGamerTag("BusyBee").STATUS);
            Assert.Equal(string.Format(language.FRIENDS_ONLINE, 3), connection.getFriendsOnlineMessage());
        }
    }
}
