// Stand-in for the iOS Haptic Feedback plugin (class iOSHapticFeedback): there is no Taptic Engine here, so
// IsSupported() is false and Trigger does nothing. Instance finds or creates its hidden GameObject, as the plugin does.
using UnityEngine;

public class iOSHapticFeedback : MonoBehaviour
{
	public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy, Success, Warning, Failure, None }

	static iOSHapticFeedback s_Instance;

	public static iOSHapticFeedback Instance
	{
		get
		{
			if (s_Instance == null) s_Instance = FindObjectOfType<iOSHapticFeedback>();
			if (s_Instance == null)
			{
				GameObject go = new GameObject("iOSHapticFeedback");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<iOSHapticFeedback>();
			}
			return s_Instance;
		}
	}

	public bool IsSupported() { return false; }
	public virtual void Trigger(iOSFeedbackType feedbackType) {}
}
