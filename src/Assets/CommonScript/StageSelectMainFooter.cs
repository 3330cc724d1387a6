/*
 * Builds the footer with its back button, area completion counter and completion medal. Open and
 * Close are guarded by m_IsOpen, so repeated calls do nothing, and Create leaves the footer
 * closed. SetAreaCompNum shows cleared/total for an area and, when all are cleared, only that
 * area's medal; SetButtonAnimNewAreaOpen swaps the back button's animator controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StageSelectMainFooter : MonoBehaviour {

  public const int MEDAL_GET_NUM200 = 200;

  public GameObject prefUIFooter;
  public GameObject prefUIAreaCompMedal;

  public RuntimeAnimatorController animButtonNewAreaOpen;

  UISetupObject m_UIFooter = null;
  GameObject m_UIAreaCompMedal = null;
  Text m_AreaCompNumText = null;
  Animator m_AreaCompMarkAnim = null;
  RuntimeAnimatorController m_AnimButtonDefault = null;
  bool m_IsOpen = false;

  public void Create(UnityAction onClick) {
    m_UIFooter = Util.Instantiate(prefUIFooter, transform).GetComponent<UISetupObject>();
    m_UIFooter.Find("back").GetComponent<Button>().onClick.AddListener(onClick);
    // Kept so SetButtonAnimNewAreaOpen(false) can restore it.
    m_AnimButtonDefault = m_UIFooter.Find("back").GetComponent<Animator>().runtimeAnimatorController;

    m_AreaCompNumText = m_UIFooter.Find("clearnumber/text001").GetComponent<Text>();
    m_AreaCompMarkAnim = m_UIFooter.Find("clearnumber/clearmark").GetComponent<Animator>();
    m_AreaCompMarkAnim.enabled = true;

    m_UIAreaCompMedal = Util.Instantiate(prefUIAreaCompMedal, m_UIFooter.Find("null").transform);

    // Set true first so Close passes its guard and hides the footer.
    m_IsOpen = true;
    Close();
  }

  public void Open() {
    if (m_IsOpen) {
      return;
    }
    m_IsOpen = true;

    m_UIFooter.gameObject.SetActive(true);
    m_UIFooter.GetUIObject().GetComponent<Animator>().Play("stageselect_in");
  }

  public void Close() {
    if (m_IsOpen==false) {
      return;
    }
    m_IsOpen = false;
    m_UIFooter.gameObject.SetActive(false);
  }

  public void SetAreaCompNum(int areaID) {
    var saveData = SaveDataManager.GetSaveData();
    int num;
    // val is the completed count and num the area's total, returned through out.
    int val = saveData.GetTotalAreaStageCompleteNum(areaID, out num);
    m_AreaCompNumText.text = string.Format(TextManager.GetText(TextTag.STAGE_SELECT_COMP_NUM), val, num);

    if (val < num) {
      m_AreaCompMarkAnim.Play("clearmark_stay");
      m_UIAreaCompMedal.SetActive(false);
    } else {
      m_AreaCompMarkAnim.Play("clearmark_stay");
      m_UIAreaCompMedal.SetActive(true);
      // Area 3 becomes "area003"; only the child with that name stays active.
      var  name = string.Format("area{0:000}", areaID);
      foreach (Transform child in m_UIAreaCompMedal.transform) {
        child.gameObject.SetActive( child.name == name );
      }
    }
  }


  public void SetButtonAnimNewAreaOpen(bool f) {
    if (f) {
      m_UIFooter.Find("back").GetComponent<Animator>().runtimeAnimatorController = animButtonNewAreaOpen;
    } else {
      m_UIFooter.Find("back").GetComponent<Animator>().runtimeAnimatorController = m_AnimButtonDefault;
    }
  }

}
