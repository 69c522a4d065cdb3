using UnityEngine;

//Main.AdLocationsScreen slot; no behaviour is referenced by the game
public class cDebugAdLocationScreen : MonoBehaviour
{
}
