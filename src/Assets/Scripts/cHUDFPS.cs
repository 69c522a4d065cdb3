using UnityEngine;

//Main.HUDFPS slot; no behaviour is referenced by the game
public class cHUDFPS : MonoBehaviour
{
}
