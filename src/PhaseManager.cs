/*
 * Drives each run through starting conversation, timed phase one, conversation before the item,
 * phase two and ending conversation. Each step fires the UnityEvent that ConversationEvents
 * subclasses listen for. Outside callers advance it through StartNextPhase. Phase one ends by
 * itself in Update when its time runs out. Phase two ends through InteractableDone, which stores
 * the grade of the given item. After run LastRun, the next advance reloads scene 0 through the
 * load screen.
 */
using UnityEngine;
using UnityEngine.Events;

public class PhaseManager : MonoBehaviour
{
    public enum ItemMatch
    {
        GOLDEN,
        SILVER,
        BRONZE,
        WOOD,
        ROOTEN,
        NOTHING
    }

    private enum Phase
    {
        StartingConversation,
        PhaseOne,
        ConversationBeforeItem,
        PhaseTwo,
        EndingConversation
    }

    /// <summary>
    /// Runs are numbered 1 to 6: Start begins run 1, and StartNextPhase begins another only while
    /// the current run is below 6.
    /// </summary>
    public const int LastRun = 6;

    public static PhaseManager Singleton;

    public UnityEvent OnPreConversation = new UnityEvent();
    public UnityEvent OnPhaseOneStart = new UnityEvent();
    public UnityEvent OnPhaseOneEnd = new UnityEvent();
    public UnityEvent OnPhaseTwoStart = new UnityEvent();
    public UnityEvent OnPhaseTwoEnd = new UnityEvent();

    [SerializeField]
    private float _phaseOneDuration = 10;

    public int CurrentRun => _currentRun;
    private int _currentRun;

    /// <summary>
    /// False until Start has begun run 1.
    /// </summary>
    public bool IsGameStarted => _currentRun > 0;

    public bool IsPlayerTurn => _phase == Phase.PhaseOne || _phase == Phase.PhaseTwo;
    private Phase _phase;

    public ItemMatch LastItemMatchState => _lastItemMatchState;
    private ItemMatch _lastItemMatchState;

    private float _phaseOneTimeLeft;

    private void Awake()
    {
        Singleton = this;
    }

    private void Start()
    {
        StartRun(1);
    }

    private void Update()
    {
        if (_phase != Phase.PhaseOne)
        {
            return;
        }

        _phaseOneTimeLeft -= Time.deltaTime;

        // Because the test is <= 0, a zero duration ends phase one on its first Update.
        if (_phaseOneTimeLeft <= 0)
        {
            _phase = Phase.ConversationBeforeItem;
            OnPhaseOneEnd.Invoke();
        }
    }

    public void StartNextPhase()
    {
        if (_phase == Phase.StartingConversation)
        {
            _phase = Phase.PhaseOne;
            _phaseOneTimeLeft = _phaseOneDuration;
            OnPhaseOneStart.Invoke();
        }
        else if (_phase == Phase.ConversationBeforeItem)
        {
            _phase = Phase.PhaseTwo;
            // The interaction panel is shown before the PhaseTwo listeners run.
            InteractionDialogue.Singleton.Show();
            OnPhaseTwoStart.Invoke();
        }
        else if (_currentRun < LastRun)
        {
            StartRun(_currentRun + 1);
        }
        else
        {
            LoadScreen.Singleton.LoadSceneWithLoading(0);
        }
    }

    public void InteractableDone(Item item)
    {
        // No item grades as NOTHING; any other item is graded by DialogueManager.
        _lastItemMatchState = item == null ? ItemMatch.NOTHING : DialogueManager.Singleton.GetIteamMatch(item);
        _phase = Phase.EndingConversation;
        OnPhaseTwoEnd.Invoke();
    }

    private void StartRun(int run)
    {
        _currentRun = run;
        _phase = Phase.StartingConversation;
        OnPreConversation.Invoke();
    }
}
