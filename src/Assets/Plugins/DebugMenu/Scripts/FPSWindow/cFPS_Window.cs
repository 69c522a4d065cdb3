/*
 * Shows a frame-rate graph window. Awake builds the widget with default graph settings, and each
 * frame Update hands it the window rect while the window is visible. OnDraw runs inside the base
 * window's scroll view: it draws the graph with the parent's material, then adds labels and
 * buttons that change the widget's state.
 */
using UnityEngine;


public class cFPS_Window : cWindowBase
{
	private cFPSWidget	m_Widget;

	void Awake()
	{
		m_Widget = new cFPSWidget( new cGraphWidget.cGraphInitialiser() );
	}

	// Update is called once per frame
	void Update()
	{
		// The widget gets no updates while the window is hidden, since DrawBase draws nothing
		// then.
		if( !m_bVisible )
		{
			return;
		}

		m_Widget.Update( m_vWindowRect );
	}

	protected override void OnDraw()
	{
		base.OnDraw();

		m_Widget.DrawGraph( m_Parent.m_DefaultMaterial );
		// GL drawing takes up no layout space, so this reserves the height the widget last
		// computed and keeps the labels below the graph.
		GUILayout.Space( m_Widget.GetTotalYHeight() );

		GUILayout.BeginHorizontal();
		{
			GUILayout.Label( "Curent Avg: " + m_Widget.m_fAverage.ToString("F2") );
			GUILayout.Label( "Lowest Ever: " + m_Widget.m_fLowest.ToString("F2") );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		{
			if( GUILayout.Button( m_Widget.m_bDrawAverage ? "Hide Avg" : "Show Avg" ) )
			{
				m_Widget.m_bDrawAverage = !m_Widget.m_bDrawAverage;
			}

			if( GUILayout.Button( m_Widget.m_bColourLines ? "Red lines" : "ColourLines") )
			{
				m_Widget.m_bColourLines = !m_Widget.m_bColourLines;
			}

			if( GUILayout.Button( "Reset lowest" ) )
			{
				m_Widget.ResetLowest();
			}

			if( GUILayout.Button( "Reset all" ) )
			{
				m_Widget.ResetLowest();
				m_Widget.ClearGraph();
			}
		}
		GUILayout.EndHorizontal();
	}

	public override string GetWindowName()
	{
		return "FPS_Graph";
	}

	// Set where the menu is on screen
	public override Rect GetWindowInitialRect()
	{
		// On a 1920x1080 screen this gives a 768 by 648 window at (10, 30).
		float fWindowWidth = Screen.width*0.4f;
		float fWindowHeight = Screen.height*0.6f;

		return new Rect( 10, 30, fWindowWidth, fWindowHeight );
	}
}
