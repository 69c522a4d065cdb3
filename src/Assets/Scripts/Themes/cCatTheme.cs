/*
 * Cat skin asset that adds a stackable type, localization term keys for its name and description,
 * and a rare flag that splits the locked pools.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

[CreateAssetMenu(fileName = "NewTheme", menuName = "ScriptableObjects/BallTheme", order = 1)]
public class cCatTheme : cBaseTheme, IRemoteAsset
{
	[Space(25)]
	[Header("Stackable Type")]
	public GameEnums.eStackableType m_StackableType;

	[TermsPopup("")]
	public string 				m_sName;

	[TermsPopup("")]
	public string 				m_sDescription;

	[Header("Rare")]
	public bool					m_bRareSkin = false;


}
