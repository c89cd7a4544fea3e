/*
 * Runs a rating prompt. It fills its texts from baseLanguage, and each of the five star buttons
 * lights the stars up to itself through Light. The rate button calls Rate when four or five stars
 * are lit, and Close otherwise. Both paths store 1 under the "rate" key and destroy the panel. The
 * panel scales in during Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RatePanel : MonoBehaviour
{
    /// <summary>
    /// Holds the "Image" child of each star button; whether it is active is the star's lit state.
    /// </summary>
    GameObject[] stars = new GameObject[5];

    private void Awake()
    {
        transform.Find("rateBtn/Text").GetComponent<Text>().text= Manager.instace.baseLanguage[74];
        transform.Find("Text").GetComponent<Text>().text = Manager.instace.baseLanguage[73];
        stars[0] = transform.Find("star_0/Image").gameObject;
        stars[1] = transform.Find("star_1/Image").gameObject;
        stars[2] = transform.Find("star_2/Image").gameObject;
        stars[3] = transform.Find("star_3/Image").gameObject;
        stars[4] = transform.Find("star_4/Image").gameObject;

        transform.Find("star_0").GetComponent<Button>().onClick.AddListener(() => { Light(true, false, false, false, false); });
        transform.Find("star_1").GetComponent<Button>().onClick.AddListener(() => { Light(true, true, false, false, false); });
        transform.Find("star_2").GetComponent<Button>().onClick.AddListener(() => { Light(true, true, true, false, false); });
        transform.Find("star_3").GetComponent<Button>().onClick.AddListener(() => { Light(true, true, true, true, false); });
        transform.Find("star_4").GetComponent<Button>().onClick.AddListener(() => { Light(true, true, true, true, true); });

        transform.Find("rateBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Star 3 is active only after the fourth or fifth star was tapped.
            if (stars[3].activeSelf)
            {
                Rate();
            }
            else
            {
                Close();
            }
        });

        transform.DOScale(1,0.3f).SetEase(Ease.OutQuad);
    }

    private void Close()
    {
        PlayerPrefs.SetInt("rate",1);
        // The object is destroyed only once the shrink tween finishes.
        transform.DOScale(0, 0.3f).SetEase(Ease.OutQuad).onComplete = () =>
        {
            GameObject.Destroy(gameObject);
        };
    }

    private void Rate()
    {
        // Needs an object tagged "SDK". If it has no UM component, the panel is destroyed without
        // storing the "rate" key.
        UM temp = GameObject.FindGameObjectWithTag("SDK").GetComponent<UM>();
        if (temp == null)
        {
            GameObject.Destroy(gameObject);
            return;
        }
        string url = string.Empty;
        // The page opened depends on the store channel reported by UM.
        if (temp.channel == Channel.TapTap)
        {
            url = "https://www.taptap.com/app/APP_ID";
        }
        Application.OpenURL(url);

        PlayerPrefs.SetInt("rate", 1);
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Sets each star's lit state from the matching argument, in order from star 0 to star 4.
    /// </summary>
    private void Light(bool s_0, bool s_1, bool s_2, bool s_3, bool s_4)
    {
        stars[0].SetActive(s_0);
        stars[1].SetActive(s_1);
        stars[2].SetActive(s_2);
        stars[3].SetActive(s_3);
        stars[4].SetActive(s_4);
    }
}
