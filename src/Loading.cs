/*
 * Shows a random loading tip with its matching picture and starts loading the next scene. While
 * that load is asynchronous, it shows progress as a percentage every frame.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
	
    [SerializeField] private UISprite randomIcon;
    [SerializeField] private UISprite randomImage;
	[SerializeField] private UILabel progressText;
	
	[SerializeField] private UISysFontLabel tips;
	
	[SerializeField] private GameObject[] imageSpriteGroupList ;
	
	
	private GameObject screenPlaneClone;
	
    public void Start ()
	{
		if ( tips != null)
		{					
			// Integer Range excludes 9, so the values 1 to 8 map to indexes 0 to 7 and to keys
			// txt_tips01 to txt_tips08.
			int sceneIndex = UnityEngine.Random.Range(1,9);	
			
			imageSpriteGroupList[sceneIndex-1].SetActive(true);
			
			Localization localization = Localization.instance;
			
			this.tips.Text = localization.Get("txt_tips" +sceneIndex.ToString("00"));		
					
			Manager.SceneManager.LoadNextScene();
			
		}

	}

	public void Update()
	{
		if (Manager.SceneManager.IsAsync)
        {
            progressText.text = Mathf.RoundToInt(Manager.SceneManager.LoadProgress * 100) + "%";
        }		
	}	
	
}
