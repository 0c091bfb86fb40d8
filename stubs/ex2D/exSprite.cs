// Stand-in for ex2D's sprites (exSprite, exSpriteFont and their base ex2D.Detail.exPlane): nothing is drawn; they keep the colour and text set.
using UnityEngine;

namespace ex2D.Detail
{
	public class exPlane : MonoBehaviour
	{
		public Color color = Color.white;
	}
}

public class exSprite : ex2D.Detail.exPlane
{
}

public class exSpriteFont : ex2D.Detail.exPlane
{
	public string text = "";
}
