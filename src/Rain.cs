/*
 * Plays a short falling effect. SetImage caches the child Images and their starting positions on
 * its first call. Each call resets them to those positions with the given sprite, a random fall
 * speed, a random spin and a small random offset, then activates the object. Update spins each
 * image about Y and moves it down until a two-second timer hides the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Rain : MonoBehaviour
{
    float timer = 0;
    private List<Image> images = new List<Image>();
    private List<float> speeds = new List<float>();
    private List<Vector2> originalPos = new List<Vector2>();

    public void SetImage(Sprite sprite)
    {
        // Positions are recorded only once, so every run starts from the same layout rather than
        // from where the last run ended.
        if(images.Count == 0)
        {
            for(int i=0;i<transform.childCount;i++)
            {
                images.Add(transform.GetChild(i).GetComponent<Image>());
                originalPos.Add(images[i].rectTransform.anchoredPosition);
            }
        }

        timer = 2f;
        speeds.Clear();

        for (int i = 0; i < images.Count; i++)
        {
            images[i].sprite = sprite;
            images[i].SetNativeSize();
            images[i].rectTransform.anchoredPosition = originalPos[i];
            // With ints the maximum is excluded: speed is 10 to 14, the x offset -20 to 19, and
            // the y offset -40 to 39.
            speeds.Add(Random.Range(10,15));
            images[i].transform.eulerAngles = new Vector3(0, Random.Range(0, 360));
            images[i].rectTransform.anchoredPosition = new Vector2(images[i].rectTransform.anchoredPosition.x + Random.Range(-20,20), images[i].rectTransform.anchoredPosition.y + Random.Range(-40,40));
        }

        gameObject.SetActive(true);
    }

    private void Update()
    {
        for(int i=0;i<images.Count;i++)
        {
            // The spin is 10 degrees per frame and depends on frame rate; the fall is scaled by
            // deltaTime.
            images[i].transform.Rotate(Vector3.up,10f);
            images[i].rectTransform.Translate(Vector3.down * Time.deltaTime * speeds[i]);
        }

        // SetImage resets the timer to 2 s each time, so a new call extends the effect.
        timer -= Time.deltaTime;
        if(timer<0)
        {
            gameObject.SetActive(false);
        }
    }
}
