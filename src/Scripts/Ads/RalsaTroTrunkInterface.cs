/*
 * Reference-counts Unity-side clients of the Java class com.elnerex.fatapptrunk.a and forwards
 * lifecycle events to its static methods p, q and r. The first clientAwake calls p and marks the
 * state as resumed, clientPause forwards only real pause or resume changes through q, and the last
 * clientDestroy sends a pause if still resumed before calling r.
 */
using UnityEngine;
using ElneRex;

public class RalsaTroTrunkInterface {
	private static int gNumClients;
	private static bool gResumed;

	private static AndroidJavaClass getTrunk() {
		return new AndroidJavaClass("com.elnerex.fatapptrunk.a");
	}

	public static void clientAwake() {
		// Post-increment compares the old count, so only the first client calls p with the Unity
		// player class and the current activity.
		if(gNumClients++ == 0) {
			var trunk = getTrunk();
			trunk.CallStatic("p", RalsaTro_AndroidJava.GetUnityPlayerClass(), RalsaTro_AndroidJava.GetCurrentActivity());

			gResumed = true;
		}
	}

	public static void clientPause(bool pauseStatus) {
		// Drops repeats: gResumed true and pauseStatus false, or gResumed false and pauseStatus
		// true, means the state already matches the request.
		if(gResumed != pauseStatus)
			return; // Nothing to see here, folks
		if(gNumClients <= 0)
			return; // No point in continuing we've not had a single clientAwake call

		gResumed = !pauseStatus;

		var trunk = getTrunk();
		trunk.CallStatic("q", pauseStatus);
	}

	public static void clientDestroy() {
		// Only the client that brings the count back to zero shuts down; when still resumed,
		// q(true) is called before r.
		if(--gNumClients == 0) {
			var trunk = getTrunk();

			if(gResumed) {
				gResumed = false;
				trunk.CallStatic("q", true);
			}

			trunk.CallStatic("r");
		}
	}
}
