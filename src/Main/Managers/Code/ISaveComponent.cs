// Registered with cTimeManager: asked to save before the game data is written
public interface ISaveComponent
{
	/// <summary>
	/// Runs before the game data is written, so changes made here are saved with it.
	/// </summary>
	void SaveGame();
}
