using UnityEngine;

//Receiver of game touches from cInputManager (screen positions in pixels)
public interface IReceiveInput
{
	void ProcessTapDown(Vector2 start);
	void ProcessTapStay(Vector2 position);
	void ProcessTapUp(Vector2 start, Vector2 end);
	void ProcessSwipe(Vector2 start, Vector2 end);
	void ProcessPressureDown();
	float GetMinimumSwipeLength();
}
