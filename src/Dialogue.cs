/*
 * Shows one speaker's dialogue box, typing text in with a DOTween tween, or switches it to a
 * name-entry field. Every tween uses this component as its target, so DOTween.Kill(this) in
 * HideDialogue, SendInput and OnDestroy stops them all at once. IsTextFullyShowed stays false
 * while text is still typing or input is open, which tells DialogueManager whether a click should
 * finish the text or move on. After the name is typed, SendInput stores it in PlayerPrefs and
 * calls DialogueManager.ForceNextDialog to advance.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Dialogue : MonoBehaviour
{
    public bool IsTextFullyShowed => _textFullyShowed;
    private bool _textFullyShowed = true;

    [SerializeField]
    private Text _text;
    [SerializeField]
    private InputField _input;

    [SerializeField]
    private CanvasGroup _canvasGroup;

    [SerializeField]
    private bool _isPlayer;

    [SerializeField]
    private GameObject _nextButton;

    public void ShowDialogue(string text)
    {
        _canvasGroup.DOFade(1, 0.2f).SetTarget(this);

        // A line containing "[input]" is never shown as text; the box becomes an empty name prompt
        // instead.
        if (text.Contains("[input]"))
        {
            ShowInput();
            return;
        }

        // Both speakers wrap text; only the anchor differs.
        if (_isPlayer)
        {
            _text.horizontalOverflow = HorizontalWrapMode.Wrap;
            _text.alignment = TextAnchor.MiddleLeft;
        }
        else
        {
            _text.horizontalOverflow = HorizontalWrapMode.Wrap;
            _text.alignment = TextAnchor.UpperLeft;
        }

        if (text.Contains("[name]"))
        {
            // The replacement comes before the duration below, so the stored name's length counts
            // toward the typing time.
            text = text.Replace("[name]", PlayerPrefs.GetString("PlayerName"));
        }

        _textFullyShowed = false;
        // Typing takes 0.01 s per character: a 150-character line types in 1.5 s at a constant
        // rate. The flag turns back on only when the tween completes or is killed with completion.
        _text.DOText(text, 0.01f * text.Length, true).SetTarget(this).From(string.Empty).SetEase(Ease.Linear).OnComplete(() =>
        {
            _textFullyShowed = true;
        });
    }

    public void HideDialogue()
    {
        DOTween.Kill(this);
        _textFullyShowed = true;
        _canvasGroup.DOFade(0, 0.1f).SetTarget(this).SetEase(Ease.Linear);
    }

    public void ShowInput()
    {
        // Keeping _textFullyShowed false here makes ShowInstant ignore clicks, so only SendInput
        // can leave the prompt.
        _text.text = "";
        _text.alignment = TextAnchor.MiddleCenter;
        _input.enabled = true;
        _input.ActivateInputField();
        _textFullyShowed = false;
        _nextButton.SetActive(false);
    }

    public void SendInput()
    {
        DOTween.Kill(this);

        _input.enabled = false;
        _textFullyShowed = true;
        _canvasGroup.DOFade(0, 0.1f).SetTarget(this).SetEase(Ease.Linear);
        // The name is saved under the same key that ShowDialogue reads to fill in "[name]".
        PlayerPrefs.SetString("PlayerName", _input.text);
        _text.horizontalOverflow = HorizontalWrapMode.Wrap;
        DialogueManager.Singleton.ForceNextDialog();
        _nextButton.SetActive(true);
    }

    public void ShowInstant()
    {
        if (_input != null)
        {
            if (_input.enabled)
            {
                return;
            }
        }

        // Passing true completes the typing tween before killing it, so the full text appears and
        // OnComplete sets the flag.
        DOTween.Kill(this, true);
    }

    /// <summary>
    /// Pulls focus back to the input field every frame while it is enabled, so the player can
    /// always type.
    /// </summary>
    private void Update()
    {
        if (_input == null)
        {
            return;
        }

        if (!_input.enabled)
        {
            return;
        }

        if (_input.isFocused)
        {
            return;
        }

        _input.ActivateInputField();
    }

    void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
