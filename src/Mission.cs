/*
 * Sets up the round's fish quests and detects victory. Awake picks one or two quests, and Start
 * fills that many HUD slots with distinct random images. Each image becomes a fish type and a
 * target count stored in GameManager, and the targets are summed into remainingFish.
 * PlayerMovement decrements that sum on each catch, and Update calls Victory once it reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared by fish (FishController.fish) and quest slots (QuestType.fishtypes); a catch counts when
/// the two values are equal.
/// </summary>
[SerializeField]
public enum fishType { Esturion, Barbo, Tilapia, Piraña }
public class Mission : MonoBehaviour
{
    public Image[] missionImageUI;
    public Sprite[] missionImage;
    public List<fishType> fishTypeQuest;

    public int quests;
    public int remainingFish;

    public List<QuestType> questTypes;

    public static Mission instance;
    private void Awake()
    {

        if (instance == null)
        {
            instance = this;
        }

        // Integer range with an exclusive maximum, so this yields 1 or 2.
        quests = Random.Range(1, 3);

    }
    private void Update()
    {

        if (remainingFish <= 0 && !GameManager.instance.isLoose)
        {
            GameManager.instance.Victory();
        }
    }
    void Start()
    {
        HUDShown();
    }
    public void HUDShown()
    {
        List<int> usedIndices = new List<int>();

        for (int i = 0; i < quests; i++)
        {
            int index = GetRandomUnusedIndex(usedIndices);
            if (index != -1)
            {
                // Slot i reads the QuestType on the i-th child of this object's first child, so
                // that hierarchy order must match missionImageUI.
                QuestType questType = transform.GetChild(0).GetChild(i).GetComponent<QuestType>();

                missionImageUI[i].sprite = missionImage[index];




                // The chosen sprite identifies the image index. For example, with quests at 2 and
                // index 2, the slot asks for Tilapia with a target from Random.Range(7, 12), that
                // is 7 to 11.
                if (missionImageUI[i].sprite == missionImage[0]) {
                    questType.fishtypes = fishType.Barbo;
                    GameManager.instance.questItemsGet[i] = Random.Range(quests <= 2 ? 3 : 2, quests <= 2 ? 8 : 6);
                }
                else if (missionImageUI[i].sprite == missionImage[1]) 
                { 
                    questType.fishtypes = fishType.Esturion;
                    GameManager.instance.questItemsGet[i] = Random.Range(quests <= 2 ? 3 : 1, quests <= 2 ? 5 : 3);
                }
                else if (missionImageUI[i].sprite == missionImage[2]) {
                    questType.fishtypes = fishType.Tilapia;
                    GameManager.instance.questItemsGet[i] = Random.Range(quests <= 2 ? 7 : 4, quests <= 2 ? 12 : 8);

                }

                
                missionImageUI[i].transform.parent.gameObject.SetActive(true);

                usedIndices.Add(index);

                remainingFish += GameManager.instance.questItemsGet[i];
                GameManager.instance.textQuestItemsGet[i].text = GameManager.instance.questItemsGet[i].ToString();
                GameManager.instance.textItems[i].text = 0.ToString();
            }
            else
            {
               
                missionImageUI[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Redraws until it hits an index not yet used, so it ends only while unused images remain;
    /// quests must not exceed missionImage.Length.
    /// </summary>
    private int GetRandomUnusedIndex(List<int> usedIndices)
    {
        int index = Random.Range(0, missionImage.Length);

        while (usedIndices.Contains(index))
        {
            index = Random.Range(0, missionImage.Length);
        }

        return index;
    }
}
