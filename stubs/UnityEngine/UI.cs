// Stand-in for the Unity engine (not Unity's code): the UI components (UnityEngine.UI) and the
// pointer event interfaces (UnityEngine.EventSystems) that the game scripts use. Nothing is drawn:
// the components only keep their values. Written from Unity's documented behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[field: SerializeField] public Color color { get; set; } = Color.white;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic
	{
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

		[SerializeField] float fill = 1;

		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
		[field: SerializeField] public bool preserveAspect { get; set; }

		// Kept within 0..1.
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		[field: SerializeField] public string text { get; set; } = "";
		[field: SerializeField] public int resizeTextMaxSize { get; set; } = 40;
	}

	public class Selectable : MonoBehaviour
	{
		// Engine.Click does not reach a Selectable that is not interactable.
		[field: SerializeField] public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		// Listeners run on Engine.Click. Instantiate rebinds listeners that target the original's
		// objects to the copy's (see Engine.Clone).
		[Serializable]
		public class ButtonClickedEvent
		{
			readonly List<Action> listeners = new List<Action>();

			public void AddListener(Action call) { listeners.Add(call); }

			public void Invoke()
			{
				foreach (Action call in listeners.ToArray()) call();
			}

			internal ButtonClickedEvent Copy(Func<Delegate, Delegate> rebind)
			{
				ButtonClickedEvent copy = new ButtonClickedEvent();
				foreach (Action call in listeners) copy.listeners.Add((Action)rebind(call));
				return copy;
			}
		}

		[field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class ScrollRect : MonoBehaviour
	{
		[field: SerializeField] public bool horizontal { get; set; } = true;
	}
}

namespace UnityEngine.EventSystems
{
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

	public class PointerEventData { }
}
