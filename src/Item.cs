/*
 * An item the player clicks to place on the interaction sentence. Clicks count only from the start
 * of phase two until another phase event; before that the flag is false.
 */
using UnityEngine.EventSystems;

public class Item : ConversationEvents, IPointerClickHandler
{
    private bool _canBePut;

    protected override void Conversation()
    {
        _canBePut = false;
    }

    protected override void NoConversation()
    {
        _canBePut = false;
    }

    protected override void PhaseTwo()
    {
        _canBePut = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_canBePut)
        {
            InteractionDialogue.Singleton.PutItemOnText(this);
        }
    }
}
