/*
 * Fills the quest selection window with one entry per offered quest, sorted into start, finish and
 * in-progress sections by quest state. InitializeQuests first clears earlier entries. It then
 * instantiates a QuestPrefab under the matching section and hands it the quest and the quest
 * giver's entityID. It shows only the sections that received entries, and then the window. Escape
 * or any other disable hides the window and destroys all entries, so each opening rebuilds the
 * list from scratch.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class QuestSelectionWindow : MonoBehaviour {
    public GameObject QuestPrefab;
    public RectTransform QuestCanStart;
    public RectTransform QuestCanEnd;
    public RectTransform QuestCanContinue;
    public GameObject StartText;
    public GameObject EndText;
    public GameObject ContinueText;


    /// <summary>
    /// These lists track the instantiated entries per section, so ClearPrefabs can destroy exactly
    /// those and their counts decide which sections are shown.
    /// </summary>
    List<GameObject> prefabListCanStart = new List<GameObject>();
    List<GameObject> prefabListCanEnd = new List<GameObject>();
    List<GameObject> prefabListCanContinue = new List<GameObject>();

    HideShowEscMenu escMenu;//Nur um Esc Menu ausblenden zu können

    private void Start() {
        escMenu = GetComponentInParent<Player>().GetComponentInChildren<HideShowEscMenu>(true);
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {//Ausblenden von QuestSelectWindow
            this.gameObject.SetActive(false);
        }
    }

    public void InitializeQuests(List<Quest> quests, int entityID) {
        ClearPrefabs();

        // The count checks below set the final visibility of every section, including
        // QuestCanContinue, which is not switched on here.
        QuestCanEnd.gameObject.SetActive(true);
        EndText.SetActive(true);

        QuestCanStart.gameObject.SetActive(true);
        StartText.SetActive(true);

        // Quests in any other state get no entry; the three checks test different states, so a
        // quest lands in at most one section.
        foreach (Quest quest in quests) {
            if (quest.state == QuestState.CAN_START) {
                GameObject questPrefab = Instantiate(QuestPrefab, QuestCanStart);
                questPrefab.GetComponent<QuestAcceptPrefabScript>().SetInfo(quest, entityID);
                prefabListCanStart.Add(questPrefab);
            }
            if (quest.state == QuestState.CAN_FINISH) {
                GameObject questPrefab = Instantiate(QuestPrefab, QuestCanEnd);
                questPrefab.GetComponent<QuestAcceptPrefabScript>().SetInfo(quest, entityID);
                prefabListCanEnd.Add(questPrefab);
            }
            if (quest.state == QuestState.IN_PROGRESS) {
                GameObject questPrefab = Instantiate(QuestPrefab, QuestCanContinue);
                questPrefab.GetComponent<QuestAcceptPrefabScript>().SetInfo(quest, entityID);
                prefabListCanContinue.Add(questPrefab);
            }
        }

        // An empty section is hidden together with its heading; with only CAN_START quests, for
        // example, just QuestCanStart and StartText remain visible.
        if (prefabListCanEnd.Count == 0) {
            QuestCanEnd.gameObject.SetActive(false);
            EndText.SetActive(false);
        } else {
            QuestCanEnd.gameObject.SetActive(true);
            EndText.SetActive(true);
        }

        if (prefabListCanStart.Count == 0) {
            QuestCanStart.gameObject.SetActive(false);
            StartText.SetActive(false);
        } else {
            QuestCanStart.gameObject.SetActive(true);
            StartText.SetActive(true);
        }

        if (prefabListCanContinue.Count == 0) {
            QuestCanContinue.gameObject.SetActive(false);
            ContinueText.SetActive(false);
        } else {
            QuestCanContinue.gameObject.SetActive(true);
            ContinueText.SetActive(true);
        }

        // The window is shown only after all entries and sections are set up.
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Escape sets this object inactive, which triggers OnDisable, so entries never outlive a
    /// closed window.
    /// </summary>
    private void OnDisable() {
        ClearPrefabs();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, but the lists are emptied at once, so a
    /// rebuild in the same frame starts with no tracked entries.
    /// </summary>
    public void ClearPrefabs() {
        foreach (GameObject prefab in prefabListCanStart) {
            Destroy(prefab); // Zerstöre jedes Prefab in der Liste
        }
        foreach (GameObject prefab in prefabListCanEnd) {
            Destroy(prefab); // Zerstöre jedes Prefab in der Liste
        }
        foreach (GameObject prefab in prefabListCanContinue) {
            Destroy(prefab); // Zerstöre jedes Prefab in der Liste
        }
        prefabListCanStart.Clear(); // Leere die Liste nach dem Zerstören der Prefabs
        prefabListCanEnd.Clear();
        prefabListCanContinue.Clear();
    }
}
