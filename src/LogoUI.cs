/*
 * Plays a logo intro while the target scene loads in the background with activation held back.
 * Start fades the images in, starts an endless shake loop and begins the load. Update waits for
 * both the load and a two-second minimum, then ChangeScene stops the shakes, slides the images
 * together in groups of three and lets the scene activate when the last slide ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LogoUI : MonoBehaviour
{
    private AsyncOperation asyncOperation;// 异步对象
    public string TargetSceneName = "game";
    [SerializeField]
    private Image[] img_ShakeArr;
    /// <summary>
    /// Holds the latest shake per image; ChangeScene reads images 0 through 8, so nine images are
    /// expected.
    /// </summary>
    private Tweener[] tweenerArr = new Tweener[9];
    float time = 0;

    private void Start()
    {
        for (int i = 0; i < img_ShakeArr.Length; i++)
        {
            img_ShakeArr[i].DOFade(1, 0.4f);
        }
        StartCoroutine(Shake());
        asyncOperation = SceneManager.LoadSceneAsync(TargetSceneName);//场景的异步加载
        asyncOperation.allowSceneActivation = false; //不允许异步加载完毕后自动切换场景
    }

    private void Update()
    {
        time += Time.deltaTime;
        // With activation disabled, Unity stops load progress at 0.9, so this means loading is
        // done; the 2 s check keeps the logo visible even when loading is fast.
        if (asyncOperation.progress >= 0.9f && time >= 2)
        {
            ChangeScene();
        }
    }

    IEnumerator Shake()
    {
        while (true)
        {
            for (int i = 0; i < img_ShakeArr.Length; i++)
            {
                // Each shake lasts 0.3 s, matching the wait below, so the shakes restart back to
                // back.
                tweenerArr[i] = img_ShakeArr[i].transform.DOShakePosition(0.3f, 1, 10, 90, false, true);
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    void ChangeScene()
    {
        for (int i = 0; i < tweenerArr.Length; i++)
        {
            // The shakes are stopped so they don't pull the images away from their slide targets.
            tweenerArr[i].Kill();
        }
        // Images 1 and 2 slide onto 0, images 4 and 5 onto 3, and images 7 and 8 onto 6. All
        // slides take 0.5 s, so the activation tied to the last one fires once the groups have
        // met.
        img_ShakeArr[1].transform.DOMove(img_ShakeArr[0].transform.position, 0.5f);
        img_ShakeArr[2].transform.DOMove(img_ShakeArr[0].transform.position, 0.5f);
        img_ShakeArr[4].transform.DOMove(img_ShakeArr[3].transform.position, 0.5f);
        img_ShakeArr[5].transform.DOMove(img_ShakeArr[3].transform.position, 0.5f);
        img_ShakeArr[7].transform.DOMove(img_ShakeArr[6].transform.position, 0.5f);
        img_ShakeArr[8].transform.DOMove(img_ShakeArr[6].transform.position, 0.5f).onComplete = () => 
        {
            asyncOperation.allowSceneActivation = true;
        };
    }
}
