/*
 * Runs the conversation for each phase. It picks a DialogueConfig per run, loads the matching list
 * of lines when PhaseManager raises a phase event, and shows the first line in the player's box or
 * the bar girl's box. A click on the game view first finishes any text still typing and otherwise
 * removes the shown line. When no lines are left it calls PhaseManager.StartNextPhase. Other
 * classes reach it through Singleton, which Awake sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogueManager : MonoBehaviour
{
    public static DialogueManager Singleton;

    [SerializeField]
    private Dialogue _girlBarDialogue, _playerDialogue;
    [SerializeField]
    private ValidatorItemsInDoalogues _dialogs;

    private DialogueConfig _currentDialogueConfig;
    private List<DialogueConfig> _usedDialogues = new List<DialogueConfig>();

    private List<DialogueLineInfo> _currentConverstion = new List<DialogueLineInfo>();

    private void Awake()
    {
        Singleton = this;
    }

    /// <summary>
    /// PhaseManager.Singleton must already be set when this runs. The listeners are removed again
    /// in OnDisable.
    /// </summary>
    private void OnEnable()
    {
        PhaseManager.Singleton.OnPreConversation.AddListener(StartingConverstion);
        PhaseManager.Singleton.OnPhaseOneEnd.AddListener(MiddleConversation);
        PhaseManager.Singleton.OnPhaseTwoEnd.AddListener(EndingConversation);
    }

    public void StartingConverstion()
    {
        // Run 1 always uses a FirstDialog entry: index 0 the first time the game is ever played,
        // index 1 after that, tracked by the FirstPlay key. Later runs draw random configs until
        // one has not been used yet. Nothing here clears _usedDialogues.
        do
        {
            if (PhaseManager.Singleton.CurrentRun == 1)
            {
                if (PlayerPrefs.GetInt("FirstPlay", 0) == 0)
                {
                    _currentDialogueConfig = _dialogs.FirstDialog[0];
                }
                else
                {
                    _currentDialogueConfig = _dialogs.FirstDialog[1];
                }

                PlayerPrefs.SetInt("FirstPlay", 1);
            }
            else
            {
                _currentDialogueConfig = _dialogs.Dialogs[Random.Range(0, _dialogs.Dialogs.Count)];
            }
        } while (_usedDialogues.Contains(_currentDialogueConfig));

        _usedDialogues.Add(_currentDialogueConfig);

        _currentConverstion = _currentDialogueConfig.GetStartingConversation();

        // remove is false because the first line of the new list has not been shown yet.
        CheckIfEndOrNextDialogue();
    }

    public void MiddleConversation()
    {
        _currentConverstion = _currentDialogueConfig.GetBeforeInteractionConversation();

        CheckIfEndOrNextDialogue();
    }

    public void EndingConversation()
    {
        // The two flags select whether the shared ending lines are added: true on run 1 or on run
        // PhaseManager.LastRun.
        _currentConverstion = _currentDialogueConfig.GetEndingConversation(PhaseManager.Singleton.LastItemMatchState, PhaseManager.Singleton.CurrentRun == 1, PhaseManager.Singleton.CurrentRun == PhaseManager.LastRun);

        CheckIfEndOrNextDialogue();
    }

    private void NextDialogue()
    {
        DialogueLineInfo dialogue = _currentConverstion[0];

        if (dialogue.IsPlayer)
        {
            _playerDialogue.ShowDialogue(dialogue.Text);
        }
        else
        {
            _girlBarDialogue.ShowDialogue(dialogue.Text);
        }
    }

    /// <summary>
    /// Ignores clicks before the game starts, during the player's turn, or when no lines are
    /// queued.
    /// </summary>
    public void Update()
    {
        if (!PhaseManager.Singleton.IsGameStarted)
        {
            return;
        }

        if (PhaseManager.Singleton.IsPlayerTurn)
        {
            return;
        }

        if (_currentConverstion.Count == 0)
        {
            return;
        }

        if (PlayerInputManager.Singleton.IsGameViewClicked)
        {
            // The girl's box is finished first, then the player's. Each click does only one thing,
            // so advancing needs a separate click.
            if (!_girlBarDialogue.IsTextFullyShowed)
            {
                _girlBarDialogue.ShowInstant();
                return;
            }

            if (!_playerDialogue.IsTextFullyShowed)
            {
                _playerDialogue.ShowInstant();
                return;
            }

            CheckIfEndOrNextDialogue(true);
        }
    }

    private void CheckIfEndOrNextDialogue(bool remove = false)
    {
        _playerDialogue.HideDialogue();
        _girlBarDialogue.HideDialogue();

        if (remove)
        {
            _currentConverstion.RemoveAt(0);
        }

        if (_currentConverstion.Count == 0)
        {
            PhaseManager.Singleton.StartNextPhase();
            return;
        }

        NextDialogue();
    }

    public void ForceNextDialog()
    {
        CheckIfEndOrNextDialogue(true);
    }

    public string GetInteractableSentence()
    {
        return _currentDialogueConfig.GetInteractableDialogue();
    }

    public PhaseManager.ItemMatch GetIteamMatch(Item item)
    {
        return _currentDialogueConfig.GetItemMatch(item);
    }

    private void OnDisable()
    {
        PhaseManager.Singleton.OnPreConversation.RemoveListener(StartingConverstion);
        PhaseManager.Singleton.OnPhaseOneEnd.RemoveListener(MiddleConversation);
        PhaseManager.Singleton.OnPhaseTwoEnd.RemoveListener(EndingConversation);
    }
}
