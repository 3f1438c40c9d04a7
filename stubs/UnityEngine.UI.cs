// Stand-in for Unity's UI (UnityEngine.UI): only the members that src/Scripts calls.
namespace UnityEngine.UI
{
	public class Text
	{
		public string text;
	}

	public class RawImage
	{
		public Texture texture;
		public RectTransform rectTransform = new RectTransform();
		public Transform transform { get { return rectTransform; } }
	}
}
