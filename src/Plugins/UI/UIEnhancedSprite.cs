/*
 * Builds the sprite's quad with optional horizontal and vertical mirroring by choosing which
 * corner of the outer UV rectangle each fixed vertex samples.
 */
using UnityEngine;

/// <summary>
/// Sprite is a textured element in the UI hierarchy.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite (Basic)")]
public class UIEnhancedSprite : UISprite
{
	public bool vflip = false;
	public bool hflip = false;
	
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Vector2 uvMin = new Vector2(mOuterUV.xMin, mOuterUV.yMin);
        Vector2 uvMax = new Vector2(mOuterUV.xMax, mOuterUV.yMax);       

       // The quad spans x 0..1 and y 0..-1, listed top-right, bottom-right, bottom-left, top-left,
       // and each branch below must add its UVs in this order.
       verts.Add(new Vector3(1f, 0f, 0f));
       verts.Add(new Vector3(1f, -1f, 0f));
       verts.Add(new Vector3(0f, -1f, 0f));
       verts.Add(new Vector3(0f, 0f, 0f));
		
		if (!vflip && !hflip)
		{
	        uvs.Add(uvMax);
	        uvs.Add(new Vector2(uvMax.x, uvMin.y));
	        uvs.Add(uvMin);
	        uvs.Add(new Vector2(uvMin.x, uvMax.y));
		}
		else if(vflip && hflip)
		{
	        // Flipping both axes gives each vertex its diagonally opposite corner, so top-right
	        // samples uvMin.
	        uvs.Add(uvMin);
	        uvs.Add(new Vector2(uvMin.x, uvMax.y));
	        uvs.Add(uvMax);
	        uvs.Add(new Vector2(uvMax.x, uvMin.y));
		}
		else if(hflip)
		{
	        // A horizontal flip mirrors x only, so top-right samples the top-left UV.
	        uvs.Add(new Vector2(uvMin.x, uvMax.y));
	        uvs.Add(uvMin);
	        uvs.Add(new Vector2(uvMax.x, uvMin.y));
	        uvs.Add(uvMax);
		}
		else if(vflip)
		{
	        uvs.Add(new Vector2(uvMax.x, uvMin.y));
	        uvs.Add(uvMax);
	        uvs.Add(new Vector2(uvMin.x, uvMax.y));
	        uvs.Add(uvMin);
		}
        
        // One color per vertex keeps cols as long as verts and uvs.
        cols.Add(color);
        cols.Add(color);
        cols.Add(color);
        cols.Add(color);
    }
}
