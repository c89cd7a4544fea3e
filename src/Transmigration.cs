/*
 * Rebirth dialog that fills its texts from Manager.instace.baseLanguage. On confirm it wipes saved
 * progress through Delete, keeping a fixed set of carried-over values, then reloads the "game"
 * scene. Open grows it from the zero scale set in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class Transmigration : MonoBehaviour
{
    private void Awake()
    {
        transform.localScale = Vector3.zero;

        transform.Find("passText").GetComponent<Text>().text = Manager.instace.baseLanguage[76];
        // Shows the stored count plus one, the number this rebirth would reach; a missing key
        // reads as 0, so the first rebirth shows 1.
        transform.Find("valueText").GetComponent<Text>().text = Manager.instace.baseLanguage[77].Replace
            ("[value]", (PlayerPrefs.GetInt("transmigration") + 1).ToString());
        transform.Find("confirmBtn/Text").GetComponent<Text>().text = Manager.instace.baseLanguage[16];
        // Turns literal backslash-n sequences in the language string into real line breaks.
        transform.Find("desText").GetComponent<Text>().text = Manager.instace.baseLanguage[78].Replace("\\n", "\n");

        transform.Find("confirmBtn").GetComponent<Button>().onClick.AddListener(delegate
        {
            // Delete must run before the scene load so the new scene reads the trimmed
            // PlayerPrefs.
            Delete();
            SceneManager.LoadScene("game");
        });
    }

    public void Open()
    {
        transform.DOScale(1, 0.3f).SetEase(Ease.InOutQuad);
    }

    private void Delete()//删除所有信息, 回到游戏开始状态
    {
        // Every kept value is read here, before DeleteAll erases them; moving these reads below it
        // would save defaults instead.
        int transmigration = PlayerPrefs.GetInt("transmigration") + 1;//转世次数
        long gem = Manager.instace.Gem;             //钻石数量是上一次转世时留下的
        int mxb = Manager.instace.gemPanel.Mxb;     //铭纹币数量是上一次转世时留下的
        int gift = Manager.instace.giftPanel.Gift;  //礼品枚数量是上一次转世时留下的
        int ads = PlayerPrefs.GetInt("ads");        //看广告累计值是上一次转世时留下的
        int share = PlayerPrefs.GetInt("share");    //分享累计值是上一次转世时留下的
        string shareTime = PlayerPrefs.GetString("shareTime");//分享时间是上一次转世时留下的
        int music = PlayerPrefs.GetInt("music");    //音乐设置是上一次转世时留下的
        int memory = PlayerPrefs.GetInt("memory");  //粒子设置是上一次转世时留下的
        string language = PlayerPrefs.GetString("language");//语言设置是上一次转世时留下的
        int rate = PlayerPrefs.GetInt("rate");      //好评刷新倍率是上一次转世时留下的

        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("transmigration", transmigration);
        // Gem is a long, and PlayerPrefs has no long setter, so it is written as a string.
        PlayerPrefs.SetString("gem", gem.ToString());
        PlayerPrefs.SetInt("mxb", mxb);
        PlayerPrefs.SetInt("gift", gift);
        PlayerPrefs.SetInt("ads", ads);
        PlayerPrefs.SetInt("share", share);
        PlayerPrefs.SetString("shareTime", shareTime);
        PlayerPrefs.SetInt("music", music);
        PlayerPrefs.SetInt("memory", memory);
        PlayerPrefs.SetString("language", language);
        PlayerPrefs.SetInt("rate", rate);
        // The boss table index is capped at 3: the second rebirth loads boss_2, while the fifth
        // still loads boss_3. The text is split into lines on '\n' before DataSet runs.
        Manager.instace.bossData = Resources.Load("Data/boss_" + System.Math.Min(transmigration, 3), typeof(TextAsset)).ToString().Split(new char[] { '\n' });
        Manager.instace.DataSet();
    }

    private void OnApplicationQuit()
    {
        Delete();
    }
}
