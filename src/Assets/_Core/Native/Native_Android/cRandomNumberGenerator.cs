namespace ElneRex
{
	// Seeded pseudo-random numbers (xorshift32): the same seed gives the same sequence on every platform
	public class cRandomNumberGenerator
	{
		private uint m_uState;

		public cRandomNumberGenerator(int iSeed)
		{
			m_uState = (iSeed == 0) ? 0x9E3779B9u : unchecked((uint)iSeed);
		}

		// Next number in [0, int.MaxValue]
		public int Random()
		{
			m_uState ^= m_uState << 13;
			m_uState ^= m_uState >> 17;
			m_uState ^= m_uState << 5;
			return (int)(m_uState & 0x7FFFFFFFu);
		}
	}
}
