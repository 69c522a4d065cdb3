/*
 * Asset holding credits data: role categories, each with a staff list, plus a separate category
 * for unassigned staff. Roles check membership by exact name and count staff flagged active.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CreditSettings", menuName = "ScriptableObjects/FF/CreditSettings")]
public class cCreditsSettings : ScriptableObject
{
    // Categories
    [System.Serializable]
    public class cRole
    {
        public string m_Name;
        public string m_ShortName;

        public List<cStaff> m_StaffList = new List<cStaff>();

        public bool ContainsName(string name)
        {
            for (int i = 0; i < m_StaffList.Count;i++)
            {
                // The comparison is case-sensitive and calls Equals on the argument, so name must
                // not be null.
                if (name.Equals(m_StaffList[i].m_Name))
                    return true;
            }

            return false;
        }

        public int GetActiveStaffCount()
        {
            int Count = 0;
            for (int i=0;i<m_StaffList.Count;i++)
            {
                if (m_StaffList[i].m_bActive)
                    Count++;
            }

            return Count;
        }
    }

    [System.Serializable]
    public class cStaff
    {
        public string m_Name;
        public string m_ShortName;
        /// <summary>
        /// Staff default to active, so GetActiveStaffCount counts new entries unless they are
        /// switched off.
        /// </summary>
        public bool m_bActive = true;
    }

    public List<cRole> m_Categories = new List<cRole>();
    public cRole m_UnassignedCategory = new cRole();
}
