using UnityEngine;

/// <summary>
/// Base of the game's managers: Instance is the one object of type T in the scene, found again
/// when not yet known or destroyed; Init runs once when that object awakes.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
            }
            return m_Instance;
        }
    }

    private void Awake()
    {
        m_Instance = this as T;
        Init();
    }

    public virtual void Init(){}
}
