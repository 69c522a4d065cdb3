// Registered with cTimeManager: told how long the game was away when it resumes
public interface IResumeComponent
{
	/// <summary>
	/// Called on resume with the seconds that passed while the game was away.
	/// </summary>
	void ResumeGame(float fSecondsPassed);
}
