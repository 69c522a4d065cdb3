/*
 * Plots up to 120 two-dimensional samples as GL line segments inside an IMGUI window. Callers push
 * samples through AddNewValue and call Update with the host window rect to size the plot. They
 * then call DrawGraph from the window's GUI callback, which draws the axis grid and then the data
 * for the configured mode. Looping mode uses the array as a ring buffer with the newest value at
 * the right. Fixed mode fills the slots once and places each point by its own x value.
 */
using UnityEngine;

public class cGraphWidget
{
	public enum eGraphMode
	{
		Looping,
		Fixed,
	}

	/// <summary>
	/// The widget keeps this reference rather than a copy, so later changes to these fields affect
	/// clamping and drawing.
	/// </summary>
	public class cGraphInitialiser
	{
		public eGraphMode m_eGraphMode 		 = eGraphMode.Looping;
		public float m_fMinY 				 = 0;
		public float m_fMinX 				 = 0;
		public float fDrawArea 				 = 1.0f;
		public float m_fMaxY 				 = 60.0f;
		public float m_fMaxX 				 = (100.0f);
		public float m_fLeftPadding 		 = 25.0f;
		public float m_fRightPadding 		 = 10.0f;
		public float m_fTopPadding 			 = 10.0f;
		public float m_fBottomPadding 		 = 10.0f;
		public float m_fAxisLabelHeight 	 = 18.0f;
		public float m_fWidthPercentage 	 = 1.0f;
		public float m_fHeightPercentage 	 = 0.75f;
		public Color m_LineColour 			 = Color.red;
		public Color m_LowColour 			 = Color.red;
		public Color m_HighColour 			 = Color.green;
	}

	protected cGraphInitialiser m_initialser;

	/// <summary>
	/// Only the constructor reads this, when it allocates the array; changing it later does not
	/// resize the array.
	/// </summary>
	protected int m_iNumPostions = 120;
	protected Vector2[] m_vPositions;
	protected float    m_fTotalYHeight = 0;
	/// <summary>
	/// In Looping mode m_iDrawIndex stays one slot past m_iInsertIndex, wrapping at the end of the
	/// array; in Fixed mode m_iInsertIndex is the count of stored points.
	/// </summary>
	protected int 	m_iInsertIndex 	= 0;
	protected int	m_iDrawIndex 	= 0;

	protected Rect m_vDrawRect = new Rect();

	public bool m_bColourLines = true;

	public cGraphWidget (cGraphInitialiser initialiser)
	{
		m_initialser = initialiser;

		m_vPositions = new Vector2[m_iNumPostions];
		ClearGraph();
	}

	public void ClearGraph()
	{
		for ( int valueInList = 0; valueInList < m_vPositions.Length; valueInList++ )
		{
			m_vPositions[valueInList].x = 0;
			m_vPositions[valueInList].y = 0;
		}

		// With insert at slot 119 and draw at 0, the first sample lands in slot 119 and both
		// indices then advance together.
		if( m_initialser.m_eGraphMode == eGraphMode.Looping )
		{
			m_iInsertIndex = m_vPositions.Length - 1;
		}
		else
		{
			m_iInsertIndex = 0;
		}
		m_iDrawIndex = 0;
	}

	public virtual void Update( Rect parentRect )
	{
		float fTotalPadding = (m_initialser.m_fLeftPadding+m_initialser.m_fRightPadding);

		m_vDrawRect.x 		= parentRect.x - 10;
		m_vDrawRect.y 		= parentRect.y - 18.0f;
		// With a 768x648 window and default settings this gives a width of 768-35=733, a height of
		// 0.75*648=486 and a reserved height of 506.
		m_vDrawRect.width 	= parentRect.width*m_initialser.m_fWidthPercentage-fTotalPadding;
		m_vDrawRect.height 	= parentRect.height*m_initialser.m_fHeightPercentage;

		m_fTotalYHeight 	= m_vDrawRect.height+m_initialser.m_fTopPadding+m_initialser.m_fBottomPadding;
	}

	public virtual void DrawGraph( Material drawMaterial )
	{
		// OnGUI also runs for layout and input events, so GL output is emitted only on the Repaint
		// pass.
		if( Event.current.type != EventType.Repaint )
		{
			return;
		}

		PreGL();

		GL.PushMatrix();

		drawMaterial.SetPass( 0 );
		// Everything up to GL.End, including MidGL, is one GL.LINES batch, so vertices must come
		// in pairs and each pair makes one segment.
		GL.Begin( GL.LINES );

		DrawAxis();

		MidGL();

		switch( m_initialser.m_eGraphMode )
		{
			case eGraphMode.Looping:

				DrawLooping();
			break;

			case eGraphMode.Fixed:
				DrawFixed();
			break;
		}

		GL.End();

		GL.PopMatrix();
	}

	void DrawFixed()
	{
		// Each x is normalised between m_fMinX and m_fMaxX, so with the defaults x=50 lands
		// halfway across. The loop joins points 0 to m_iInsertIndex-1, so fewer than two samples
		// draws nothing.
		float fDrawRange = (m_vDrawRect.width-m_initialser.m_fLeftPadding);
		int iArrayLength = m_vPositions.Length;
		for( int insertIndex = 0; insertIndex < m_iInsertIndex-1; insertIndex++ )
		{
			float fXLocation = (m_vPositions[insertIndex].x - m_initialser.m_fMinX) / (m_initialser.m_fMaxX - m_initialser.m_fMinX);
			float fPosX = m_initialser.m_fLeftPadding + fDrawRange * fXLocation;

			// 0 maps to the bottom and m_fMaxY to the top padding; with a height of 486, y=30 of
			// 60 gives 10+486-243=253.
			float fYLocation = Mathf.Clamp01( m_vPositions[insertIndex].y / m_initialser.m_fMaxY );
			float fPosY = m_vDrawRect.height + m_initialser.m_fTopPadding - fYLocation * m_vDrawRect.height;

			if( m_bColourLines )
			{
				// The blend factor is doubled, so values at half of m_fMaxY or above are fully
				// m_HighColour; 15 of 60 gives an even mix.
				GL.Color( Color.Lerp( m_initialser.m_LowColour, m_initialser.m_HighColour, Mathf.Clamp01(fYLocation*2.0f) ) );
			}
			else
			{
				GL.Color( m_initialser.m_LineColour );
			}
			GL.Vertex( new Vector3( fPosX, fPosY, 0 ) );

			fXLocation = (m_vPositions[insertIndex+1].x - m_initialser.m_fMinX) / (m_initialser.m_fMaxX - m_initialser.m_fMinX);
			float fPosX2 = m_initialser.m_fLeftPadding + fDrawRange * fXLocation;

			fYLocation = Mathf.Clamp01( m_vPositions[insertIndex+1].y / m_initialser.m_fMaxY );
			float fPosY2 = m_vDrawRect.height + m_initialser.m_fTopPadding - fYLocation * m_vDrawRect.height;

			if( m_bColourLines )
			{
				GL.Color( Color.Lerp( m_initialser.m_LowColour, m_initialser.m_HighColour, Mathf.Clamp01(fYLocation*2.0f) ) );
			}
			else
			{
				GL.Color( m_initialser.m_LineColour );
			}
			GL.Vertex( new Vector3( fPosX2, fPosY2, 0 ) );
		}
	}

	void DrawLooping()
	{
		// Samples are spaced by slot, not by their stored x, at a step of (width - left
		// padding)/120.
		float fDrawRange = (m_vDrawRect.width-m_initialser.m_fLeftPadding) / m_vPositions.Length;
		int iArrayLength = m_vPositions.Length;
		// Draws 118 segments over 119 samples, from the second oldest to the newest; the oldest
		// slot, which is overwritten next, is left out.
		for( int insertIndex = 0; insertIndex < iArrayLength-2; insertIndex++ )
		{
			int iPosIndex1 = m_iDrawIndex + insertIndex;
			int iPosIndex2 = m_iDrawIndex + insertIndex+1;

			// correct for looping
			if( iPosIndex1 >= iArrayLength )
			{
				iPosIndex1 -= iArrayLength;
			}
			if( iPosIndex2 >= iArrayLength )
			{
				iPosIndex2 -= iArrayLength;
			}

			float fPosX = m_initialser.m_fLeftPadding + fDrawRange * insertIndex;

			float fYLocation = Mathf.Clamp01( m_vPositions[iPosIndex1].y / m_initialser.m_fMaxY );
			float fPosY = m_vDrawRect.height + m_initialser.m_fTopPadding - fYLocation * m_vDrawRect.height;

			if( m_bColourLines )
			{
				GL.Color( Color.Lerp( m_initialser.m_LowColour, m_initialser.m_HighColour, Mathf.Clamp01(fYLocation*2.0f) ) );
			}
			else
			{
				GL.Color( m_initialser.m_LineColour );
			}
			GL.Vertex( new Vector3( fPosX, fPosY, 0 ) );

			float fPosX2 = m_initialser.m_fLeftPadding + fDrawRange * (insertIndex+1);

			float fYLocation2 = Mathf.Clamp01( m_vPositions[iPosIndex2].y / m_initialser.m_fMaxY );
			float fPosY2 = m_vDrawRect.height + m_initialser.m_fTopPadding - fYLocation2 * m_vDrawRect.height;

			if( m_bColourLines )
			{
				GL.Color( Color.Lerp( m_initialser.m_LowColour, m_initialser.m_HighColour, Mathf.Clamp01(fYLocation2*2.0f) ) );
			}
			else
			{
				GL.Color( m_initialser.m_LineColour );
			}
			GL.Vertex( new Vector3( fPosX2, fPosY2, 0 ) );
		}
	}

	void DrawAxis()
	{
		// Draws white left and bottom axes one pixel left of the data, then five faint lines at 0,
		// 25, 50, 75 and 100 percent of the height.
		const float X_OFFSET = -1.0f;

		//Draw Axis Lines;
		GL.Color( Color.white );
		GL.Vertex( new Vector3( m_initialser.m_fLeftPadding+X_OFFSET, m_initialser.m_fTopPadding, 0 ) );
		GL.Color( Color.white );
		GL.Vertex( new Vector3( m_initialser.m_fLeftPadding+X_OFFSET, m_vDrawRect.height+1+m_initialser.m_fTopPadding, 0 ) );

		GL.Color( Color.white );
		GL.Vertex( new Vector3( m_initialser.m_fLeftPadding+X_OFFSET, m_vDrawRect.height+1+m_initialser.m_fTopPadding, 0 ) );
		GL.Color( Color.white );
		GL.Vertex( new Vector3( m_vDrawRect.width, m_vDrawRect.height+1+m_initialser.m_fTopPadding, 0 ) );

		//Draw horizontal lines
		Color AxisColour = Color.white;
		AxisColour.a = 0.1f;
		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_initialser.m_fLeftPadding+X_OFFSET, m_initialser.m_fTopPadding, 0 ) );
		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_vDrawRect.width, m_initialser.m_fTopPadding, 0 ) );

		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_initialser.m_fLeftPadding+X_OFFSET, m_vDrawRect.height*0.25f+m_initialser.m_fTopPadding, 0 ) );
		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_vDrawRect.width, m_vDrawRect.height*0.25f+m_initialser.m_fTopPadding, 0 ) );

		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_initialser.m_fLeftPadding+X_OFFSET, m_vDrawRect.height*0.5f+m_initialser.m_fTopPadding, 0 ) );
		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_vDrawRect.width, m_vDrawRect.height*0.5f+m_initialser.m_fTopPadding, 0 ) );

		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_initialser.m_fLeftPadding+X_OFFSET, m_vDrawRect.height*0.75f+m_initialser.m_fTopPadding, 0 ) );
		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_vDrawRect.width, m_vDrawRect.height*0.75f+m_initialser.m_fTopPadding, 0 ) );

		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_initialser.m_fLeftPadding+X_OFFSET, m_vDrawRect.height+m_initialser.m_fTopPadding, 0 ) );
		GL.Color( AxisColour );
		GL.Vertex( new Vector3( m_vDrawRect.width, m_vDrawRect.height+m_initialser.m_fTopPadding, 0 ) );
	}

	public float GetTotalYHeight()
	{
		return m_fTotalYHeight;
	}

	public virtual Vector2 AddNewValue( Vector2 vValue )
	{
		// Values are clamped before they are stored and the clamped value is returned; with the
		// defaults, (0,75) becomes (0,60).
		vValue.x = Mathf.Clamp( vValue.x, m_initialser.m_fMinX, m_initialser.m_fMaxX );
		vValue.y = Mathf.Clamp( vValue.y, m_initialser.m_fMinY, m_initialser.m_fMaxY );

		switch( m_initialser.m_eGraphMode )
		{
			case eGraphMode.Looping:
				// Overwrites the oldest slot and wraps both indices at the end of the array.
				m_vPositions[m_iInsertIndex++] = vValue;
				m_iDrawIndex++;

				if( m_iDrawIndex >= m_vPositions.Length )
				{
					m_iDrawIndex = 0;
				}
				if( m_iInsertIndex >= m_vPositions.Length )
				{
					m_iInsertIndex = 0;
				}
			break;

			case eGraphMode.Fixed:

				// Once all 120 slots are full, new values are dropped until ClearGraph resets the
				// index.
				if( m_iInsertIndex < m_vPositions.Length )
				{
					m_vPositions[m_iInsertIndex++] = vValue;
				}
			break;
		}

		return vValue;
	}

	/// <summary>
	/// PreGL runs before the matrix push; MidGL runs inside the line batch after the axes and
	/// before the data.
	/// </summary>
	public virtual void PreGL()
	{
	}

	public virtual void MidGL()
	{
	}

}
