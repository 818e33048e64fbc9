/*
 * A serializable data holder whose properties each read and write one private field with no checks
 * or side effects, so any consistency between fields is left to callers. Strings start empty and
 * flags start false, so a fresh instance returns no nulls until a caller assigns one.
 */
using System;


namespace GALMEREX.bll
{
    /// <summary>
    /// Serialization captures the private fields, so renaming or removing one changes the stored
    /// form.
    /// </summary>
    [System.Serializable]
    public class MyInviteInfoClass{
        private string nicNameB = string.Empty;
        public string NicNameB
        {
            get { return nicNameB; }
            set { nicNameB = value; }
        }
        private string userNameB = string.Empty;
        public string UserNameB
        {
            get { return userNameB; }
            set { userNameB = value; }
        }

        private string yqrWxh = string.Empty;
        public string YqrWxh
        {
            get { return yqrWxh; }
            set { yqrWxh = value; }
        }

        private string byqrWxh = string.Empty;
        public string ByqrWxh
        {
            get { return byqrWxh; }
            set { byqrWxh = value; }
        }
         private string userName = string.Empty;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// Completed, IsSendMsg and TqCl are set independently, and nothing here ties them
        /// together, so any combination can be stored.
        /// </summary>
        private bool completed = false;
        public bool Completed
        {
            get { return completed; }
            set { completed = value; }
        }
         private string groupUserName = string.Empty;
        public string GroupUserName
        {
            get { return groupUserName; }
            set { groupUserName = value; }
        }

        private bool isSendMsg = false;
        public bool IsSendMsg
        {
            get { return isSendMsg; }
            set { isSendMsg = value; }
        }

        private bool tqCl = false;
        public bool TqCl
        {
            get { return tqCl; }
            set { tqCl = value; }
        }
    }
}
