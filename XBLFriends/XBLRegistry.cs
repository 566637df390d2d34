/*
 * Stores the user's preferences in the current user's registry under an XBLFriends key, split into
 * subkeys for sounds, configuration, per-gamertag outlook flags, status notifications, group
 * order, game tiles and expanded groups. The constructor opens or creates the root key once and
 * keeps it in _root. Every private get* helper reopens its subkey for writing on each call and
 * creates it when it is absent, so no subkey has to exist beforehand. Each public getter returns a
 * built-in default when its value is missing, and setters write straight through with SetValue.
 * Boolean settings are written with SetValue and read back by comparing their text with "True" or
 * "False".
 */
using System;
using Microsoft.Win32;
using XBLFriendsClasses;
using System.Windows.Forms;
using System.Drawing;
namespace XBLFriends
{
    public class XBLRegistry
    {
        /// <summary>
        /// Registry key and value names. The configuration values all share one subkey, while REPLY
        /// and FORWARD are suffixes appended to a mail number rather than full value names.
        /// </summary>
        private const string XBLROOT = "XBLFriends";
        private const string SOUNDS = "sounds";
        private const string CONFIGURATION = "configuration";
        private const string OUTLOOK = "outlook";
        private const string LANGUAGE = "language";
        private const string NOTIFY = "notify";
        private const string ORDER = "order";
        private const string GROUPBYSTATUS = "groupbystatus";
        private const string GROUPBYGAME = "groupbygame";
        private const string POSX = "posx";
        private const string POSY = "posy";
        private const string WIDTH = "width";
        private const string HEIGHT = "heigth";
        private const string GAMERCARD_LANGUAGE = "gamercard_language";
        private const string EARNOTIFYSOUND = "earnotifysound";
        private const string SEEVISUALNOTIFICATION = "seevisualnotification";
        private const string TOOLTIP_NOTIFICATION = "tooltip_notification";
        private const string POPUP_NOTIFICATION = "popup_notification";
        private const string REPLY = "REPLY";
        private const string FORWARD = "FORWARD";
        private const string GAMETILES = "gametiles";
        private const string EXPAND_GROUPS = "expand_groups";
        /// <summary>
        /// Writable handle to the XBLFriends key under the current user, opened in the constructor
        /// and used as the parent of every subkey.
        /// </summary>
        private RegistryKey _root;
        public XBLRegistry()
        {
            // OpenSubKey returns null when the key does not exist yet, for example on first run,
            // so the key is created instead.
            _root = Registry.CurrentUser.OpenSubKey(XBLROOT, true);
            if (_root == null)
            {
                _root = Registry.CurrentUser.CreateSubKey(XBLROOT);
            }
        }
        private RegistryKey getSounds()
        {
            // Opening with writable true lets callers use SetValue and DeleteValue on the returned
            // key; a fresh handle is opened on every call, the same way in each get* helper below.
            RegistryKey sounds = _root.OpenSubKey(SOUNDS, true);
            if (sounds == null)
            {
                sounds = _root.CreateSubKey(SOUNDS);
            }
            return sounds;
        }
        private RegistryKey getConfiguration()
        {
            RegistryKey configuration = _root.OpenSubKey(CONFIGURATION, true);
            if (configuration == null)
            {
                configuration = _root.CreateSubKey(CONFIGURATION);
            }
            return configuration;
        }
        private RegistryKey getOutlook()
        {
            RegistryKey outlook = _root.OpenSubKey(OUTLOOK, true);
            if (outlook == null)
            {
                outlook = _root.CreateSubKey(OUTLOOK);
            }
            return outlook;

        }
        private RegistryKey getGametiles()
        {
            RegistryKey gametile = _root.OpenSubKey(GAMETILES, true);
            if (gametile == null)
            {
                gametile = _root.CreateSubKey(GAMETILES);
            }
            return gametile;
        }
        private RegistryKey getExpandGroups()
        {
            RegistryKey expand = _root.OpenSubKey(EXPAND_GROUPS, true);
            if (expand == null)
            {
                expand = _root.CreateSubKey(EXPAND_GROUPS);
            }
            return expand;
        }
        /// <summary>
        /// Per-gamertag subkey under outlook, so the reply and forward flags of different gamertags
        /// never collide on the same value name.
        /// </summary>
        private RegistryKey getMyOutlook(string gamertag)
        {
            // When the gamertag subkey is missing, getOutlook is called a second time to create
            // it.
            RegistryKey outlook = getOutlook().OpenSubKey(gamertag, true);
            if (outlook == null)
            {
                outlook = getOutlook().CreateSubKey(gamertag);
            }
            return outlook;

        }
        private RegistryKey getNotify()
        {
            RegistryKey notify = _root.OpenSubKey(NOTIFY, true);
            if (notify == null)
            {
                notify = _root.CreateSubKey(NOTIFY);
            }
            return notify;

        }
        private RegistryKey getOrder()
        {
            RegistryKey order = _root.OpenSubKey(ORDER, true);
            if (order == null)
            {
                order = _root.CreateSubKey(ORDER);
            }
            return order;
        }
        public void setSoundToFriend(string friend, string sound)
        {
            // Case-insensitive path comparison: choosing the bundled online sound stores an empty
            // string, so it reads back the same as a friend with no stored sound.
            if (String.Compare(sound, Application.StartupPath + "\\" + XBLConst.SOUND_ONLINE, true) == 0)
            {
                sound = String.Empty;
            }
            getSounds().SetValue(friend, sound);
        }
        public string getSoundOfFriend(string friend)
        {
            // A friend with no stored value yields an empty string rather than null.
            Object ob = getSounds().GetValue(friend);
            if (ob == null)
            {
                return String.Empty;
            }
            return ob.ToString();
        }
        public Boolean getGroupByStatus()
        {
            Object ob = getConfiguration().GetValue(GROUPBYSTATUS);
            if (ob == null)
            {
                return true;
            }

            // Case-sensitive, so only the exact text "True", which SetValue writes for a bool
            // true, counts; a missing value defaults to grouping by status.
            return String.Compare(ob.ToString(), "True") == 0;
        }
        public string getMyLanguage()
        {
            string language = String.Empty;
            Object ob = getConfiguration().GetValue(LANGUAGE);
            if (ob != null)
            {
                language = ob.ToString();
            }
            else if (Application.CurrentCulture.IetfLanguageTag.StartsWith("fr"))
            {
                // Used only when no language is stored: the culture's IETF tag "fr-CA" picks
                // French, "de-AT" picks German, and anything else, such as "es-ES", picks English.
                language = XBLLanguage.LANGUAGE_FRENCH;
            }
            else if (Application.CurrentCulture.IetfLanguageTag.StartsWith("de"))
            {
                language = XBLLanguage.LANGUAGE_GERMAN;
            }
            else
            {
                language = XBLLanguage.LANGUAGE_ENGLISH;
            }
            return language;
        }
        public void setLanguage(XBLLanguage.MyLanguage language)
        {
            // Written under the same value name that getMyLanguage reads, so once set it replaces
            // the culture-based fallback.
            getConfiguration().SetValue(LANGUAGE, language);
        }
        public Boolean isStatusNotified(string status)
        {
            Boolean notified = false;
            Object ob = getNotify().GetValue(status);
            if (ob != null)
            {
                if (String.Compare(ob.ToString(), "True") == 0)
                {
                    notified = true;
                }
            }
            else if (String.Compare(status, language.GROUP_ONLINE) == 0)
            {
                // With no stored value, only language.GROUP_ONLINE is notified by default; every
                // other status stays off until it is explicitly set to true.
                notified = true;
            }
            return notified;
        }
        public void setNotifyStatus(string status, Boolean toNotify)
        {
            // Stored as the bool's text under the status name, which isStatusNotified compares
            // with "True".
            getNotify().SetValue(status, toNotify);
        }
        public void setGroupByStatus(Boolean groupbystatus)
        {

            // GROUPBYSTATUS and GROUPBYGAME are always written as opposites, so exactly one
            // grouping is recorded as active.
            if (groupbystatus)
            {

                getConfiguration().SetValue(GROUPBYSTATUS, true);
                getConfiguration().SetValue(GROUPBYGAME, false);
            }
            else
            {

                getConfiguration().SetValue(GROUPBYSTATUS, false);
                getConfiguration().SetValue(GROUPBYGAME, true);
            }
        }
        public int getGroupOrder(string group)
        {
            // -1 is returned for a group that has neither a stored order nor a built-in default.
            int order = -1;

            Object ob = getOrder().GetValue(group);
            if (ob != null)
            {
                // Stored orders are strings written by setGroupOrder; Int16.Parse throws on text
                // that is not a whole number between -32768 and 32767.
                order = Int16.Parse(ob.ToString());
            }
            else if (String.Compare(group, language.GROUP_WAITING) == 0)
            {
                // Built-in order used when nothing is stored: waiting 0, online 1, busy 2, away 3,
                // offline 4.
                order = 0;
            }
            else if (String.Compare(group, language.GROUP_ONLINE) == 0)
            {
                order = 1;
            }
            else if (String.Compare(group, language.GROUP_BUSY) == 0)
            {
                order = 2;
            }
            else if (String.Compare(group, language.GROUP_AWAY) == 0)
            {
                order = 3;
            }
            else if (String.Compare(group, language.GROUP_OFFLINE) == 0)
            {
                order = 4;
            }
            return order;
        }
        public void setGroupOrder(string group, string order)
        {
            // The order is kept as text and parsed back in getGroupOrder, so storing non-numeric
            // text makes that later read throw.
            getOrder().SetValue(group, order);
        }

        public Point getLocation()
        {

            Point point = new Point();
            Object ox = getConfiguration().GetValue(POSX);
            Object oy = getConfiguration().GetValue(POSY);
            // Both coordinates must be stored; if either one is missing, the position falls back
            // to (100, 100).
            if ((ox != null) && (oy != null))
            {
                // setLocation writes ints, which read back as their decimal text; Int16.Parse
                // throws for a coordinate beyond 32767.
                point.X = Int16.Parse(ox.ToString());
                point.Y = Int16.Parse(oy.ToString());
            }
            else
            {

                point.X = 100;
                point.Y = 100;
            }
            return point;
        }
        public void setLocation(Point point)
        {

            // A point with a negative coordinate, such as (-8, 40), is not saved at all, so the
            // previously stored position remains.
            if ((point.X >= 0) && (point.Y >= 0))
            {
                getConfiguration().SetValue(POSX, point.X);
                getConfiguration().SetValue(POSY, point.Y);
            }
        }
        public Size getSize()
        {

            // The 230 by 600 default is kept unless both width and height are stored.
            Size size = new Size(230, 600);
            Object ox = getConfiguration().GetValue(WIDTH);
            Object oy = getConfiguration().GetValue(HEIGHT);


            if ((ox != null) && (oy != null))
            {
                size.Width = Int16.Parse(ox.ToString());
                size.Height = Int16.Parse(oy.ToString());
            }
            return size;
        }
        public void setSize(Size size)
        {

            // Zero width or height is accepted, but a negative dimension in either direction skips
            // saving both.
            if ((size.Width >= 0) && (size.Height >= 0))
            {
                getConfiguration().SetValue(WIDTH, size.Width);
                getConfiguration().SetValue(HEIGHT, size.Height);
            }

        }
        public string getGamerCardLanguage()
        {
            string language = String.Empty;
            Object ob = getConfiguration().GetValue(GAMERCARD_LANGUAGE);
            if (ob != null)
            {
                // Returns an empty string when no gamercard language has been stored.
                language = ob.ToString();
            }
            return language;
        }
        public void setGamerCardLanguage(string language)
        {
            // Stored upper-cased, so "fr" is saved as "FR"; a null language throws on ToUpper.
            getConfiguration().SetValue(GAMERCARD_LANGUAGE, language.ToUpper());
        }



        public Boolean getEarNotifySound()
        {
            // Defaults to on; only the exact text "False" turns it off, so "false" or any other
            // text keeps it on.
            bool ears = true;
            Object ob = getConfiguration().GetValue(EARNOTIFYSOUND);
            if ((ob != null) && (String.Compare(ob.ToString(), "False") == 0))
            {
                ears = false;
            }
            return ears;
        }
        public void setEarNotifySound(Boolean ear)
        {
            // Stored as the bool's text, which getEarNotifySound compares with "False".
            getConfiguration().SetValue(EARNOTIFYSOUND, ear);
        }

        public Boolean getSeeVisualNotification()
        {
            // Same rule as getEarNotifySound: on unless the stored text is exactly "False".
            bool see = true;
            Object ob = getConfiguration().GetValue(SEEVISUALNOTIFICATION);
            if ((ob != null) && (String.Compare(ob.ToString(), "False") == 0))
            {
                see = false;
            }
            return see;
        }
        public void setSeeVisualNotification(Boolean see)
        {
            getConfiguration().SetValue(SEEVISUALNOTIFICATION, see);
        }
        public Boolean isToolTipNotification()
        {
            // Tooltip notification is the default when nothing is stored.
            bool tooltip = true;
            Object ob = getConfiguration().GetValue(TOOLTIP_NOTIFICATION);
            if ((ob != null) && (String.Compare(ob.ToString(), "False") == 0))
            {
                tooltip = false;
            }
            return tooltip;
        }
        public void setToolTipNotification(Boolean tooltip)
        {
            getConfiguration().SetValue(TOOLTIP_NOTIFICATION, tooltip);
            // The popup flag is always written as the opposite of the tooltip flag, so the two are
            // never both recorded as on.
            getConfiguration().SetValue(POPUP_NOTIFICATION, !tooltip);
        }
        public Boolean isReply(string gamertag, int number)
        {
            Boolean isReply = false;
            // The value name is the mail number followed by REPLY, so mail 7 is flagged under
            // "7REPLY" in that gamertag's subkey.
            Object ob = getMyOutlook(gamertag).GetValue(number.ToString() + REPLY);
            if ((ob != null) && (String.Compare(ob.ToString(), "True") == 0))
            {
                isReply = true;
            }
            return isReply;
        }
        public void setReply(string gamertag, int number, Boolean reply)
        {
            // Creates the gamertag's subkey on first use through getMyOutlook.
            getMyOutlook(gamertag).SetValue(number.ToString() + REPLY, reply);
        }
        public Boolean isForward(string gamertag, int number)
        {
            Boolean isForward = false;
            // Same scheme as isReply with a FORWARD suffix, so mail 7 uses "7FORWARD".
            Object ob = getMyOutlook(gamertag).GetValue(number.ToString() + FORWARD);
            if ((ob != null) && (String.Compare(ob.ToString(), "True") == 0))
            {
                isForward = true;
            }
            return isForward;
        }
        public void setForward(string gamertag, int number, Boolean forward)
        {
            getMyOutlook(gamertag).SetValue(number.ToString() + FORWARD, forward);
        }
        /// <summary>
        /// A flag that was never stored is skipped; any other failure is swallowed.
        /// </summary>
        public void deleteMailTrace(string gamertag, int number)
        {
            try
            {
                // If this delete throws, control jumps to the catch and the FORWARD delete below
                // is skipped too.
                getMyOutlook(gamertag).DeleteValue(number.ToString() + REPLY, false);
                getMyOutlook(gamertag).DeleteValue(number.ToString() + FORWARD, false);
            }
            catch (Exception)
            {

            }
        }
        public string getGametile(string game)
        {

            string gametile = String.Empty;
            // A game with no stored tile yields an empty string.
            Object ob = getGametiles().GetValue(game);
            if (ob != null)
            {
                gametile = ob.ToString();
            }
            return gametile;
        }
        public void setGametile(string game, string gametile)
        {
            // Overwrites any tile previously stored for the same game name.
            getGametiles().SetValue(game, gametile);
        }
        public Boolean isExpandedGroup(string group)
        {

            bool expand = true;
            // Groups are expanded by default, except language.GROUP_OFFLINE, which starts
            // collapsed when nothing is stored.
            Object ob = getExpandGroups().GetValue(group);
            if (ob != null)
            {
                if (String.Compare(ob.ToString(), "False") == 0)
                {
                    expand = false;
                }
            }
            else if (String.Compare(group, language.GROUP_OFFLINE) == 0)
            {
                expand = false;
            }
            return expand;
        }
        public void setExpandedGroup(string group, bool b)
        {
            // Stored as the bool's text, which isExpandedGroup compares with "False".
            getExpandGroups().SetValue(group, b);
        }

    }
}
