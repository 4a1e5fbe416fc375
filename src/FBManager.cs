using UnityEngine;

/// <summary>
/// Shares the game's link through Facebook's share address; the Facebook SDK itself is not part
/// of the game.
/// </summary>
public class FBManager : MonoSingleton<FBManager>
{
    public string linkShare;

    public void ShareLink()
    {
        Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeDataString(linkShare));
    }
}
