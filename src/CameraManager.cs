/*
 * Owns the in-game camera, instantiated from the "Camera" prefab, and the HUD children under it: a
 * black fade overlay, three collectable symbol sprites, a timer and a room-name label. OnAwake
 * loads the prefab and OnStart calls create, which also builds the audio channels and leaves the
 * camera inactive until SetCamera(true). OnUpdate animates the overlay alpha for FadeOut and
 * FadeIn and then runs their callback. UpdateCollectables reads RoomManager state to decide which
 * symbol slots show, how bright they are and which sprite each uses.
 */
using System;
using UnityEngine;

public class CameraManager : BaseManager<CameraManager> {

	public Action FadeoutFinished;

	private GameObject prefabCamera;
	private Transform m_transformCamera;

	public GameObject theCameraGO;
	public Transform theCamera;

	private bool m_fadeOut;
	private bool m_fadeIn;
	private float m_alpha;
	/// <summary>
	/// Callback for the running fade; a new fade call replaces it, so only the latest caller is
	/// notified.
	/// </summary>
	private Action sendAnswerTo;

	private tk2dSprite m_blackSprite;
	
	/// <summary>
	/// Sprite index used for slots not yet collected; in hard mode it cycles from 0 to 8.
	/// </summary>
	private byte m_lastRandomSymbolID;

	private tk2dSprite[] m_collectables;

	private tk2dTextMesh m_timerText;
	private tk2dTextMesh m_roomNameText;

	public override void OnAwake() {
		prefabCamera = Resources.Load<GameObject>("Camera");
	}

	public override void OnStart() {
		create();
	}

	public void create() {
		// Guarded so repeated calls reuse the existing camera and neither build a second one nor
		// recreate the audio channels.
		if(theCameraGO == null ) {
			theCameraGO = GameObject.Instantiate(prefabCamera) as GameObject;
			theCamera = theCameraGO.transform;

			m_transformCamera = theCamera;

			m_blackSprite = theCamera.FindChild("BlackScreen").GetComponent<tk2dSprite>();
			m_blackSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

			m_collectables = new tk2dSprite[3];

			for(int i = 0; i < m_collectables.Length; i++) {
				m_collectables[i] = theCamera.FindChild("Collectable" + i).gameObject.GetComponent<tk2dSprite>();
				m_collectables[i].gameObject.SetActive(false);
			}

			m_timerText = theCamera.FindChild("Timer").GetComponent<tk2dTextMesh>();
			m_timerText.gameObject.SetActive(false);

			m_roomNameText = theCamera.FindChild("RoomName").GetComponent<tk2dTextMesh>();

			BaseManager<AudioManager>.Instance.create();

			SetCamera(false);
		}
	}

	public override void OnUpdate() {
		if(m_fadeOut) {
			// Alpha rises by elapsed time divided by CGlobals.FADING_TIME; if FADING_TIME were
			// 0.5, the overlay would go from clear to black in about half a second.
			m_alpha += BaseManager<TimeManager>.Instance.UnaffectedDeltaTime / CGlobals.FADING_TIME;
			
			if(m_alpha >= 1.0f) {
				m_fadeOut = false;
				m_alpha = 1.0f;

				if(sendAnswerTo != null) {
					sendAnswerTo();
				}
			}
			m_blackSprite.color = new Color(1.0f, 1.0f, 1.0f, m_alpha);

		} else if(m_fadeIn) {
			m_alpha -= BaseManager<TimeManager>.Instance.UnaffectedDeltaTime / CGlobals.FADING_TIME;
			
			if(m_alpha <= 0.0f) {
				m_fadeIn = false;
				m_alpha = 0.0f;

				if(sendAnswerTo != null) {
					sendAnswerTo();
				}
			}
			m_blackSprite.color = new Color(1.0f, 1.0f, 1.0f, m_alpha);
		}
	}

	/// <summary>
	/// Without a callback the overlay turns fully black at once and no animation runs; m_alpha is
	/// left unchanged.
	/// </summary>
	public void FadeOut() {
		m_blackSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}

	public void FadeOut(Action answerTo) {
		m_alpha = 0.0f;
		m_fadeOut = true;
		m_fadeIn = false;
		sendAnswerTo = answerTo;
	}

	public void FadeIn() {
		m_blackSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}

	public void FadeIn(Action answerTo) {
		m_alpha = 1.0f;
		m_fadeOut = false;
		m_fadeIn = true;
		sendAnswerTo = answerTo;
	}

	public void moveTo(Vector2 pos) {
		m_transformCamera.position = pos;
	}

	public void UpdateRoomName(string newText) {
		// Expects names such as "0-2" or "0_2"; both numbers are zero-based, so "0-2" shows as
		// room 1-3.
		string[] ids = newText.Split(new char[]{'-', '_'});
		int worldNumber = int.Parse(ids[0]) + 1;
		int levelNumber = int.Parse(ids[1]) + 1;
		m_roomNameText.text = string.Format(Localization.Get("IngameRoomNumber"), (worldNumber + "-" + levelNumber));
	}

	public void UpdateCollectables() {
		bool drawCollectables = (BaseManager<RoomManager>.Instance.IsTimeRoom == false && BaseManager<RoomManager>.Instance.Active);

		for(int i = 0; i < m_collectables.Length; i++) {
			m_collectables[i].gameObject.SetActive(drawCollectables && i < BaseManager<RoomManager>.Instance.NbOfCollectables);
			if(drawCollectables) {
				// Collected slots draw opaque and the rest at 25% alpha; with 1 of 3 collected,
				// only the first slot is opaque.
				m_collectables[i].color = (BaseManager<RoomManager>.Instance.CollectedSymbols > i ? new Color(1.0f, 1.0f, 1.0f, 1.0f) : new Color(1.0f, 1.0f, 1.0f, 0.25f));
			}
		}

		if(!BaseManager<RoomManager>.Instance.Active) {
			m_lastRandomSymbolID = 0;
		} else if(!BaseManager<TimeManager>.Instance.hasTimedCall("camera_symbol_update")) {
			updateSymbolsExtern ();
		}

		updateSymbols ();
	}

	private void updateSymbolsExtern() {
		if(!BaseManager<RoomManager>.Instance.Active) {
			return;
		}

		if(BaseManager<RoomManager>.Instance.IsHardMode) {
			m_lastRandomSymbolID++;
			if(m_lastRandomSymbolID > 8) {
				m_lastRandomSymbolID = 0;
			}
			// Schedules this method to run again after 1 second under the name that
			// UpdateCollectables checks.
			BaseManager<TimeManager>.Instance.addTimedCall(updateSymbolsExtern, 1.0f, true, "camera_symbol_update");
		} else {
			m_lastRandomSymbolID = BaseManager<RoomManager>.Instance.SymbolType;
		}

		updateSymbols();
	}

	private void updateSymbols() {
		byte[] collectedSymbols = BaseManager<RoomManager>.Instance.CollectedSymbolList;

		for(int i = 0; i < m_collectables.Length; i++) {
			if(i < collectedSymbols.Length) {
				m_collectables[i].SetSprite("symbol" + collectedSymbols[i]);
			} else {
				m_collectables[i].SetSprite("symbol" + m_lastRandomSymbolID);
			}
		}
	}

	public void ShowTimer(bool visible) {
		m_timerText.gameObject.SetActive(visible);
	}

	public void UpdateTimer(float time) {
		// Rounds up to one decimal, so 3.21 seconds shows as 3.3.
		m_timerText.text = CUtils.Format("{0:0.0}", Mathf.Ceil(10.0f * time) / 10.0f);
	}

	public void SetCamera(bool active) {
		theCameraGO.SetActive(active);
	}
}
