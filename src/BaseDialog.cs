/*
 * Base for the dialogs: OnShow stores the payload and registers callbacks, OnHide plays a sound,
 * unregisters and deactivates the object, and closing goes through GUIManager.
 */
using UnityEngine;

public class BaseDialog : MonoBehaviour {
    public Transform panel;
    public object data;
    protected bool interactable = true;
    public virtual void OnShow(object data)
    {
        this.data = data;
        RegisterCallback();
    }

    public virtual void Belong(string layerName, int order)
    {
        // Sorting changes apply only when the dialog object carries a Canvas; otherwise the call
        // does nothing.
        Canvas canvas = GetComponent<Canvas>();
        if(canvas != null)
        {
            canvas.sortingLayerName = layerName;
            canvas.sortingOrder = order;
        }
    }

    public virtual void RegisterCallback(){}
    public virtual void UnRegisterCallback(){}

    public virtual void OnHide()
    {
        SoundManager.Instance.OnPlaySound("wind");
        UnRegisterCallback();
        gameObject.SetActive(false);
    }

    public void OnCloseDialog()
    {
        GUIManager.Instance.OnHideDialog(this);
    }
}
