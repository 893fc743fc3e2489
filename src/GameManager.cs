using System;
using UnityEngine;

/// <summary>
/// The game scene's state: wave, score, coins of the run, loaded skill bullets and the tutorial.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public static event Action OnCoinChanged;

    public UIManager _uiManager;
    public CameraShake _cameraShake;
    public Transform _bossHead;
    public Animator _tutorialEnemy;

    public E.GAMESTATE _gameState = E.GAMESTATE.READY;
    public int _gameWave = 0;
    public int GameScore = 0;
    public int _skillLoadedCount = 0;
    // Hits that load one skill bullet.
    public int _bulletHitCount = 5;
    public int _tutorialSeq = 0;

    int _coin = 0;
    public int _currentCoin
    {
        get { return _coin; }
        set
        {
            _coin = value;
            if (OnCoinChanged != null)
                OnCoinChanged();
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The tutorial runs until UIManager saves the Tutorial pref and sets PLAY.
        if (PlayerPrefs.GetInt("Tutorial", 0) == 0)
            _uiManager.TutorialStart();
        else
            _gameState = E.GAMESTATE.PLAY;
    }

    public int GetSkillLoadedCount()
    {
        return _skillLoadedCount;
    }

    public Vector3 GetBossHead()
    {
        return _bossHead.position;
    }

    public void CameraPosSetOrigin()
    {
        _gameState = E.GAMESTATE.GAMEOVER;
        _cameraShake._gameOver = true;
    }

    public void TutorialEnemyPreAttack()
    {
        _tutorialEnemy.SetTrigger("PreAttack");
        _uiManager.StartCoroutine("TutorailShieldGo");
    }

    public void TutorialEnemyAttack()
    {
        _tutorialEnemy.SetTrigger("Attack");
    }

    public void TutorialSeqAdd()
    {
        _tutorialSeq++;
    }

    public int TutorialBulletCount()
    {
        return _bulletHitCount;
    }
}
