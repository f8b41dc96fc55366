/*
 * Tags a HUD quest slot with its requested fish type; Awake finds the slot's counter text, which
 * PlayerMovement updates.
 */
using TMPro;
using UnityEngine;

public class QuestType : MonoBehaviour
{
    public fishType fishtypes;

    [HideInInspector] public TextMeshProUGUI text;
    

    private void Awake()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
    }
}
