/*
 * A serializable score record for one player, holding a score, an extra data value and a rank from
 * the native service. The extra data and rank start at -1 while the score starts at 0.
 */
using UnityEngine;


namespace ElneRex.ZendeNor
{
    // What data do we want to store for a specific player?
    [System.Serializable]
    public class cSocialPlayerScores
    {
        private int                         m_Score         = 0;

        private int                         m_AdditionalData= -1;

        private int                         m_NativeRank   = -1;

        public int     Score                       { get { return (m_Score); }             set { m_Score = value; }}
        public int     AdditionalData              { get { return (m_AdditionalData); }    set { m_AdditionalData = value; } }
        public int     NativeRank                  { get { return (m_NativeRank); }        set { m_NativeRank = value; } }
    }
}
