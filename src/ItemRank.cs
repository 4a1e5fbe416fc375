/*
 * One leaderboard row that fills rank, name and score, and uses the avatar only when one is given.
 * Odd ranks get a clear background, so rows alternate in shading.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRank : MonoBehaviour
{
    public Text txtRank;
    public Image imgAvatar;
    public Text txtName;
    public Text txtScore;
    public Image imgBack;

    public void SetData(int rank, string name, int score, Sprite avatar = null)
    {
        if (avatar != null)
        {
            imgAvatar.sprite = avatar;
        }
        txtRank.text = rank.ToString();
        txtName.text = name;
        txtScore.text = score.ToString();
        // Even ranks keep the background's existing colour.
        if (rank % 2 == 1) imgBack.color = Color.clear;
    }
}
