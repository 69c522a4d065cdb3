using UnityEngine;

// Derive from this class for a new window menu.
// There isn't a specific lifecycle, so you can have multiple windows open. If each one is a different Window type, they'll be separation
public class cWindowBase : MonoBehaviour {

	public cIMGUIBar.eModes m_eWindowType;

	protected cIMGUIBar m_Parent;
	protected Vector2 	m_vScrollPos;
	protected bool 		m_bVisible			= false;
	protected Rect 		m_vWindowRect 		= new Rect( 0, 0, 0, 0 );
	protected bool  	m_bClamped			= true;
	protected bool		m_bDarken			= true;

	public void DrawBase()
	{
		if( !m_bVisible )
		{
			return;
		}

		// A zero width marks the rect as unset. OnEnable zeroes it, so the next draw takes the
		// size and position from GetWindowInitialRect again.
		if( m_vWindowRect.width == 0 )
		{
			m_vWindowRect = GetWindowInitialRect();
		}

		if( m_bDarken )
		{
			// Two empty boxes stack their backgrounds behind the window.
			GUI.Box( m_vWindowRect,string.Empty );
			GUI.Box( m_vWindowRect,string.Empty );
		}

		// The enum value doubles as the IMGUI window ID, so two windows with the same
		// m_eWindowType would share one ID.
		m_vWindowRect = GUILayout.Window((int)m_eWindowType, m_vWindowRect, DrawWindow, GetWindowName());

		if( m_bClamped )
		{
			const float MARGIN = 10;
			// The top limit keeps the window below a strip at the top of the screen. For example,
			// a height of 1080 gives 64.8 + 10 = 74.8.
			float fHeightLimit = (Screen.height*0.06f)+MARGIN;

			m_vWindowRect.x = Mathf.Clamp( m_vWindowRect.x, MARGIN, Screen.width-m_vWindowRect.width-MARGIN );
			m_vWindowRect.y = Mathf.Clamp( m_vWindowRect.y, fHeightLimit, Screen.height-m_vWindowRect.height-MARGIN );
		}
	}

	void DrawWindow( int iWindowID )
	{
		// Allows dragging
		GUI.DragWindow ( new Rect (0,0,10000,20) );

		// Enable scrolling
		m_vScrollPos = GUILayout.BeginScrollView( m_vScrollPos );

		OnDraw();

		GUILayout.EndScrollView ( );
	}

	protected virtual void OnDraw()
	{
	}

	// Set where the menu is on screen
	public virtual Rect GetWindowInitialRect()
	{
		return new Rect( 10, 30, 250, 100 );
	}

	public virtual string GetWindowName()
	{
		return "Default";
	}

	public virtual void ShowWindow()
	{
		m_bVisible = true;
	}

	public void HideWindow()
	{
		m_bVisible = false;
	}

	public void SetParent( cIMGUIBar parent )
	{
		m_Parent = parent;
	}

	// Used to call for a redraw.
	// Sets the window size to 0, which causes the re calculations above
	public void OnEnable()
	{
		m_vWindowRect.width = 0;
	}
}
