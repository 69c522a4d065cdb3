/*
 * A palette asset made from the asset menu that holds the colours for the sky box, the game
 * objects and the UI background. Every colour starts as white until it is set in the inspector.
 */
using UnityEngine;

//One background palette used by cBackgroundManager
[CreateAssetMenu(fileName = "BackgroundData", menuName = "ScriptableObjects/BackgroundData", order = 1)]
public class cBackgroundData : ScriptableObject
{
	[Header("Sky Box")]
	public Color m_SkyBoxTopColour = Color.white;
	public Color m_SkyBoxBottomColour = Color.white;
	public Color m_SkyBoxGlowColour = Color.white;

	[Header("Game")]
	public Color m_BubbleColour = Color.white;
	public Color m_PlatformColour = Color.white;
	public Color m_CheckPointLineColour = Color.white;
	public Color m_HighscoreLineColour = Color.white;
	public Color m_TrophyLineColour = Color.white;

	[Header("UI")]
	public Color m_UIBackgroundColour = Color.white;
}
