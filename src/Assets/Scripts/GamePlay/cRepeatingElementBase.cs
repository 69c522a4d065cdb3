/*
 * Base for elements that each set themselves up from an index.
 */
using UnityEngine;

public abstract class cRepeatingElementBase : MonoBehaviour
{
	public abstract void Setup(int index);
}
