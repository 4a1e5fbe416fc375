/*
 * Central UI manager for popups, all parented under transfDialog. It creates the message box and
 * the notification on first use and then reuses those same instances. Dialogs are loaded from
 * Resources by path, cached by that path, and shown again from the cache. Each show resets scale,
 * position and size and pops the dialog's panel in from half size with a tween before calling its
 * OnShow. The list of dialogs on screen is what OnHideAllDialog walks.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GUIManager : MonoSingleton<GUIManager>
{
    public Transform transfDialog;
    public float durationPopup;

    /// <summary>
    /// baseDialogs holds the dialogs on screen; cachedDialogs holds every dialog ever loaded, keyed
    /// by resource path.
    /// </summary>
    private List<BaseDialog> baseDialogs;
    private Dictionary<string, BaseDialog> cachedDialogs;

    private MessageBox messageBox;
    private Notification notification;

    private void Awake()
    {
        baseDialogs = new List<BaseDialog>();
        cachedDialogs = new Dictionary<string, BaseDialog>();
    }

    public void ShowMessageBox(string title, string content, MESSAGETYPE type = MESSAGETYPE.OK, MessageBox.CallbackOk callback = null)
    {
        // Whichever overload runs first creates the single message box instance, and both
        // overloads reuse it afterwards even though they load from different resource paths. If
        // the prefab has no MessageBox component, nothing is cached and a new copy is made on the
        // next call.
        if (messageBox == null)
        {
            GameObject tmp = Instantiate(Resources.Load("GUI/MessageBox"), transfDialog) as GameObject;
            tmp.SetActive(true);
            tmp.transform.SetParent(transfDialog);
            tmp.transform.localScale = Vector3.one;
            tmp.transform.localPosition = Vector3.zero;
            RectTransform rectTransform = (RectTransform)tmp.transform;
            // A zero sizeDelta makes the RectTransform match its anchors, so the box fills the
            // area those anchors cover inside transfDialog.
            rectTransform.sizeDelta = Vector2.zero;


            MessageBox msgBox = tmp.GetComponent<MessageBox>();
            if (msgBox != null)
            {
                msgBox.ShowMessageBox(title, content, type, callback);
                messageBox = msgBox;
            }
        }
        else
        {
            // Reactivates the cached box, which hides itself with SetActive(false), and moves it
            // back under transfDialog before showing it.
            messageBox.gameObject.SetActive(true);
            messageBox.transform.SetParent(transfDialog);
            messageBox.transform.localScale = Vector3.one;
            messageBox.transform.localPosition = Vector3.zero;
            RectTransform rectTransform = (RectTransform)messageBox.transform;
            rectTransform.sizeDelta = Vector2.zero;


            messageBox.ShowMessageBox(title, content, type, callback);
        }
    }

    public void ShowMessageBox(string content, MESSAGETYPE type = MESSAGETYPE.OK, MessageBox.CallbackOk callback = null)
    {
        if (messageBox == null)
        {
            GameObject tmp = Instantiate(Resources.Load("Dialog/MessageBox"), transfDialog) as GameObject;
            tmp.SetActive(true);
            tmp.transform.SetParent(transfDialog);
            tmp.transform.localScale = Vector3.one;
            tmp.transform.localPosition = Vector3.zero;
            RectTransform rectTransform = (RectTransform)tmp.transform;
            rectTransform.sizeDelta = Vector2.zero;

            MessageBox msgBox = tmp.GetComponent<MessageBox>();
            if (msgBox != null)
            {
                msgBox.transform.SetParent(transfDialog);
                msgBox.transform.localScale = Vector3.one;
                msgBox.transform.localPosition = Vector3.zero;
                msgBox.ShowMessageBox(content, type, callback);
                messageBox = msgBox;
            }
        }
        else
        {
            messageBox.gameObject.SetActive(true);
            messageBox.transform.SetParent(transfDialog);
            messageBox.transform.localScale = Vector3.one;
            messageBox.transform.localPosition = Vector3.zero;
            RectTransform rectTransform = (RectTransform)messageBox.transform;
            rectTransform.sizeDelta = Vector2.zero;


            messageBox.ShowMessageBox(content, type, callback);
        }
    }

    public T OnShowDialog<T>(string path, object data = null) where T : BaseDialog
    {
        // The first request for a path instantiates and caches the dialog. Later requests reuse
        // the cached object, so a dialog keeps its fields between shows.
        if (!cachedDialogs.ContainsKey(path))
        {
            T dialog = (Instantiate(Resources.Load(path), transfDialog) as GameObject).GetComponent<T>();
            // If the prefab lacks a component of type T, the copy stays in the scene uncached and
            // the method falls through to return null.
            if (dialog != null)
            {
                dialog.gameObject.SetActive(true);
                dialog.transform.localScale = Vector3.one;
                // Starts the panel at half size and tweens it to full size with an overshoot over
                // durationPopup.
                dialog.panel.localScale = Vector3.one * 0.5f;
                dialog.panel.DOScale(1, durationPopup).SetEase(Ease.OutBack);
                dialog.transform.localPosition = Vector3.zero;
                RectTransform rectTransform = (RectTransform)dialog.transform;
                rectTransform.sizeDelta = Vector2.zero;

                dialog.OnShow(data);
                baseDialogs.Add(dialog);
                cachedDialogs.Add(path, dialog);
                return dialog;
            }
        }
        else
        {
            BaseDialog dialog = cachedDialogs[path];
            dialog.gameObject.SetActive(true);
            dialog.transform.localScale = Vector3.one;
            dialog.panel.localScale = Vector3.one * 0.5f;
            dialog.panel.DOScale(1, durationPopup).SetEase(Ease.OutBack);
            dialog.transform.localPosition = Vector3.zero;
            RectTransform rectTransform = (RectTransform)dialog.transform;
            rectTransform.sizeDelta = Vector2.zero;

            dialog.OnShow(data);
            baseDialogs.Add(dialog);
            // Returns null when the cached dialog is not a T, for example if the same path is
            // requested with a different type.
            return dialog as T;
        }

        return null;
    }

    public void OnHideDialog(BaseDialog dialog)
    {
        // Calls OnHide even if the dialog is not in the on-screen list. Removal from the list only
        // happens when the dialog is present.
        dialog.OnHide();
        if (baseDialogs.Contains(dialog))
        {
            baseDialogs.Remove(dialog);
        }
    }

    public void OnHideAllDialog()
    {
        foreach (BaseDialog dialog in baseDialogs)
        {
            // Skips entries whose objects have been destroyed, which compare equal to null in
            // Unity.
            if (dialog != null)
            {
                dialog.OnHide();
            }
        }
        baseDialogs.Clear();
    }

    public void ShowNotification(string content)
    {
        // Creates the notification once and reuses it. The Notification itself queues messages
        // that arrive while one is still animating.
        if (notification == null)
        {
            GameObject tmp = Instantiate(Resources.Load("GUI/Notification"), transfDialog) as GameObject;
            tmp.SetActive(true);
            tmp.transform.SetParent(transfDialog);
            tmp.transform.localScale = Vector3.one;
            RectTransform rectTransform = (RectTransform)tmp.transform;
            rectTransform.sizeDelta = Vector2.zero;

            Notification notif = tmp.GetComponent<Notification>();
            if (notif != null)
            {
                notif.ShowNotification(content);
                notification = notif;
            }
        }
        else
        {
            notification.gameObject.SetActive(true);
            notification.transform.SetParent(transfDialog);
            notification.transform.localScale = Vector3.one;
            RectTransform rectTransform = (RectTransform)notification.transform;
            rectTransform.sizeDelta = Vector2.zero;


            notification.ShowNotification(content);
        }
    }

    public void OnLoadScene(string sceneName, object data = null)
    {
        // Starts an asynchronous scene load by name.
        SceneManager.LoadSceneAsync(sceneName);
    }
}
