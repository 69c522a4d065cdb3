// Registered with cTweakablesManager: told when the remote tweakable values change
public interface ITweakable
{
	/// <summary>
	/// Re-read any tweakable values here; this is called again on every change.
	/// </summary>
	void UpdateTweakables();
}
