/*
 * Holds one social player's identity and display details: a primary ID, any extra IDs, a Soomla
 * UID, first and last names, an avatar texture and an underage flag. The constructor sets
 * everything except the extra IDs and the Soomla UID, which are added later through their own
 * methods. The extra-ID helpers keep that list free of duplicates and of the primary ID.
 */
using UnityEngine;
using System.Collections.Generic;


namespace ElneRex.ZendeNor
{
    // What data do we want to store for a specific player?
    [System.Serializable]
    public class cSocialPlayerData
    {
        private string                      m_ID            = string.Empty;
        private List<string>                m_AdditionalIDs = new List<string> ();      // CANT serialise

        private string                      m_SoomlaUID     = string.Empty;
          
        private string                      m_FirstName     = string.Empty;
        private string                      m_LastName      = string.Empty;            // As using for the leader boards, the 'just' the user name is fine

        private Texture2D                   m_Avatar;
        private bool                        m_Underage      = false;


        public cSocialPlayerData (string id, string firstname, string lastname, Texture2D avatar, bool underage = false)
        {
            m_ID        = id;
            m_FirstName = firstname;
            m_LastName  = lastname;
            m_Avatar    = avatar;
            m_Underage  = underage;
        }
        
        public string    ID         { get { return (m_ID); }  }
        public string    FirstName  { get { return (m_FirstName); } }
        public string    LastName   { get { return (m_LastName); } }
        /// <summary>
        /// Equal names collapse to one: "Sam"/"Sam" gives "Sam", while "Sam"/"Lee" gives "Sam Lee".
        /// An empty last name still adds the space, so "Sam"/"" gives "Sam ".
        /// </summary>
        public string    FullName
        {
            get
            {
                if (string.Compare (m_FirstName, m_LastName) == 0)
                {
                    return (m_FirstName);
                }

                return (m_FirstName + " " + m_LastName);
            }
        }
        
        public Texture2D Avatar
        {
            get { return (m_Avatar);  }
            set { m_Avatar=value; }
        }
        
        public bool       Underage
        {
            get { return (m_Underage); }
            set { m_Underage=value; }
        }


        /// <summary>
        /// Returns the live list, so adding to it directly skips the duplicate and primary-ID
        /// checks in AddAdditionalId.
        /// </summary>
        public List<string> AdditionalIDs
        {
            get { return (m_AdditionalIDs); }
        }

        public string SoomlaUID
        {
            get { return (m_SoomlaUID); }
        }

        // Functions for handling the ID's
        public void AddSoomlaUID (string soomlaUID)
        {
            // Replaces any earlier value; only one such UID is kept.
            m_SoomlaUID = soomlaUID;
        }

        public void AddAdditionalId (string id)
        {
            // An ID equal to the primary ID is ignored, and so is one already in the list. Adding
            // "b" twice to a player whose ID is "a" stores it once.
            if (string.Compare (ID, id) != 0)
            {
                if (!m_AdditionalIDs.Contains (id))
                {
                    m_AdditionalIDs.Add (id);
                }
            }
        }

        // Additional ID handling
        public string GetAdditionalId (int index)
        {
            // An out-of-range index returns an empty string instead of throwing.
            if ((index >= 0) && (index < m_AdditionalIDs.Count))
            {
                return (m_AdditionalIDs[index]);
            }
            return (string.Empty);
        }

        public int GetNumberOfAdditioalIds ()
        {
            return (m_AdditionalIDs.Count);
        }

        public bool ContainsAdditionalId (string id)
        {
            if (m_AdditionalIDs.Contains (id) == true)
            {
                return (true);
            }
            return (false);
        }
    }
}
