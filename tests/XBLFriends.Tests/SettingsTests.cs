/*
 * Exercises XBLRegistry's per-user settings and the options dialog that writes them. The tests
 * cover defaults keyed by the localized group names, values written by one instance and read back
 * by a new one, and FrmOptions saving through its private controls and showing the saved values
 * when reopened. Each test deletes the settings key first, so it starts from defaults.
 */
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace XBLFriends.Tests
{
    /// <summary>
    /// The registry rules that the options, the tree and the announcements rest on, and the
    /// options dialog that writes them.
    /// </summary>
    public class SettingsTests
    {
        public SettingsTests()
        {
            language.Culture = CultureInfo.GetCultureInfo("en-US");
            // Passing false stops DeleteSubKeyTree from throwing when the key does not exist yet.
            Registry.CurrentUser.DeleteSubKeyTree("XBLFriends", false);
        }

        [Fact]
        public void DefaultsFollowTheLanguageGroupNames()
        {
            language.Culture = CultureInfo.GetCultureInfo("fr-FR");
            var reg = new XBLRegistry();

            // Under fr-FR the defaults match the French group names, as the literal passed here
            // shows.
            Assert.True(reg.isStatusNotified("En ligne"));
            Assert.False(reg.isStatusNotified(language.GROUP_AWAY));
            // Default order is waiting, online, busy, away, offline as 0 to 4; a name that is not
            // a status group, such as a game, gets -1.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, -1 }, new[] {
                reg.getGroupOrder(language.GROUP_WAITING), reg.getGroupOrder(language.GROUP_ONLINE),
                reg.getGroupOrder(language.GROUP_BUSY), reg.getGroupOrder(language.GROUP_AWAY),
                reg.getGroupOrder(language.GROUP_OFFLINE), reg.getGroupOrder("Halo 3") });
            // Offline starts collapsed, while busy starts expanded.
            Assert.False(reg.isExpandedGroup("Hors ligne"));
            Assert.True(reg.isExpandedGroup(language.GROUP_BUSY));
        }

        [Fact]
        public void SavedValuesAreReadBack()
        {
            var reg = new XBLRegistry();
            reg.setNotifyStatus(language.GROUP_ONLINE, false);
            reg.setNotifyStatus(language.GROUP_BUSY, true);
            // The order is written as a string and read back as an int.
            reg.setGroupOrder(language.GROUP_OFFLINE, "0");
            reg.setExpandedGroup(language.GROUP_OFFLINE, true);
            reg.setExpandedGroup(language.GROUP_ONLINE, false);

            // A new instance reads the registry again, so the asserts see stored values, not ones
            // held in memory.
            reg = new XBLRegistry();
            Assert.False(reg.isStatusNotified(language.GROUP_ONLINE));
            Assert.True(reg.isStatusNotified(language.GROUP_BUSY));
            Assert.Equal(0, reg.getGroupOrder(language.GROUP_OFFLINE));
            Assert.True(reg.isExpandedGroup(language.GROUP_OFFLINE));
            Assert.False(reg.isExpandedGroup(language.GROUP_ONLINE));
        }

        [Fact]
        public void OptionsSaveWhatTheyShowAndShowItAgain()
        {
            using (var options = new FrmOptions(true))
            {
                options.Show();
                var toNotify = control<ListView>(options, "listViewNoNotification");
                // Moves busy from the not-notified list to the notified one.
                toNotify.Items[toNotify.Items.IndexOf(find(toNotify, language.GROUP_BUSY))].Selected = true;
                control<Button>(options, "buttonNotification").PerformClick();
                var order = control<ListView>(options, "listViewGroupOrder");
                // Row 4 is offline in the default order; moving it up swaps it with away, giving
                // offline 3 and away 4.
                order.Items[4].Selected = true;
                control<Button>(options, "buttonUp").PerformClick();
                control<RadioButton>(options, "radioButtonByGame").Checked = true;
                // Index 7 is the entry stored as "FR" and shown as "FR-French".
                control<ComboBox>(options, "cbxGamerCardLanguage").SelectedIndex = 7;
                control<CheckBox>(options, "checkBoxNotifySound").Checked = false;
                // Choosing the pop-up radio turns tooltip notification off.
                control<RadioButton>(options, "radioButtonPopUp").Checked = true;
                control<Button>(options, "buttonOk").PerformClick();
                Assert.Equal(DialogResult.OK, options.DialogResult);
            }

            var reg = new XBLRegistry();
            Assert.True(reg.isStatusNotified(language.GROUP_BUSY));
            Assert.Equal(3, reg.getGroupOrder(language.GROUP_OFFLINE));
            Assert.Equal(4, reg.getGroupOrder(language.GROUP_AWAY));
            // Grouping by game leaves group-by-status false.
            Assert.False(reg.getGroupByStatus());
            Assert.Equal("FR", reg.getGamerCardLanguage());
            Assert.False(reg.getEarNotifySound());
            Assert.False(reg.isToolTipNotification());

            using (var options = new FrmOptions(true))
            {
                // A fresh dialog loads from the registry and must show each saved choice.
                options.Show();
                Assert.NotNull(find(control<ListView>(options, "listViewNotification"), language.GROUP_BUSY));
                Assert.Equal(language.GROUP_OFFLINE, control<ListView>(options, "listViewGroupOrder").Items[3].SubItems[1].Text);
                Assert.True(control<RadioButton>(options, "radioButtonByGame").Checked);
                Assert.Equal("FR-French", control<ComboBox>(options, "cbxGamerCardLanguage").Text);
                Assert.False(control<CheckBox>(options, "checkBoxNotifySound").Checked);
                Assert.True(control<RadioButton>(options, "radioButtonPopUp").Checked);
            }
        }

        private static ListViewItem find(ListView list, string text)
        {
            // Returns the first item whose text matches, or null.
            foreach (ListViewItem item in list.Items)
                if (item.Text == text)
                    return item;
            return null;
        }

        internal static T control<T>(object form, string name)
        {
            // The dialog's controls are private fields, so they are read by name through
            // reflection; a wrong name makes GetField return null and the call throw.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }
    }
}
