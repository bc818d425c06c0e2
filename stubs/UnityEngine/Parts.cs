// Stands in for the Unity engine: the components that draw, animate and play sound. Each change
// is printed instead of drawn or heard; art and sounds are blank assets that have only a name.
namespace UnityEngine {

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class Canvas : Component {
	}

	public class SpriteRenderer : Component {
		public int sortingOrder;
		Sprite picture;

		public Sprite sprite {
			get { return picture; }
			set {
				picture = value;
				Engine.Show(gameObject, "shows " + (value == null ? "nothing" : value.name));
			}
		}
	}

	public class Animator : Component {
		public void SetInteger(string parameter, int value) {
			Engine.Show(gameObject, "animator " + parameter + " = " + value);
		}

		public void SetBool(string parameter, bool value) {
			Engine.Show(gameObject, "animator " + parameter + " = " + value);
		}
	}

	public class AudioSource : Component {
		public AudioClip clip;

		public void Play() {
			Engine.Show(gameObject, "plays " + (clip == null ? "nothing" : clip.name));
		}
	}
}
