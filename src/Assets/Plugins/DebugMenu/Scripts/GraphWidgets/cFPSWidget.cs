using UnityEngine;

// Graphs frames per second, keeping the average over the graph's samples and the lowest value seen
public class cFPSWidget : cGraphWidget
{
	public float m_fAverage = 0;
	public float m_fLowest = 0;
	public bool m_bDrawAverage = true;

	private int m_iSamples = 0;

	public cFPSWidget(cGraphInitialiser initialiser) : base(initialiser)
	{
		ResetLowest();
	}

	public void ResetLowest()
	{
		m_fLowest = m_initialser.m_fMaxY;
	}

	public override void Update(Rect parentRect)
	{
		base.Update(parentRect);

		if (Time.unscaledDeltaTime <= 0)
		{
			return;
		}

		Vector2 value = AddNewValue(new Vector2(m_iSamples, 1.0f / Time.unscaledDeltaTime));
		m_iSamples++;
		m_fLowest = Mathf.Min(m_fLowest, value.y);

		// Samples are never 0 fps, so zeroes are the slots not filled since the graph was cleared
		int iCount = 0;
		float fTotal = 0;
		for (int i = 0; i < m_vPositions.Length; i++)
		{
			fTotal += m_vPositions[i].y;
			iCount += (m_vPositions[i].y > 0) ? 1 : 0;
		}
		m_fAverage = fTotal / iCount;
	}

	public override void MidGL()
	{
		if (!m_bDrawAverage)
		{
			return;
		}

		float fPosY = m_vDrawRect.height + m_initialser.m_fTopPadding - Mathf.Clamp01(m_fAverage / m_initialser.m_fMaxY) * m_vDrawRect.height;
		GL.Color(m_initialser.m_LineColour);
		GL.Vertex(new Vector3(m_initialser.m_fLeftPadding, fPosY, 0));
		GL.Color(m_initialser.m_LineColour);
		GL.Vertex(new Vector3(m_vDrawRect.width, fPosY, 0));
	}
}
