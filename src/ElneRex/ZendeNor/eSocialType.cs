namespace ElneRex.ZendeNor
{
	// The services a social player can be connected to
	public enum eSocialType
	{
		/// <summary>
		/// SOCIAL_INVALID is 0, the value of an unset field.
		/// </summary>
		SOCIAL_INVALID,
		SOCIAL_SELF,
		SOCIAL_FACEBOOK,
		SOCIAL_NATIVE
	}
}
