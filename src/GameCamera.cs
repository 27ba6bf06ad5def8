/*
 * Pans the scene panel sideways while the pointer is over one of the two border zones, and stops
 * panning during conversations. The base class ConversationEvents calls the three overrides.
 * Conversation snaps the view back to the centre and locks it; NoConversation and PhaseTwo unlock
 * it.
 */
using DG.Tweening;
using UnityEngine;

public class GameCamera : ConversationEvents
{
    [SerializeField]
    private RectTransform _rectTransform;
    [SerializeField]
    private float _bounds, _speed = 1;
    [SerializeField]
    private CameraBorder _leftBorder, _rightBorder;

    private float _currentPos;

    private bool _blockCamera;
    
    void Start()
    {
        _currentPos = 0;
    }

    protected override void Conversation()
    {
        // Recentres over 0.3 s; the lock keeps Update from moving the panel during this tween.
        _rectTransform.DOAnchorPosX(0, 0.3f).SetTarget(this);
        _blockCamera = true;
    }

    protected override void NoConversation()
    {
        _blockCamera = false;
    }

    protected override void PhaseTwo()
    {
        NoConversation();
    }

    void Update()
    {
        if (_blockCamera)
        {
            return;
        }

        var currentPos = _rectTransform.anchoredPosition;

        // The left border moves the content right, which brings its left side into view. Example:
        // _speed 200 at 60 fps moves about 3.3 units per frame.
        if (_leftBorder.IsHover)
        {
            currentPos += _speed * Time.deltaTime * Vector2.right;
        }
        else if (_rightBorder.IsHover)
        {
            currentPos += _speed * Time.deltaTime * Vector2.left;
        }

        // The clamp keeps x within ±_bounds, e.g. within -400..400 when _bounds is 400.
        currentPos = new Vector2(Mathf.Clamp(currentPos.x, -_bounds, _bounds), currentPos.y);

        _rectTransform.anchoredPosition = currentPos;
    }

    private void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
