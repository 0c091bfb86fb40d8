/// <summary>
/// The type numbers in the comments match the implicit values 0 to 4.
/// </summary>
public enum GameEventType {
	//遊戲開始 type: 0
	GameStart = 0,
	//英雄出現 type: 1
	HeroSummon,
	//跟隨單位(小兵)出現 type: 2
	UnitSummon,
	//死亡 type: 3
	UnitDead,
	//玩家按下道具 type: 4
	PlayerPressItem
	};
