// Replacement for NGUI 2.x UIWidget: base of labels/sprites/textures; keeps colour, alpha, depth and pivot.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { Left = 3, Center = 4 }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;
	protected Transform mTrans;

	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; } } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; } } }
	public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; } } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	// Offset of the widget's 1x1 local rectangle relative to its pivot (x right, y down).
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, (p / 3) * 0.5f);
		}
	}

	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 s = t.localScale;
		t.localScale = new Vector3(Mathf.Max(1f, Mathf.Round(s.x)), Mathf.Max(1f, Mathf.Round(s.y)), 1f);
	}
}
