using System.Collections.Generic;

//----------------------------------
// cShuffleBag
// Hands out its items in random order without repeats; refills itself once every item was drawn.
//----------------------------------
public class cShuffleBag<T>
{
	private List<T> m_Items = new List<T>();
	private int m_iCursor = -1;

	public void Add(T item)
	{
		m_Items.Add(item);
		m_iCursor = m_Items.Count - 1;
	}

	public void Clear()
	{
		m_Items.Clear();
		m_iCursor = -1;
	}

	public T GetNext()
	{
		if (m_Items.Count == 0)
		{
			return default(T);
		}

		//Last one left in this round: start a new round
		if (m_iCursor < 1)
		{
			m_iCursor = m_Items.Count - 1;
			return m_Items[0];
		}

		int iPick = UnityEngine.Random.Range(0, m_iCursor + 1);
		T item = m_Items[iPick];
		m_Items[iPick] = m_Items[m_iCursor];
		m_Items[m_iCursor] = item;
		m_iCursor--;

		return item;
	}
}
