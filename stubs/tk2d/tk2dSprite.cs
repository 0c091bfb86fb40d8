// Stand-in for 2D Toolkit's sprites and text mesh (tk2dBaseSprite, tk2dSprite, tk2dTextMesh, tk2dSpriteCollectionData):
// no mesh is built; they keep the sprite name, colour and scale the code sets.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public void SetSprite(string name) { spriteName = name; }

	// Rebuilds the mesh from the sprite settings; with no mesh there is nothing to rebuild.
	public void ForceBuild() { }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public void Commit() { }
}
