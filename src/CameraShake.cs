/*
 * Moves the camera each frame according to the game state read from GameManager, adding random
 * offsets while a shake timer is positive. The shake and bossShake timers are set from outside and
 * drained by deltaTime times decreaseFactor, so shake = 0.5 with a factor of 1 lasts half a
 * second. OnEnable records the resting position and orthographic size that later branches restore.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public Transform camTransform;

	public float originSize=3.6f;

	public float bossShakeAmount = 0.7f;
	public float shakeAmount = 0.7f;

	public float shake = 0f;
	public float bossShake = 0f;


	public float decreaseFactor = 1.0f;

	Vector3 originalPos;
	public Vector3 bossZoominOriginalPos;
	Vector3 zoominOriginalPos;

	/// <summary>
	/// Starts true so the first BOSS_APPEAR frame with no boss shake snaps the camera home; that
	/// branch then clears it, so the reset runs only once per boss shake.
	/// </summary>
	public bool _isBossShakeEnd = true;

	void Awake() {
	}

	public bool deadZoomInShake = false;


	public bool _gameOver;

	void OnEnable()
	{
		_gameOver = false;
		originalPos = camTransform.localPosition;
		originSize = Camera.main.orthographicSize;
		zoominOriginalPos = new Vector3(-2.6f,-0.5f,-10);
	}

	void Update()
	{	
		if (GameManager.Instance._gameState == E.GAMESTATE.READY) {
			if (shake > 0f) {
				camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
				shake -= Time.deltaTime * decreaseFactor;
			} else {
				shake = 0f;
				camTransform.localPosition = originalPos;
			}

		} else if (GameManager.Instance._gameState == E.GAMESTATE.PLAY) {
			if (shake > 0f) {
				camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
				shake -= Time.deltaTime * decreaseFactor;
			} else {
				shake = 0f;
				camTransform.localPosition = originalPos;
			}
		} else if (GameManager.Instance._gameState == E.GAMESTATE.TIMEOUT && deadZoomInShake) {
			// Shakes around a fixed zoomed-in position instead of originalPos, and only while
			// deadZoomInShake is set.
			if (shake > 0f) {
				camTransform.localPosition = zoominOriginalPos + Random.insideUnitSphere * shakeAmount;
				shake -= Time.deltaTime * decreaseFactor;
			} else {
				shake = 0f;
				camTransform.localPosition = zoominOriginalPos;
			}
		} else if (GameManager.Instance._gameState == E.GAMESTATE.BOSS_APPEAR) {
			// Any pending ordinary shake is discarded while the boss appears.
			shake = 0f;

			if (bossShake > 0f) {
				camTransform.localPosition = originalPos + Random.insideUnitSphere * bossShakeAmount ;
				bossShake -= Time.deltaTime * decreaseFactor;

				if (bossShake <= 0f) {
					_isBossShakeEnd = true;
				}
			} else {

				if (_isBossShakeEnd) {
					_isBossShakeEnd = false;
					bossShake = 0f;
					camTransform.localPosition = originalPos;
				}

			}
		} else if (GameManager.Instance._gameState == E.GAMESTATE.BOSS_DEAD) {

			// Follows the boss head in x and y but keeps the camera's own z.
			Vector3 camPos = GameManager.Instance.GetBossHead ();
			camTransform.localPosition = new Vector3 (camPos.x, camPos.y, camTransform.localPosition.z);

		} else if (_gameOver) {
			camTransform.localPosition = originalPos;
			Camera.main.orthographicSize = originSize;
		}
	}
}
