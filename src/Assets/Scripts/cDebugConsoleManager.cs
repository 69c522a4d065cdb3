using UnityEngine;

//Main.DebugConsole slot; no behaviour is referenced by the game
public class cDebugConsoleManager : MonoBehaviour
{
}
