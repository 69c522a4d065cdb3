//Called by the UI manager on every page component at start, active or not, before their own Awake
public interface IAwake
{
	void OnAwake();
}
