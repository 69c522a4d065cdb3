/*
 * A static registry for the single native social agent. It starts with the do-nothing agent.
 * setAgent swaps in a manager once, runs the actions queued by DoAfterAgentIsSet, then drops the
 * queue, so any later DoAfterAgentIsSet call runs at once.
 */
using System;
using System.Collections.Generic;

namespace ElneRex.ZendeNor
{
	public sealed class cNativeSocial
	{
		private static List<Action> g_WaitingList = new List<Action>();

		private static NativeSocialAgent g_Agent = new NoNativeSocialAgent();
		public static NativeSocialAgent Agent { get { return g_Agent; } }

		public static bool AgentSet { get { return !(g_Agent is NoNativeSocialAgent); } }

		public static void setAgent(cNativeSocialManager manager)
		{
			// The cast throws if the manager's runtime type does not implement NativeSocialAgent.
			NativeSocialAgent inManager = (NativeSocialAgent)manager;
			// Registering the same manager again does nothing, while registering a different one
			// after a real agent throws.
			if (g_Agent!=inManager)
			{
				if (AgentSet) {
					throw new ApplicationException ("More than 1 attempt to register an agent for native social network operations");
				}
				g_Agent = inManager;
				foreach (var a in g_WaitingList) {
					a.Invoke ();
				}
				// A null list is the sign that an agent has been set, which DoAfterAgentIsSet
				// relies on.
				g_WaitingList = null;
			}
		}

		public static void DoAfterAgentIsSet(Action action) {
			if (g_WaitingList == null) {
				action.Invoke ();
			} else {
				g_WaitingList.Add (action);
			}
		}
	}
}
