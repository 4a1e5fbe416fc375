using UnityEngine;

/// <summary>
/// xử lý tương tác người chơi, ko gắn vào object nào!
/// </summary>
public class InputManager : MonoSingleton<InputManager>
{
    static bool backFromGamePlay = false;
    private bool _inputEnabled = false;

    public bool InputEnabled
    {
        get { return _inputEnabled; }
        set { _inputEnabled = value; }
    }

    void Update()
    {
        // Touches are ignored entirely unless a level is being played.
        if (!MonoSingleton<GameController>.Instance.IsPlaying) return;
        UnityMobileGameControl();
    }

    private void UnityMobileGameControl()
    {
        if (Input.touchCount > 0)
        {
            // Each touch is handled in the frame it begins, so a resting finger turns its pipe once,
            // and two fingers on one pipe in the same frame still start a single rotation because
            // OnTouched ignores a pipe already turning.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    HandleTouch(Input.GetTouch(i).position);
                }
            }
        }
    }

    private void HandleTouch(Vector3 position)
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(position);
        // A zero-direction 2D raycast acts as a point test, returning the collider under the
        // touch.
        RaycastHit2D hit = Physics2D.Raycast(worldPos, Vector2.zero);
        if (hit)
        {
            Pipe pipe = hit.collider.gameObject.GetComponent<Pipe>();
            if (pipe != null)
            {
                pipe.OnTouched();
            }
        }
    }
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
    }
}
