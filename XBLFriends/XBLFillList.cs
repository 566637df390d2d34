/*
 * Fills a Windows Forms ListView from a friend collection, with one row per group and each
 * friend's gamercard appended to that row as a subitem. fillList clears the view when the
 * collection is empty. Otherwise createItems adds a row keyed by each distinct group name, and
 * fillFriends then looks up that row by key and appends the gamercard. Other helpers build one
 * item per friend, keyed by gamercard, with its text, tooltip and ListViewGroup set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using XBLFriendsClasses;

namespace XBLFriends
{
    public class XBLFillList
    {
        private XBLFriendCollection _oFriends;
        private ListView _listView;
        private XBLRegistry _reg = new XBLRegistry();


        public XBLFillList(XBLFriendCollection oFriends, ListView listView)
        {
            this._oFriends = oFriends;
            this._listView = listView;
        }


        public void fillList()
        {
            // An empty collection clears every row, but a non-empty one keeps existing rows and
            // only adds to them.
            if (_oFriends.Count > 0)
            {
                fillFriends();
            }
            else
            {
                this._listView.Items.Clear();
            }
        }

        private void addOrUpdateFriend(XBLFriend friend)
        {
            bool isFind = false;
            // Items are matched on Name, which holds the gamercard, so a friend already listed is
            // updated in place rather than added twice.
            foreach (ListViewItem item in _listView.Items)
            {
                if (string.Compare(item.Name, friend.GAMERCARD.GAMERCARD) == 0)
                {
                    isFind = true;
                    addOrUpdateGamerTag(item, friend);
                    addOrUpdateGroup(item, friend);
                    updateToolTipText(item, friend);
                    break;
                }
            }

            if (!isFind)
            {
                ListViewItem item = new ListViewItem();
                item.Name = friend.GAMERCARD.GAMERCARD;
                addOrUpdateGamerTag(item, friend);
                addOrUpdateGroup(item, friend);
                updateToolTipText(item, friend);
                _listView.Items.Add(item);
            }
        }

        private void fillFriends()
        {
            // Rows must exist before the loop below indexes Items by group key.
            createItems();
            foreach (XBLFriend friend in _oFriends)
            {
                _listView.Items[getGroup(friend)].SubItems.Add(friend.GAMERCARD.GAMERCARD);
            }
        }

        private void createItems()
        {
            string group;
            ListViewItem item;
            foreach (XBLFriend friend in _oFriends)
            {
                group = getGroup(friend);
                // IndexOfKey matches on item Name, so several friends in the same group share one
                // row. For example, three friends playing the same game give one row with three
                // subitems.
                if (_listView.Items.IndexOfKey(group) == -1)
                {
                    item = new ListViewItem(group);
                    item.Name = group;
                    _listView.Items.Add(item);
                }
            }
        }

        private string getGroup(XBLFriend friend)
        {
            string group = string.Empty;
            // The status is used when the registry asks for grouping by status, when no game is
            // being played, or when the status is away, offline or waiting. Otherwise the game
            // name becomes the group.
            if (_reg.getGroupByStatus() || string.IsNullOrEmpty(friend.PLAYINGGAME) || friend.STATUS == language.GROUP_AWAY || friend.STATUS == language.GROUP_OFFLINE || friend.STATUS == language.GROUP_WAITING)
            {
                group = friend.STATUS;
            }
            else
            {
                group = friend.PLAYINGGAME;
            }
            return group;
        }

        private void updateToolTipText(ListViewItem item, XBLFriend friend)
        {
            string toolTipText=friend.DESCRIPTION + "\n" + language.SCORE + " : " + friend.SCORE.ToString();
            // With an empty DESCRIPTION the text starts with "\n", which TrimStart removes so the
            // tooltip begins at the score line. A description ending in a newline makes "\n\n",
            // which is collapsed to one.
            item.ToolTipText = toolTipText.TrimStart('\n').Replace("\n\n", "\n");
        }

        private void addOrUpdateGamerTag(ListViewItem item, XBLFriend friend)
        {
            string gamertag = friend.GAMERCARD.GAMERCARD;
            // The in-game status is added only when present, so gamertag "A" with status "B" shows
            // "A - B".
            if (!string.IsNullOrEmpty(friend.STATUSINGAME))
            {
                gamertag += " - " + friend.STATUSINGAME;
            }
            item.Text = gamertag;
        }

        private void addOrUpdateGroup(ListViewItem item, XBLFriend friend)
        {
            string gp = string.Empty;
            if (_reg.getGroupByStatus() || friend.STATUS == language.GROUP_AWAY || friend.STATUS == language.GROUP_OFFLINE || friend.STATUS == language.GROUP_WAITING)
            {
                gp = friend.STATUS;
            }
            else
            {
                gp = friend.PLAYINGGAME;
            }
            updateGroup(item, gp);
        }

        private void updateGroup(ListViewItem item, string group)
        {
            ListViewGroup lv = null;
            bool isFind = false;
            foreach (ListViewGroup grp in _listView.Groups)
            {
                // Group names are compared case-sensitively, and a missing group is created with
                // the same string as key and header.
                if (string.Compare(grp.Name, group) == 0)
                {
                    isFind = true;
                    lv = grp;
                }
            }

            if (!isFind)
            {
                ListViewGroup grp = new ListViewGroup(group, group);
                _listView.Groups.Add(grp);
                lv = grp;
            }
            item.Group = lv;
        }

        private void removeEmptyGroup()
        {
            // Empty groups are collected first because removing from Groups while enumerating it
            // would break the enumeration.
            System.Collections.ArrayList al = new System.Collections.ArrayList();
            foreach (ListViewGroup lvGrp in _listView.Groups)
            {
                if (lvGrp.Items.Count == 0)
                {
                    al.Add(lvGrp);
                }
            }
            foreach (ListViewGroup lvGrp in al)
            {
                _listView.Groups.Remove(lvGrp);
            }
        }
    }
}
