/*
 * Reusable popup with a title, content and either an OK button or a left/right pair. Showing it
 * pauses the game if it was playing and remembers to resume the game when it closes. Init rewires
 * the buttons on every show, so listeners from an earlier message do not carry over. Closing
 * shrinks the panel and then deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    public Transform panel;
    [Header("msg box item")]
    public Text txtTitle;
    public Text txtContent;
    public Button btnOk;
    public Button btnLeft;
    public Button btnRight;

    public string title, content;
    public MESSAGETYPE type;
    public CallbackOk callback;
    public delegate void CallbackOk();

    /// <summary>
    /// Set only when this box paused a running game, so closing never resumes a game that was
    /// already paused.
    /// </summary>
    bool needResume = false;

    public void ShowMessageBox(string content, MESSAGETYPE type, CallbackOk callback = null)
    {
        OnShow();
        this.title = string.Empty;
        this.content = content;
        this.type = type;
        txtTitle.text = this.title;
        txtContent.text = this.content;
        this.callback = callback;
        Init();
    }

    public void ShowMessageBox(string title, string content, MESSAGETYPE type = MESSAGETYPE.OK, CallbackOk callback = null)
    {
        OnShow();
        this.title = title;
        this.content = content;
        this.type = type;
        txtTitle.text = this.title;
        txtContent.text = this.content;
        this.callback = callback;
        Init();
    }

    public void CloseMessageBox()
    {
        panel.DOScale(0, 0.3f).OnComplete(()=>{
			OnHide();
		});
    }

    public void OnShow()
    {
        if (MonoSingleton<GameController>.Instance.IsPlaying)
        {
            needResume = true;
            MonoSingleton<GameController>.Instance.Pause();
        }
        // Puts the box last among its siblings, so it draws above the other dialogs under the same
        // parent.
        transform.SetAsLastSibling();
        panel.localPosition = Vector3.zero;
        panel.localScale = Vector3.zero;
        panel.DOScale(1, 0.5f).SetEase(Ease.OutBack);
    }

    void OnHide()
    {
        if (needResume)
        {
            needResume = false;
            MonoSingleton<GameController>.Instance.Resume();
        }
        MonoSingleton<SoundManager>.Instance.OnPlaySound("wind");
        gameObject.SetActive(false);
    }

    void Init()
    {
        switch (type)
        {
            case MESSAGETYPE.OK:
                btnLeft.gameObject.SetActive(false);
                btnRight.gameObject.SetActive(false);
                btnOk.gameObject.SetActive(true);
                btnOk.onClick.RemoveAllListeners();
                // The close listener is added before the callback, so the tween starts and then
                // the callback runs in the same click.
                btnOk.onClick.AddListener(() => CloseMessageBox());
                if (callback != null)
                {
                    btnOk.onClick.AddListener(() => callback());
                }
                break;
            case MESSAGETYPE.YES_NO:
                btnLeft.gameObject.SetActive(true);
                btnRight.gameObject.SetActive(true);
                btnOk.gameObject.SetActive(false);
                btnRight.onClick.RemoveAllListeners();
                btnLeft.onClick.RemoveAllListeners();
                // The left button only closes the box. The right button gets listeners only when a
                // callback is given, so without one it does nothing.
                btnLeft.onClick.AddListener(() => CloseMessageBox());
                if (callback != null)
                {
                    btnRight.onClick.AddListener(() => callback());
                    btnRight.onClick.AddListener(() => CloseMessageBox());
                }
                break;
        }
    }
}
