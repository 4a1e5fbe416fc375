/*
 * Slide-in banner that drops the panel to y 0 over 0.2 seconds, holds it for one second and slides
 * it to y 150. Messages that arrive while a banner is in motion are pushed onto a stack and shown
 * after it finishes. Because it is a stack, the most recently pushed message is shown next.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour
{
    public Transform panel;
    public Text txtContent;

    private string content;
    public Stack<string> contents;

    /// <summary>
    /// False from the start of a slide-in until the slide-out ends; while false, new messages are
    /// held on the stack.
    /// </summary>
    private bool isComplete = true;

    public void Awake()
    {
        contents = new Stack<string>();
    }

    public void ShowNotification(string content)
    {
        if (isComplete)
        {
            this.content = content;
            txtContent.text = this.content;
            OnShow();
        }
        else
        {
            contents.Push(content);
        }
    }

    private void OnShow()
    {
        isComplete = false;
        panel.DOLocalMoveY(0, 0.2f).OnComplete(() => OnHide());
    }

    private void OnHide()
    {
        panel.DOLocalMoveY(150, 0.2f).SetDelay(1).OnComplete(() => OnComplete());
    }

    private void OnComplete()
    {
        isComplete = true;
        if (contents.Count > 0)
        {
            string content = contents.Pop();
            // Shows the next message as soon as the previous slide-out completes, which chains
            // through every pending message.
            ShowNotification(content);
        }
    }

    public bool IsGetComplete()
    {
        return isComplete;
    }
}
