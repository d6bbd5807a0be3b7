/*
 * Holds several independent Unity scripts that mostly read or change state on the GameManager
 * singleton. Two helpers fill level and world summary widgets from savestate data. Other scripts
 * load a scene after a countdown, shift an object once for the screen aspect, and keep an object's
 * depth in front of or behind the player. Scene classes handle the about, background and controls
 * menus. In the controls menu each button changes a GameManager setting and then calls refreshUI,
 * and BtnBack saves before leaving.
 */
using UnityEngine;

public class LevelListScreenshotHelper : MonoBehaviour
{
    public UILabel LblCurrentLevel;
    public UISprite[] Fruits;
    public UILabel LblMyBestTime;
    public UISprite SpriteMyBestTime;
    public UILabel LblTimemodeBronze;
    public UILabel LblTimemodeSilver;
    public UILabel LblTimemodeGold;

    public void setValues(GameManager.WorldSavestate ws, byte wid, byte lid)
    {
        // World and level ids are zero-based but shown one-based, so wid 0 and lid 4 give "1-5".
        this.LblCurrentLevel.text = (wid + 1) + "-" + (lid + 1);

        var collectedFruits = ws.getCollectedFruits(lid);
        for (int n = 0; n < this.Fruits.Length; n++)
        {
            this.Fruits[n].spriteName = "symbol" + lid;
            // A slot is lit when its index is below the collected count. With 2 fruits and 3
            // slots, slots 0 and 1 are white and slot 2 is dark grey. Every slot uses the same
            // level-based sprite name.
            this.Fruits[n].color = ((collectedFruits > n) ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1f));
            
        }
        this.LblTimemodeBronze.text = CUtils.Format("{0:0.0}", new object[] { BaseManager<GameManager>.Instance.Worlds[wid].getBronzeTime(lid) });
        this.LblTimemodeSilver.text = CUtils.Format("{0:0.0}", new object[] { BaseManager<GameManager>.Instance.Worlds[wid].getSilverTime(lid) });
        this.LblTimemodeGold.text = CUtils.Format("{0:0.0}", new object[] { BaseManager<GameManager>.Instance.Worlds[wid].getGoldTime(lid) });
        
        // The stored time is rounded up to a tenth before formatting, so it never shows below the
        // real value: 12.31 becomes Ceil(123.1) = 124, shown as 12.4.
        this.LblMyBestTime.text = CUtils.Format("{0:0.0}", new object[] { Mathf.Ceil(10f * ws.getTime(lid)) / 10f }); 
        var clock = ws.getCollectedClock(lid);
        // A clock count of 0 gives a black sprite. Count 3 picks clock2, count 2 picks clock1, and
        // any other count, including 1, picks clock0.
        this.SpriteMyBestTime.color = ((clock > 0)? Color.white : Color.black);
        if (clock == 3)
        {
            this.SpriteMyBestTime.spriteName = "clock2";
        }
        else if (clock == 2)
        {
            this.SpriteMyBestTime.spriteName = "clock1";
        }
        else
        {
            this.SpriteMyBestTime.spriteName = "clock0";
        }
    }
}
public class PackageListScreenshotHelper : MonoBehaviour
{
    public UILabel WorldID;
    public UILabel ValueLevels;
    public UILabel ValueFruits;
    public UILabel ValueTimePoints;
    public UILabel ValueHighScore;
    public UISprite CroneLevels;
    public UISprite CroneFruits;
    public UISprite CroneTimePoints;
    public UISprite CroneHighScore;

    public void setValues(byte wid)
    {
        var ws = BaseManager<GameManager>.Instance.getSavestate(wid);

        this.WorldID.text = (wid + 1).ToString();

        this.ValueLevels.text = ws.getLevelCompleted() + "/" + CGlobals.MAX_LEVEL;
        // The last argument is the crown mode, and only mode 3 (high score) changes the tier step.
        this.setCrown(ws.getLevelCompleted(), CGlobals.MAX_LEVEL, this.CroneLevels, 0);

        this.ValueFruits.text = CUtils.Format("{0:00}", new object[] { ws.getAllCollectedFruits() }) + "/" + CGlobals.MAX_FRUITS;
        this.setCrown(ws.getAllCollectedFruits(), CGlobals.MAX_FRUITS, this.CroneFruits, 1);

        this.ValueTimePoints.text = CUtils.Format("{0:00}", new object[] { ws.getTimePoints() }) + "/" + CGlobals.MAX_TIMEPOINTS;
        this.setCrown(ws.getTimePoints(), CGlobals.MAX_TIMEPOINTS, this.CroneTimePoints, 2);

        // The high score is zero-padded to six digits and, unlike the other values, shows no
        // total.
        this.ValueHighScore.text = CUtils.Format("{0:000000}", new object[] { ws.getHighscore() });
        this.setCrown(ws.getHighscore(), CGlobals.MAX_HIGHSCORE, this.CroneHighScore, 3);
    }
    /// <summary>
    /// Shows a crown by the fraction value/target: at one, two and three tier steps, with the step
    /// 0.33 or 0.3 for mode 3. Example: 9 of 27 fruits is 0.333, which reaches 0.33 and gives
    /// crown0. Below one step the sprite is hidden and its name is left as it was.
    /// </summary>
    private void setCrown(int value, int target, UISprite sprite, byte mode)
    {
        // Both values are cast to float, so integer division can't truncate. A zero target would
        // give Infinity (top crown) or, with a zero value, NaN, which fails every comparison and
        // hides the sprite.
        float ratio = (float)value / (float)target;
        float tierStep = 0.33f;
        if (mode == 3)
        {
            tierStep = 0.3f;
        }
        sprite.gameObject.SetActive(ratio >= 1f * tierStep);
        // With a step of 0.33, three steps are 0.99, so the top crown comes slightly before the
        // full total; for the high score 0.9 is enough.
        if (ratio >= 3f * tierStep)
        {
            sprite.spriteName = "crown2";
            return;
        }
        if(ratio >= 2f * tierStep)
        {
            sprite.spriteName = "crown1";
            return;
        }
        if (ratio >= 1f * tierStep)
        {
            sprite.spriteName = "crown0";
            return;
        }
    }
}
public class TimedSceneLoad : MonoBehaviour
{	
    private float m_timer;

    public float Timer = 5f;
    public string NextLevel = string.Empty;
    
    private void Awake()
    {
        // The inspector value is copied at Awake, so the countdown starts from Timer while Timer
        // itself stays unchanged.
        this.m_timer = this.Timer;
    }

    private void Update()
    {
        this.m_timer -= BaseManager<TimeManager>.Instance.DeltaTime;
        // The load happens once the accumulated TimeManager delta passes zero, so Timer 5 loads
        // just after five seconds of its time.
        if(this.m_timer < 0f)
        {
            Application.LoadLevel(this.NextLevel);
        }
    }
}
public class tk2DSpriteAdjust : MonoBehaviour
{
    private int nativeX = 1920;
    private int nativeY = 1080;

    private void Awake()
    {
        // xScale is the screen aspect divided by the native 16:9 aspect, and yScale is its
        // inverse. At 2560x1080, xScale is 1.333, so x is stretched. At 1024x768, yScale is 1.333,
        // so y is stretched. At exactly 16:9 both are 1 and nothing moves.
        float xScale = ((float)nativeY / (float)Screen.height) * Screen.width / nativeX;
        float yScale = ((float)nativeX / (float)Screen.width) * Screen.height / nativeY;
        
        if (xScale> 1)
        {
            this.transform.position = new Vector3(this.transform.position.x * xScale, this.transform.position.y, this.transform.position.z);
        }
        else if (yScale > 1)
        {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y * yScale, this.transform.position.z);
        }

        // Only this component is destroyed, not the GameObject, so the shift is applied once per
        // Awake.
        GameObject.Destroy(this);
    }
}
public class ZOrdering : MonoBehaviour
{
    private Transform m_myTransform;
    private Transform m_playerTransform;

    void Awake()
    {
        this.m_myTransform = transform;
    }
    void Start()
    {
        // The player transform is fetched once in Start and cached. Update then dereferences it
        // every frame.
        this.m_playerTransform = BaseManager<PlayerManager>.Instance.thePlayerObject.transform;
    }

    void Update()
    {
        float z = this.m_playerTransform.position.z;
        // An object higher on screen than the player gets the player's z plus 0.01, and a lower or
        // equal one gets minus 0.01.
        if (this.m_myTransform.position.y > this.m_playerTransform.position.y)
        {
            z += 0.01f;
        }
        else
        {
            z -= 0.01f;
        }

        // The position is written only when the target z differs, which avoids a transform write
        // every frame.
        if (this.m_myTransform.position.z != z)
        {
            this.m_myTransform.position = new Vector3(this.m_myTransform.position.x, this.m_myTransform.position.y, z);
        }
    }
}

public class AboutScene : BaseLogic
{
    public AboutScene()
    {
        this.ACT_SCENE = SceneList.About;
    }

    public void BtnBack()
    {
        this.SwitchScene(SceneList.Options);
    }
    public void BtnEULA()
    {
        Application.OpenURL("http://www.studio.example/ff_pp/eula.html");
    }
    public void BtnPrivacyPolicy()
    {
        Application.OpenURL("http://www.studio.example/ff_pp/");
    }
}

public class BackgroundScene : BaseLogic
{
    public BackgroundScene()
    {
        this.ACT_SCENE = SceneList.Background;
    }
}
public class ControlsScene : BaseLogic
{
    public UISprite ControllerBL;
    public UISprite ControllerBR;
    public UILabel TypeText;
    public UILabel MirrorText;
    public UILabel ScaleText;

    public ControlsScene()
    {
        this.ACT_SCENE = SceneList.Controls;
    }
    public override void OnStart()
    {
        base.OnStart();
        this.refreshUI();
    }
    public void BtnBack()
    {
        // The other buttons only change GameManager values, so saving here is what keeps them.
        BaseManager<GameManager>.Instance.SaveGame();
        this.SwitchScene(SceneList.Options);
    }
    public void BtnNextType()
    {
        BaseManager<GameManager>.Instance.ControllerType++;
        // The controller type cycles 0 to 4 and then wraps back to 0.
        if (BaseManager<GameManager>.Instance.ControllerType > 4)
        {
            BaseManager<GameManager>.Instance.ControllerType = 0;
        }
        this.refreshUI();
    }
    public void BtnNextMirror()
    {
        BaseManager<GameManager>.Instance.InputMirror = !BaseManager<GameManager>.Instance.InputMirror;
        this.refreshUI();
    }
    public void BtnNextScale()
    {
        BaseManager<GameManager>.Instance.incScaleFactor();
        this.refreshUI();
    }
    private void refreshUI()
    {
        this.setController(BaseManager<GameManager>.Instance.InputMirror);
        this.TypeText.text = Localization.Get("ControllerType" + BaseManager<GameManager>.Instance.ControllerType);
        this.MirrorText.text = Localization.Get("ControllerMirror" + ((BaseManager<GameManager>.Instance.InputMirror)? "1" : "0"));
        // The "0.0#" format shows one or two decimals, so 1.5 gives "1.5" and 1.25 gives "1.25".
        this.ScaleText.text = Localization.Get("ControllerSizePrefix") + CUtils.Format("{0:0.0#}", new object[] { BaseManager<GameManager>.Instance.ControllerScaleFactor });
    }
    private void setController(bool mirrored)
    {
        UISprite active = (mirrored) ? this.ControllerBR : this.ControllerBL;
        // Type 2 shows both sides. Otherwise only the left sprite, or the right one when mirrored,
        // is visible.
        this.ControllerBL.gameObject.SetActive(!mirrored || BaseManager<GameManager>.Instance.ControllerType == 2);
        this.ControllerBR.gameObject.SetActive(mirrored || BaseManager<GameManager>.Instance.ControllerType == 2);
        if (BaseManager<GameManager>.Instance.ControllerType != 2)
        {
            active.spriteName = "control" + BaseManager<GameManager>.Instance.ControllerType;
        }else
        {
            // For type 2 the mirrored side gets control0 and the opposite side gets control0b, and
            // both are resized.
            UISprite other = (!mirrored)? this.ControllerBR : this.ControllerBL;
            active.spriteName = "control0";
            other.spriteName = "control0b";
            this.setSpriteScaleFactor(other);
        }
        this.setSpriteScaleFactor(active);
    }
    private void setSpriteScaleFactor(UISprite sprite)
    {
        float scaleFactor = BaseManager<GameManager>.Instance.ControllerScaleFactor;
        // The base size is 64 times the factor, truncated to int, so a factor of 1.25 gives 80x80.
        sprite.SetDimensions((int)(64f * scaleFactor), (int)(64f * scaleFactor));
    }
}
