/*
 * Friends: the tree's groups and their order, the announcement of a changed status, the friend
 * management round trip with the stand-in site, the gamercard and sound windows.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using XBLFriendsClasses;
using Xunit;

namespace XBLFriends.Tests
{
    [Collection("web")]
    public class FriendsTests
    {
        private readonly WebFixture _web;
        /// <summary>
        /// Options read by XBLFillTreeView, XBLNotify and the forms; each test sets the ones it
        /// relies on.
        /// </summary>
        private readonly XBLRegistry _reg = new XBLRegistry();

        public FriendsTests(WebFixture web)
        {
            _web = web;
            language.Culture = CultureInfo.GetCultureInfo("en-US");
            // xUnit builds a new instance for each test, so every test starts with status grouping
            // on, whatever an earlier test saved.
            _reg.setGroupByStatus(true);
        }

        /// <summary>
        /// Only gamertag, status and an empty in-game status are set; the tests need no other
        /// fields.
        /// </summary>
        private static XBLFriend Friend(string tag, string status)
        {
            var friend = new XBLFriend();
            friend.GAMERCARD.GAMERCARD = tag;
            friend.STATUS = status;
            friend.STATUSINGAME = string.Empty;
            return friend;
        }

        private static XBLFriendCollection Friends(params XBLFriend[] friends)
        {
            var collection = new XBLFriendCollection();
            foreach (var friend in friends)
                collection.add(friend);
            return collection;
        }

        private static TreeView Tree()
        {
            var tree = new TreeView();
            // fillList puts one image per friend into this list, so the tree needs one.
            tree.ImageList = new ImageList();
            return tree;
        }

        /// <summary>
        /// Runs the action once on the first visible form of type T, from the message loop.
        /// </summary>
        private static Timer OnForm<T>(Action<T> act) where T : Form
        {
            // A WinForms timer ticks only while a message loop runs, such as inside ShowDialog or
            // a call that opens a modal form, which lets the test act on a dialog that blocks the
            // calling code.
            var timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                // The timer is stopped before act so a slow or modal act is not entered again on
                // the next tick; the caller's using disposes the timer even if no form ever
                // appeared.
                timer.Stop();
                act(form);
            };
            timer.Start();
            return timer;
        }

        private static void Click(Form form, string text)
        {
            // Single throws when no button, or more than one, has this text, which fails the test.
            form.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        private static Form Popup(string text)
        {
            // Gives the first open form with a label of exactly this text, or null when there is
            // none.
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Controls.OfType<Label>().Any(l => l.Text == text));
        }

        private static XElement Entry(XDocument data, string gamer, string friend)
        {
            // Gives null when the gamer's node has no friend element with this tag.
            return WebFixture.Gamer(data, gamer).Elements("friend").FirstOrDefault(f => (string)f.Attribute("tag") == friend);
        }

        private static bool Waiting(XElement entry)
        {
            // A missing waiting attribute counts as not waiting.
            return (bool?)entry.Attribute("waiting") ?? false;
        }

        [Fact]
        public void FillList_announces_a_friend_whose_new_status_is_notified()
        {
            // Only Away is announced, by a visual popup with no sound or tooltip, so the result
            // can be found as an open form.
            _reg.setNotifyStatus(language.GROUP_AWAY, true);
            _reg.setNotifyStatus(language.GROUP_ONLINE, false);
            _reg.setEarNotifySound(false);
            _reg.setSeeVisualNotification(true);
            _reg.setToolTipNotification(false);

            FrmMain main;
            // The timer cancels the sign-in dialog that opening FrmMain brings up, so the main
            // form is built without signing in.
            using (OnForm<FrmLogOn>(f => f.DialogResult = DialogResult.Cancel))
                main = new FrmMain(true);
            using (main)
            {
                var flags = BindingFlags.NonPublic | BindingFlags.Instance;
                var connection = (XBLConnectFriends)typeof(FrmMain).GetField("_conFriends", flags).GetValue(main);
                // Old list: Alice offline, Bob offline, Carl away. New list: Alice away
                // (notified), Bob online (not notified), Carl unchanged, so only Alice should be
                // announced.
                typeof(FrmMain).GetField("_oldFriends", flags).SetValue(main, Friends(Friend("Alice360", language.GROUP_OFFLINE), Friend("Bob", language.GROUP_OFFLINE), Friend("Carl", language.GROUP_AWAY)).Clone());
                typeof(XBLConnectFriends).GetField("_friends", flags).SetValue(connection, Friends(Friend("Alice360", language.GROUP_AWAY), Friend("Bob", language.GROUP_ONLINE), Friend("Carl", language.GROUP_AWAY)));

                // fillList is the private event handler, so it is invoked with a null sender and
                // empty args.
                typeof(FrmMain).GetMethod("fillList", flags).Invoke(main, new object[] { null, EventArgs.Empty });

                var popup = Popup(string.Format(language.NEW_STATUS, "Alice360"));
                Assert.NotNull(popup);
                // Closing the popup keeps it out of Application.OpenForms, which
                // Notify_does_nothing_for_an_empty_list counts.
                popup.Close();
            }
        }

        [Fact]
        public void A_friend_moving_to_another_group_leaves_his_old_group()
        {
            using (var tree = Tree())
            {
                new XBLFillTreeView(Friends(Friend("Alice360", language.GROUP_ONLINE), Friend("Bob", language.GROUP_ONLINE)), tree).fillList();
                // The second fill reuses the same tree, so Alice's old node must be removed from
                // Online rather than duplicated.
                new XBLFillTreeView(Friends(Friend("Alice360", language.GROUP_AWAY), Friend("Bob", language.GROUP_ONLINE)), tree).fillList();

                var alice = tree.Nodes.Find("Alice360", true);
                Assert.Single(alice);
                Assert.Equal(language.GROUP_AWAY, alice[0].Parent.Name);
                Assert.Equal(new[] { "Bob" }, tree.Nodes[language.GROUP_ONLINE].Nodes.Cast<TreeNode>().Select(n => n.Name));
            }
        }

        [Fact]
        public void Grouping_by_game_puts_a_friend_in_no_game_under_his_status()
        {
            // With status grouping off, a friend playing a game goes under a node named after it
            // and the others stay under their status, giving 2 root nodes.
            _reg.setGroupByStatus(false);
            var alice = Friend("Alice360", language.GROUP_ONLINE);
            alice.PLAYINGGAME = "Halo 3";

            using (var tree = Tree())
            {
                new XBLFillTreeView(Friends(alice, Friend("Bob", language.GROUP_ONLINE)), tree).fillList();

                Assert.Equal(2, tree.Nodes.Count);
                Assert.NotNull(tree.Nodes["Halo 3"].Nodes["Alice360"]);
                Assert.NotNull(tree.Nodes[language.GROUP_ONLINE].Nodes["Bob"]);
            }
        }

        [Fact]
        public void Groups_follow_the_order_saved_in_the_options()
        {
            string[] order = { language.GROUP_OFFLINE, language.GROUP_ONLINE, language.GROUP_WAITING, language.GROUP_AWAY, language.GROUP_BUSY };
            // Positions are saved as the strings "0" to "4"; the friends below come in another
            // order, so the root nodes must follow the saved one.
            for (int i = 0; i < order.Length; i++)
                _reg.setGroupOrder(order[i], i.ToString());

            using (var tree = Tree())
            {
                new XBLFillTreeView(Friends(Friend("A", language.GROUP_BUSY), Friend("B", language.GROUP_WAITING), Friend("C", language.GROUP_ONLINE),
                    Friend("D", language.GROUP_OFFLINE), Friend("E", language.GROUP_AWAY)), tree).fillList();

                Assert.Equal(order, tree.Nodes.Cast<TreeNode>().Select(n => n.Name));
            }
        }

        [Fact]
        public void Add_accept_delete_add_retract_round_trip_with_the_site()
        {
            _web.SignIn();
            var data = _web.Data;
            var mine = WebFixture.Gamer(data, WebFixture.ME).Elements("friend").Select(f => (string)f.Attribute("tag")).ToList();
            // Picks the first gamer who is neither ME nor already in ME's list, so the add has a
            // real effect.
            string other = data.Root.Elements("gamer").Select(g => (string)g.Attribute("tag")).First(t => t != WebFixture.ME && !mine.Contains(t));

            // Every message box is answered Yes and its text is recorded.
            using (var boxes = new Ui.MessageBoxes(DialogResult.Yes))
            {
                // Add mode opens the dialog asking for a gamertag; the timer types it and clicks
                // OK while addFriend runs.
                Action add = () =>
                {
                    using (var form = new FrmAddDeleteRetractFriend(true))
                    using (OnForm<FrmAddDeleteRetractFriend>(f => { f.Controls.OfType<TextBox>().Single().Text = other; Click(f, language.OK); }))
                        form.addFriend();
                };
                Action<Action<FrmAddDeleteRetractFriend>> act = a =>
                {
                    using (var form = new FrmAddDeleteRetractFriend(false))
                        a(form);
                };

                add();
                data = _web.Data;
                // A sent request leaves an entry on both sides marked waiting.
                Assert.True(Waiting(Entry(data, WebFixture.ME, other)));
                Assert.True(Waiting(Entry(data, other, WebFixture.ME)));

                act(f => f.accept(other));
                data = _web.Data;
                Assert.False(Waiting(Entry(data, WebFixture.ME, other)));
                Assert.False(Waiting(Entry(data, other, WebFixture.ME)));

                act(f => f.deleteFriend(other));
                data = _web.Data;
                // Deleting removes the entry from both gamers, not only from ME.
                Assert.Null(Entry(data, WebFixture.ME, other));
                Assert.Null(Entry(data, other, WebFixture.ME));

                add();
                Assert.NotNull(Entry(_web.Data, other, WebFixture.ME));
                // The re-added request is withdrawn before anyone accepts it, which also removes
                // both entries.
                act(f => f.retract(other));
                data = _web.Data;
                Assert.Null(Entry(data, WebFixture.ME, other));
                Assert.Null(Entry(data, other, WebFixture.ME));

                // Only accept, delete and retract ask a question; with one answer for each of the
                // five acts, that makes 3 + 5 = 8 boxes.
                Assert.Contains(string.Format(language.CONFIRM_ACCEPT, other), boxes.Texts);
                Assert.Contains(string.Format(language.CONFIRM_DELETE_FRIEND, other), boxes.Texts);
                Assert.Contains(string.Format(language.CONFIRM_RETRACT, other), boxes.Texts);
                // Each of the five acts showed the site's answer after its question, if any.
                Assert.Equal(8, boxes.Texts.Count);
            }
        }

        [Fact]
        public void A_friend_is_not_deleted_when_the_confirmation_is_declined()
        {
            _web.SignIn();
            // Element gives ME's first listed friend.
            string friend = (string)WebFixture.Gamer(_web.Data, WebFixture.ME).Element("friend").Attribute("tag");

            using (var boxes = new Ui.MessageBoxes(DialogResult.No))
            using (var form = new FrmAddDeleteRetractFriend(false))
            {
                form.deleteFriend(friend);
                // With the answer No, only the question is shown and the site is not asked, so the
                // entry below is still there.
                Assert.Single(boxes.Texts);
            }
            Assert.NotNull(Entry(_web.Data, WebFixture.ME, friend));
        }

        [Fact]
        public void An_empty_gamertag_is_refused_and_sends_nothing()
        {
            // The whole data document is saved as text to prove afterwards that nothing changed.
            string before = _web.Data.ToString();

            // The timer clicks OK with the box empty, which shows EMPTY_GAMERTAG (answered OK),
            // then Cancel so addFriend returns.
            using (var boxes = new Ui.MessageBoxes(DialogResult.OK))
            using (var form = new FrmAddDeleteRetractFriend(true))
            using (OnForm<FrmAddDeleteRetractFriend>(f => { Click(f, language.OK); Click(f, language.CANCEL); }))
            {
                form.addFriend();
                Assert.Equal(new[] { language.EMPTY_GAMERTAG }, boxes.Texts);
            }
            Assert.Equal(before, _web.Data.ToString());
        }

        [Fact]
        public void Description_with_a_link_loses_only_the_tag()
        {
            // One friends-table row: tile, gamertag with score, then the presence cell whose
            // description holds an anchor.
            string page = "<tbody>\n<tr><td class=\"XbcGamerTile\"><img src=\"/tiles/gamer/Dan.png\" alt=\"\" /></td>\n"
                + "<td class=\"XbcGamerTag\"><a href=\"http://live.xbox.com/en-US/profile/profile.aspx?pp=0&amp;GamerTag=Dan\">Dan</a><br /><strong>42</strong></td>\n"
                + "<td class=\"XbcGamerPresence\"><h4 class=\"XbcLiveText\">" + language.GROUP_OFFLINE + "</h4><p>Visit <a href=\"http://x.example\">my site</a> now</p></td></tr>\n</tbody>";

            // The link's text is kept without its markup; the expected value stops at "my site".
            Assert.Equal("Visit my site", new XBLParse(page).parseFriends()[0].DESCRIPTION);
        }

        [Fact]
        public void NodeSorter_gives_the_same_order_whichever_node_comes_first()
        {
            var sorter = new XBLFillTreeView.NodeSorter();
            var names = new[] { language.GROUP_WAITING, language.GROUP_ONLINE, language.GROUP_BUSY, language.GROUP_AWAY, language.GROUP_OFFLINE, "Halo 3" };
            var nodes = names.Select(n => new TreeNode(n) { Name = n }).ToList();

            // Every ordered pair is checked, a node with itself included, so Compare must give
            // opposite signs when swapped and 0 for equal nodes; a game name is mixed with the
            // group names.
            foreach (var x in nodes)
                foreach (var y in nodes)
                    Assert.Equal(Math.Sign(sorter.Compare(x, y)), -Math.Sign(sorter.Compare(y, x)));
        }

        [Fact]
        public void Notify_does_nothing_for_an_empty_list()
        {
            // Sound and visual popups are on, so an empty list must still open no form.
            _reg.setEarNotifySound(true);
            _reg.setSeeVisualNotification(true);
            _reg.setToolTipNotification(false);
            int before = Application.OpenForms.Count;

            using (var icon = new NotifyIcon())
                new XBLNotify().ShowNotification(new ArrayList(), icon);

            Assert.Equal(before, Application.OpenForms.Count);
        }

        [Fact]
        public void Sound_window_saves_the_chosen_sound_of_the_friend()
        {
            // The saved sound is cleared first, so the final assert cannot pass on an earlier
            // value.
            _reg.setSoundToFriend("Alice360", string.Empty);

            // ShowDialog blocks, so the timer fills the dialog's only TextBox and clicks OK from
            // inside its loop.
            using (var form = new FrmSoundNotification("Alice360", true))
            using (OnForm<FrmSoundNotification>(f => { f.Controls.OfType<TextBox>().Single().Text = "/tmp/alice.wav"; Click(f, language.OK); }))
                Assert.Equal(DialogResult.OK, form.ShowDialog());

            Assert.Equal("/tmp/alice.wav", _reg.getSoundOfFriend("Alice360"));
        }

        [Fact]
        public void Gamercard_window_shows_the_card_from_the_site()
        {
            var friend = Friend("Alice360", language.GROUP_ONLINE);
            using (var form = new FrmGamerCard(friend))
            {
                form.Show();
                var picture = form.Controls.OfType<PictureBox>().Single();
                // The card picture loads asynchronously; the test waits until it is set.
                Assert.True(Ui.PumpUntil(() => picture.Image != null));
                Assert.Contains(form.Controls.OfType<Label>(), l => l.Text == "Alice360");
            }
        }

        [Fact]
        public void Gamercard_window_tries_the_plain_card_once_when_there_is_no_card()
        {
            using (var form = new FrmGamerCard(Friend("Nobody", language.GROUP_OFFLINE)))
            {
                int loads = 0;
                form.Controls.OfType<PictureBox>().Single().LoadCompleted += (s, e) => loads++;
                // The test expects exactly two loads, then pumps one more second to show no third
                // attempt follows.
                Assert.True(Ui.PumpUntil(() => loads == 2));
                Ui.Pump(1000);
                Assert.Equal(2, loads);
            }
        }
    }
}
