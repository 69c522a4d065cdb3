// Registered with cTimeManager: updated every frame with the scaled delta time
public interface IUpdateComponent
{
	/// <summary>
	/// Use fDeltaTime as given, since it already includes the time scale.
	/// </summary>
	void UpdateGame(float fDeltaTime);
}
