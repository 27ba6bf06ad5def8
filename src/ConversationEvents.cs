/*
 * A base for behaviours that react to PhaseManager.Singleton's events. While enabled, it sends the
 * pre-conversation, phase-one-end and phase-two-end events to Conversation, the start of phase one
 * to NoConversation, and the start of phase two to PhaseTwo. OnEnable reads Singleton, so
 * PhaseManager's Awake must have run first. OnDisable removes the same five listeners.
 */
using UnityEngine;

public abstract class ConversationEvents : MonoBehaviour
{
    private void OnEnable()
    {
        PhaseManager.Singleton.OnPreConversation.AddListener(Conversation);
        PhaseManager.Singleton.OnPhaseOneStart.AddListener(NoConversation);
        PhaseManager.Singleton.OnPhaseOneEnd.AddListener(Conversation);
        PhaseManager.Singleton.OnPhaseTwoStart.AddListener(PhaseTwo);
        PhaseManager.Singleton.OnPhaseTwoEnd.AddListener(Conversation);
    }

    protected abstract void Conversation();

    protected abstract void NoConversation();

    protected abstract void PhaseTwo();

    private void OnDisable()
    {
        PhaseManager.Singleton.OnPreConversation.RemoveListener(Conversation);
        PhaseManager.Singleton.OnPhaseOneStart.RemoveListener(NoConversation);
        PhaseManager.Singleton.OnPhaseOneEnd.RemoveListener(Conversation);
        PhaseManager.Singleton.OnPhaseTwoStart.RemoveListener(PhaseTwo);
        PhaseManager.Singleton.OnPhaseTwoEnd.RemoveListener(Conversation);
    }
}
