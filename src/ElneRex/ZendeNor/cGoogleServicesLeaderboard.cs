/*
 * Serializable subclass of cNativeSocialLeaderboard with no members of its own, usable in
 * inspector lists.
 */
using System;

namespace ElneRex.ZendeNor {
	[Serializable]
	public class cGoogleServicesLeaderboard : cNativeSocialLeaderboard
	{
		
	}
}
