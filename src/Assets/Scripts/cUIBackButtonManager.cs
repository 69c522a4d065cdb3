using UnityEngine;

namespace ElneRex.UI
{
	//Main.BackButtonManager slot; no behaviour is referenced by the game
	public class cUIBackButtonManager : MonoBehaviour
	{
	}
}
