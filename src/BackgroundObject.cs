/*
 * Base for background sets, where each hook is an empty virtual method that a subclass overrides
 * only if it needs it.
 */
using UnityEngine;
using DG.Tweening;

public class BackgroundObject : MonoBehaviour
{
    public virtual void Begin()
    {
        
    }
    public virtual void Win()
    {
       
    }
    public virtual void Lose()
    {
        
    }
}
