/*
 * Runs the in-game HUD and menus: coin display, notification badges, the skill bullet gauge, skip
 * effects, damage popups, the result and pause screens, the stage name banner and a step-by-step
 * tutorial. Start subscribes the coin and notification handlers to shared events, and OnDestroy
 * removes them. Most timed effects run as coroutines, and several are started by name so that a
 * later StopCoroutine with the same name can cancel them. The tutorial is driven by _tutorialSeq,
 * which moves forward only when the caller reports the current step. While a step is shown, the
 * highlighted button's canvas moves to the "TopUI" sorting layer above a background, then returns
 * to "UI".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
	public SkillGaugeController _skillGaugeController;
	
	// skillBullet
	public GameObject[] _bulletCount;
	/// <summary>
	/// Matches _bulletCount index for index; DisplayLoadedSkillBullet turns on the effect at the
	/// newest loaded slot.
	/// </summary>
	public GameObject[] _bulletEffectCount;
	
	public GameObject _upgradeController;
	public ShopController _upgrade;
	public AchievemantController _achievement;
	public GameResultManager _resultMgr;
	public GamePauseManager _pauseMgr;
	public TextBoxManager _textBoxMgr;
	public DisplayDamageManager _displayDmgMgr;
	
	public Animator _skillBtnAnim;
	public Image _skillDisableBtnImg;
	public Image _skillableBtnImg;
	public Image _skillDisableBulletImg;
	
	public DamagedScreenEffect _dsEffect;
	public GameObject _gaugeWarning;
	
	// 스킵 관련
	public Image _skipEffectBG;
	public ParticleSystem _skipPlayerParticle;
	public ParticleSystem _skipPlayerParticleBack;
	public GameObject[] _skipAttackObj;
	public GameObject[] _skipAttackObjSmall;
	
	// 스킬 버튼 관련
	public ParticleSystem _attackBtnEffect;
	public ParticleSystem _attackBtnEffect1;
	public GameObject _attackBtnCircle;
	public ParticleSystem _attackEffectTutorial;
	public GameObject _attackBtnCircleTutorial;
	
	// skip
	public SkipController _skipController;

    public Text _displayCoin;
    public Animator _coinAnim;

	// tutorial
	private int _tutorialCounterCount = 0;
	/// <summary>
	/// Entries 0 and 1 show the guard counter text, and entries 2 and 3 show the super-guard
	/// explanation and the continue prompt.
	/// </summary>
	public Text[] _tutorialText;
	public GameObject _tutorialBG;
	/// <summary>
	/// Indices 0 through 7 are used: 0 attack, 1 shield, 2 and 3 skill, 4 and 5 guard timing, 6 end
	/// text, 7 super-guard pause. The array needs at least eight entries.
	/// </summary>
	public GameObject[] _tutorialArrow;
	public Text _tutorialSkillBulletCount;
	public Animator _tutorialSkillBulletCountAnim;
	
	public GameObject _tutorialSheildBtn;
	public GameObject _tutorialAttackBtn;
	public GameObject _tutorialSkillBtn;
	public GameObject _tutorialSkillBulletBtn;
	public Text _tutorialEndText;
	public RectTransform _tutorialEndTextImg;
	public Image _tutorialShieldTiming;
	public Image _tutorialShiledTimingJust;
	
	/// <summary>
	/// Filled in Awake; the tutorial methods switch their sortingLayerName between "TopUI" and
	/// "UI".
	/// </summary>
	private Canvas _attackBtnCanvas;
	private Canvas _shieldBtnCanvas;
	private Canvas _skillBtnCanvas;
	private Canvas _skillBulletCanvas;
	
	/// <summary>
	/// Current tutorial step: 0 attack, 1 skill, 2 shield, 3 guard counting, and 4 once two guards
	/// are counted.
	/// </summary>
	public int _tutorialSeq = 0;
	
	// 적 생성 효과
	public GameObject _stageChangeWall;

	// New notification update
	public GameObject _showNotiWeapon;
	public GameObject _showNotiOnWeapon;
	public GameObject _showNotiStats;
	public GameObject _showNotiOnStats;
	public GameObject _showNotiAchieve;

	// Display StageName
	public Image _displayStageNameBG;
	public Image _displayStageNameImg;
	public Text _displayStageNameName;
	public Text _displayStageNameSub;
	public Sprite[] _displayStageImgs;

	/// <summary>
	/// Removes the same three handlers Start adds, so the static coin event and the DataManager
	/// instance stop calling into this destroyed object.
	/// </summary>
	void OnDestroy()
	{
		// Display coin update
        GameManager.OnCoinChanged -= DisplayCoin;

		// Display noti update
		DataManager.Instance.eventOnCoinChangeValue -= ShowNoti;
		_achievement.OnAchieveShowNotiDelegate -= CheckAchieve;
	}

	void Awake()
	{
		// Each of the four tutorial buttons needs a Canvas component, because the tutorial methods
		// use these references without null checks.
		_attackBtnCanvas = _tutorialAttackBtn.gameObject.GetComponent<Canvas>();
		_shieldBtnCanvas = _tutorialSheildBtn.gameObject.GetComponent<Canvas>();
		_skillBtnCanvas = _tutorialSkillBtn.gameObject.GetComponent<Canvas>();
		_skillBulletCanvas = _tutorialSkillBulletBtn.gameObject.GetComponent<Canvas>();
	}
	// Use this for initialization
	void Start ()
	{
	    // Display coin update
        GameManager.OnCoinChanged += DisplayCoin;
        
		// Display noti update
		DataManager.Instance.eventOnCoinChangeValue += ShowNoti;
		_achievement.OnAchieveShowNotiDelegate += CheckAchieve;

        // Shows the current coin total at once instead of waiting for the first OnCoinChanged.
        DisplayCoin();
	}

	/// <summary>
	/// Copies the gun and stats flags from DataManager onto two badges each, then tells the shop to
	/// refresh its weapon dimming. It runs on every coin-value change event.
	/// </summary>
	public void ShowNoti()
	{
		// Notification update
		if(DataManager.Instance._GunNotiState)
		{	
			_showNotiWeapon.SetActive(true);
			_showNotiOnWeapon.SetActive(true);
		}
		else
		{
			_showNotiWeapon.SetActive(false);
			_showNotiOnWeapon.SetActive(false);
		}

		if(DataManager.Instance._StatsNotiState)
		{
			_showNotiStats.SetActive(true);
			_showNotiOnStats.SetActive(true);
		}
		else
		{
			_showNotiStats.SetActive(false);
			_showNotiOnStats.SetActive(false);
		}

		_upgrade.SetWeaponDim();
	}

    public void DisplayCoin()
    {
	    // ScoreUp plays on every call, including the first call from Start.
	    _displayCoin.text = string.Format("{0}", GameManager.Instance._currentCoin);
        _coinAnim.Play("ScoreUp");
    }

	public void CheckAchieve(bool state)
	{
		_showNotiAchieve.SetActive(state);
	}
	
	// 전투시 현재 스킬 개수
	public void DisplaySkillGauge(int count, int reloadCount)
	{
		// Hides only icons at index count or higher; lower icons stay as they are, and
		// EventSKillOn turns them back on. For example, count 2 with five icons hides indices 2 to
		// 4.
		for(int i=0;i<_bulletCount.Length;i++)
		{
			if(i < count)
				continue;
			
			_bulletCount[i].SetActive(false);
		}
		
		// A count of zero swaps in the disabled button and bullet images; any other count shows
		// the usable button.
		if(count == 0)
		{
			_skillDisableBtnImg.gameObject.SetActive(true);
			_skillDisableBulletImg.gameObject.SetActive(true);
			_skillableBtnImg.gameObject.SetActive(false);
		}
		else
		{
			_skillDisableBtnImg.gameObject.SetActive(false);
			_skillDisableBulletImg.gameObject.SetActive(false);
			_skillableBtnImg.gameObject.SetActive(true);
		}

		_skillGaugeController.SkillOn(count,reloadCount);
	}

	/// <summary>
	/// Looks only at the slot of the newest loaded bullet and turns on its effect while that icon
	/// is still hidden. For example, 3 loaded checks _bulletCount[2]. A count of 0, or one above
	/// the effect array length, does nothing.
	/// </summary>
	public void DisplayLoadedSkillBullet()
	{
		int loadedCount = GameManager.Instance.GetSkillLoadedCount();

		if(loadedCount <= _bulletEffectCount.Length && loadedCount >= 1)
 		{
			if(!_bulletCount[loadedCount-1].activeSelf)
			{
				_bulletEffectCount[loadedCount-1].SetActive(true);
			}
		}
	}

	public void SkipEffectBGOffDirect()
	{
		_skipEffectBG.gameObject.SetActive(false);
	}
	
	public void SkipEffectBGActive(bool flag)
	{
		if(flag)
		{
			// A pending off from an earlier call would hide it again.
			StopCoroutine("SkipEffectBGOff");
			_skipEffectBG.gameObject.SetActive(flag);
			StartCoroutine(UtilFuncs.ImageFadeTo(_skipEffectBG, 1.0f, 1.0f));
			
			// 파티클은 앞의 Off 때문에 GameObje가 Disable되어 안좋아 지므로 한번 더 실행
			_skipPlayerParticle.gameObject.SetActive(true);
		}
		else
		{
			// The fade-out and the named SkipEffectBGOff both take one second. Because it is
			// started by name, the true branch can cancel it before it hides the background again.
			StartCoroutine(UtilFuncs.ImageFadeTo(_skipEffectBG, 0.0f, 1.0f));
			StartCoroutine("SkipEffectBGOff");
			_skipPlayerParticle.gameObject.SetActive(false);
		}
	}
	
	IEnumerator SkipEffectBGOff()
	{
		yield return new WaitForSeconds(1.0f);
		
		_skipEffectBG.gameObject.SetActive(false);
	}
	
	// 스킵 구슬 효과
	public void SkipAttackEffect()
	{
		// Round-robin pool: the next object is deactivated, placed at a random x in [-4.5, 0] and
		// a random y between 0.5 and -2 with its z kept, then reactivated so it restarts even if
		// it was still showing.
		_skipAttackObj[_skipAttackEffectOrder].SetActive(false);
		_skipAttackObj[_skipAttackEffectOrder].transform.position = new Vector3(Random.Range(-4.5f, 0), Random.Range(0.5f, -2f), _skipAttackObj[_skipAttackEffectOrder].transform.position.z);
		_skipAttackObj[_skipAttackEffectOrder++].SetActive(true);
		
		// Wraps to the first object after the last, so the oldest effect is reused.
		if(_skipAttackEffectOrder >= _skipAttackObj.Length)
			_skipAttackEffectOrder = 0;
	}
	
	// 스킵 구슬 효과(작은)
	public void SkipAttackEffectSmall()
	{
		// Same round-robin pool as the large version, with its own index _skipAttackEffectSmallOrder.
		_skipAttackObjSmall[_skipAttackEffectSmallOrder].SetActive(false);
		_skipAttackObjSmall[_skipAttackEffectSmallOrder].transform.position = new Vector3(Random.Range(-4.5f, 0), Random.Range(0.5f, -2f), _skipAttackObjSmall[_skipAttackEffectSmallOrder].transform.position.z);
		_skipAttackObjSmall[_skipAttackEffectSmallOrder++].SetActive(true);
		
		if(_skipAttackEffectSmallOrder >= _skipAttackObjSmall.Length)
			_skipAttackEffectSmallOrder = 0;
	}
	
	/// <summary>
	/// Next pool index for each skip effect; each wraps to 0 after its array's last element.
	/// </summary>
	int _skipAttackEffectOrder=0;
	int _skipAttackEffectSmallOrder=0;
	
	public void EventSKillOn(int index)
	{
		// Shows the icon only when index is at or past the last loaded slot. For example, with 3
		// loaded, index 2 or higher turns on and indices 0 and 1 are left alone.
		if(index >= GameManager.Instance.GetSkillLoadedCount()-1)
		{
            _bulletCount[index].SetActive(true);
		}
	}
	
	public void InitSkillGauge(int count)
	{
		_skillGaugeController.InitGauge(count);
	}
	
	public void LoadTextBox(int key)
	{
		// Any key except 1 restarts the eight-second PlayerTalk timer, which then calls
		// LoadTextBox(1). Key 1 does not restart it, so each non-1 call leads to at most one idle
		// line.
		if(key != 1)
		{
			StopCoroutine("PlayerTalk");
			StartCoroutine("PlayerTalk");
		}

		int index = 0;

		// Integer Random.Range excludes its upper bound, so key 2 picks 0 or 1, key 4 picks 0 to
		// 4, and keys 0, 1 and 3 pick 0 to 2. Any other key keeps index 0.
		switch(key)
		{
			case 1 : 
				index = Random.Range(0,3);
				break;
			case 2 : 
				index = Random.Range(0, 2);
				break;
			case 3 : 
				index = Random.Range(0, 3);
				break;
			case 0 : 
				index = Random.Range(0, 3);
				break;
			case 4 : 
				index = Random.Range(0,5);
				break;
		}

		_textBoxMgr.gameObject.SetActive(true);
		// _talkData[key] needs more entries than the chosen index, or the lookup fails.
		_textBoxMgr.InitTextBox(DataManager.Instance._talkData[key][index]);
	}
	
	// 플레이어 조잘거리기
	IEnumerator PlayerTalk()
	{
		yield return new WaitForSeconds(8.0f);
		
		LoadTextBox(1);
	}
	
	public void OnAchievementOpen()
	{
		SoundManager.Instance.PlaySFXSound("SFX_bt_ok");
		_achievement.gameObject.SetActive(true);
	}

	public void OnAchievementClose()
	{
		SoundManager.Instance.PlaySFXSound("SFX_bt_cancel");
		_achievement.gameObject.SetActive(false);
	}

	/// <summary>
	/// Activates the shop and then sets it to the stats mode; OnUpgradeGunShopOpen does the same
	/// with E.SHOP.GUN.
	/// </summary>
	public void OnUpgradeStatsShopOpen()
	{
		SoundManager.Instance.PlaySFXSound("SFX_bt_ok");
		_upgrade.gameObject.SetActive(true);
		_upgrade._upgrade = E.SHOP.STATS;
	}

	public void OnUpgradeGunShopOpen()
	{
		SoundManager.Instance.PlaySFXSound("SFX_bt_ok");
		_upgrade.gameObject.SetActive(true);
		_upgrade._upgrade = E.SHOP.GUN;
	}
	
	/// <summary>
	/// Only plays the cancel sound; the shop object is not deactivated here.
	/// </summary>
	public void OnShopClose()
	{
		SoundManager.Instance.PlaySFXSound("SFX_bt_cancel");
	}
	
	// 게임 종료 화면 표시
	public void ShowResult(int score, int coin)
	{
		// Resets the camera to its original position before the delayed result screen appears.
		GameManager.Instance.CameraPosSetOrigin();
		StartCoroutine(ShowResultDelay(score, coin));
	}
	
	IEnumerator ShowResultDelay(int score, int coin)
	{
		// 화면이 흔들려서 결과창에 화면이 흔들리는 효과가 나오게 됩니다... 때문에 시간을 약간 줌으로서
		// 화면 흔들림 방지를 수정하였습니다...
        yield return new WaitForSeconds(0.1f);
        // DisplayResult runs one end-of-frame after the object is activated, not in the same step.
        _resultMgr.gameObject.SetActive(true);
	    yield return new WaitForEndOfFrame();
		_resultMgr.DisplayResult(score, coin);
	}

	public bool IsGameResultActive()
	{
		return _resultMgr.gameObject.activeSelf;
	}
	
	// 게임 정지 화면 표시
	public void ShowResult(bool flag)
	{
		// Despite sharing the ShowResult name, this overload toggles the pause screen.
		_pauseMgr.gameObject.SetActive(flag);
	}
	
	// 데미지 화면 효과
	public void DamagedScreenEffect()
	{
		_dsEffect.Damaged();
	}
	
	public void GaugeWarning(bool flag)
	{
		_gaugeWarning.SetActive(flag);
	}
	
	public void OpenUpgrade(bool flag)
	{
		SoundManager.Instance.PlaySFXSound("SFX_bt_ok");
		_upgradeController.SetActive(flag);
	}
	
	// 데미지 표시
	public void DisplayDmg(int damage, bool playerDamage, Vector2 pos, bool isCritical = false)
	{
		_displayDmgMgr.DisplayDmg(damage, playerDamage, pos, isCritical);
	}

	public void DisplayBlock(Vector2 pos)
	{
		_displayDmgMgr.DisplayBlock(pos);
	}

	public void DisplayMiss(Vector2 pos)
	{
		_displayDmgMgr.DisplayMiss(pos);
	}
	
	// 공격 버튼 이펙트
	bool isAttack = false;
	
	public void OnAttackBtnOn()
	{
		// The attack canvas layer tells the two cases apart. On "TopUI" (tutorial) the tutorial
		// effect plays on every press. Otherwise the normal effect emits 1 and 3 particles, and
		// isAttack blocks repeats until OnAttackBtnOff.
		if(_attackBtnCanvas.sortingLayerName.CompareTo("TopUI") == 0)
		{
			_attackEffectTutorial.Play();
			_attackBtnCircleTutorial.SetActive(true);
		}
		else
		{
			if(!isAttack)
			{
				_attackBtnEffect.Emit(1);
				_attackBtnEffect1.Emit(3);
				_attackBtnCircle.SetActive(true);
				isAttack = true;
			}
		}
	}
	
	public void OnAttackBtnOff()
	{
		// Clearing isAttack lets the next press emit the normal effect again.
		isAttack = false;
		_attackBtnCircle.SetActive(false);
		
		// 튜토리얼 이펙트 사라짐
		if(_attackBtnCircleTutorial.activeSelf)
		{
			_attackBtnCircleTutorial.SetActive(false);
		}
	}
	
	// skip
	public void ActiveSkip(CallbackDelegate callback)
	{
		_skipController.gameObject.SetActive(true);
		_skipController.Init(callback);
	}
	
	IEnumerator TutorailAttackGo()
	{
		yield return new WaitForSeconds(2.0f);
		
		TutorialAttackEventOn();
	}
	
	IEnumerator TutorailShieldGo()
	{
		yield return new WaitForSeconds(2.0f);
		
		TutorialSheildEventOn();
	}
	
	public void TutorialStart()
	{
		TutorialAttackEventOn();
	}
	
	public void SetTutorialOff(int order)
	{
		// Each branch runs only when order equals the current step, so repeated or out-of-order
		// calls leave the tutorial unchanged.
		if(order == 0 && _tutorialSeq == 0)
		{
			TutorialAttackEventOff();
			_tutorialSeq++;
		}
		else if(order == 1 && _tutorialSeq == 1)
		{
			TutorialSkillEventOff();
			GameManager.Instance.TutorialEnemyPreAttack();
			_tutorialSeq++;
		}
		else if(order == 2 && _tutorialSeq == 2)
		{
			GameManager.Instance.TutorialEnemyAttack();
			TutorialSheildEventOff();
			GameManager.Instance.TutorialSeqAdd();
			_tutorialSeq++;
		}
		else if(order == 3 && _tutorialSeq == 3)
		{
			
		}
	}

	public void RefreshTutorialSkillBulletCount(int count)
	{
		// Shows hits against the total from TutorialBulletCount, e.g. "HIT : 2/5", and fires the
		// ScoreUp trigger.
		_tutorialSkillBulletCount.text = string.Format("HIT : {0}/{1}", count, GameManager.Instance.TutorialBulletCount());
		_tutorialSkillBulletCountAnim.SetTrigger("ScoreUp");
	}
	
	public void TutorialAttackEventOn()
	{
		_tutorialBG.SetActive(true);
		// On "TopUI" the button draws above the tutorial background; TutorialSkillEventOn sets it
		// back to "UI".
		_attackBtnCanvas.sortingLayerName = "TopUI";
		
		_tutorialArrow[0].gameObject.SetActive(true);
	}
	
	public void TutorialAttackEventOff()
	{
		_tutorialBG.SetActive(false);
		
		// 버튼을 다시 재생성해줍니다...
		Button btn = _tutorialAttackBtn.GetComponent<Button>();
		// Turning the Button component off and on runs its disable and enable handling, which
		// clears any leftover pressed or highlighted state.
		btn.enabled = false;
		btn.enabled = true;
		_tutorialArrow[2].gameObject.SetActive(true);
	}
	
	public void TutorialSheildEventOn()
	{
		_tutorialBG.SetActive(true);
		// Lifts the shield button above the background; TutorialSheildEventOff returns it to "UI".
		_shieldBtnCanvas.sortingLayerName = "TopUI";
		
		_tutorialArrow[1].gameObject.SetActive(true);
	}
	
	public void TutorialSheildEventOff()
	{
		_tutorialBG.SetActive(false);
		_shieldBtnCanvas.sortingLayerName = "UI";
		
		_tutorialArrow[1].gameObject.SetActive(false);
		
		// Fills both guard texts with the localized format and the current count, which is 0 here.
		_tutorialText[0].text = string.Format(LocalTextData.GetLocalText("TEXT_TUTO_JUSTGUARD", DataManager.Instance._languageKey), _tutorialCounterCount);
		_tutorialText[1].text = string.Format(LocalTextData.GetLocalText("TEXT_TUTO_JUSTGUARD", DataManager.Instance._languageKey), _tutorialCounterCount);
		
		// 두번 성공시 타임쉴드 사용
		_tutorialArrow[4].gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Hands the highlight from the attack button to the skill button and its bullet display.
	/// "TAP!" stays until RefreshTutorialSkillBulletCount replaces it.
	/// </summary>
	public void TutorialSkillEventOn()
	{
		_tutorialArrow[0].gameObject.SetActive(false);
		
		_tutorialSkillBulletCount.text = "TAP!";
		
		_tutorialBG.SetActive(true);
		_skillBtnCanvas.sortingLayerName = "TopUI";
		_skillBulletCanvas.sortingLayerName = "TopUI";
		
		_tutorialArrow[3].gameObject.SetActive(true);
		
		// 버튼을 다시 재생성해줍니다...
		Button btn = _tutorialAttackBtn.GetComponent<Button>();
		btn.enabled = false;
		// The attack canvas drops back to "UI" while its Button is disabled, then the Button is
		// re-enabled.
		_attackBtnCanvas.sortingLayerName = "UI";
		btn.enabled = true;
	}
	
	public void TutorialSkillEventOff()
	{
		_tutorialBG.SetActive(false);
		_skillBtnCanvas.sortingLayerName = "UI";
		_skillBulletCanvas.sortingLayerName = "UI";
		
		_tutorialArrow[2].gameObject.SetActive(false);
		_tutorialArrow[3].gameObject.SetActive(false);
	}
	
	public void AddTutorialCounterCount()
	{
		// Guards are counted only from step 3 on, and both texts show the new count.
		if(_tutorialSeq >= 3)
		{
			_tutorialText[0].text = string.Format(LocalTextData.GetLocalText("TEXT_TUTO_JUSTGUARD", DataManager.Instance._languageKey), ++_tutorialCounterCount);
			_tutorialText[1].text = string.Format(LocalTextData.GetLocalText("TEXT_TUTO_JUSTGUARD", DataManager.Instance._languageKey), _tutorialCounterCount);
		}
		// At two counted guards, the guard arrows hide, the step advances and, one second later,
		// time pauses for the super-guard explanation.
		if(_tutorialCounterCount >= 2)
		{
			_tutorialArrow[4].gameObject.SetActive(false);
			_tutorialArrow[5].gameObject.SetActive(false);
			
			_tutorialSeq++;
			StartCoroutine("ShowSuperCounterExplain");
	
		}
	}
	
	IEnumerator ShowSuperCounterExplain()
	{
		yield return new WaitForSeconds(1.0f);
		
		_tutorialText[2].text = string.Format(LocalTextData.GetLocalText("TEXT_TUTO_SUPERGUARD", DataManager.Instance._languageKey), _tutorialCounterCount);
		_tutorialText[3].text = string.Format(LocalTextData.GetLocalText("TEXT_TUTO_TAPTOCONTINUE", DataManager.Instance._languageKey), _tutorialCounterCount);
		_tutorialArrow[7].gameObject.SetActive(true);
		// Zero timeScale freezes scaled time; EventTutorialSuperCounterExplain sets it back to 1.
		Time.timeScale = 0.0f;
	}
	
	/// <summary>
	/// Resumes time, shows the end text, stores 1 under the PlayerPrefs key "Tutorial" and sets the
	/// game state to PLAY.
	/// </summary>
	public void EventTutorialSuperCounterExplain()
	{
		Time.timeScale = 1.0f;
		
		_tutorialArrow[7].gameObject.SetActive(false);
		_tutorialArrow[6].gameObject.SetActive(true);
		_tutorialEndText.text = LocalTextData.GetLocalText("TEXT_TUTO_END", DataManager.Instance._languageKey);
		
		// Set tutorial
		PlayerPrefs.SetInt("Tutorial", 1);

	    GameManager.Instance._gameState = E.GAMESTATE.PLAY;
		
		StartCoroutine("DisableTutorialEndText");
	}
	
	IEnumerator DisableTutorialEndText()
	{
		yield return new WaitForEndOfFrame();
		
		RectTransform rt = _tutorialEndText.GetComponent<RectTransform>();
		// Sizes the backing image to the text width plus 100 and keeps its height. For example, a
		// 300-wide text gives a 400-wide image.
		_tutorialEndTextImg.sizeDelta = new Vector2(rt.rect.width + 100, _tutorialEndTextImg.sizeDelta.y);
		
		yield return new WaitForSeconds (1.5f);
		
		_tutorialArrow[6].gameObject.SetActive(false);
	}
	
	public void TutorialCounterTiming(bool flag)
	{
		// Acts only from step 3. True starts the growing timing ring; false hides the ring, the
		// just marker and arrow 5 at once.
		if(_tutorialSeq >= 3)
		{
			if(flag)
			{
				StartCoroutine("TutorialTapNowActive");
			}
			else
			{
				_tutorialArrow[5].gameObject.SetActive(flag);
				_tutorialShieldTiming.gameObject.SetActive(flag);
				_tutorialShiledTimingJust.gameObject.SetActive(flag);
			}
		}
	}
	
	IEnumerator TutorialTapNowActive()
	{
		// Over 0.85 s of Time.time, which is scaled time, the ring shrinks from scale 2 to 1 while
		// alpha rises from 0 to 1. For example, at 0.425 s the scale is 1.5 and alpha 0.5.
		float time = 0.85f;
		float startTime = Time.time;
		
		_tutorialShieldTiming.gameObject.SetActive(true);
		
		RectTransform rect = _tutorialShieldTiming.GetComponent<RectTransform>();
		
		while(true)
		{
			float nowT = (Time.time - startTime) / time;
			float newScale = Mathf.Lerp(2.0f, 1.0f, nowT);
			float newAlpha = Mathf.Lerp(0.0f, 1.0f, nowT);
			
			rect.localScale = new Vector3(newScale, newScale, newScale);
			_tutorialShieldTiming.color = new Color(1.0f, 1.0f, 1.0f, newAlpha);
			
			// Lerp clamps at 1, so the loop ends when the duration has passed; arrow 5 and the
			// just marker then appear.
			if(newAlpha >= 1.0f)
				break;
			else
				yield return new WaitForEndOfFrame();
		}
		
		_tutorialArrow[5].gameObject.SetActive(true);
		_tutorialShiledTimingJust.gameObject.SetActive(true);
	}
	
	public void ShowWave()
	{
		// The wall starts at x 1750 and slides to 0 in 0.3 s. The callback swaps the background
		// while the wall covers it, then slides the wall on to -1750 in 0.15 s.
		_stageChangeWall.transform.position = new Vector2(1750.0f, 0.0f);
		CallbackDelegate callback = delegate(object value) {
			// 1.67이 흰 공간
			BackgroundChanger.Instance.ImageChange();
			StartCoroutine(UtilFuncs.GameObjectMoveToLocal(_stageChangeWall, new Vector2(-1750,0), 0.15f, null));	
		};
		
		StartCoroutine(UtilFuncs.GameObjectMoveToLocal(_stageChangeWall, new Vector2(0,0), 0.3f, callback));	
	}

	public void DisplayStageName()
	{
		// Set stageNameIndex
		int stageNameIndex = GameManager.Instance._gameWave;
	    if (stageNameIndex > 0)
	    {
	        if (stageNameIndex != DataManager.Instance._stageSplit.Count - 1)
	            stageNameIndex = stageNameIndex % 4;
	        else
	            stageNameIndex = 4;
	    }

		// Set stage name
		_displayStageNameName.text = LocalTextData.GetLocalText("TEXT_STAGE" + (GameManager.Instance._gameWave + 1) + "_NAME", DataManager.Instance._languageKey);
		_displayStageNameSub.text = LocalTextData.GetLocalText("TEXT_STAGE_INFINITY", DataManager.Instance._languageKey);

		// Set color
		switch(stageNameIndex)
		{
			case 0:
				_displayStageNameName.color = new Color(0.8509804f, 0.85882354f, 0.72156864f, 0.0f);
				break;
			case 1:
				_displayStageNameName.color = new Color(0.043137256f, 0.7647059f, 0.18039216f, 0.0f);
				break;
			case 2:
				_displayStageNameName.color = new Color(0.20392157f, 0.54509807f, 0.9254902f, 0.0f);
				break;
			case 3:
				_displayStageNameName.color = new Color(0.5019608f, 0.23137255f, 0.9843137f, 0.0f);
				break;
			case 4:
				_displayStageNameName.gameObject.transform.position = new Vector3(_displayStageNameName.gameObject.transform.position.x, _displayStageNameName.gameObject.transform.position.y + 13.0f, _displayStageNameName.gameObject.transform.position.z);
				_displayStageNameName.color = new Color(0.79607844f, 0.0f, 0.0f, 0.0f);
				break;
		}
		
		// Set stageNameImg sprite
		_displayStageNameImg.sprite = _displayStageImgs[stageNameIndex];
		_displayStageNameImg.SetNativeSize();

		StartCoroutine("DisplayStageNameAnim");
	}

	/// <summary>
	/// After 0.2 s, fades in the background, then the name, then the subtitle (style 4 only), then
	/// the image. It holds for 1 s and fades the subtitle out. It then starts the 0.5 s fade-outs
	/// of the background, name and image together without waiting for them.
	/// </summary>
	IEnumerator DisplayStageNameAnim()
	{
		yield return new WaitForSeconds(0.2f);

		yield return StartCoroutine(UtilFuncs.ImageFadeTo(_displayStageNameBG, 1.0f, 0.1f));
		yield return new WaitForSeconds(0.05f);

		yield return StartCoroutine(UtilFuncs.TextFadeTo(_displayStageNameName, 1.0f, 0.25f));
	    
		int stageIndex = GameManager.Instance._gameWave;
	    if (stageIndex > 0)
	    {
	        if (stageIndex != DataManager.Instance._stageSplit.Count - 1)
	            stageIndex %= 4;
	        else
	            stageIndex = 4;
	    }

		if(stageIndex == 4)
			yield return StartCoroutine(UtilFuncs.TextFadeTo(_displayStageNameSub, 1.0f, 0.25f));

		yield return StartCoroutine(UtilFuncs.ImageFadeTo(_displayStageNameImg, 1.0f, 0.25f));

		yield return new WaitForSeconds(1.0f);

		if(stageIndex == 4)
			yield return StartCoroutine(UtilFuncs.TextFadeTo(_displayStageNameSub, 0.0f, 0.5f));

		StartCoroutine(UtilFuncs.ImageFadeTo(_displayStageNameBG, 0.0f, 0.5f));
		StartCoroutine(UtilFuncs.TextFadeTo(_displayStageNameName, 0.0f, 0.5f));
		StartCoroutine(UtilFuncs.ImageFadeTo(_displayStageNameImg, 0.0f, 0.5f));
	}
}
