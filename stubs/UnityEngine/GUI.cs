// Stand-in for Unity's immediate-mode GUI (UnityEngine): nothing is drawn (the engine never calls OnGUI); buttons are never pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static bool Button(Rect position, string text) => false;
		public static void Label(Rect position, string text) { }
		public static string TextArea(Rect position, string text) => text;
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => selected;
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
		public static void EndScrollView() { }
	}
}
