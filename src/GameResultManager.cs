/*
 * Drives the game-over result screen. DisplayResult stores the new high score and starts
 * ScoreUpdate, which counts the score up while sliding the player marker; past 80 it hands over
 * through MapMove to ScoreUpdateOver, which scrolls a looping mini road instead. Both counters end
 * in AfterScoreUpdateDone, which leads to the play-count popup check and the skip-unlock popup.
 * OnEnable and OnDisable pair the ads-timer and back-key subscriptions, and the On* handlers serve
 * the screen's buttons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GameResultManager : MonoBehaviour
{
	public List<GameObject> _inGameButton;
	public Animator _ani;
	public Animator _everyAni;
	public Text _aniText;

	public GameObject _bestSign;
	public GameObject _nextBestSign;
	public GameObject _bestMarkImg;
	public GameObject _bestMarkAnim;

	public GameObject _adsButton;

	public RectTransform _playerObj;
	public Text _playerScoreText;
	public Animator _playerAnim;

	public ScoreResultManager _scoreText;
	public Text _bestText;
	public Text _coinText;
	public Text _userCoinText;

	/// <summary>
	/// Set once a rewarded ad has paid out on this showing; ShowAdsButton then keeps the ad button
	/// from coming back.
	/// </summary>
	public bool _userGotCoinFromAd;

	public Text _nextBestText;

	public AdsCoolTime _coolTime;

	public GameObject[] _miniRoad;

	public RectTransform _miniRoadMoveFirst;

	/// <summary>
	/// The high score as it stood before this run, captured in DisplayResult; the count-up
	/// animations compare against it, not the updated value.
	/// </summary>
	int _bestScore = 0;

	public Animation _bestSignKick;

	public Animation _adsMonster;
	public AdsMonster _adsMonsterScript;

	public Sprite[] _everyplayImage;

	public Image _everyplayButtonImage;

	bool _playBestScore = false;

	void OnEnable ()
	{
		_userGotCoinFromAd = false;

		for (int i =0; i < _inGameButton.Count; i++)
			_inGameButton [i].SetActive (false);

		// Unsubscribed in OnDisable, so another showing does not add them twice.
		AdsTimer.Instance.OnAdsEnableDelegate += this.ShowAdsButton;

		PopupManager.Instance._backKeyDefaultState = true;
		PopupManager.Instance.DefaultBackKeyDelegate += this.BackKeyDelegate;

		_adsButton.SetActive (AdsTimer.Instance.AdsEnable);


		// When an ad is ready the button and idle monster show; otherwise the cooldown display
		// runs from the timer's tick delegate until ShowAdsButton or OnDisable removes it.
		if (AdsTimer.Instance.AdsEnable) {
			_adsMonster.Play ("Idle");
			_adsMonsterScript.DisplayRewardText ();
			_coolTime.gameObject.SetActive (false);

		} else {
			_coolTime.gameObject.SetActive (true);
			AdsTimer.Instance.OnAdsTimerRunDelegate += _coolTime.TimerRun;			
		}

		DataManager.Instance.CheckCoinUseable();
	}

	void OnDisable ()
	{
		AdsTimer.Instance.OnAdsEnableDelegate -= this.ShowAdsButton;
		PopupManager.Instance.DefaultBackKeyDelegate -= this.BackKeyDelegate;
		AdsTimer.Instance.OnAdsTimerRunDelegate -= _coolTime.TimerRun;
	}

	public void BackKeyDelegate (bool state)
	{
		PopupManager.Instance.DefaultBackKeyDelegate -= this.BackKeyDelegate;

		OnToTitle();
	}
	public void ShowAdsButton (bool state)
	{
		// An already visible button means the ad was ready before, so cooldown updates stop and
		// the monster leaves; otherwise the cooldown hides and the button takes the passed state,
		// unless coins were already taken from an ad.
		if (_adsButton.activeInHierarchy) {
			AdsTimer.Instance.OnAdsTimerRunDelegate -= _coolTime.TimerRun;
			_adsMonster.Play ("Bye");
		} else {			
			_coolTime.gameObject.SetActive (false);
			if (!_userGotCoinFromAd) {
				_adsButton.SetActive (state);
				_adsMonster.Play ("Start");
			}
		}
	}

	public void DisplayResult (int score, int coin)
	{
		SoundManager.Instance.PlayBGMSoundOnce ("BGM_gameover");
		_playBestScore = false;
		// Reads the old high score before it is overwritten, so the saved value updates at once
		// while the animation still shows the previous best.
		_bestScore = DataManager.Instance._highScore;
		// score text
		if (DataManager.Instance._highScore < score)
			DataManager.Instance._highScore = score;
		_bestText.text = string.Format ("{0}", _bestScore);

		_scoreText.DisplayKillCount (0);
		_coinText.text = string.Format ("{0}", coin);

		StartCoroutine ("ScoreUpdate", score);


		// Bests above 80 show the next-best sign with the number; lower bests place the best sign
		// 8.6 units per point right of its start, so a best of 10 shifts it by 9 * 8.6 = 77.4.
		if (_bestScore > 80) {
			_bestSign.SetActive (false);
			_nextBestSign.SetActive (true);
			_nextBestText.text = string.Format ("{0}", _bestScore);
		} else {
			_bestSign.SetActive (true);
			_nextBestSign.SetActive (false);
			_bestText.text = string.Format ("{0}", _bestScore);

			RectTransform bestRect = _bestSign.GetComponent <RectTransform> ();
			bestRect.localPosition = new Vector2 (bestRect.localPosition.x + (_bestScore - 1) * 8.6f, bestRect.localPosition.y);
		}        
		// Counts finished games; the popup check needs at least five.
		int playCount = PlayerPrefs.GetInt ("PlayCountForReview", 0);
		PlayerPrefs.SetInt ("PlayCountForReview", ++playCount);
	}

	/// <summary>
	/// Over half a second, slides the player marker to x = 0 and the mini road to x = -340,
	/// truncated to whole units; Lerp clamps t, so the last frame lands exactly on the targets.
	/// </summary>
	IEnumerator MapMove ()
	{
		float time = 0.5f;
		float startTime = Time.time;
		float playerPosX = 0;
		float miniRoadPosX = 0;

		float playerOriPosX = _playerObj.localPosition.x;

		float miniRoadOriPosX = _miniRoadMoveFirst.localPosition.x;

		while (true) {
			float nowT = (Time.time - startTime) / time;
			playerPosX = (int)Mathf.Lerp (playerOriPosX, 0f, nowT);
			miniRoadPosX = (int)Mathf.Lerp (miniRoadOriPosX, -340f, nowT);

			_playerObj.localPosition = new Vector2 (playerPosX, _playerObj.localPosition.y);
			_miniRoadMoveFirst.localPosition = new Vector2 (miniRoadPosX, _miniRoadMoveFirst.localPosition.y);

			if (nowT >= 1f)
				break;
			yield return new WaitForEndOfFrame ();
		}
	}


	IEnumerator ScoreUpdate (int score)
	{
		// Duration is 0.025 s per point, capped at 80 points (2 s), so a score of 40 counts up in
		// 1 s.
		float time = Mathf.Min (score, 80) * 0.025f;
		float startTime = Time.time;
		int updateScore = 0;
		int originBestScore = _bestScore;
		float playerOriPosX = _playerObj.localPosition.x;
		bool isOver = false;

		while (true) {
			float nowT = (Time.time - startTime) / time;
			updateScore = (int)Mathf.Lerp (0, score, nowT);

			_playerScoreText.text = string.Format ("{0}", updateScore);
			_scoreText.DisplayKillCount (updateScore);


			// Past 80 the mini roads take over: MapMove finishes first, then ScoreUpdateOver
			// counts on from 80, and this coroutine ends without calling AfterScoreUpdateDone,
			// which the second one calls.
			if (updateScore > 80 && !isOver) {
				for (int i = 0; i < _miniRoad.Length; i++) {
					_miniRoad [i].gameObject.SetActive (true);
				}
				isOver = true;
				yield return StartCoroutine ("MapMove");
				StartCoroutine ("ScoreUpdateOver", score);
				yield break;
			}

			if (isOver)
				break;

			_playerObj.localPosition = new Vector2 (playerOriPosX + (updateScore - 1) * 8.6f, _playerObj.localPosition.y);


			// Plays the kick once, only while the best sign is showing and the running count
			// passes the previous best.
			if (updateScore > _bestScore && _bestSign.activeSelf && !_playBestScore) {
				SoundManager.Instance.PlaySFXSound ("SFX_PlayerHit");
				_bestSignKick.Play ();
				_playBestScore = true;
			}

			if (nowT >= 1f) {
				if (updateScore > _bestScore)
					DataManager.Instance._highScore = updateScore;
				break;
			}
			yield return new WaitForEndOfFrame ();
		}

		AfterScoreUpdateDone (originBestScore, score);
	}

	void AfterScoreUpdateDone (int originBestScore, int score)
	{
		// A new best plays the best-mark animation and leaves the popup check to
		// EventBestScoreAnimEnd; otherwise the check runs now.
		_playerAnim.SetTrigger ("DeadCRPT");

		if (originBestScore < score) {
			_bestMarkAnim.gameObject.SetActive (true);
			SoundManager.Instance.PlaySFXSound ("SFX_groundshake");

		} else {
			CheckReview ();
		}

		CheckCanSkip (score);
	}
	void CheckCanSkip (int score)
	{
		if (score > 20) 
		{
			// One skip unlocks per 10 points above 20, capped by the settings maximum: a score of
			// 57 gives 3, and a maximum of 25 caps it at 2. The popup shows only when this beats
			// the stored count, so each level is announced once.
			int can = (score - 20) / 10;
			int maxCan = DataManager.Instance._gameSettings._stageJumpMax / 10;
			can = Mathf.Min (can,maxCan);
			if (can > 0)
			{
				int preCan = PlayerPrefs.GetInt ("CanSkipCount", 0);
				if (can > preCan) 
				{
					PlayerPrefs.SetInt ("CanSkipCount", can);
					PopupManager.Instance.ActivePopup ("CanSkip_0", null,null,null);
				}
			}
		}
	}

	IEnumerator ScoreUpdateOver (int score)
	{
		// Counts from 80 to the score at 0.025 s per point, capped at 80 points, so a score of 120
		// takes 1 s.
		float time = Mathf.Min (score - 80, 80) * 0.025f;
		float startTime = Time.time;
		int updateScore = 0;
		int originBestScore = _bestScore;
		float miniRoadOriPosX = _miniRoadMoveFirst.localPosition.x;

		int halfStage = 40;
		int nowCycle = 0;

		int cutScore = 80;

		bool bestSignShow = false;

		while (true) {
			float nowT = (Time.time - startTime) / time;
			updateScore = (int)Mathf.Lerp (cutScore, score, nowT);

			_playerScoreText.text = string.Format ("{0}", updateScore);
			_scoreText.DisplayKillCount (updateScore);

			// The road scrolls left 8.6 units per point; nowCycle * halfStage removes the points
			// already covered by earlier wraps.
			_miniRoadMoveFirst.localPosition = new Vector2 (miniRoadOriPosX + (updateScore - (cutScore + nowCycle * halfStage) - 1) * -8.6f, _miniRoadMoveFirst.localPosition.y);

			if (updateScore > _bestScore && _bestSign.activeSelf && !_playBestScore) {
				SoundManager.Instance.PlaySFXSound ("SFX_PlayerHit");
				_bestSignKick.Play ();
				_playBestScore = true;
			}


			// Past -1195 the road jumps back 341 units. nowCycle rises, which moves the formula
			// above back by halfStage * 8.6 units, so the origin takes only the rest of the jump
			// and the formula continues from the new place.
			if (_miniRoadMoveFirst.localPosition.x < -1195f) {
				_miniRoadMoveFirst.localPosition = new Vector2 (_miniRoadMoveFirst.localPosition.x + 341, _miniRoadMoveFirst.localPosition.y);
				// halfStage * 8.6 is 344, so each wrap shifts the origin by 341 - 344 = -3.
				miniRoadOriPosX += 341 - halfStage * 8.6f;
				nowCycle++;
			}

			// The best sign appears once the previous best is under 45 points ahead, placed 8.6
			// units per remaining point to the right, and is moved each frame until the count is
			// within one point of it, where the kick plays once.
			if (!bestSignShow) {
				if (_bestScore - updateScore < 45)
				{
					bestSignShow = true;
					_bestSign.SetActive (true);
					_nextBestSign.SetActive (false);
					_bestText.text = string.Format ("{0}", _bestScore);
					RectTransform rect = _bestSign.GetComponent <RectTransform> ();
					rect.localPosition = new Vector2 ((_bestScore - updateScore - 1) * 8.6f, rect.localPosition.y);
				}
			} else {
				if (_bestScore - updateScore - 1 <= 0) {
					if (!_playBestScore) {
						SoundManager.Instance.PlaySFXSound ("SFX_PlayerHit");
						_bestSignKick.Play ();
						_playBestScore = true;
					}
				} else {
					RectTransform rect = _bestSign.GetComponent <RectTransform> ();
					rect.localPosition = new Vector2 ((_bestScore - updateScore - 1) * 8.6f, rect.localPosition.y);

				}
			}


			if (nowT >= 1f) {
				if (updateScore > _bestScore)
					DataManager.Instance._highScore = updateScore;
				break;
			}
			yield return new WaitForEndOfFrame ();
		}

		AfterScoreUpdateDone (originBestScore, score);


	}

	public void CheckReview ()
	{
		int _playCount = PlayerPrefs.GetInt ("PlayCountForReview", 0);
		// The popup needs at least five finished games, no stored remind time within 86400 seconds
		// of now in either direction, and the done flag still 0.
		if (_playCount >= 5) {
			string remindDateString = PlayerPrefs.GetString ("reviewRemindDate", string.Empty);

			bool isPossobileForReview = true;

			if (!string.IsNullOrEmpty (remindDateString)) {
				DateTime remindDate = DateTime.Parse (remindDateString);
				TimeSpan span = DateTime.Now - remindDate;
				int seconds = (int)span.TotalSeconds;
				float timeGab = Mathf.Abs (seconds);

				if (timeGab < 86400) {
					isPossobileForReview = false;
				}
			}

			if (PlayerPrefs.GetInt ("reviewDone", 0) == 0 & isPossobileForReview) {
				// The popup receives these in the order Cancel, Submit, Pend. Cancel sets the done
				// flag and opens a link; Submit clears the flag and remind time; Pend stores the
				// current time, which holds the popup back for 86400 seconds.
				CallbackDelegate Cancel = new CallbackDelegate (delegate (object value) {
					PlayerPrefs.SetInt ("reviewDone", 1);
					Application.OpenURL ("http://goo.gl/XXwJBE");

				});

				CallbackDelegate Submit = new CallbackDelegate (delegate (object value) {
					PlayerPrefs.SetInt ("reviewDone", 0);
					PlayerPrefs.SetString ("reviewRemindDate", string.Empty);
				});

				CallbackDelegate Pend = new CallbackDelegate (delegate (object value) {
					PlayerPrefs.GetInt ("PlayCountForReview", 0);
					PlayerPrefs.SetString ("reviewRemindDate", DateTime.Now.ToString ());
				});

				PopupManager.Instance.ActivePopup ("Review_0", Cancel, Submit, Pend);
			}
		}
	}

	/// <summary>
	/// Swaps the animated best mark for the static image, then runs the popup check that
	/// AfterScoreUpdateDone skipped for a new best.
	/// </summary>
	public void EventBestScoreAnimEnd ()
	{
		_bestMarkAnim.SetActive (false);
		_bestMarkImg.SetActive (true);
		CheckReview ();
	}
	void Update ()
	{
		// Each frame sets the button animator trigger from the recording state and refreshes the
		// coin total, so a reward from OnShowAds shows at once.
		if (!MacaronSDK.EveryplayManager.Instance.IsRecording ()) {
			_everyAni.SetTrigger ("ButtonOff");
		} else {
			_everyAni.SetTrigger ("ButtonOn");
		}

		_userCoinText.text = DataManager.Instance._coin.ToString ();
	}

	public void OnToTitle ()
	{
		if (MacaronSDK.EveryplayManager.Instance.IsRecording ())
			MacaronSDK.EveryplayManager.Instance.StopRecording ();
		PopupManager.Instance.DefaultBackKeyDelegate -= this.BackKeyDelegate;
		SoundManager.Instance.PlaySFXSound ("SFX_bt_ok");
		// Time scale is reset before loading scene 1 so the loaded scene runs at normal speed.
		Time.timeScale = 1f;
		Application.LoadLevel (1);
	}

	public void OnShowLeaderboard ()
	{
		SoundManager.Instance.PlaySFXSound ("SFX_bt_ok");
	}

	public void OnReStart ()
	{
		
		// Range(0, 100) yields 0 to 99, so _adRatebuff acts as a percentage: 30 offers the buff on
		// 30 of the 100 outcomes.
		int ranNum = UnityEngine.Random.Range (0, 100);
		if (DataManager.Instance._gameSettings._adRatebuff > ranNum) {
			CallbackDelegate AdCancel = new CallbackDelegate (delegate (object value) {
				PopupManager.Instance.SetActiveFalse (false);
				SoundManager.Instance.PlaySFXSound ("SFX_game_start");
				Time.timeScale = 1f;
				if (MacaronSDK.EveryplayManager.Instance.IsRecording ())
					MacaronSDK.EveryplayManager.Instance.StopRecording ();

				Application.LoadLevelAsync (2);
				Debug.Log ("GameResultManager - OnRestart() - OnCancel()");

			});

			// Accepting shows an ad; completion sets the buff flag and loads scene 2, and failure
			// shows an error popup whose every button also loads scene 2, so the game starts
			// either way.
			CallbackDelegate AdSubmit = new CallbackDelegate (delegate (object value) {
				PopupManager.Instance.SetActiveFalse (false);

				Action CompleteAction = new Action (() => {
					PassiveManager.Instance.AdsBuffFlag = true;
					PopupManager.Instance.SetActiveFalse (false);
					SoundManager.Instance.PlaySFXSound ("SFX_game_start");
					Time.timeScale = 1f;
					if (MacaronSDK.EveryplayManager.Instance.IsRecording ())
						MacaronSDK.EveryplayManager.Instance.StopRecording ();

					Debug.Log ("GameResultManager - OnRestart() - CompleteAction");
					Application.LoadLevelAsync (2);
				});

				Action FailedAction = new Action (() => {
					CallbackDelegate ErrorCancel = new CallbackDelegate (delegate (object valueError) {
						PopupManager.Instance.SetActiveFalse (false);
						SoundManager.Instance.PlaySFXSound ("SFX_game_start");
						Time.timeScale = 1f;
						if (MacaronSDK.EveryplayManager.Instance.IsRecording ())
							MacaronSDK.EveryplayManager.Instance.StopRecording ();

						Debug.Log ("GameResultManager - OnRestart() - FaieldAction");
						Application.LoadLevelAsync (2);

					});

					PopupManager.Instance.ActivePopup ("Error_0", ErrorCancel, ErrorCancel, ErrorCancel);
				});
				AdSwitcherManager.Show (CompleteAction, FailedAction, -1);
			});

			PopupManager.Instance.DefaultBackKeyDelegate -= this.BackKeyDelegate;
			if (MacaronSDK.EveryplayManager.Instance.IsRecording ())
				MacaronSDK.EveryplayManager.Instance.StopRecording ();
			PopupManager.Instance.ActivePopup ("Buff_0", AdSubmit, AdCancel, AdCancel);

			// While the offer popup is up, the back key starts the game through StartGameDelegate,
			// which removes itself so it fires once.
			PopupManager.Instance.ExistBackKeyDelegate += StartGameDelegate;
		}
		else {
			PopupManager.Instance.DefaultBackKeyDelegate -= this.BackKeyDelegate;
			if (MacaronSDK.EveryplayManager.Instance.IsRecording ())
				MacaronSDK.EveryplayManager.Instance.StopRecording ();
			SoundManager.Instance.PlaySFXSound ("SFX_game_start");
			Time.timeScale = 1f;
			Debug.Log ("GameResultManager - OnRestart()");
			Application.LoadLevelAsync (2);
		}
	}

	public void StartGameDelegate()
	{
		if (MacaronSDK.EveryplayManager.Instance.IsRecording ())
			MacaronSDK.EveryplayManager.Instance.StopRecording ();
		PopupManager.Instance.ExistBackKeyDelegate -= StartGameDelegate;
		Time.timeScale = 1f;
		Debug.Log ("StartGameDelegate");
		Application.LoadLevelAsync (2);
	}

	public void OnShowUpgrade ()
	{
	}

	public void OnShowWeapon ()
	{
	}

	public void OnShowAds ()
	{
		if (MacaronSDK.EveryplayManager.Instance.IsRecording ())
			MacaronSDK.EveryplayManager.Instance.StopRecording ();
		Action AdCompleteAction = new Action (() => {
			// Marks the reward taken so ShowAdsButton will not show the button again, adds the
			// coins, and restarts the ads cooldown.
			_userGotCoinFromAd = true;
			DataManager.Instance._coin += UserGetCoinAdsReward ();
			SoundManager.Instance.PlaySFXSound ("SFX_sell");
			PopupManager.Instance.ActiveTostPopUp (string.Format (LocalTextData.GetLocalText ("TEXT_GET_GOLD", DataManager.Instance._languageKey), UserGetCoinAdsReward ()), null);
			AdsTimer.Instance.SetTimer ();
			AdsTimer.Instance.StartTimer ();
		});

		Action AdsFailedAction = new Action (() => {
			CallbackDelegate ErrorCancel = new CallbackDelegate (delegate (object valueError) {
				PopupManager.Instance.SetActiveFalse (false);

			});

			PopupManager.Instance.ActivePopup ("Error_0", ErrorCancel, ErrorCancel, ErrorCancel);
		});
		AdSwitcherManager.Show (AdCompleteAction, AdsFailedAction, -1);
	}

	public int UserGetCoinAdsReward ()
	{
		SoundManager.Instance.PlaySFXSound ("SFX_sell");

		int getCoin = 0;

		// Adds the first price table's entries from index 0 up to each of the PlayerAtkLv,
		// PlayerSpeedLv and PlayerDefLv levels, so level 0 adds entry 0 and a level past the
		// table's end stops at its last entry.
		for (int i = 0; i < DataManager.Instance._upgradePrice [0]._data.Count; i++) {
                
			if (i <= DataManager.Instance.PlayerAtkLv)
				getCoin += DataManager.Instance._upgradePrice [0]._data [i];

			if (i <= DataManager.Instance.PlayerSpeedLv)
				getCoin += DataManager.Instance._upgradePrice [0]._data [i];

			if (i <= DataManager.Instance.PlayerDefLv)
				getCoin += DataManager.Instance._upgradePrice [0]._data [i];
		} 

		// The sum's square root times 1.2 is rounded up, then multiplied by 10: a sum of 50 gives
		// 8.49, then 9, so 90 coins.
		return (int)Mathf.Ceil (Mathf.Sqrt (getCoin) * 12f / 10f) * 10;

	}

	public void OnEveryplay ()
	{
		SoundManager.Instance.PlaySFXSound ("SFX_bt_ok");
		// While recording, the button uploads the clip tagged with the score; otherwise it opens
		// the recording service instead.
		if (MacaronSDK.EveryplayManager.Instance.IsRecording ()) {
			MacaronSDK.EveryplayManager.Instance.UploadEveryplay ("Score", GameManager.Instance.GameScore);
		} else {
			MacaronSDK.EveryplayManager.Instance.OpenEveryPlay ();
		}
	}

	public void OnShared ()
	{
		SoundManager.Instance.PlaySFXSound ("SFX_bt_ok");
		string shareMessage = string.Format (LocalTextData.GetLocalText ("TEXT_SHARE_FACEBOOK_IOS", DataManager.Instance._languageKey), GameManager.Instance.GameScore);
		MacaronSDK.NativeShareManager.Instance.ShareMedia ("DevilEater", shareMessage);
	}
}
