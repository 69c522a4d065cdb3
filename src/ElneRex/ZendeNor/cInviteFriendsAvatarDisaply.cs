/*
 * Shows one invitable Facebook friend as a tickable avatar cell. ChangeSocialPlayer clears the
 * inherited social player and stores the friend, then fills the social type, avatar and name from
 * it; given null, it resets the cell instead. Update rebuilds the avatar whenever the friend's
 * avatar is flagged dirty. The tick flag is toggled or set by callers, read through IsTicked, and
 * drives the tick icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;

namespace ElneRex.ZendeNor
{
    public class cInviteFriendsAvatarDisaply : cAvatarDisplay
    {
        #region MEMBERS
        private cFacebookManager.cFBInvitableFriends m_InvitableFriend = null;
        [Tooltip("For detecting the touch for turning the tick on and off")]
        public RectTransform m_TickRect;
        [Tooltip("The actual tick image")]
        public GameObject m_TickIcon;
        /// <summary>
        /// Starts ticked, but the icon's active state only follows it once SetTicked or ToggleTick
        /// runs.
        /// </summary>
        private bool m_IsTicked = true;
        #endregion MEMBERS

        override public void UpdateName (eSocialType socialType)
        {
            if (m_InvitableFriend != null && m_PlayerName != null)
            {
                if (m_NameType == eNameType.FIRST_NAME)
                {
                    // The first name is the text before the first space and the last name is the
                    // text after the last space. "Ann Lee Smith" shows "Ann" or "Smith"; a name
                    // with no space shows whole either way.
                    string[] names = m_InvitableFriend.m_Name.Split (new char[]{ ' ' });
                    m_PlayerName.text = names [0];
                } else if (m_NameType == eNameType.LAST_NAME)
                {
                    string[] names = m_InvitableFriend.m_Name.Split (new char[]{ ' ' });
                    m_PlayerName.text = names [Mathf.Max (0, names.Length - 1)];
                } else
                {
                    m_PlayerName.text = m_InvitableFriend.m_Name;
                }
            }

            if (m_AlternateFontText != null && m_PlayerName != null)
            {
                m_PlayerName.ForceMeshUpdate ();
                // Cleared each time, so a name the main font can render leaves the alternate text
                // empty.
                m_AlternateFontText.text = string.Empty;
                // A name the main font has no glyphs for is shown in the system font instead
                if (m_PlayerName.font.HasCharacters (m_PlayerName.text) == false)
                {
                    m_AlternateFontText.text = m_PlayerName.text;
                    m_PlayerName.text = string.Empty;
                }
            }
        }

        override public void UpdateAvatar (eSocialType socialType)
        {
            if (m_InvitableFriend != null && m_Avatar != null)
            {
                // The sprite is rebuilt only when GetAvatar reports a texture, and it covers the
                // whole texture with a centred pivot.
                if (m_InvitableFriend.GetAvatar (socialType, ref m_Texture))
                {
                    // The sprite made for the last avatar is no longer shown
                    Destroy (m_AvatarSprite);
                    m_Avatar.sprite = m_AvatarSprite = Sprite.Create (m_Texture, new Rect (0.0f, 0.0f, m_Texture.width, m_Texture.height), new Vector2 (0.5f, 0.5f));
                }
            }
        }

        void Update()
        {
            if (m_InvitableFriend != null)
            {
                if (m_InvitableFriend.m_AvatarDirty == true)
                {
                    UpdateAvatar (eSocialType.SOCIAL_FACEBOOK);
                    // Clearing the flag after the update rebuilds the avatar once per change; this
                    // path always uses the Facebook social type.
                    m_InvitableFriend.m_AvatarDirty = false;
                }
            }
        }

        public void ChangeSocialPlayer ( cFacebookManager.cFBInvitableFriends invitableFriend, eSocialType socialType )
        {
            m_SocialPlayer = null;
            m_InvitableFriend = invitableFriend;

            // A null friend resets the cell and skips the social type change.
            if ( m_InvitableFriend == null )
            {
                ResetToDefault ();
                return;
            }

            ChangeSocialType ( socialType );
            UpdateAvatar (socialType);
            UpdateName(socialType);
        }

        public override bool IsPlayerValid ()
        {
            return ( m_InvitableFriend != null );
        }

        public string GetPlayerInviteToken ()
        {
            if ( IsPlayerValid() )
            {
                // The friend's id serves as the invite token; an empty string means no friend is
                // set.
                return m_InvitableFriend.m_Id;
            }
            return string.Empty;
        }

        public bool IsTicked ()
        {
            return m_IsTicked;
        }

        public void ToggleTick ()
        {
            m_IsTicked = !m_IsTicked;
            UpdateTickIcon ();
        }

        public void SetTicked ( bool ticked )
        {
            m_IsTicked = ticked;
            UpdateTickIcon ();
        }

        void UpdateTickIcon ()
        {
            if ( m_TickIcon != null )
            {
                if (m_TickIcon.activeSelf != m_IsTicked )
                {
                    m_TickIcon.SetActive ( m_IsTicked );
                }
            }
        }
    }
}
