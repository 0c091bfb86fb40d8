/*
 * Moves this object to a target point and picks which board sprite shows, and where the character
 * sprite sits, from whether the target is below or above zero height. This runs every frame unless
 * autoUpdate is off.
 */
using UnityEngine;

public class MapCharacterLable : MonoBehaviour {
	
    public GameObject[] mapBoardSpriteList;
	public Vector3[] mapCharacterPosList;	
	public UISprite characterSprite;
	
	public GameObject targetPoint;
	
	private int lableType;

    public bool keepInStage;

	public bool autoUpdate = true;

	public int LableType
	{
		get
		{
			return this.lableType;
		}
		set
		{
			this.lableType = value ;	
			
			for(int i = 0 ; i < this.mapBoardSpriteList.Length ; i++)
			{
				this.mapBoardSpriteList[i].SetActive( i == this.lableType ? true : false ) ;
			}
			
			// lableType must be a valid index into mapCharacterPosList as well as fall within the
			// board list.
			this.characterSprite.cachedTransform.localPosition = mapCharacterPosList[this.lableType];
		}	
	}
	
		// Use this for initialization
		void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if (autoUpdate)
        {
            this.UpdateCharacterLable();
        }
	}
	
	public void UpdateCharacterLable()
	{
		Vector3 pos = this.targetPoint.transform.position;
		
		if (pos.y < 0.0f)
		{
			// going down
			this.lableType = 0;
			
			if (this.keepInStage)
			{
				// With keepInStage, y is clamped to the range -1 to 1; for example, a target at y
				// = -3.5 places this object at -1.
				pos.y = Mathf.Max(pos.y, -1.0f);
			}
		}
		else 
		{
			// going up or stay
			this.lableType = 2;
		
			if (this.keepInStage)
			{
				pos.y = Mathf.Min(pos.y, 1.0f);
			}	
		}
		
		for(int i = 0 ; i < this.mapBoardSpriteList.Length ; i++)
		{
			this.mapBoardSpriteList[i].SetActive( i == this.lableType ) ;
		}
		
		this.transform.position = pos;
		
		this.characterSprite.cachedTransform.localPosition = mapCharacterPosList[this.lableType];		
	}
	
}
