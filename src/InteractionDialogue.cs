/*
 * Shows the timed fill-in-the-blank prompt. Show hides the bracketed word in the config's
 * sentence, raises the panel and starts a 10-second slider that calls Confirm when it ends.
 * PutItemOnText places the chosen item's sprite in the blank and records it. Confirm passes the
 * recorded item, or null if none was placed, to PhaseManager.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class InteractionDialogue : MonoBehaviour
{
    public static InteractionDialogue Singleton;

    [SerializeField]
    private RectTransform _rectTransform;
    [SerializeField]
    private RectTransform _icon, _slider;

    [SerializeField]
    private TextMeshProUGUI _text;

    [SerializeField]
    private Volume _volume;
    private ChromaticAberration _chromaticAberration;
    private PaniniProjection _paniniProjection;

    private Item _currentItem;

    private void Awake()
    {
        Singleton = this;
        _volume.profile.TryGet(out _chromaticAberration);
        _volume.profile.TryGet(out _paniniProjection);
    }

    public void Show()
    {
        _icon.gameObject.SetActive(false);
        _currentItem = null;

        string text = DialogueManager.Singleton.GetInteractableSentence();

        int indexStarting = text.IndexOf("[");
        int indexEnding = text.IndexOf("]");

        text = text.Remove(indexStarting, indexEnding - indexStarting + 1);
        text = text.Insert(indexStarting, "[     ]");

        _text.text = text;

        _rectTransform.DOAnchorPosY(50, 0.7f).SetTarget(this);

        // The slider moves from x -1000 to 0 at a constant rate and serves as the visible
        // countdown.
        _slider.DOAnchorPosX(0, 10).From(Vector2.left * 1000).SetEase(Ease.Linear).SetTarget(this).OnComplete(Confirm);
    }

    public void PutItemOnText(Item item)
    {
        _icon.gameObject.SetActive(true);

        int indexStarting = _text.text.IndexOf("[");

        // The icon is positioned from where TextMeshPro laid out the opening bracket, then moved
        // 50 down and 26 right to sit inside the blank.
        Vector3 position = _text.textInfo.characterInfo[indexStarting].bottomRight;
        position += Vector3.down * 50;
        position += Vector3.right * 26;

        _icon.anchoredPosition = position;
        _icon.transform.GetComponent<Image>().sprite = item.GetComponent<Image>().sprite;
        _icon.transform.GetComponent<Image>().color = new Color(1, 1, 1, 1);

        _currentItem = item;
    }

    public void Confirm()
    {
        // Killing the tweens first stops the countdown, so an early Confirm is not followed by a
        // second one from OnComplete.
        DOTween.Kill(this);

        PhaseManager.Singleton.InteractableDone(_currentItem);

        Hide();
    }

    private void Hide()
    {
        _rectTransform.DOAnchorPosY(-300, 0.2f).SetTarget(this);
    }
}
