/*
 * Stores the per-player progress that is saved to the cloud, which is currently just the highest
 * level reached. GetDataForSync packs the value into a dictionary under a fixed key.
 * UpdateDataFromSync reads it back from the same key but only lets it grow, so merging cloud data
 * never lowers local progress.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


namespace ElneRex.ZendeNor
{
    // What data do we want to store for a specific player?
    [Serializable]
    public class cSocialPlayerGameData
    {
        /// <summary>
        /// The same key is used for both writing and reading sync data, so renaming it breaks
        /// reading back earlier saves.
        /// </summary>
        private const string        m_HighestLevelKey       = "HighestLevel";
        

        // This is what we are saving on Cloud Saving Service
        public int                  m_HighestLevel          = 0;        // MAIN

        // Helper Functions
        public void ClearData ()
        {
            m_HighestLevel = 0;
        } 

        /// <summary>
        /// A null source is ignored and leaves the current value as it is.
        /// </summary>
        public void CopyData (cSocialPlayerGameData copy)
        {
            if (copy != null)
            {
                m_HighestLevel = copy.m_HighestLevel;
            }
        }

        public Dictionary<string, object> GetDataForSync ()
        {
            Dictionary<string, object>  dict = new Dictionary<string, object>();
            dict.Add (m_HighestLevelKey, m_HighestLevel);
            return (dict);
        }

        public void UpdateDataFromSync (Dictionary<string, object> dict)
        {
            if (dict.ContainsKey (m_HighestLevelKey))
            {
                // Convert.ToInt32 accepts boxed longs or doubles from a deserializer. With a local
                // value of 5, a synced 3 leaves it at 5 and a synced 8 raises it to 8. A missing
                // key changes nothing.
                UpdateHighestLevel (Convert.ToInt32 (dict[m_HighestLevelKey]), eUpdateDataRules.ONLY_IF_LARGER);
            }
        }

        // **************************
        // Data changing functions
        public int GetHighestLevel ()
        {
            return (m_HighestLevel);
        }

        public void UpdateHighestLevel (int value, eUpdateDataRules updateRule)
        {
            // A rule value outside the three listed cases leaves the level unchanged.
            switch (updateRule)
            {
                case eUpdateDataRules.ALWAYS:
                {
                    m_HighestLevel = value;
                    break;
                }
                case eUpdateDataRules.ONLY_IF_LARGER:
                {
                    if (value > m_HighestLevel)
                    {
                        m_HighestLevel = value;
                    }
                    break;
                }
                case eUpdateDataRules.ONLY_IF_SMALLER:
                {
                    if (value < m_HighestLevel)
                    {
                        m_HighestLevel = value;
                    }
                    break;
                }
            }
        }
        
        #region Enums
        public enum eUpdateDataRules
        {
            ALWAYS,
            ONLY_IF_LARGER,
            ONLY_IF_SMALLER
        }
        #endregion
    }
}
