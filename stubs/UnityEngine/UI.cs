// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), not the engine itself: canvases
// and UI elements only hold what the scene and the scripts give them.
namespace UnityEngine {
	public class Canvas : Behaviour {
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Button : Behaviour {
	}
}
