using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Shares a screenshot through an Android chooser; it uses AndroidJava calls, so it works only on
/// Android.
/// </summary>
public class Share : MonoBehaviour
{
    /// <summary>
    /// 分享图片
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShareContent()
    {
        // A relative file name is written under persistentDataPath, which is why the file is read
        // back from there below. The last share's file is removed first, so only the new capture
        // is read.
        string destination = Path.Combine(Application.persistentDataPath, Application.productName + ".png");
        File.Delete(destination);
        ScreenCapture.CaptureScreenshot(Application.productName + ".png");
        // The capture is written at the end of the frame or later, so the read waits for the file.
        yield return new WaitForEndOfFrame();
        while (!File.Exists(destination))
        {
            yield return null;
        }
        WWW www = new WWW("file://" + destination);
        while (!www.isDone)
        {
            yield return null;
        }
        Texture2D picture = www.texture;
        www.Dispose();

        AndroidJavaObject javaObject = new AndroidJavaObject("android.util.Base64");
        // Round-trips the PNG through Base64 to get a Java byte array that BitmapFactory can
        // decode into a native Bitmap.
        String pngBase64 = Convert.ToBase64String(picture.EncodeToPNG());
        byte[] bytes = javaObject.CallStatic<byte[]>("decode", pngBase64, 0);

        //转换原生bitmap
        AndroidJavaObject bitmap = new AndroidJavaObject("android.graphics.BitmapFactory").CallStatic<AndroidJavaObject>("decodeByteArray", bytes, 0, bytes.Length);
        //保存图片
        AndroidJavaClass cls_Image = new AndroidJavaClass("android.provider.MediaStore$Images$Media");
        AndroidJavaObject obj_Activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jpegFormat = new AndroidJavaClass("android.graphics.Bitmap$CompressFormat").GetStatic<AndroidJavaObject>("JPEG");
        bitmap.Call<bool>("compress", jpegFormat, 100, new AndroidJavaObject("java.io.ByteArrayOutputStream"));
        //保存图片
        string url = cls_Image.CallStatic<string>("insertImage", obj_Activity.Call<AndroidJavaObject>("getContentResolver"), bitmap, picture.name, String.Empty);
        //创建图片Uri对象
        AndroidJavaObject uri = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", url);
        //创建分享Intent
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));//设置分享行为
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "血量99999999•••的Boss等你来屠！https://www.taptap.com/app/APP_ID");  //设置分享内容
        intentObject.Call<AndroidJavaObject>("setType", "image/*");   //设置分享内容的类型
        intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uri);//设置分享图片
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The chooser title comes from the language table, so it follows the selected language.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, Manager.instace.baseLanguage[80]);
        currentActivity.Call("startActivity", chooser);
    }
}
