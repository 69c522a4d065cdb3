using UnityEngine;
using System.Collections.Generic;

namespace ElneRex
{
	//A touch as buffered by SubFrameInput
	public struct ConciseTouch
	{
		public Vector2 position;
		public TouchPhase phase;

		public ConciseTouch(Vector2 vPosition, TouchPhase touchPhase)
		{
			position = vPosition;
			phase = touchPhase;
		}
	}

	//----------------------------------
	// SubFrameInput
	// Buffers the touches of each finger read since the last Update so they can be replayed in order.
	// Back index 0 is the newest touch, GetBackTouchCount(finger) the oldest (-1 when the finger has none).
	//----------------------------------
	public static class SubFrameInput
	{
		private const int msc_MaxFingers = 10;

		private static List<ConciseTouch>[] m_Touches = CreateBuffers();
		private static bool[] m_bFingerDown = new bool[msc_MaxFingers];
		private static bool[] m_bFingerCancelled = new bool[msc_MaxFingers];
		private static int m_nTouchCount = 0;
		private static int m_nLastUpdateFrame = -1;

		public static int touchCount
		{
			get { return m_nTouchCount; }
		}

		private static List<ConciseTouch>[] CreateBuffers()
		{
			List<ConciseTouch>[] buffers = new List<ConciseTouch>[msc_MaxFingers];
			for (int i = 0; i < msc_MaxFingers; i++)
			{
				buffers[i] = new List<ConciseTouch>(4);
			}
			return buffers;
		}

		//Read this frame's touches (once per frame)
		public static void Update()
		{
			if (m_nLastUpdateFrame == Time.frameCount)
			{
				return;
			}
			m_nLastUpdateFrame = Time.frameCount;

			for (int i = 0; i < msc_MaxFingers; i++)
			{
				m_Touches[i].Clear();
			}
			m_nTouchCount = 0;

			for (int i = 0, count = Input.touchCount; i < count; i++)
			{
				Touch touch = Input.GetTouch(i);
				int finger = touch.fingerId;
				if (finger < 0 || finger >= msc_MaxFingers)
				{
					continue;
				}

				bool bEnded = (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
				if (m_bFingerCancelled[finger])
				{
					//Swallow the rest of a cancelled touch
					if (bEnded || touch.phase == TouchPhase.Began)
					{
						m_bFingerCancelled[finger] = false;
					}
					if (touch.phase != TouchPhase.Began)
					{
						continue;
					}
				}

				m_bFingerDown[finger] = !bEnded;
				m_Touches[finger].Insert(0, new ConciseTouch(touch.position, touch.phase));
			}

			for (int i = 0; i < msc_MaxFingers; i++)
			{
				if (m_Touches[i].Count > 0)
				{
					m_nTouchCount++;
				}
			}
		}

		//Drop the buffered touches; fingers still down are ignored until they lift
		public static void CancelAllTouches()
		{
			for (int i = 0; i < msc_MaxFingers; i++)
			{
				m_Touches[i].Clear();
				m_bFingerCancelled[i] = m_bFingerDown[i];
				m_bFingerDown[i] = false;
			}
			m_nTouchCount = 0;
		}

		public static int GetBackTouchCount(int finger)
		{
			if (finger < 0 || finger >= msc_MaxFingers)
			{
				return -1;
			}
			return m_Touches[finger].Count - 1;
		}

		public static ConciseTouch GetTouch(int finger, int backIndex)
		{
			return m_Touches[finger][backIndex];
		}
	}
}
