using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ElneRex.ZendeNor
{
	// One leaderboard row: the name, avatar, rank and score of a social player
	public class cAvatarDisplay : MonoBehaviour
	{
		/// <summary>
		/// Any value other than FIRST_NAME or LAST_NAME shows the full name.
		/// </summary>
		public enum eNameType
		{
			FIRST_NAME,
			LAST_NAME,
			FULL_NAME
		}

		public eNameType			m_NameType			= eNameType.FIRST_NAME;
		public TextMeshProUGUI		m_PlayerName;
		[Tooltip ("Text in a system font, for names the main font can not show")]
		public Text					m_AlternateFontText;
		public Image				m_Avatar;
		public TextMeshProUGUI		m_RankText;
		public TextMeshProUGUI		m_ScoreText;

		protected cSocialPlayer		m_SocialPlayer;
		protected eSocialType		m_SocialType		= eSocialType.SOCIAL_SELF;
		protected Texture2D			m_Texture;
		protected Sprite			m_AvatarSprite;

		void Update ()
		{
			// Avatars are downloaded after the row was filled: show them once they arrive
			if (m_SocialPlayer != null && m_Avatar != null)
			{
				cSocialPlayerData data = GetPlayerData (m_SocialType);
				// Rebuilds the sprite only when a different texture arrives, not every frame;
				// while no avatar exists the row keeps the default texture.
				if (data != null && data.Avatar != null && data.Avatar != m_Texture)
				{
					UpdateAvatar (m_SocialType);
				}
			}
		}

		// The player's identity on that service, or the local one if the player is not on it
		protected cSocialPlayerData GetPlayerData (eSocialType socialType)
		{
			if (m_SocialPlayer == null)
			{
				return (null);
			}
			// Falls back to the player's own data when they have no identity on the asked service.
			return (m_SocialPlayer.GetPlayerData (socialType) ?? m_SocialPlayer.GetPlayerData (eSocialType.SOCIAL_SELF));
		}

		public void SetVisible (bool visible)
		{
			if (gameObject.activeSelf != visible)
			{
				gameObject.SetActive (visible);
			}
		}

		public void ResetToDefault ()
		{
			m_SocialPlayer = null;
			// With no player, Update stops polling for an avatar.
			m_Texture = null;
			if (m_PlayerName != null) m_PlayerName.text = string.Empty;
			if (m_AlternateFontText != null) m_AlternateFontText.text = string.Empty;
			if (m_Avatar != null) m_Avatar.sprite = null;
			if (m_RankText != null) m_RankText.text = string.Empty;
			if (m_ScoreText != null) m_ScoreText.text = string.Empty;
		}

		public void ChangeSocialType (eSocialType socialType)
		{
			m_SocialType = socialType;
		}

		// The score shown is the all time highscore, or the score at the history index for weekly tables
		public void ChangeSocialPlayer (cSocialPlayer player, eSocialType socialType, int rank, cLeaderboardDisplay.eLeaderboardDisplayType displayType, string leaderboardName, int historyIndex = 0)
		{
			if (player == null)
			{
				// A null player clears the row rather than leaving the previous player shown.
				ResetToDefault ();
				return;
			}
			m_SocialPlayer = player;

			// Set first, so Update keeps polling the same service the row was filled from.
			ChangeSocialType (socialType);
			UpdateAvatar (socialType);
			UpdateName (socialType);

			if (m_RankText != null)
			{
				m_RankText.text = rank.ToString ();
			}
			if (m_ScoreText != null)
			{
				int score = (displayType == cLeaderboardDisplay.eLeaderboardDisplayType.ALL_TIME_HIGHSCORES) ? player.GetHighscore (leaderboardName) : player.GetScore (leaderboardName, historyIndex);
				// Example: 1234567 shows as 1,234,567 and 0 as 0; the group separator follows the
				// current culture.
				m_ScoreText.text = score.ToString ("#,##0");
			}
		}

		public virtual bool IsPlayerValid ()
		{
			return (m_SocialPlayer != null);
		}

		public virtual void UpdateName (eSocialType socialType)
		{
			cSocialPlayerData data = GetPlayerData (socialType);
			if (data != null && m_PlayerName != null)
			{
				switch (m_NameType)
				{
					case eNameType.FIRST_NAME:	m_PlayerName.text = data.FirstName;	break;
					case eNameType.LAST_NAME:	m_PlayerName.text = data.LastName;	break;
					default:					m_PlayerName.text = data.FullName;	break;
				}
			}

			if (m_AlternateFontText != null && m_PlayerName != null)
			{
				m_PlayerName.ForceMeshUpdate ();
				// Cleared first so a name that fell back earlier does not stay shown.
				m_AlternateFontText.text = string.Empty;
				// A name the main font has no glyphs for is shown in the system font instead
				if (m_PlayerName.font.HasCharacters (m_PlayerName.text) == false)
				{
					m_AlternateFontText.text = m_PlayerName.text;
					// Only one of the two texts holds the name at a time.
					m_PlayerName.text = string.Empty;
				}
			}
		}

		public virtual void UpdateAvatar (eSocialType socialType)
		{
			if (m_SocialPlayer != null && m_Avatar != null)
			{
				cSocialPlayerData data = GetPlayerData (socialType);
				// The default texture stands in until the download arrives; Update then sees a
				// different texture and calls this again.
				m_Texture = (data != null && data.Avatar != null) ? data.Avatar : Main.SocialPlayerManager.GetDefaultTexture ();
				if (m_Texture != null)
				{
					// The sprite made for the last avatar is no longer shown
					Destroy (m_AvatarSprite);
					// The sprite covers the whole texture with a centred pivot, e.g. a 50 by 50
					// texture gives a Rect of 0, 0, 50, 50.
					m_Avatar.sprite = m_AvatarSprite = Sprite.Create (m_Texture, new Rect (0.0f, 0.0f, m_Texture.width, m_Texture.height), new Vector2 (0.5f, 0.5f));
				}
			}
		}
	}
}
