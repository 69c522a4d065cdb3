/*
 * An empty component that only imports scene management and the Examples namespace.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


using Examples;

public class cDebugMenuExample : MonoBehaviour
{
}
