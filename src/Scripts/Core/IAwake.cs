//Called once from cUIManager.Awake (early in the execution order) on every component under the UI root, active or not
public interface IAwake
{
	void OnAwake();
}
