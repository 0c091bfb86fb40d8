/*
 * Shows the current level's remaining enemies as a shrinking bar and a percent label. Start sizes
 * the bar frames from the screen's aspect ratio and counts the armies in every wave of the level,
 * or hides the bar in PVP and FakePVP modes. UnitDead counts each kill and recomputes the label
 * and bar width from kills over that total. AddStageEnemies grows the total.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	private LevelConfiguration levelConfig;
	
	private int stageEnemies = 0;
	
	private int killedCounter = 0;
	
	[SerializeField] float UI_OFFSET_X = 150;
	[SerializeField] float HP_FRAME_OFFSET_X = 44;
	private float MAX_HP_BAR_SCALE_X = 190;
	[SerializeField] float MIN_HP_BAR_SCALE_X = 5;
	
    [SerializeField] private UISprite waveBar;
    [SerializeField] private UISprite wavePoint;
    [SerializeField] private UISprite bgWave;
    [SerializeField] private UISprite waveBarBase;
	
	[SerializeField] private UILabel progressLabel;
	
	private float stepSize = 0;
		
	public void Start()
	{
		// max hp bar length (5 - 190) 
		float screenWidth = (1280 * Screen.width / Screen.height);
		// The width above uses integer arithmetic: 1920x1080 gives 2457600 / 1080 = 2275, so this
		// is 2275 / 2 - 150 = 987.5.
		MAX_HP_BAR_SCALE_X = screenWidth/2 - UI_OFFSET_X ;
		
		// wavebar base
		Vector3 waveBarBarScale = waveBarBase.cachedTransform.localScale;
		waveBarBarScale.x = MAX_HP_BAR_SCALE_X + HP_FRAME_OFFSET_X;
		waveBarBase.cachedTransform.localScale = waveBarBarScale;
		
		// wavebar
		Vector3 waveBarScale = waveBar.cachedTransform.localScale;	
		waveBarScale.x = MAX_HP_BAR_SCALE_X ;
		waveBar.cachedTransform.localScale = waveBarScale;
		
		// background image
		bgWave.cachedTransform.localScale = waveBarScale;	
		
		levelConfig = Manager.LevelConfig;
		
		GamePlayMode gameMode = Manager.UserProfileManager.GetSelectedProfile().GameMode;
		if(gameMode == GamePlayMode.PVP || gameMode == GamePlayMode.FakePVP)
		{
			this.gameObject.SetActive(false);
		}
		else
		{	
			int currentLevel = LevelManager.CurrentLevel;
			LevelDefinition levelDef = levelConfig.GetLevel(currentLevel);
			for(int i = 0 ; i < levelDef.WaveList.Count ; i++)
			{
				WaveDefinition wave = levelDef.WaveList[i] as WaveDefinition;
				stageEnemies = stageEnemies + wave.ArmyList.Count;
			}
			
			stepSize = (1.0f / (float)stageEnemies) * this.waveBar.transform.localScale.x ;
			
			if(this.progressLabel != null)
			{
				this.progressLabel.text = "100%";
			}	
		}
	}
		
	private void Update()
	{
	}
	
	public void AddStageEnemies(int count)
	{
		stageEnemies = stageEnemies + count;
		stepSize = (1.0f / (float)stageEnemies) * ((this.waveBar.transform.localScale.x) - (float)killedCounter * stepSize);
	}
	
    public void UnitDead(object sender)
    {
       killedCounter++	;
	
		if(this.progressLabel != null)
		{
			// For example, 3 of 10 killed gives "70%"; the floor keeps the label from going below
			// zero.
			progressLabel.text = System.Math.Max(0.0f, 100 - (float)killedCounter / (float)stageEnemies * 100).ToString("0.")+ "%";	
		}
		
		// shrink bar when enemy dead
		Vector3 baseScale = this.waveBar.gameObject.transform.localScale;
		// Width runs linearly from MAX_HP_BAR_SCALE_X with no kills down to MIN_HP_BAR_SCALE_X
		// when all are dead; with a max of 987.5, 3 of 10 killed gives 0.7 × 982.5 + 5 = 692.75.
		Vector3 newScale = new Vector3(Mathf.Max( (float)(stageEnemies - killedCounter) / (float)stageEnemies * (MAX_HP_BAR_SCALE_X - MIN_HP_BAR_SCALE_X) + MIN_HP_BAR_SCALE_X , 0.01f), baseScale.y, baseScale.z);
        this.waveBar.gameObject.transform.localScale = newScale;
        
    }	
}
