// Stands in for the Unity engine's UI: pictures and buttons. Changes are printed instead of drawn.
using System;

namespace UnityEngine.UI {

	public class Image : Component {
		Sprite picture;
		Color tint = new Color(1, 1, 1, 1);
		bool on = true;

		public Sprite sprite {
			get { return picture; }
			set {
				picture = value;
				Engine.Show(gameObject, "shows " + (value == null ? "nothing" : value.name));
			}
		}

		public Color color {
			get { return tint; }
			set {
				tint = value;
				Engine.Show(gameObject, "colour " + value);
			}
		}

		public bool enabled {
			get { return on; }
			set {
				on = value;
				Engine.Show(gameObject, value ? "image on" : "image off");
			}
		}
	}

	public class Button : Component {
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// Nothing here draws the engine's highlight; the scripts' own cursor is SelectionImage.
		/// </summary>
		public void Select() {
		}

		public class ButtonClickedEvent {
			Action listeners;

			public void AddListener(Action listener) {
				listeners += listener;
			}

			public void Invoke() {
				if (listeners != null)
					listeners();
			}
		}
	}
}
