/*
 * Transition scene placed between two scenes. It fades a fullscreen sprite in over MaxTime, then
 * removes the previous scene, adds the next one and waits until SceneManager reports it loaded.
 * After a hold of MiniMaxTime the sprite fades out over MaxTime, and the scene removes itself and
 * raises OnSwitched on all scenes. Both scene names and the next scene's parameter come from a
 * SwitchingParam given through OnParam; without one, the scene removes itself at once.
 */
using UnityEngine;

public class SwitchingScene : BaseLogic {

	public float MaxTime = 1.0f; // 1 sec
	public float MiniMaxTime = 0.5f; // 0.5 sec
	public UISprite m_fullscreen;

	private SceneParam m_nextParams;
	private SceneList m_prevScene;
	private SceneList m_nextScene;

	private bool m_waitForScene = false;
	private float m_Timer = 0.0f;
	private bool m_fadeOut = false;
	private float m_miniTimer = 0.0f;
	private float m_alpha = 0.0f;

	public SwitchingScene() {
		ACT_SCENE = SceneList.Switching;
		m_fadeOut = false;
		m_nextParams = null;
		m_waitForScene = false;
		m_alpha = 0.0f;
	}

	public override void OnStart() {
		base.OnStart();
		m_Timer = MaxTime;
		refreshAlpha();
	}

	public override void OnParam(SceneParam param) {
		base.OnParam(param);

		if(param == null || (param is SwitchingParam) == false) {
			BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
			return;
		}

		SwitchingParam sParam = (SwitchingParam)param;

		m_prevScene = sParam.prevScene;
		m_nextScene = sParam.nextScene;

		if(sParam.resObject != null) {
			// The target scene's own parameter travels inside the resObject of the SwitchingParam.
			m_nextParams = (SceneParam)sParam.resObject;
		}
	}

	public override void OnUpdate() {

		if(m_waitForScene == false) {
			// Alpha changes only while no hold is running; with MaxTime at 1, each second adds or
			// removes 1 from alpha.
			if(m_Timer >= 0.0f && m_miniTimer <= 0.0f) {
				m_alpha += (m_fadeOut ? -1.0f : 1.0f) * BaseManager<TimeManager>.Instance.UnaffectedDeltaTime / MaxTime;
			}
		
			if(m_miniTimer <= 0.0f) {
				m_Timer -= BaseManager<TimeManager>.Instance.UnaffectedDeltaTime;
			} else if(m_miniTimer > 0.0f) {
				m_miniTimer -= BaseManager<TimeManager>.Instance.UnaffectedDeltaTime;
			}
		} else {
			// No timer runs while waiting, so the hold and fade-out start only after the new scene
			// is loaded.
			m_waitForScene = !BaseManager<SceneManager>.Instance.isSceneLoaded(m_nextScene);
		}


		if(m_Timer < 0.0f) {
			// sprite fadein beendet => starte fadeout, neue szene wird geladen
			if(m_fadeOut == false) {
				m_alpha = 1.0f;
				m_miniTimer = MiniMaxTime;
				m_fadeOut = true;
				m_Timer = MaxTime;

				BaseManager<SceneManager>.Instance.RemoveScene(m_prevScene);
				BaseManager<SceneManager>.Instance.AddScene(m_nextScene, m_nextParams);
				m_waitForScene = true;

				// sprite fadeout beendet => lösche switch szene
			} else {
				m_Timer = MaxTime;
				BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);

				BaseManager<SceneManager>.Instance.RaiseFunctionOnAllScenes("OnSwitched", m_nextScene);
			}
		}

		refreshAlpha();
	}

	private void refreshAlpha() {
		if(m_alpha < 0.0f) {
			m_alpha = 0.0f;
		}
		if(m_alpha > 1.0f) {
			m_alpha = 1.0f;
		}

		if(m_fullscreen.color.a != m_alpha) {
			m_fullscreen.color = new Color(m_fullscreen.color.r, m_fullscreen.color.g, m_fullscreen.color.b, m_alpha);
		}
	}
}
