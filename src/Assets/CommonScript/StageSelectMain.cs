/*
 * Runs the stage-select scene. Start reads the saved stage and builds the background, stage list,
 * area list, footer, detail window and header under the canvas. It then starts an ActMode state
 * machine whose Init, Check, Exec and Exit calls go through ActExec to one handler per mode.
 * m_SubMode is shared by those handlers and the stage, area and footer click callbacks: those
 * clicks act only while it is 0, a click moves it to a nonzero step, and a negative value is what
 * Check reads to request the next mode. The static helpers at the end map a horizontal ScrollRect
 * position to an item index, ease the list toward an item and enlarge the centred button.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class StageSelectMain : MonoBehaviour {

  /// <summary>
  /// The New modes play unlock animations with input disabled, then hand off to their plain
  /// counterparts; Wait has no case in ActExec, so nothing runs in it.
  /// </summary>
  enum Mode {
    StageSelectNew,
    StageAreaSelectNew,
    StageSelect,
    StageAreaSelect,
    Wait
  }

  /// <summary>
  /// Currently chosen stage: loaded from save data in Start, then changed by stage clicks and by
  /// clicks on a different area.
  /// </summary>
  public int stageID;

  public Canvas canvas;
  public EventSystem eventSystem;
  public Camera effectCam;
  public GameObject prefStageSelect;
  public GameObject prefStageAreaSelect;
  public GameObject prefMainBG;
  public GameObject prefStageDetail;
  public GameObject prefStageHeader;
  public GameObject prefStageFooter;
  public GameObject prefConfirmAds;
  public GameObject prefPlayerWaveGen;


  StageSelectMainList m_StageSelect;
  StageAreaSelectMainList m_StageAreaSelect;
  StageSelectMainBG m_MainBG;
  StageSelectMainDetail m_StageDetail;
  StageSelectMainHeader m_StageHeader;
  StageSelectMainFooter m_StageFooter;
  PlayerWaveGenerator m_PlayerWaveGen;

  ActMode<Mode> m_ActMode;
  CommonTimer m_Timer;
  /// <summary>
  /// Step counter within the current mode: 0 is idle and accepting clicks, positive values are
  /// timed animation or fade steps, and -1 makes Check request the next mode.
  /// </summary>
  int m_SubMode;

  void Start() {
    System.GC.Collect();
    SoundManager.StopSE();
    SoundManager.StopBGM(0.0f);
    SoundManager.PlayBGM("BGM_STAGE_SELECT", true);

    var saveData = SaveDataManager.GetSaveData();
    stageID = saveData.stageID;

    var stageMast = MasterDBManager.GetStageMast(stageID);


    m_PlayerWaveGen = Util.Instantiate(prefPlayerWaveGen, transform).GetComponent<PlayerWaveGenerator>();


    //　メイン画面BG
    m_MainBG = Util.Instantiate(prefMainBG, canvas.transform).GetComponent<StageSelectMainBG>();
    m_MainBG.CreateStageSelectBG(stageMast.stageAreaID);

    //　ステージ選択リスト
    m_StageSelect = Util.Instantiate(prefStageSelect, canvas.transform).GetComponent<StageSelectMainList>();
    // 初回フラグを設定
    m_StageSelect.SetCreateFirst(GameSceneManager.GetPrevSceneType() != GameSceneManager.GameSceneType.Title);
    m_StageSelect.Create(canvas, stageID, stageMast.stageAreaID, (id, idx) => OnClickStageSelect(id, idx));

    // エリア選択リスト
    m_StageAreaSelect = Util.Instantiate(prefStageAreaSelect, canvas.transform).GetComponent<StageAreaSelectMainList>();
    m_StageAreaSelect.Create(canvas, stageMast.stageAreaID, (id, idx) => OnClickAreaSelect(id, idx));
    // Built hidden; StageAreaSelect's Init activates it.
    m_StageAreaSelect.gameObject.SetActive(false);

    // フッター
    m_StageFooter = Util.Instantiate(prefStageFooter, canvas.transform).GetComponent<StageSelectMainFooter>();
    m_StageFooter.Create(() => OnClickOpenAreaSelect());
    // The back button uses the new-area animation while the area list reports a newly opened area.
    m_StageFooter.SetButtonAnimNewAreaOpen(m_StageAreaSelect.IsNewOpenAreaIdx());
    m_StageFooter.Open();

    //　CLEAR！リスト
    m_StageDetail = Util.Instantiate(prefStageDetail, canvas.transform).GetComponent<StageSelectMainDetail>();
    m_StageDetail.Create(OnClickDetail);
    // Stays hidden until a stage is clicked.
    m_StageDetail.gameObject.SetActive(false);

    // ヘッダー
    m_StageHeader = Util.Instantiate(prefStageHeader, canvas.transform).GetComponent<StageSelectMainHeader>();
    m_StageHeader.Create((value) => OnClickHeaderAds(value));
    m_StageHeader.Open();


    StartCoroutine(Util.DelayMethodFrame(1,
      () => {	// ロード画面を終了させるためにフラグを立てる.
	      GameSceneManager.SetLoadSceneAsyncFadeIn(true);
      }
    ));



    m_Timer = new CommonTimer();
    // ActExec receives every mode and phase; Init picks the starting mode.
    m_ActMode = new ActMode<Mode>(ActExec);

    // Coming from Title opens area select; otherwise stage select, going through the unlock
    // animation first if the list reports a newly opened stage.
    if (GameSceneManager.GetPrevSceneType() == GameSceneManager.GameSceneType.Title) {
      m_ActMode.Init(Mode.StageAreaSelect);
    } else {
      if (m_StageSelect.IsNewOpen()) {
        m_ActMode.Init(Mode.StageSelectNew);
      } else {
        m_ActMode.Init(Mode.StageSelect);
      }
    }
  }

  void Update() {
    // Runs every frame whatever the mode.
    m_PlayerWaveGen.Exec(effectCam);

    m_ActMode.Exec();


    // Back is ignored while input is disabled for an animation or scene load; otherwise it closes
    // the detail window if shown, else acts like the footer back button.
    if (GameInput.GetKeyDownAndroidBack()) {
      if (eventSystem.enabled) {
        if (m_StageDetail.gameObject.activeInHierarchy) {
          OnClickDetail("cancel");
        } else {
          OnClickOpenAreaSelect();
        }
      }
    }
  }

  void ActExec(Mode mode, ActMode.eActID act) {
    switch (mode) {
    case Mode.StageSelectNew:
      ActExec_StageSelectNew(act);
      break;
    case Mode.StageAreaSelectNew:
      ActExec_StageAreaSelectNew(act);
      break;
    case Mode.StageSelect:
      ActExec_StageSelect(act);
      break;
    case Mode.StageAreaSelect:
      ActExec_StageAreaSelect(act);
      break;
    default:
      break;
    }
  }

  /// <summary>
  /// Init disables input and hides the bars; Exec waits 0.5 s, plays the unlock sound and
  /// animation, waits 2 s, then sets -1 so Check switches to StageSelect, whose Exit restores input
  /// and bars.
  /// </summary>
  void ActExec_StageSelectNew(ActMode.eActID act) {
    switch (act) {
    case ActMode.eActID.Init:
      eventSystem.enabled = false;
      m_SubMode = 0;
      m_StageSelect.gameObject.SetActive(true);
      m_StageAreaSelect.gameObject.SetActive(false);
      m_StageHeader.Close();
      m_StageFooter.Close();
      m_Timer.Init(0.5f);
      break;
    case ActMode.eActID.Check:
      if (m_SubMode<0) {
        m_ActMode.ChangeReq(Mode.StageSelect);
      }
      break;
    case ActMode.eActID.Exec:
      if (m_StageSelect != null) {
  			// isInput is false, so the list keeps easing even while the screen is held.
  			m_StageSelect.UpdateScrollRect(canvas, 170, false);
      }
      if (m_SubMode==0) {
        if (m_Timer.Update()) {
          SoundManager.PlaySE("SE_STAGE_NEW_OPEN");
          m_StageSelect.SetNewOpenAnim();
          m_SubMode = 1;
          m_Timer.Init(2.0f);
        }
      } else if (m_SubMode==1) {
        if (m_Timer.Update()) {
          m_SubMode = -1;
        }
      }
      break;
    case ActMode.eActID.Exit:
      eventSystem.enabled = true;
      m_StageSelect.SetTargetIdx(-1, true);
      m_StageHeader.Open();
      m_StageFooter.Open();
      break;
    default:
      break;
    }
  }

  /// <summary>
  /// Walks through each newly opened area: wait 1 s, scroll to the area, after 0.5 s play sound and
  /// animation, wait 2 s, then ask for the next one; when BeginNewOpenArea returns a negative
  /// index, -1 ends the mode.
  /// </summary>
  void ActExec_StageAreaSelectNew(ActMode.eActID act) {
    switch (act) {
    case ActMode.eActID.Init:
      m_StageHeader.Close();
      m_StageFooter.Close();
      m_StageAreaSelect.gameObject.SetActive(true);
      m_Timer.Init(1.0f);
      m_SubMode = 0;
      eventSystem.enabled = false;
      break;
    case ActMode.eActID.Check:
      if (m_SubMode<0) {
        m_ActMode.ChangeReq(Mode.StageAreaSelect);
      }
      break;
    case ActMode.eActID.Exec:
      if (m_StageAreaSelect != null) {
        m_StageAreaSelect.UpdateScrollRect(canvas, 300, false);
        int areaID = m_StageAreaSelect.GetCurrentAreaID();
        // Keeps the footer's count on whichever area is currently under the scroll position.
        m_StageFooter.SetAreaCompNum(areaID);
      }
      if (m_SubMode==0) {
        if (m_Timer.Update()) {
          int idx = m_StageAreaSelect.BeginNewOpenArea();
          m_StageAreaSelect.SetTargetIdx(idx);
          m_Timer.Init(0.5f);
          m_SubMode = 1;
        }
      } else if (m_SubMode==1) {
        if (m_Timer.Update()) {
          m_Timer.Init(2.0f);
          SoundManager.PlaySE("SE_AREA_NEW_OPEN");
          m_StageAreaSelect.AnimNewOpenArea();
          m_SubMode = 2;
        }
      }
      // A plain if, so step 2 also updates its timer in the same frame that step 1 reached it.
      if (m_SubMode == 2) {
        if (m_Timer.Update()) {
          int idx = m_StageAreaSelect.BeginNewOpenArea();
          if (idx >= 0) {
            m_StageAreaSelect.SetTargetIdx(idx);
            m_Timer.Init(0.5f);
            m_SubMode = 1;
            // Another area is waiting: go back to step 1 and scroll to it.
            return;
          }
          m_SubMode = -1;
        }
      }
      break;
    case ActMode.eActID.Exit:
      eventSystem.enabled = true;
      m_StageAreaSelect.SetTargetIdx(-1);
      m_StageHeader.Open();
      m_StageFooter.Open();
      break;
    default:
      break;
    }
  }

  /// <summary>
  /// Normal browsing. Init shows the count for the current stage's area, shows both bars and clears
  /// the list target; Check moves to area select once the back button sets -1.
  /// </summary>
  void ActExec_StageSelect(ActMode.eActID act) {
    switch (act) {
    case ActMode.eActID.Init:
      {
        var stageMast = MasterDBManager.GetStageMast(stageID);
        if (stageMast != null) {
          m_StageFooter.SetAreaCompNum(stageMast.stageAreaID);
        }
        m_StageHeader.Open();
        m_StageFooter.Open();
        m_StageSelect.SetTargetIdx(-1, true);
        m_StageFooter.SetButtonAnimNewAreaOpen(m_StageAreaSelect.IsNewOpenAreaIdx());
        m_SubMode = 0;
      }
      break;
    case ActMode.eActID.Check:
      if (m_SubMode<0) {
        m_ActMode.ChangeReq(Mode.StageAreaSelect);
      }
      break;
    case ActMode.eActID.Exec:
      if (m_StageSelect != null) {
  			m_StageSelect.UpdateScrollRect(canvas, 170, true);
      }
      break;
    default:
      break;
    }
  }

  /// <summary>
  /// At step 0 the footer follows the area under the scroll. An area click sets step 1: after 0.5 s
  /// fade to white (2); when the fade ends, rebuild background and stage list for the chosen
  /// stage's area (3); after 0.1 s fade in (4); when that ends, restore black fading and set -1 to
  /// go to StageSelect.
  /// </summary>
  void ActExec_StageAreaSelect(ActMode.eActID act) {
    switch (act) {
    case ActMode.eActID.Init:
      {
        var stageMast = MasterDBManager.GetStageMast(stageID);
        if (stageMast != null) {
          m_StageFooter.SetAreaCompNum(stageMast.stageAreaID);
        }
      }
      m_StageAreaSelect.gameObject.SetActive(true);
      m_StageAreaSelect.Open();
      m_StageAreaSelect.SetTargetIdx(-1);
      m_StageFooter.SetButtonAnimNewAreaOpen(m_StageAreaSelect.IsNewOpenAreaIdx());
      m_SubMode = 0;
      break;
    case ActMode.eActID.Check:
      // Checked on every Check, so a newly opened area switches to StageAreaSelectNew before a
      // pending -1 is acted on.
      if (m_StageAreaSelect.IsNewOpenAreaIdx()) {
        m_ActMode.ChangeReq(Mode.StageAreaSelectNew);
      } else {
        if (m_SubMode<0) {
          m_ActMode.ChangeReq(Mode.StageSelect);
        }
      }
      break;
    case ActMode.eActID.Exec:
      if (m_StageAreaSelect != null) {
  			m_StageAreaSelect.UpdateScrollRect(canvas, 300, true);
      }
      if (m_SubMode==0) {
        int areaID = m_StageAreaSelect.GetCurrentAreaID();
        m_StageFooter.SetAreaCompNum(areaID);
      } else if (m_SubMode==1) {
        if (m_Timer.Update()) {
          m_SubMode = 2;
          GameFade.SetFadeColor(Color.white);
	        GameFade.Out(GameFade.DEFAULT_FADE_SEC);
        }
      } else if (m_SubMode==2) {
        if (GameFade.IsEnd()) {
          m_StageAreaSelect.gameObject.SetActive(false);

          var stageMast = MasterDBManager.GetStageMast(stageID);
          m_StageFooter.SetAreaCompNum(stageMast.stageAreaID);

          // Background and list are recreated rather than updated; sibling indices 0 and 1 restore
          // Start's order so both stay behind the panels created after them.
          Destroy(m_MainBG.gameObject);
          m_MainBG = Util.Instantiate(prefMainBG, canvas.transform).GetComponent<StageSelectMainBG>();
          m_MainBG.CreateStageSelectBG(stageMast.stageAreaID);
          m_MainBG.transform.SetSiblingIndex(0);

          Destroy(m_StageSelect.gameObject);
          m_StageSelect = Util.Instantiate(prefStageSelect, canvas.transform).GetComponent<StageSelectMainList>();
          m_StageSelect.SetCreateFirst(false);
          m_StageSelect.Create(canvas, stageID, stageMast.stageAreaID, (id, idx) => OnClickStageSelect(id, idx));
          m_StageSelect.transform.SetSiblingIndex(1);
          m_SubMode = 3;
          m_Timer.Init(0.1f);
        }
      } else if (m_SubMode==3) {
        if (m_Timer.Update()) {
	        GameFade.In(GameFade.DEFAULT_FADE_SEC);
          m_SubMode = 4;
        }
      } else if (m_SubMode==4) {
        if (m_StageSelect != null) {
    			m_StageSelect.UpdateScrollRect(canvas, 170, true);
        }
        if (GameFade.IsEnd()) {
          // Later fades go back to black.
          GameFade.SetFadeColor(Color.black);
          m_SubMode = -1;
        }
      } else if (m_SubMode==10) {	// clear中
        m_SubMode = 11;
      } else if (m_SubMode==11) {	// clear中
        if (m_StageAreaSelect.IsAnimEnd()) {
          m_StageAreaSelect.gameObject.SetActive(false);
          m_SubMode = -1;
        }
      }
      break;
    default:
      break;
    }
  }

  /// <summary>
  /// Acts only in idle StageSelect. The stage is written to this field, StageMain and the save data
  /// (not written to disk here); input is off for 1 s while the list focuses, then the detail
  /// window opens and input returns.
  /// </summary>
  void OnClickStageSelect(int id, int idx) {
    if (m_SubMode!=0) {
      return;
    }
    if (m_ActMode.GetMode() != Mode.StageSelect) {
      return;
    }
    SoundManager.PlaySE("SE_COMMON_DECIDE");

    stageID = id;
    StageMain.stageID = stageID;

    var saveData = SaveDataManager.GetSaveData();
    saveData.stageID = stageID;

    SoundManager.PlaySE("SE_COMMON_DECIDE");
    m_StageSelect.SetTargetIdx(idx, true);
    StartCoroutine(Util.DelayMethod(
      1.0f, () => {
        m_StageDetail.gameObject.SetActive(true);
        m_StageDetail.CreateStage(stageID);
      	eventSystem.enabled = true;
      }
    ));
    eventSystem.enabled = false;
  }

  /// <summary>
  /// From stage select, -1 makes Check go to area select; from area select it loads Title,
  /// disabling input only if LoadSceneAsyncFade returns true.
  /// </summary>
  void OnClickOpenAreaSelect() {
    if (m_SubMode!=0) {
      return;
    }
    SoundManager.PlaySE("SE_COMMON_DECIDE");
    if (m_ActMode.GetMode() == Mode.StageSelect) {
      m_SubMode = -1;
    } else if (m_ActMode.GetMode() == Mode.StageAreaSelect) {
      if (GameSceneManager.LoadSceneAsyncFade(GameSceneManager.GameSceneType.Title) == true) {
	      eventSystem.enabled = false;
      }
    }
  }

  /// <summary>
  /// Choosing a different area from the current stage's switches stageID to that area's first
  /// listed stage; the same area keeps it. Step 1 then starts the fade sequence.
  /// </summary>
  void OnClickAreaSelect(int id, int idx) {
    if (m_SubMode!=0) {
      return;
    }
    if (m_ActMode.GetMode() != Mode.StageAreaSelect) {
      return;
    }
    SoundManager.PlaySE("SE_COMMON_DECIDE");

    var stageArea = MasterDBManager.GetStageAreaMastFromStageID(stageID);
    if (stageArea.stageAreaID != id) {
      var stageMast = MasterDBManager.GetStageMastFromAreaID(id);
      stageID = stageMast[0].stageID;
    }
    StageMain.stageID = stageID;

    m_SubMode = 1;
    m_Timer.Init(0.5f);
    m_StageAreaSelect.SetTargetIdx(idx);
  }

  /// <summary>
  /// "start" spends stamina through the header; with none left it shows the ad confirmation,
  /// otherwise it counts the play, saves and loads the Stage scene after 1 s. "cancel" clears the
  /// list target and plays the close animation; the window deactivates itself in its LateUpdate.
  /// </summary>
  void OnClickDetail(string value) {
    if (value == "start") {
      SoundManager.PlaySE("SE_COMMON_DECIDE");
      if (m_StageHeader.UseStamina()==false) {
        Util.Instantiate(prefConfirmAds, canvas.transform);
      } else {
        var saveData = SaveDataManager.GetSaveData();
        saveData.AddStagePlayCount(stageID);
        SaveDataManager.Save();
        StartCoroutine(Util.DelayMethod(
          1.0f, () => {	// ロード画面を終了させるためにフラグを立てる.
            GameSceneManager.LoadSceneAsyncFade(GameSceneManager.GameSceneType.Stage);
	          GameSceneManager.SetLoadSceneAsyncFadeIn(false);
          }
        ));
        eventSystem.enabled = false;
      }
    } else if (value== "cancel") {
      SoundManager.PlaySE("SE_COMMON_CANCEL");
      m_StageSelect.SetTargetIdx(-1, true);
      m_StageDetail.CloseStage();
    }
  }

  /// <summary>
  /// Only the "ad" value opens the ad confirmation.
  /// </summary>
  void OnClickHeaderAds(string value) {
    if (value == "ad") {
      SoundManager.PlaySE("SE_COMMON_DECIDE");
      Util.Instantiate(prefConfirmAds, canvas.transform);
    }
  }



  /// <summary>
  /// Maps the scroll position to the nearest item: with 5 children num is 4, so position 0.6 gives
  /// 2.4, rounded to item 2. With one child or none it returns 0.
  /// </summary>
  static public int CalcScrollRectIdx(ScrollRect rect) {
    var num = rect.content.childCount - 1;
    if (num <= 0) {
      return 0;
    }
    return Mathf.Clamp(Mathf.RoundToInt(rect.horizontalNormalizedPosition * num), 0, num);
  }

  /// <summary>
  /// Eases the list toward item idx and plays the scroll sound whenever idx differs from prevIdx.
  /// It leaves the list alone while a touch is held (when isInput), while this frame's drag would
  /// overshoot the target, or while moving faster than spacing toward the target; otherwise it
  /// stops inertia and covers 20% of the gap. Example: num 4, idx 3 gives target 0.75; from 0.70
  /// the position moves to 0.71.
  /// </summary>
  static public void UpdateScrollRectPosition(Canvas canvas, ScrollRect rect, int idx, int prevIdx, float spacing, bool isInput = true) {
    var num = rect.content.childCount - 1;
    if (num <= 0) {
      return;
    }

    float target = idx/(float)num;
    float diff = target-rect.horizontalNormalizedPosition;

    if (idx != prevIdx) {
      SoundManager.PlaySEOneShot("SE_STAGESELECT_SCROLL");
    }

    if (GameInput.GetTouchHold() && isInput) {
      return;
    }

    var imageW = canvas.GetComponent<CanvasScaler>().referenceResolution.x;
    // Compares in reference-resolution pixels: this frame's velocity travel against the remaining
    // normalized gap times the reference width.
    if (Mathf.Abs(rect.velocity.x*GameTime.deltaTime) > Mathf.Abs(diff*imageW)) {
      return;
    }

    if (Mathf.Abs(rect.velocity.x) > spacing) {
      if (rect.velocity.x*diff > 0.0f) {
        return;
      }
    }

    rect.StopMovement();
    rect.horizontalNormalizedPosition = rect.horizontalNormalizedPosition+diff*0.2f;
  }

  /// <summary>
  /// Resets every button to scale 1, then enlarges the nearest one: 1.25 when exactly centred,
  /// falling to 1 at half an item away. Example: num 4, position 0.6 gives button 2 at 0.5, offset
  /// 0.1×4×2 = 0.8, scale 1.05. btnList is indexed by item, so it needs an entry for every child
  /// position.
  /// </summary>
  public static void UpdateButtonScale(ScrollRect rect, List<GameObject> btnList) {
    var num = rect.content.childCount - 1;
    if (num <= 0) {
      return;
    }

    // 初期化
    for (int idx = btnList.Count, i = 0; i < idx; i++) {
      btnList[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    // 現在の選択位置
    int buttonIdx = Mathf.RoundToInt(rect.horizontalNormalizedPosition*num);
    buttonIdx = Mathf.Clamp(buttonIdx, 0, num);
    // ボタン位置
    float buttonPos = buttonIdx/(float)num;
    // オーバー率
    float over = 1.0f-Mathf.Clamp01(Mathf.Abs(buttonPos-rect.horizontalNormalizedPosition)*num*2.0f);
    over = 1.0f+over*0.25f;

    // 適用
    btnList[buttonIdx].transform.localScale = new Vector3(over, over, over);
  }
  
}
