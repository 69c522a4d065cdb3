// Stand-in for UnityEngine.UI controls (Unity UI): Selectable (interactable, also through parent CanvasGroups; state
// transitions applied at once: colour tint on the target graphic, sprite swap, or Animator triggers), Button (onClick
// on a pointer click while active and interactable), Slider (clamped, whole-number value with onValueChanged).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Imitates Unity UI controls: Selectable reapplies its tint, sprite or animator trigger on
	/// enable, on a property change and on a left-button press or release; Button invokes onClick
	/// on a left click while active and interactable; Slider clamps and optionally rounds its value
	/// before notifying.
	/// </summary>
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;

		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			normalColor = new Color32(255, 255, 255, 255),
			highlightedColor = new Color32(245, 245, 245, 255),
			pressedColor = new Color32(200, 200, 200, 255),
			selectedColor = new Color32(245, 245, 245, 255),
			disabledColor = new Color32(200, 200, 200, 128),
			colorMultiplier = 1f,
			fadeDuration = 0.1f,
		};
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite;
	}

	[Serializable]
	public class AnimationTriggers
	{
		public string normalTrigger = "Normal";
		public string highlightedTrigger = "Highlighted";
		public string pressedTrigger = "Pressed";
		public string selectedTrigger = "Selected";
		public string disabledTrigger = "Disabled";
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		[NonSerialized] bool m_PointerDown;

		public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
		public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; OnSetProperty(); } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public Animator animator => GetComponent<Animator>();

		public bool interactable
		{
			get { return m_Interactable; }
			set { if (m_Interactable == value) return; m_Interactable = value; OnSetProperty(); }
		}

		// interactable, and every enabled CanvasGroup above (up to one ignoring its parents) is interactable.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g == null || !g.enabled) continue;
				if (!g.interactable) return false;
				if (g.ignoreParentGroups) break;
			}
			return true;
		}

		/// <summary>
		/// Only Disabled, Pressed or Normal come out here, so highlighted and selected looks never
		/// show; Unity's Selectable also tracks hover and selection.
		/// </summary>
		protected SelectionState currentSelectionState => !IsInteractable() ? SelectionState.Disabled : m_PointerDown ? SelectionState.Pressed : SelectionState.Normal;

		protected override void OnEnable() { base.OnEnable(); DoStateTransition(currentSelectionState, true); }
		protected override void OnDisable() { m_PointerDown = false; base.OnDisable(); }

		void OnSetProperty() { if (isActiveAndEnabled) DoStateTransition(currentSelectionState, true); }

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			switch (m_Transition)
			{
				case Transition.ColorTint:
					if (m_TargetGraphic != null)
					{
						Color c = state == SelectionState.Disabled ? m_Colors.disabledColor : state == SelectionState.Pressed ? m_Colors.pressedColor : m_Colors.normalColor;
						// The fade always takes zero time, even when instant is false; Unity fades
						// over fadeDuration in that case.
						m_TargetGraphic.CrossFadeColor(c * m_Colors.colorMultiplier, 0f, true, true);
					}
					break;
				case Transition.SpriteSwap:
					if (image != null)
						image.overrideSprite = state == SelectionState.Disabled ? m_SpriteState.disabledSprite : state == SelectionState.Pressed ? m_SpriteState.pressedSprite : null;
					break;
				case Transition.Animation:
					Animator anim = animator;
					if (anim == null || !anim.isActiveAndEnabled || m_AnimationTriggers == null) break;
					AnimationTriggers t = m_AnimationTriggers;
					foreach (string s in new[] { t.normalTrigger, t.highlightedTrigger, t.pressedTrigger, t.selectedTrigger, t.disabledTrigger })
						if (!string.IsNullOrEmpty(s)) anim.ResetTrigger(s);
					string trigger = state == SelectionState.Disabled ? t.disabledTrigger : state == SelectionState.Pressed ? t.pressedTrigger : t.normalTrigger;
					if (!string.IsNullOrEmpty(trigger)) anim.SetTrigger(trigger);
					break;
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_PointerDown = true;
			if (isActiveAndEnabled) DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_PointerDown = false;
			if (isActiveAndEnabled) DoStateTransition(currentSelectionState, false);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}

		/// <summary>
		/// This only stores the value and notifies. Unlike Unity's Slider, it moves no fill or
		/// handle and handles no dragging.
		/// </summary>
		protected virtual void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
	}
}
