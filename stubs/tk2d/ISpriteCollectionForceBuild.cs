// 2D Toolkit's own interface file (tk2dRuntime): a mesh element that rebuilds when its sprite collection changes.
using UnityEngine;

namespace tk2dRuntime
{
	/// <summary>
	/// Implemented by mesh elements to indicate they reference a ISpriteCollectionForceBuild/SpriteCollection
	/// and should cause a rebuild if it changes.
	/// </summary>
	public interface ISpriteCollectionForceBuild
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
