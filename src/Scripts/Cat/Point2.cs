using System;

namespace Scripts.Cat
{
	//Integer pair (challenge quantities: x = amount, y = limit)
	[Serializable]
	public struct Point2
	{
		public int x;
		public int y;

		/// <summary>
		/// For example, new Point2(3, 10) means amount 3 against a limit of 10.
		/// </summary>
		public Point2(int nX, int nY)
		{
			x = nX;
			y = nY;
		}
	}
}
