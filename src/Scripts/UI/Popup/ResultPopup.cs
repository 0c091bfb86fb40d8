/*
 * Shows the end-of-battle result. SetupUI reads an attribute Hashtable to set the localized title
 * and its colours, the summed coin count, the picked item icons on a win, and the win or lose
 * background art. It also stores the outcome in winLose, which FinishShow reads later to start the
 * raining effect, so SetupUI has to run before the popup finishes showing. The OK button, the
 * Escape key and the back button each confirm the popup, and GetShowAnimation slides it in from
 * the right.
 */
using System.Collections;
using ex2D;
using RandomUtils;
using UnityEngine;

public class ResultPopup : BasicPopup
{
	public const string KEY_BATTLE_RESULT = "BattleResult";
	public const string KEY_RESULT_TITLE = "ResultTitle";
	public const string KEY_AWARD_COIN_NUM = "AwardCoinNum";
	public const string KEY_PICKED_COIN_NUM = "PickedCoinNum";
	public const string KEY_PICKED_ITEM_ICONS = "PickedItemIcons";
	public const string KEY_AWARD_GEM_NUM = "AwardGemNum";
	public const string KEY_PICKED_GEM_NUM = "PickedGemNum";
	public const string KEY_BATTLE_REULT = "BattleResult";
	public const string KEY_SELECTED_HERO = "SelectedHero";

	[SerializeField]
	private UILabel resultTitleLabel;

	[SerializeField]
	private Color victoryColor;

	[SerializeField]
	private Color failColor;

	[SerializeField]
	private Color victoryOutlineColor;

	[SerializeField]
	private Color failOutlineColor;

	[SerializeField]
	private UILabel okButtonLabel;

	[SerializeField]
	private UILabel[] coinLabels;

	[SerializeField]
	private GameObject okButton;

	[SerializeField]
	private UIPanel itemPanel;

	[SerializeField]
	private UITable itemTable;

	[SerializeField]
	private ResultItem iconPrefab;

	[SerializeField]
	private tk2dSprite[] bgGroup;

	[SerializeField]
	private tk2dSprite[] cracks;

	[SerializeField]
	private tk2dSpriteCollectionData[] bgData;

	[SerializeField]
	private Transform gemsInfo;

	[SerializeField]
	private Transform coinsInfo;

	[SerializeField]
	private Raining raining;

	private UIPanel[] panalGroup;

	private Definition def;

	private Configuration config;

	private PlayerWinLose winLose;

	public ResultPopup()
	{
	}

	public override PopupType GetPopupType()
	{
		return PopupType.Result;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps a popup that is enabled again from
	/// having the click handler attached twice.
	/// </summary>
	protected override void OnEnable()
	{
		UIButtonEventDispatcher dispatcher = okButton.GetComponent<UIButtonEventDispatcher>();
		if (dispatcher != null)
		{
			dispatcher.ClickHandler += HandleBackButtonClick;
		}
	}

	protected override void OnDisable()
	{
		UIButtonEventDispatcher dispatcher = okButton.GetComponent<UIButtonEventDispatcher>();
		if (dispatcher != null)
		{
			dispatcher.ClickHandler -= HandleBackButtonClick;
		}
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && isReady && isShowing)
		{
			OnClickConfirm(base.gameObject);
		}
	}

	public override void SetupUI(Hashtable pAttributeHash)
	{
		base.SetupUI(pAttributeHash);
		// Title values other than "Victory" or "Fail" leave the label's text and colours
		// unchanged.
		if (resultTitleLabel && pAttributeHash.ContainsKey(KEY_RESULT_TITLE))
		{
			if ((string)pAttributeHash[KEY_RESULT_TITLE] == "Victory")
			{
				resultTitleLabel.text = Localization.instance.Get("txt_Victory");
				resultTitleLabel.color = victoryColor;
				resultTitleLabel.effectColor = victoryOutlineColor;
			}
			else if ((string)pAttributeHash[KEY_RESULT_TITLE] == "Fail")
			{
				resultTitleLabel.text = Localization.instance.Get("txt_Fail");
				resultTitleLabel.color = failColor;
				resultTitleLabel.effectColor = failOutlineColor;
			}
		}
		// Award and picked coins are summed into the first coin label. Each value goes through
		// ToString and int.Parse, so ints and numeric strings both work: AwardCoinNum 50 and
		// PickedCoinNum "12" show "62". Gem keys are not read here.
		int coinNum = 0;
		if (pAttributeHash.ContainsKey(KEY_AWARD_COIN_NUM))
		{
			coinNum += int.Parse(pAttributeHash[KEY_AWARD_COIN_NUM].ToString());
		}
		if (pAttributeHash.ContainsKey(KEY_PICKED_COIN_NUM))
		{
			coinNum += int.Parse(pAttributeHash[KEY_PICKED_COIN_NUM].ToString());
		}
		coinLabels[0].text = coinNum.ToString();
		if (pAttributeHash.ContainsKey("BattleResult"))
		{
			// Stored for FinishShow; it keeps its default when the key is absent.
			winLose = (PlayerWinLose)(int)pAttributeHash["BattleResult"];
			if ((int)pAttributeHash["BattleResult"] == (int)PlayerWinLose.Win && pAttributeHash.ContainsKey(KEY_PICKED_ITEM_ICONS))
			{
				// Item icons arrive as one comma-separated string of sprite names and are shown
				// only on a win.
				string[] itemIcons = ((string)pAttributeHash[KEY_PICKED_ITEM_ICONS]).Split(',');
				for (int i = 0; i < itemIcons.Length; i++)
				{
					ResultItem resultItem = (ResultItem)UnityEngine.Object.Instantiate(iconPrefab);
					resultItem.ItemIcon.spriteName = itemIcons[i];
					resultItem.ItemIcon.MakePixelPerfect();
					resultItem.transform.parent = itemTable.transform;
					resultItem.gameObject.transform.localPosition = Vector3.zero;
					resultItem.gameObject.transform.localScale = Vector3.one;
					// The instance's own UIPanel is destroyed so its widgets are drawn by the
					// panel above it in the hierarchy.
					UIPanel resultItemPanel = resultItem.GetComponent<UIPanel>();
					if (resultItemPanel != null)
					{
						UnityEngine.Object.Destroy(resultItemPanel);
					}
				}
				// Lays out the table once, after every icon has been parented.
				itemTable.Reposition();
			}
		}
		// A draw uses the victory art and hides the cracks; only a loss shows them.
		if ((int)pAttributeHash["BattleResult"] == (int)PlayerWinLose.Win || (int)pAttributeHash["BattleResult"] == (int)PlayerWinLose.Draw)
		{
			bgGroup[0].SetSprite("gra_victory");
			bgGroup[1].SetSprite("gra_victory_stamp");
			foreach (tk2dSprite crack in cracks)
			{
				crack.gameObject.SetActive(false);
			}
		}
		else if ((int)pAttributeHash["BattleResult"] == (int)PlayerWinLose.Lose)
		{
			bgGroup[0].SetSprite("gra_lose");
			bgGroup[1].SetSprite("deco_band");
			foreach (tk2dSprite crack in cracks)
			{
				crack.gameObject.SetActive(true);
			}
		}
		bgGroup[0].ForceBuild();
		bgGroup[0].gameObject.SetActive(true);
	}

	private void HandleBackButtonClick(GameObject sender)
	{
		OnClickConfirm(sender);
	}

	public override void FinishShow()
	{
		base.FinishShow();
		// Only a win starts the rain; a draw does not.
		if (winLose == PlayerWinLose.Win)
		{
			raining.StartRaining = true;
		}
	}

	public override UITweener GetShowAnimation(GameObject pGameObject)
	{
		if (pGameObject.GetComponent<UITweener>() != null)
		{
			Radical.RemoveComponent(pGameObject, typeof(UITweener));
		}
		// The tween is added to popupTweenerObject, not to pGameObject, and is returned disabled
		// for the caller to start.
		TweenPosition tweenPosition = popupTweenerObject.AddComponent<TweenPosition>();
		tweenPosition.enabled = false;
		tweenPosition.method = UITweener.Method.Linear;
		tweenPosition.style = UITweener.Style.Once;
		// The extra key makes the curve reach 1.1 at 80% of the 0.3 s, so the popup overshoots to
		// x = 1400 + (0 - 1400) * 1.1 = -140 before it settles at 0.
		tweenPosition.animationCurve.AddKey(new Keyframe(0.8f, 1.1f));
		tweenPosition.from = new Vector3(1400f, 0f, 0f);
		tweenPosition.to = Vector3.zero;
		tweenPosition.duration = 0.3f;
		return tweenPosition;
	}

	public override bool HandleBackButtonDown()
	{
		// Returns true once it has confirmed and hidden the popup; before the popup is ready and
		// showing it does nothing and returns false.
		if (isReady && isShowing)
		{
			if (responseHandler != null)
			{
				responseHandler(PopupResponse.Confirm);
			}
			Manager.PopupManager.HidePopup(showTicket);
			return true;
		}
		return false;
	}
}
