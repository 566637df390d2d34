/*
 * Drives the message screens end to end against the local site. Each test seeds the data file,
 * signs in, then either opens FrmXBLOutlook or calls XBLViewMessages and XBLSendMessage directly.
 * It pumps the Windows Forms loop until the asynchronous page work shows a result, then checks
 * both the controls and what the site wrote back to the data file. Reply and forward marks live in
 * the registry, so the constructor clears them for the three seeded messages. A timer answers
 * message boxes and records their texts, so flows with confirmations run unattended.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using XBLFriendsClasses;
using Xunit;

namespace XBLFriends.Tests
{
    /// <summary>
    /// The message jobs through FrmXBLOutlook, XBLViewMessages and XBLSendMessage against the
    /// stand-in site, then the parsing rules they rest on. Each test starts from the same three
    /// messages of PlayerOne and no messages for the others.
    /// </summary>
    [Collection("web")]
    public class MessagesTests
    {
        /// <summary>
        /// Shared by every class in the "web" collection, so data edits and sign-in state carry
        /// over between tests unless the constructor resets them.
        /// </summary>
        private readonly WebFixture _web;
        /// <summary>
        /// Uses the same per-user registry keys the form reads for reply and forward marks; the
        /// flags outlive each test, hence the reset below.
        /// </summary>
        private readonly XBLRegistry _reg = new XBLRegistry();

        public MessagesTests(WebFixture web)
        {
            _web = web;
            // The asserts compare against English literals, and buttons are found by their
            // localized text, so the culture must be fixed before any form is built.
            language.Culture = CultureInfo.GetCultureInfo("en-US");
            web.Edit(d =>
            {
                // Clears the messages of every gamer, not only PlayerOne, so mail sent to Alice360
                // or BusyBee by an earlier test does not break the Single() checks.
                d.Root.Elements("gamer").Elements("message").Remove();
                // Message 1 is unread with a two-line body, 2 is read and a voice message, and 3
                // is read.
                WebFixture.Gamer(d, WebFixture.ME).Add(
                    Message(1, "Alice360", "Game tonight?", "12/18/2026", "10:15", false, false, "Line one\nLine two"),
                    Message(2, "BusyBee", "Listen to this", "12/17/2026", "21:40", true, true, "Voice message attached."),
                    Message(3, "Old Timer", "Thanks for the game", "12/16/2026", "08:05", true, false, "Good game"));
            });
            // xUnit builds a new instance per test but the registry persists, so a reply on 2 or a
            // forward on 3 from one test would otherwise show in the next.
            for (int mx = 1; mx <= 3; mx++)
            {
                _reg.setReply(WebFixture.ME, mx, false);
                _reg.setForward(WebFixture.ME, mx, false);
            }
            // Sign-in returns at once if the shared cookie store is already signed in.
            web.SignIn();
        }

        /// <summary>
        /// The read and voice flags are written as lowercase "true"/"false", the form the read
        /// checks below expect back; the body is the element's text.
        /// </summary>
        private static XElement Message(int mx, string from, string subject, string date, string time, bool read, bool voice, string body)
        {
            return new XElement("message", new XAttribute("mx", mx), new XAttribute("from", from), new XAttribute("subject", subject),
                new XAttribute("date", date), new XAttribute("time", time), new XAttribute("read", read ? "true" : "false"),
                new XAttribute("voice", voice ? "true" : "false"), body);
        }

        private XElement[] MessagesOf(string tag)
        {
            // Loads the data file afresh on each call, so it shows what the site has written since
            // the test began.
            return WebFixture.Gamer(_web.Data, tag).Elements("message").ToArray();
        }

        /// <summary>
        /// Only gamertags are set on the friends. The tests pass an empty string as the third
        /// argument to land on the inbox, and a gamertag to land on a new message with that
        /// recipient filled in.
        /// </summary>
        private static FrmXBLOutlook Open(string to, params string[] friends)
        {
            var collection = new XBLFriendCollection();
            foreach (string tag in friends)
            {
                var friend = new XBLFriend();
                friend.GAMERCARD.GAMERCARD = tag;
                collection.add(friend);
            }
            var me = new XBLMyGamerTag();
            me.GAMERTAG = WebFixture.ME;
            var form = new FrmXBLOutlook(collection, me, to);
            // Showing the form creates its handles and starts its page loads; the caller disposes
            // it.
            form.Show();
            return form;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls recursively by Name; Single throws, failing the test, when
            // no control or more than one matches.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static ListView OpenInbox(Form form)
        {
            var list = Find<ListView>(form, "list");
            // Waits for the fetch to fill the list with the three seeded rows and fails after the
            // default wait if it never does.
            Assert.True(Ui.PumpUntil(() => list.Items.Count == 3));
            return list;
        }

        private static string[] Row(ListViewItem item)
        {
            // The item's own text comes first, so index 0 is the mark column, followed by sender,
            // subject and date.
            return item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
        }

        /// <summary>
        /// A tray icon with FrmMain's first two menu items, the second being the messages item.
        /// </summary>
        private static NotifyIcon Tray()
        {
            var icon = new NotifyIcon();
            icon.ContextMenuStrip = new ContextMenuStrip();
            icon.ContextMenuStrip.Items.Add("XBLFriends");
            // The count writes its text to the item at index 1; the first item only puts it at
            // that index.
            icon.ContextMenuStrip.Items.Add(language.SEE_MY_MESSAGES);
            return icon;
        }

        [Fact]
        public void CountShowsUnreadAndTotalOnTheLinkAndTheTrayItem()
        {
            var link = new LinkLabel();
            var icon = Tray();
            var view = new XBLViewMessages();

            // The count runs asynchronously and shows unread/total, here 1/3 because only message
            // 1 is unread.
            view.count(link, icon);
            Assert.True(Ui.PumpUntil(() => link.Text == "See my messages (1/3)"));
            Assert.Equal(link.Text, icon.ContextMenuStrip.Items[1].Text);

            // With message 1 marked read there are 0 unread of 3; the second count on the same
            // view sees the change.
            _web.Edit(d => WebFixture.Gamer(d, WebFixture.ME).Elements("message").First().SetAttributeValue("read", "true"));
            view.count(link, icon);
            Assert.True(Ui.PumpUntil(() => link.Text == "See my messages (0/3)"));
        }

        [Fact]
        public void InboxListsSenderSubjectDateUnreadAndMarks()
        {
            // The forward flag on message 3 gives its row the forward mark, while message 2 shows
            // the voice mark and message 1 an empty mark.
            _reg.setForward(WebFixture.ME, 3, true);
            using (var form = Open(string.Empty))
            {
                var list = OpenInbox(form);

                // The date column joins the date and time attributes with one space.
                Assert.Equal(new[] { "", "Alice360", "Game tonight?", "12/18/2026 10:15" }, Row(list.Items[0]));
                Assert.Equal(new[] { "♪", "BusyBee", "Listen to this", "12/17/2026 21:40" }, Row(list.Items[1]));
                Assert.Equal(new[] { "↪", "Old Timer", "Thanks for the game", "12/16/2026 08:05" }, Row(list.Items[2]));
                // Only the unread message 1 is bold.
                Assert.Equal(new[] { true, false, false }, list.Items.Cast<ListViewItem>().Select(i => i.Font.Bold));
            }
        }

        [Fact]
        public void SelectingAMessageShowsItsBodyAndMarksItRead()
        {
            using (var form = Open(string.Empty))
            {
                var list = OpenInbox(form);
                var body = Find<TextBox>(form, "body");

                list.Items[0].Selected = true;

                // The body box stays empty until the fetch returns, so its length signals when to
                // check.
                Assert.True(Ui.PumpUntil(() => body.Text.Length > 0));
                // The stored newline arrives as Environment.NewLine in the text box.
                Assert.Equal("Line one" + Environment.NewLine + "Line two", body.Text);
                Assert.False(list.Items[0].Font.Bold);
                // Opening the message marks it read on the site, not only in the list.
                Assert.Equal("true", (string)MessagesOf(WebFixture.ME)[0].Attribute("read"));
            }
        }

        [Fact]
        public void DeleteAsksThenRemovesTheMessageEverywhere()
        {
            // This reply flag lets the last assert show that deleting message 2 also clears its
            // registry flag.
            _reg.setReply(WebFixture.ME, 2, true);
            using (var form = Open(string.Empty))
            using (var boxes = new Ui.MessageBoxes(DialogResult.Yes))
            {
                var list = OpenInbox(form);
                list.Items[1].Selected = true;
                // The result is not asserted; waiting for the body only lets the selection settle
                // before the delete.
                Ui.PumpUntil(() => Find<TextBox>(form, "body").Text.Length > 0);

                Find<Button>(form, language.DELETE).PerformClick();

                // Both boxes are answered Yes in turn: first the confirmation, then the deletion
                // notice.
                Assert.True(Ui.PumpUntil(() => boxes.Texts.Count == 2));
                Assert.Equal(new[] { language.CONFIRM_DELETE_MESSAGE, "The message was deleted." }, boxes.Texts);
                // BusyBee's message 2 is gone from the list and from the data file, leaving
                // messages 1 and 3.
                Assert.Equal(new[] { "Alice360", "Old Timer" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                Assert.Equal(new[] { "1", "3" }, MessagesOf(WebFixture.ME).Select(m => (string)m.Attribute("mx")));
                Assert.False(_reg.isReply(WebFixture.ME, 2));
            }
        }

        [Fact]
        public void NewMessageToOneFriendLandsInHisMessages()
        {
            using (var form = Open("Alice360"))
            using (var boxes = new Ui.MessageBoxes(DialogResult.OK))
            {
                Assert.Equal("Alice360", Find<TextBox>(form, "recipients").Text);
                Find<TextBox>(form, "message").Text = "Ready at eight";

                Find<Button>(form, language.SEND).PerformClick();

                Assert.True(Ui.PumpUntil(() => boxes.Texts.Count == 1));
                Assert.Equal("Your message has been sent.", boxes.Texts[0]);
                var sent = MessagesOf("Alice360").Single();
                // The subject equals the message text, the sender is the signed-in gamer, and the
                // new message is unread.
                Assert.Equal(new[] { "PlayerOne", "Ready at eight", "false" }, new[] { "from", "subject", "read" }.Select(a => (string)sent.Attribute(a)));
                Assert.Equal("Ready at eight", sent.Value);
            }
        }

        [Fact]
        public void NewMessageToTwoPickedFriendsLandsInEach()
        {
            using (var form = Open("EMPTY", "Alice360", "BusyBee"))
            using (var boxes = new Ui.MessageBoxes(DialogResult.OK))
            {
                var toButton = Find<Button>(form, language.TO);
                foreach (int i in new[] { 0, 1 })
                {
                    // Each click on To opens its context menu of friends in collection order;
                    // clicking item i adds that tag, and the menu is closed before the next pick.
                    toButton.PerformClick();
                    toButton.ContextMenuStrip.Items[i].PerformClick();
                    toButton.ContextMenuStrip.Close();
                }
                // The box holds only the picked tags joined by a semicolon, with no trace of the
                // "EMPTY" argument.
                Assert.Equal("Alice360;BusyBee", Find<TextBox>(form, "recipients").Text);
                Find<TextBox>(form, "message").Text = "Team night\nat eight";

                Find<Button>(form, language.SEND).PerformClick();

                Assert.True(Ui.PumpUntil(() => boxes.Texts.Count == 1));
                Assert.Equal("Your message has been sent.", boxes.Texts[0]);
                foreach (string tag in new[] { "Alice360", "BusyBee" })
                    Assert.Equal("Team night\nat eight", MessagesOf(tag).Single().Value);
            }
        }

        [Fact]
        public void ReplyGoesToTheSenderAndMarksTheMessage()
        {
            using (var form = Open(string.Empty))
            using (var boxes = new Ui.MessageBoxes(DialogResult.OK))
            {
                OpenInbox(form).Items[0].Selected = true;
                Find<Button>(form, language.REPLY).PerformClick();
                // Reply takes the sender of the selected message as the recipient.
                Assert.Equal("Alice360", Find<TextBox>(form, "recipients").Text);
                Find<TextBox>(form, "message").Text = "Yes";
                Find<Button>(form, language.SEND).PerformClick();

                Assert.True(Ui.PumpUntil(() => boxes.Texts.Count == 1));
                Assert.Equal("Yes", MessagesOf("Alice360").Single().Value);

                // Back to the inbox by a click on the bar's first button.
                var bar = form.Controls.OfType<OutlookStyleControls.OutlookBar>().Single();
                // OnMouseClick is protected, so it is called through reflection; a y of half the
                // button height lands inside the bar's first button.
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, bar.ButtonHeight / 2, 0) });
                Assert.Equal(language.INBOX, form.Text);
                // Sending the reply set the reply flag on message 1, so its row now shows the
                // reply mark.
                Assert.Equal("↩", OpenInbox(form).Items[0].Text);
            }
        }

        [Fact]
        public void RowsGiveReadUnreadAndVoice()
        {
            // A fourth message, unread and voice, covers the combination the seeded three lack.
            _web.Edit(d => WebFixture.Gamer(d, WebFixture.ME).Add(Message(4, "DashKid", "Hi", "12/15/2026", "07:00", false, true, "Hi")));
            var messages = new XBLMessageCollection();

            new XBLViewMessages().getMessages(messages);

            // getMessages fills the given collection asynchronously, so the count is polled.
            Assert.True(Ui.PumpUntil(() => messages.Count == 4));
            // NUMBER follows the mx attribute, READED the read flag and VOCAL the voice flag, row
            // by row.
            Assert.Equal(new[] { 1, 2, 3, 4 }, messages.Cast<XBLMessage>().Select(m => m.NUMBER));
            Assert.Equal(new[] { false, true, true, false }, messages.Cast<XBLMessage>().Select(m => m.READED));
            Assert.Equal(new[] { false, true, false, true }, messages.Cast<XBLMessage>().Select(m => m.VOCAL));
        }

        [Fact]
        public void DateJoinsTheTextsAfterTheTwoScripts()
        {
            // With an empty time, message 1's date stands alone with no trailing space, while
            // message 2 keeps date and time.
            _web.Edit(d => WebFixture.Gamer(d, WebFixture.ME).Elements("message").First().SetAttributeValue("time", ""));
            var messages = new XBLMessageCollection();

            new XBLViewMessages().getMessages(messages);

            Assert.True(Ui.PumpUntil(() => messages.Count == 3));
            Assert.Equal(new[] { "12/18/2026", "12/17/2026 21:40" }, messages.Cast<XBLMessage>().Take(2).Select(m => m.RECEIVEDATE));
        }

        [Fact]
        public void BodyAfterACountKeepsItsBrLines()
        {
            _web.Edit(d => WebFixture.Gamer(d, WebFixture.ME).Elements("message").Last().Value = "First\nSecond\nThird");
            var view = new XBLViewMessages();
            var link = new LinkLabel();
            // The count runs first on the same view, so the body fetch is checked after that view
            // has already loaded a page.
            view.count(link, Tray());
            Assert.True(Ui.PumpUntil(() => link.Text.Length > 0));
            var message = new XBLMessage();
            message.NUMBER = 3;

            // getMessage fills MESSAGE for the message whose NUMBER is set; the lines come back
            // joined by bare newlines.
            view.getMessage(message);

            Assert.True(Ui.PumpUntil(() => message.MESSAGE.Length > 0));
            Assert.Equal("First\nSecond\nThird", message.MESSAGE);
        }

        [Fact]
        public void UnknownRecipientShowsTheSiteErrorAndSendsNothing()
        {
            using (var boxes = new Ui.MessageBoxes(DialogResult.OK))
            {
                new XBLSendMessage().send("Alice360;NoSuchGamer", "Hello");

                Assert.True(Ui.PumpUntil(() => boxes.Texts.Count == 1));
                // The site's error text appears as given, in a single box.
                Assert.Equal("NoSuchGamer is not a valid gamertag.", boxes.Texts[0]);
                // Half a second more of pumping gives any delayed send time to reach the site
                // before checking that the valid recipient got nothing either.
                Ui.Pump(500);
                Assert.Empty(MessagesOf("Alice360"));
            }
        }
    }
}
