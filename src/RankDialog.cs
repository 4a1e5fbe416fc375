/*
 * Leaderboard dialog that fills its list once, on the first show, from a fixed set of entries.
 * Each entry's avatar is picked from sprFlags by casting a FLAG value to an index, so the sprites
 * must be ordered like the enum. PopulateRank destroys any existing rows and creates one ItemRank
 * per entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankDialog : BaseDialog
{
    [Header("populate items")]
    public Transform transContent;
    public GameObject preItem;
    public Sprite[] sprFlags;
    private enum FLAG
    {
        /// <summary>
        /// INVALID is -1, so the first real value is 0 and each following flag is the next sprite
        /// index.
        /// </summary>
        INVALID = -1,
        VIETNAM,
        USA,
        THAILAND,
        SINGAPORE,
        KOREA,
        CHILE,
        ESTONIA,
        INDO,
        ISRAEL,
        JAPAN,
        SWEEDEN,
        CHINA,
        DENMARK,
        PHILLIPINE,
        OTHER
    }
    public string[] names;
    public int maxScoreOf10;

    private List<RankModel> datas;
    private bool isFirstShow = true;

    public override void OnShow(object data)
    {
        base.OnShow(data);
        // Later shows keep the rows already built instead of rebuilding them.
        if (isFirstShow)
        {
            isFirstShow = false;
            RankHardData(0);
            PopulateRank();
        }
    }

    void RankHardData(int index)
    {
        // Creates the list on the first call and empties it on later calls, so entries are never
        // duplicated.
        if (datas == null)
            datas = new List<RankModel>();
        else
            datas.Clear();

        RankClassic();
    }

    void RankClassic()
    {
        datas.Add(new RankModel() { name = "Riley Stone", avatar = sprFlags[(int)FLAG.USA], score = 60 });
        datas.Add(new RankModel() { name = "Toby Marsh", avatar = sprFlags[(int)FLAG.USA], score = 60 });
        datas.Add(new RankModel() { name = "Erik Dahl", avatar = sprFlags[(int)FLAG.SWEEDEN], score = 60 });
        datas.Add(new RankModel() { name = "Noah Brook", avatar = sprFlags[(int)FLAG.USA], score = 60 });
        datas.Add(new RankModel() { name = "Pablo Ruiz", avatar = sprFlags[(int)FLAG.USA], score = 60 });
        datas.Add(new RankModel() { name = "Kenji, Mori", avatar = sprFlags[(int)FLAG.JAPAN], score = 60 });
        datas.Add(new RankModel() { name = "Park, Min Ho", avatar = sprFlags[(int)FLAG.KOREA], score = 60 });
        datas.Add(new RankModel() { name = "Owen Hale", avatar = sprFlags[(int)FLAG.USA], score = 60 });
        datas.Add(new RankModel() { name = "Diego Soto", avatar = sprFlags[(int)FLAG.CHILE], score = 60 });
    }

    public void PopulateRank()
    {
        foreach (Transform tmp in transContent)
        {
            Destroy(tmp.gameObject);
        }
        ItemRank item;
        for (int i = 0; i < datas.Count; i++)
        {
            item = Instantiate(preItem, transContent).GetComponent<ItemRank>();
            // Numbering starts at 2, so the first listed entry is shown as rank 2 and gets the
            // shaded background.
            item.SetData(i + 2, datas[i].name, datas[i].score, datas[i].avatar);
        }
    }
    private class RankModel
    {
        public Sprite avatar;
        public string name;
        public int score;
    }

}
