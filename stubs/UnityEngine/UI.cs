// Stand-in for Unity's UI (not Unity's code): texts, images and buttons with no drawing; only what the scripts
// and the example use.
using System;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Image : Component
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Button : Component
	{
		public Action onClick;
	}
}
