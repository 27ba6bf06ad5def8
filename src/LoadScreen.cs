/*
 * Keeps one loading overlay alive across scene loads and fades it in and out around a scene
 * change. If another copy appears, it destroys itself in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScreen : MonoBehaviour
{
    public static LoadScreen Singleton;

    [SerializeField]
    private CanvasGroup _canvasGroup;

    private void Awake()
    {
        if (Singleton == null)
        {
            Singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        _canvasGroup.alpha = 0;
    }

    public void LoadSceneWithLoading(int buildIndex)
    {
        _canvasGroup.gameObject.SetActive(true);
        // Loads the scene once the overlay is fully opaque at 0.3 s. This object survives the
        // load, so its tweens keep running.
        _canvasGroup.DOFade(1, 0.3f).SetTarget(this).OnComplete(() =>
        {
            SceneManager.LoadScene(buildIndex);
        });

        // Starts fading out 0.4 s after the call and ends at 0.7 s, when the overlay is
        // deactivated.
        _canvasGroup.DOFade(0, 0.3f).SetDelay(0.4f).From(1).SetTarget(this).OnComplete(() =>
        {
            _canvasGroup.gameObject.SetActive(false);
        });
    }

    private void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
