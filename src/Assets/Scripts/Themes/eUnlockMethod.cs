//How a theme is unlocked (stored in the theme assets)
public enum eUnlockMethod
{
	DefaultUnlocked,
	VideoLottery,
	FacebookLike,
	InstgramLike,
	TwitterLike
}
