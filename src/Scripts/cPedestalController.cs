/*
 * Slides a pedestal's rigidbody 15 units below its starting position while m_bHidden is set and
 * back when it is cleared, easing in both directions; JumpToGamePosition stops the easing and
 * returns it to the start.
 */
using UnityEngine;

public class cPedestalController : MonoBehaviour {

    public bool m_bHidden;

    public Rigidbody2D m_Rigidbody;

    private Vector2 m_vStartPos;

    private Vector2 m_vEndPosition;

    private void Start() {
        m_vStartPos = m_Rigidbody.position;
        m_vEndPosition = m_vStartPos + new Vector2(0f, -15.0f);
    }

    void Update() {
        if (m_bHidden) {
            // Lerping from the current position by deltaTime covers a fixed share of the remaining
            // distance each frame, so motion slows near the target; the return uses four times
            // that share.
            Vector2 newPosition = Vector2.Lerp(m_Rigidbody.position, m_vEndPosition, Time.deltaTime);
            m_Rigidbody.MovePosition(newPosition);
        }
        else {
            Vector2 newPosition = Vector2.Lerp(m_Rigidbody.position, m_vStartPos, Time.deltaTime * 4f);
            m_Rigidbody.MovePosition(newPosition);
        }
    }

    public void JumpToGamePosition() {
        // Disabling stops Update, so later changes to m_bHidden do nothing until the component is
        // enabled again.
        this.enabled = false;
        m_Rigidbody.MovePosition(m_vStartPos);
    }
}
