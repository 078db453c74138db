// Stand-in for Unity's UI controls (engine stand-in): Button, Toggle with ToggleGroup, Slider; their events call the listeners the layout wires.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color disabledColor;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock { disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f) };
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool on;
		private ToggleGroup toggleGroup;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public ToggleGroup group
		{
			get { return toggleGroup; }
			set
			{
				toggleGroup?.toggles.Remove(this);
				toggleGroup = value;
				if (enabled && gameObject.activeInHierarchy)
				{
					OnEnable();
				}
			}
		}

		// As in Unity, a toggle counts in its group while it is enabled on an active object.
		private void OnEnable()
		{
			if (toggleGroup != null && !toggleGroup.toggles.Contains(this))
			{
				toggleGroup.toggles.Add(this);
				if (on)
				{
					toggleGroup.TurnOthersOff(this);
				}
			}
		}

		private void OnDisable()
		{
			toggleGroup?.toggles.Remove(this);
		}

		// A change calls the listeners with the new value. Turning one on turns the rest of its group off (their
		// listeners run first); the last toggle on in a group stays on (groups do not allow switching off).
		public bool isOn
		{
			get { return on; }
			set
			{
				if (value == on)
				{
					return;
				}
				if (!value && toggleGroup != null && !toggleGroup.AnyTogglesOn(this))
				{
					return;
				}
				on = value;
				if (on && toggleGroup != null)
				{
					toggleGroup.TurnOthersOff(this);
				}
				onValueChanged.Invoke(on);
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();

		internal bool AnyTogglesOn(Toggle except)
		{
			return toggles.Exists(t => t != except && t.isOn);
		}

		internal void TurnOthersOff(Toggle keep)
		{
			foreach (Toggle t in toggles.ToArray())
			{
				if (t != keep && t.isOn)
				{
					t.isOn = false;
				}
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float current;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		// Kept within 0..1 (the default range, which the game keeps); a change calls the listeners.
		public float value
		{
			get { return current; }
			set
			{
				float clamped = Mathf.Clamp01(value);
				if (clamped == current)
				{
					return;
				}
				current = clamped;
				onValueChanged.Invoke(current);
			}
		}
	}
}
