/*
 * Holds one conversation as an editor asset: opening lines, lines before the item choice, the
 * fill-in-the-blank sentence, items sorted into match tiers, and one reply per tier.
 * DialogueManager reads the line lists from it in order for each phase and asks GetItemMatch how a
 * chosen item scores. GetEndingConversation then turns that score into a reply line. GetAllItems
 * lets ValidatorItemsInDoalogues check the item lists against a master list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Dialogues", menuName = "Dialogues/Dialogue", order = 1)]
public class DialogueConfig : ScriptableObject
{
    [Header("Starting Conversation")]
    [SerializeField]
    private List<DialogueLineInfo> _startingConversation;

    [Header("Interactable Phase")]
    [SerializeField]
    private List<DialogueLineInfo> _converstationBeforeItem;
    [SerializeField, TextArea(1, 10)]
    private string _interactableSentence;

    [SerializeField]
    private Item _goldenItem;
    [SerializeField]
    private List<Item> _silverItems;
    [SerializeField]
    private List<Item> _bronzeItems;
    [SerializeField]
    private List<Item> _woodItems;
    [SerializeField]
    private Item _rootenItem;

    [Header("Response")]
    [SerializeField, TextArea(1, 10)]
    private string _goldenResponse;
    [SerializeField, TextArea(1, 10)]
    private string _silverResponse;
    [SerializeField, TextArea(1, 10)]
    private string _bronzeResponse;
    [SerializeField, TextArea(1, 10)]
    private string _woodResponse;
    [SerializeField, TextArea(1, 10)]
    private string _rootenResponse;
    [SerializeField, TextArea(1, 10)]
    private List<string> _nothingResponse;

    [SerializeField]
    private List<DialogueLineInfo> _endingConversation;

    public List<DialogueLineInfo> GetStartingConversation()
    {
        // Returns a copy, because DialogueManager removes lines from the list as they are shown
        // and must not empty the asset.
        return _startingConversation.ToList();
    }

    public List<DialogueLineInfo> GetBeforeInteractionConversation()
    {
        return _converstationBeforeItem.ToList();
    }

    /// <summary>
    /// Builds a list whose first line is always the bar girl's reply for the match tier (IsPlayer
    /// false). The shared ending lines follow it only on the first or last run.
    /// </summary>
    public List<DialogueLineInfo> GetEndingConversation(PhaseManager.ItemMatch lastItemMatchState, bool isFirstDialogue, bool isLastDialogue)
    {
        DialogueLineInfo response;

        if (lastItemMatchState == PhaseManager.ItemMatch.GOLDEN)
        {
            response = new DialogueLineInfo(_goldenResponse, false);
        }
        else if (lastItemMatchState == PhaseManager.ItemMatch.SILVER)
        {
            response = new DialogueLineInfo(_silverResponse, false);
        }
        else if (lastItemMatchState == PhaseManager.ItemMatch.BRONZE)
        {
            response = new DialogueLineInfo(_bronzeResponse, false);
        }
        else if (lastItemMatchState == PhaseManager.ItemMatch.ROOTEN)
        {
            response = new DialogueLineInfo(_rootenResponse, false);
        }
        else if (lastItemMatchState == PhaseManager.ItemMatch.WOOD)
        {
            response = new DialogueLineInfo(_woodResponse, false);
        }
        else
        {
            // Any other match state picks a random reply; Random.Range's upper bound is exclusive,
            // so every entry can be chosen and the list needs at least one.
            response = new DialogueLineInfo(_nothingResponse[Random.Range(0, _nothingResponse.Count)], false);
        }

        List<DialogueLineInfo> dialogues = new List<DialogueLineInfo> { response };

        if (isFirstDialogue || isLastDialogue)
        {
            dialogues.AddRange(_endingConversation);
        }

        return dialogues;
    }

    public string GetInteractableDialogue()
    {
        return _interactableSentence;
    }

    /// <summary>
    /// Checks golden, then rooten, then silver, then wood. Anything left over scores BRONZE,
    /// including items that are in no list at all, so _bronzeItems is never read here.
    /// </summary>
    public PhaseManager.ItemMatch GetItemMatch(Item item)
    {
        if (_goldenItem.Equals(item))
        {
            return PhaseManager.ItemMatch.GOLDEN;
        }

        if (_rootenItem.Equals(item))
        {
            return PhaseManager.ItemMatch.ROOTEN;
        }

        if (_silverItems.Any(x => x.Equals(item)))
        {
            return PhaseManager.ItemMatch.SILVER;
        }

        if (_woodItems.Any(x => x.Equals(item)))
        {
            return PhaseManager.ItemMatch.WOOD;
        }

        return PhaseManager.ItemMatch.BRONZE;
    }

    /// <summary>
    /// Lists golden, rooten, silver, bronze and wood items in that order. Duplicates are kept so
    /// the validator can find them.
    /// </summary>
    public List<Item> GetAllItems()
    {
        List<Item> items = new List<Item>();

        items.Add(_goldenItem);
        items.Add(_rootenItem);
        items.AddRange(_silverItems);
        items.AddRange(_bronzeItems);
        items.AddRange(_woodItems);

        return items;
    }
}

/// <summary>
/// Serializable so lists of lines can be edited in the inspector; IsPlayer chooses which speaker's
/// box shows the text.
/// </summary>
[System.Serializable]
public class DialogueLineInfo
{
    public bool IsPlayer;
    [TextArea(1, 10)]
    public string Text;

    public DialogueLineInfo(string text, bool isPlayer)
    {
        Text = text;
        IsPlayer = isPlayer;
    }
}
